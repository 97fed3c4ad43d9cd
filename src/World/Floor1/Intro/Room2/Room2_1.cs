/*
 * Plays a walking animation that the player drives by holding up on the left thumbstick or the Up
 * key, then hands over to the next view. Update first advances a small state machine that fades
 * the HUD out, ramps the playback speed up or down, and fades the HUD back in. It then reads the
 * input to switch states, and finally maps the speed onto the animation's frame rate. Holding up
 * starts or resumes walking; letting go eases it to a stop and brings the HUD back. Ten frames
 * before the animation's end frame, the walk is forced to wind down and the proceed trigger fires.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using SGSCore;

namespace Game.World.Floor1.Intro.Room2
{
    class Room2_1 : View
    {
        TextureAnimation m_anim;
        private enum ANIM_STATE
        {
            WAIT,
            FADE_OUT_HUD,
            PLAY_ANIM,
            STOP_ANIM,
            FORCE_STOP_ANIM,
            FADE_IN_HUD
        }
        ANIM_STATE m_anim_state;
        /// <summary>
        /// Playback speed from 0 to 1. It scales the 15 fps animation rate and changes by 0.5 per
        /// second, so a full ramp takes 2 seconds.
        /// </summary>
        float m_speed;
        
        public Room2_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Room2_1";

            m_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Room2/Animations/Walk/");
            // Held stopped until the player presses up; Update then switches it between playing
            // and paused.
            m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_STOPPED;

            //Add scenes
            m_scenes.Add(new SceneAnimation(m_anim));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.MOVE_FORWARD;
        }

        public override void Clear()
        {
            m_anim = null;

            base.Clear();
        }

        public override void Setup()
        {
            // Built here by looking up Room2_1_1 in the same area. The forced stop at the end of
            // the walk activates it with a fade-out.
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
        }

        public override void Reset()
        {
            base.Reset();

            // Game-wide input, the cursor and the inventory are switched off while this view reads
            // the gamepad and keyboard directly in Update.
            m_game.m_input_enabled = false;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            // With no loop, playback moves toward the end frame that Update checks.
            m_anim.m_loop = Animation2D.LOOP_TYPE.NO_LOOP;

            m_speed = 0.0f;

            m_anim_state = ANIM_STATE.WAIT;
        }

        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

       

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            KeyboardState k_state = Keyboard.GetState();

            //Update animation state
            switch (m_anim_state)
            {
                case ANIM_STATE.FADE_OUT_HUD:
                    // Walking starts only after the HUD alpha has reached zero.
                    if (m_game.m_hud.m_color.A <= 0)
                    {
                        m_anim_state = ANIM_STATE.PLAY_ANIM;
                        m_speed = 0.0f;
                    }
                    break;
                case ANIM_STATE.PLAY_ANIM:
                    m_speed += (float)elapsed.TotalSeconds * 0.5f;
                    if (m_speed >= 1.0f)
                    {
                        m_speed = 1.0f;
                    }
                    break;
                case ANIM_STATE.STOP_ANIM:
                    m_speed -= (float)elapsed.TotalSeconds * 0.5f;
                    if (m_speed <= 0.0f)
                    {
                        m_speed = 0.0f;
                        m_anim_state = ANIM_STATE.FADE_IN_HUD;
                        m_game.m_hud.m_state = m_hud_state;
                        m_game.m_hud.FadeIn();
                    }
                    break;
                // Winds down from the full speed set by the end check, then activates the proceed
                // trigger. The input switches below have no case for this state, so the player
                // cannot interrupt it.
                case ANIM_STATE.FORCE_STOP_ANIM:
                    m_speed -= (float)elapsed.TotalSeconds * 0.5f;
                    if (m_speed <= 0.0f)
                    {
                        m_speed = 0.0f;
                        m_game.ActivateTrigger(m_proceed_trigger);
                    }
                    break;
                case ANIM_STATE.FADE_IN_HUD:
                    if (m_game.m_hud.m_color.A >= 255)
                    {
                        m_anim_state = ANIM_STATE.WAIT;
                        m_speed = 0.0f;
                    }
                    break;
                case ANIM_STATE.WAIT:
                    m_speed = 0.0f;
                    break;
            }

            //Check input state
            if ((GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y > 0.5f) || k_state.IsKeyDown(Keys.Up))
            {
                // Reacts only to the change from released to pressed, so holding the key does not
                // repeat these transitions each frame.
                if (m_game.m_up_pressed == false)
                {
                    m_game.m_up_pressed = true;
                    switch (m_anim_state)
                    {
                        case ANIM_STATE.FADE_IN_HUD:
                        case ANIM_STATE.WAIT:
                            m_anim_state = ANIM_STATE.FADE_OUT_HUD;
                            m_game.m_hud.FadeOut();
                            break;
                        case ANIM_STATE.STOP_ANIM:
                            m_anim_state = ANIM_STATE.PLAY_ANIM;
                            break;
                    }
                }
            }
            else 
            {
                m_game.m_up_pressed = false;
                // Releasing during the HUD fade-out reverses it. Releasing while walking starts
                // the slowdown instead of pausing at once.
                switch (m_anim_state)
                {
                    case ANIM_STATE.FADE_OUT_HUD:
                        m_anim_state = ANIM_STATE.FADE_IN_HUD;
                        m_game.m_hud.m_state = m_hud_state;
                        m_game.m_hud.FadeIn();
                        break;
                    case ANIM_STATE.PLAY_ANIM:
                        m_anim_state = ANIM_STATE.STOP_ANIM;
                        break;
                }
            }


            //Apply state to animation
            if (m_speed > 0)
            {
                // For example, half a second into PLAY_ANIM the speed is 0.25, giving 3.75 fps.
                m_anim.SetFPS(15 * m_speed);
                m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PLAYING;
            }
            else
            {
                m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
            }

            // Checked every frame outside FORCE_STOP_ANIM. With an end frame of 120, reaching
            // frame 110 sets the speed to 1 and starts the final wind-down.
            if ((m_anim_state != ANIM_STATE.FORCE_STOP_ANIM) && (m_anim.m_current_frame >= m_anim.m_end_frame-10))
            {
                m_speed = 1.0f;
                m_anim_state = ANIM_STATE.FORCE_STOP_ANIM;
            }
        }
    }
}
