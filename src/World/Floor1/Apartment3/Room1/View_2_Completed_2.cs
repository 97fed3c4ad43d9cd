/*
 * Plays a single white animation once with cursor, input and inventory locked, then after a
 * one-second pause moves to the Ending view with a fade to black. Reset starts the sound and
 * clears the timer. Update drives the rest: it waits for the animation to stop, starts the timer,
 * counts it down by elapsed time and then activates the proceed trigger that Setup built.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Floor1.Apartment3.Room1
{
    class View_2_Completed_2 : View
    {
        private SoundEffect m_sound;
        private TextureAnimation m_OW;
        /// <summary>
        /// Seconds left before proceeding; zero or less means no countdown is running.
        /// </summary>
        private float m_timer;

        //--------------------------------------------------------//
        /// <summary> Constructor. </summary>
        public View_2_Completed_2(Game game, Area room) : base(game, room)
        {
            m_name = "View_2_Completed_2";

            // load ow animation.
            m_OW = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/White/");
            m_scenes.Add(new SceneAnimation(m_OW, Animation2D.LOOP_TYPE.NO_LOOP));           // add animation.

            m_sound = m_room.m_CL.LoadSound("World/Floor2/Hallway/Sound/hook_appear");

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }
        //--------------------------------------------------------//
        /// <summary> Clears the component, deallocates all reasourses. </summary>
        public override void Clear()
        {
            m_sound = null;
            m_OW = null;

            base.Clear();
        }
        //--------------------------------------------------------//
        /// <summary> Resets the component. </summary>
        public override void Reset()
        {
            // base version;
            base.Reset();

            // Stores View_1 as the saved view in game data, not this view's own name.
            m_game.m_game_data.m_view = "View_1";

            m_game.m_show_cursor = false;
            m_game.m_input_enabled = false;
            m_game.m_inventory_enabled = false;

            // Zeroed so a view entered again waits for the animation to finish before counting.
            m_timer = 0;

            m_game.PlaySound(m_sound, 0.5f, 0, -1);
        }
        //--------------------------------------------------------//
        /// <summary> Add and set up it's triggers. </summary>
        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("Ending"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
        }
        //--------------------------------------------------------//
        /// <summary> Handle events.</summary>
        public override void HandleEvent(string s_event)
        {
            // base version;
            base.HandleEvent(s_event);
        }
        //--------------------------------------------------------//
        /// <summary> Update triggers (public because they may get called from triggers). </summary>
        public override void Update(TimeSpan elapsed)
        {
            // base version;
            base.Update(elapsed);

            // A running timer is counted down first; the animation is only checked while no timer
            // runs.
            if (m_timer > 0)
            {
                // At 60 updates a second each step removes about 0.0167, so the 1-second pause
                // lasts about 60 updates.
                m_timer -= (float)elapsed.TotalSeconds;
                if (m_timer <= 0)
                {
                    // Uses the trigger made in Setup, so Setup must have run before the timer runs
                    // out.
                    m_game.ActivateTrigger(m_proceed_trigger);
                }
            }
            else
            {
                if (m_OW.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                {
                    // start timer
                    m_timer = 1;
                }
            }
        }
    }
}
