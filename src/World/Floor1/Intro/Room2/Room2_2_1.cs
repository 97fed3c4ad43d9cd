/*
 * Shows the title sequence on a black screen as a timed state machine driven from Update. After a
 * one-second pause the logo fades in and the music fades out. Half a second later a second title
 * image fades in. After two more seconds the game flags the tutorial question and changes to
 * Bedroom_1 in Floor1.Apartment1. Start or Escape can jump straight to that change once the logo
 * has begun, and Draw uses the same state to choose which images to show.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SGSCore;

namespace Game.World.Floor1.Intro.Room2
{
    class Room2_2_1 : View
    {
        // anims
        protected AlphaAnimation m_logo_anim = null;
        protected AlphaAnimation m_part3_anim = null;

        // private
        protected float m_timer = 0;
        /// <summary>
        /// States run in the order declared, and FINISHED stops all transitions while keeping both
        /// images drawn.
        /// </summary>
        protected enum STATE
        {
            NONE,
            WAIT,
            FADE_IN_LOGO,
            WAIT_LOGO,
            FADE_IN_PART3,
            WAIT_PART3,
            FINISHED
        }
        /// <summary>
        /// Stays NONE until Reset, so nothing beyond the black scene animates or draws before then.
        /// </summary>
        protected STATE m_state = STATE.NONE;
        /// <summary>
        /// Remembers that the skip key was down in the last frame, so one press triggers at most
        /// one skip.
        /// </summary>
        protected bool m_start_pressed = false;
        public Room2_2_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Room2_2_1";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture("HUD/black")));
            // Both images are fade-in animations, and each is stepped only in its own state of the
            // switch in Update.
            m_logo_anim = new AlphaAnimation(m_game, 100, true, m_room.m_CL.LoadTexture("Intro/logo"));
            m_part3_anim = new AlphaAnimation(m_game, 100, true, m_room.m_CL.LoadTexture("Intro/logo_part3"));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }
        public override void Clear()
        {
            // anims
            if (m_logo_anim != null)
            {
                m_logo_anim.Clear();
                m_logo_anim = null;
            }
            if (m_part3_anim != null)
            {
                m_part3_anim.Clear();
                m_part3_anim = null;
            }
            base.Clear();
        }
        public override void Setup()
        {
        }
        public override void Reset()
        {
            base.Reset();
            m_game.m_input_enabled = false;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            // Starts the one-second pause before the logo.
            m_timer = 1f;
            m_state = STATE.WAIT;
        }
        public override void Update(TimeSpan elapsed)
        {
            // After the base update, vibration is zeroed on every frame, which clears any rumble
            // left over from earlier intro views.
            base.Update(elapsed);

            // reset gamepad vibration
            GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);
            KeyboardState KB = Keyboard.GetState();

            // check skip
            if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.Start == ButtonState.Pressed || KB.IsKeyDown(Keys.Escape))
            {
                if (!m_start_pressed)
                {
                    m_start_pressed = true;

                    // Skipping is ignored during the opening pause, before Reset and once FINISHED
                    // is reached, so the area change is never requested twice.
                    if (m_state != STATE.FINISHED && m_state != STATE.NONE && m_state != STATE.WAIT)
                    {
                        m_game.m_game_data.SetState("AskTutorial", "1");
                        m_game.ChangeArea("Floor1.Apartment1", "Bedroom_1", false);

                        m_state = STATE.FINISHED;
                    }

                }
            }
            else
            {
                m_start_pressed = false;
            }

            switch (m_state)
            {
                case STATE.WAIT:

                    m_timer -= (float)elapsed.TotalSeconds;

                    if (m_timer <= 0)
                    {
                        m_state = STATE.FADE_IN_LOGO;
                        m_logo_anim.Play();
                    }
                    break;

                case STATE.FADE_IN_LOGO:

                    m_logo_anim.Update(elapsed);

                    // The state moves on only when the fade animation reports that it has stopped.
                    if (m_logo_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_state = STATE.WAIT_LOGO;
                        m_timer = 0.5f;
                        // The music starts fading as soon as the logo is fully shown.
                        m_game.FadeOutMusic();
                    }
                    break;
                case STATE.WAIT_LOGO:

                    m_timer -= (float)elapsed.TotalSeconds;

                    if (m_timer <= 0)
                    {
                        m_state = STATE.FADE_IN_PART3;
                        m_part3_anim.Play();
                    }
                    break;
                case STATE.FADE_IN_PART3:

                    m_part3_anim.Update(elapsed);

                    if (m_part3_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_state = STATE.WAIT_PART3;
                        m_timer = 2f;
                    }
                    break;
                case STATE.WAIT_PART3:

                    m_timer -= (float)elapsed.TotalSeconds;

                    if (m_timer <= 0)
                    {
                        // Takes the same exit as the skip path: it flags the tutorial question and
                        // then changes area.
                        m_game.m_game_data.SetState("AskTutorial", "1");
                        m_game.ChangeArea("Floor1.Apartment1", "Bedroom_1", false);
                        m_state = STATE.FINISHED;
                    }
                    break;
            }
        }
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            // The logo stays drawn after its fade, and the second image is added from
            // FADE_IN_PART3 onward, drawn 20 pixels higher.
            switch (m_state)
            {
                case STATE.FADE_IN_LOGO:
                case STATE.WAIT_LOGO:

                    // The null checks prevent drawing after Clear has released the animations.
                    if (m_logo_anim != null)
                        m_logo_anim.Draw(SB);

                    break;

                case STATE.FADE_IN_PART3:
                case STATE.WAIT_PART3:
                case STATE.FINISHED:

                    if (m_logo_anim != null)
                        m_logo_anim.Draw(SB);

                    if (m_part3_anim != null)
                        m_part3_anim.Draw(SB, new Vector2(0, -20));

                    break;
            }
        }
    }
}
