/*
 * Bedroom view whose light flickers by swapping between two scenes at random intervals, and which
 * can play a spirit sequence once. The constructor loads the spirit animation and sounds only when
 * Bathroom.Spirit is "2" or Bathroom_1.Note is "1". Reset starts the sequence when Spirit is "2"
 * and sets it to "3", locking input and fading out the HUD. Update moves a state machine from
 * SHOW_ANIM to FADE_OUT and back to NONE, with gamepad vibration; when the fade ends it restores
 * input. Draw overlays the animation at the current alpha while the state is not NONE.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Game;
namespace Game.World.Floor1.Apartment2.Bedroom
{
    class Bedroom_2 : View
    {
        /// <summary>
        /// Bounds in milliseconds for the next flicker delay, passed to GetRandom.
        /// </summary>
        private int m_light_timeout_min = 100, m_light_timeout_max = 1500;
        //
        // Timer for light animation.
        private float m_light_timer;
        /// <summary>
        /// Overlay alpha on the 0–255 scale. It starts fully opaque and FADE_OUT lowers it.
        /// </summary>
        private float m_spirit_alpha = 255.0f;
        private TextureAnimation m_spirit_anim;
        private SoundEffect m_spirit_sound;
        private SoundEffect m_spirit_sound2;
        //
        // State of spirit animation.
        private SPIRIT_STATE m_spirit_state;

        /// <summary>
        /// NONE draws nothing and stops vibration. SHOW_ANIM plays the animation. FADE_OUT lowers
        /// the alpha until it reaches zero.
        /// </summary>
        private enum SPIRIT_STATE { NONE, SHOW_ANIM, FADE_OUT };

        //
        // Create a scene for a specifik view.
        public Bedroom_2(Game game, Area room)
            : base(game, room)
        {
            m_name = "Bedroom_2";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel2")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel2_2")));
            
            //
            // First look into the bathroom ...
            if (m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "2" || m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom_1.Note") == "1")
            {
                m_spirit_anim = ((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Bedroom/Animations/Spirit/"));
                m_spirit_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Bathroom/Sound/spirit1");
                m_spirit_sound2 = m_room.m_CL.LoadSound(m_room.m_content_path + "Bedroom/Sound/spirit_appear");
            }

            // The first flicker comes after the minimum delay. Later ones use a random delay.
            m_light_timer = m_light_timeout_min;

            //
            // Set HUD state.
            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        //
        // Resources should be release from memory.
        public override void Clear()
        {
            m_spirit_anim = null;
            m_spirit_sound = null;
            m_spirit_sound2 = null;
            base.Clear();
        }

        //
        // Initialise scene triggers.
        public override void Setup()
        {
            //
            // Setup ViewTriggers.
            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            //
            // Setup CursorTriggers.
            CursorTrigger c = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Bedroom/Collision/collision_doorout", "Bedroom_2.onDoor", Trigger.TRIGGER_TYPE.USE);
            // The door's clickable shape comes from a collision asset rather than a rectangle.
            m_triggers.Add(c);
        }

        //
        // Reset timers.
        public override void Reset()
        {
            base.Reset();
      
            //
            // Check if script has been played ...            
            if (m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "2")
            {
                // The state is set to "3" before anything plays, so later Resets skip the
                // sequence.
                m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom.Spirit", "3");
                m_spirit_state = SPIRIT_STATE.SHOW_ANIM;

                // This needs the animation and sounds loaded by the constructor, which happens
                // when Spirit was already "2" at construction.
                m_spirit_anim.Play();
                m_spirit_alpha = 255.0f;

                //
                // Animation sound ...
                m_game.PlaySound(m_spirit_sound2);
                m_game.PlaySound(m_spirit_sound, 1, -1, -0.5f);
                m_game.PlaySound(m_spirit_sound, 1, 1, 0.5f);
                m_game.PlaySound(m_spirit_sound, 1, 0, 1);
                m_game.PlaySound(m_spirit_sound, 1, 0, -1);

                //
                // Disable input/inventory during ANIMATION ...
                m_game.m_input_enabled = false;
                // Input, inventory and cursor stay off, and the HUD stays faded, until FADE_OUT
                // reaches zero in Update.
                m_game.m_inventory_enabled = false;
                m_game.m_show_cursor = false;
                m_game.m_hud.FadeOut();
            }      
        }

        //
        // Handle events which occur in this scene.
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Bedroom_2.onDoor":
                    // Leaves this area for the hallway's LeftRoom_1 view.
                    m_game.ChangeArea("Floor1.Hallway", "LeftRoom_1", true);
                    break;
            }
            base.HandleEvent(s_event);
        }

        //
        // Update animation glitch.
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            //
            // Light animation:
            m_light_timer -= (float)(elapsed.TotalMilliseconds);

            // The timer counts down by elapsed milliseconds. For example, 30 left minus a 33 ms
            // frame gives -3, so a new random delay is drawn and the scene toggles between 0 and
            // 1.
            if (m_light_timer <= 0)
            {
                m_light_timer = m_game.GetRandom(m_light_timeout_min, m_light_timeout_max);

                if (m_current_scene == 0) ChangeScene(1);
                else ChangeScene(0);
            }

            switch (m_spirit_state)
            {

                #region NONE

                case SPIRIT_STATE.NONE:
                    // Vibration is set to zero every frame while idle, which stops any vibration
                    // left from FADE_OUT.
                    GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
                    break;

                #endregion NONE

                #region SHOW_ANIM

                case SPIRIT_STATE.SHOW_ANIM:

                    //
                    // Update animation.
                    m_spirit_anim.Update(elapsed);

                    //
                    // Gamepad vibration ...
                    GamePad.SetVibration(Game.PLAYER_INDEX, 1f, 1f);

                    //
                    // If animation has come to the end, start fade out ...
                    if (m_spirit_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        // Vibration stays at full strength for the whole animation. When the
                        // animation reports stopped, the fade begins.
                        m_spirit_state = SPIRIT_STATE.FADE_OUT;
                    }
                    break;

                #endregion SHOW_ANIM

                #region FADE_OUT

                case SPIRIT_STATE.FADE_OUT:
                    // A weak vibration continues while the overlay fades.
                    GamePad.SetVibration(Game.PLAYER_INDEX, 0.1f, 0.1f);

                    //
                    // Calculate transparens ...
                    m_spirit_alpha -= ((float)elapsed.TotalSeconds) * 64;

                    // The alpha falls by 64 per second, so from 255 it reaches zero after about 4
                    // seconds. It is clamped to 0 so the overlay is never drawn with a wrapped
                    // value.
                    if (m_spirit_alpha <= 0)
                    {
                        //
                        // No longer fade out, animation has finished, reset state ...
                        m_spirit_alpha = 0;
                        m_spirit_state = SPIRIT_STATE.NONE;
                        
                        //
                        // Reenable input ...
                        m_game.m_input_enabled = true;
                        m_game.m_inventory_enabled = true;
                        m_game.m_show_cursor = true;
                    
                        //
                        // Update HUD ...
                        m_game.m_hud.m_state = m_hud_state;
                        // The HUD is first set back to this view's navigator state and then faded
                        // in.
                        m_game.m_hud.FadeIn();
                    }
                    break;

                #endregion FADE_OUT

            }
        }

        //
        // Draw scene ...
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            //
            // If not NONE ...
            if (m_spirit_state != SPIRIT_STATE.NONE)
            {
                // The float alpha is truncated to a byte, so 127.6 becomes 127.
                m_spirit_anim.Draw(SB, new Color(255, 255, 255, (int)(byte)m_spirit_alpha));
            }
        }    
    }
}
