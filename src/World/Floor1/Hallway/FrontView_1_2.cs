/*
 * Shows the zoomed exit view with a flickering lamp and, while the doll leg lies there, lets the
 * player pick up the left doll leg. The four scenes come in two pairs, plain (0, 1) and with the
 * leg (2, 3); Update swaps within the current pair at random intervals, so the flicker never
 * changes whether the leg is shown. Setup reads the saved state to decide whether the pick-up
 * trigger is live, and HandleEvent clears that state once the leg is taken.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Game.World;
using SGSCore;

namespace Game.World.Floor1.Hallway
{
    class FrontView_1_2 : View
    {
        /// <summary>
        /// Milliseconds left until the next image swap; counts down in Update.
        /// </summary>
        private float m_light_timer;
        private int m_light_timeout_min = 100;  // lower means more flickering
        private int m_light_timeout_max = 1500; // lower means more flickering

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public FrontView_1_2(Game game, Area room) : base(game, room)
        {
            m_name = "FrontView_1_2";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "exit_zoom")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "exit_zoom_nolamp")));

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "exit_view_dollleg")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "exit_view_dollleg2")));

            // The first swap comes after the minimum delay of 100 ms.
            m_light_timer = m_light_timeout_min;
            
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // Width and height follow x and y, so the leg area spans x 108 to 288 and y 295 to
            // 610. It starts disabled and is index 0 in m_triggers, which HandleDollLeg and
            // HandleEvent rely on.
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(108, 295, 180, 315), "DollLegLeft", Trigger.TRIGGER_TYPE.USE_SMALL);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            // Only the exact string "1" shows the leg; any other value, including the "0" written
            // after pickup, leaves the plain scenes.
            if (m_game.m_game_data.GetState("Floor1.Hallway.FrontView_1_2.DollLeg") == "1") HandleDollLeg();
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        protected void HandleDollLeg()
        {
            m_triggers[0].m_enabled = true;
            // Scene 2 is the first of the leg pair, so from here the flicker alternates between 2
            // and 3.
            ChangeScene(2);
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "DollLegLeft":
                    // This event only asks; the leg is added when the separate PickupDollLegLeft
                    // event arrives.
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupDollLegLeft":
                    m_game.m_inventory.AddItem("DollLegLeft");
                    // Storing "0" keeps the leg from coming back the next time Setup runs.
                    m_game.m_game_data.SetState("Floor1.Hallway.FrontView_1_2.DollLeg", "0");
                    m_triggers[0].m_enabled = false;
                    ChangeScene(0);
                    // Switches to plain scene 0 and fades out from the leg image instead of
                    // cutting to it.
                    FadeFromScene(2);
                    m_game.onCursorOut();
                    break;
            }

            // Every event, handled above or not, is passed on to View.
            base.HandleEvent(s_event);
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            m_light_timer -= (float)elapsed.TotalMilliseconds;
            if (m_light_timer <= 0)
            {
                // Each new delay is drawn by GetRandom from the 100 and 1500 ms bounds, so lower
                // bounds give faster flicker.
                m_light_timer = m_game.GetRandom(m_light_timeout_min, m_light_timeout_max);

                switch (m_current_scene)
                {
                    case 0:
                        ChangeScene(1);
                        break;
                    case 1:
                        ChangeScene(0);
                        break;
                    case 2:
                        ChangeScene(3);
                        break;
                    case 3:
                        ChangeScene(2);
                        break;

                }
            }
        }
    }
}
