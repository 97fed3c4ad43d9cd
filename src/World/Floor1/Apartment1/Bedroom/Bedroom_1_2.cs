/*
 * A close-up view with two scenes: scene 0 uses the norefill texture and scene 1 the refill
 * texture. The saved state Floor1.Apartment1.Bedroom_1_2.Refill drives it. The state is empty
 * before anything happens, "1" once the refill is present and "2" after pickup. Setup and the
 * event handlers keep the shown scene and the pickup hotspot in line with that state.
 */
using Microsoft.Xna.Framework;

namespace Game.World.Floor1.Apartment1.Bedroom
{
    class Bedroom_1_2 : View
    {

        public Bedroom_1_2(Game game, Area room)
            : base(game, room)
        {
            m_name = "Bedroom_1_2";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bokhylla_zoom_norefill")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bokhylla_zoom_refill")));


            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }



        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // The pickup hotspot covers x 300–640 and y 110–350, since an XNA Rectangle is
            // position plus size. It fires "Refill" and starts disabled. It must stay at index 0,
            // because HandleRefill and the pickup case address it as m_triggers[0].
            CursorTrigger ct = new CursorTrigger(m_game, new Rectangle(300, 110, 340, 240), "Refill", Trigger.TRIGGER_TYPE.USE);
            ct.m_enabled = false;

            m_triggers.Add(ct);

            // This is index 1; HandleUseEvent activates it as m_triggers[1] to open Bedroom_1_2_1.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1_2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(vt);

            // Restores the refill display whenever the view is set up while the state is "1".
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_2.Refill") == "1")
            {
                HandleRefill();
            }
        }


        public override void Reset()
        {
            base.Reset();
            m_game.m_inventory_enabled = true;
        }

        /// <summary>
        /// Shows the refill by enabling the pickup hotspot and switching to scene 1.
        /// </summary>
        protected void HandleRefill()
        {
            m_triggers[0].m_enabled = true;
            ChangeScene(1);
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Refill":
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                // Adds the item and records state "2", so Setup no longer restores the refill and
                // the Photo use stops working. It also sets the hallway rope state, disables the
                // hotspot and fades from scene 1 back to scene 0.
                case "PickupRefill":
                    m_game.m_inventory.AddItem("Refill");
                    m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1_2.Refill", "2");
                    m_game.m_game_data.SetState("Floor2.Hallway.RopeState", "1");
                    m_triggers[0].m_enabled = false;
                    ChangeScene(0);
                    FadeFromScene(1);
                    m_game.onCursorOut();
                    break;
                // Applies the same display change as the saved-state path in Setup, without
                // waiting for the view to be set up again.
                case "Bedroom_1_2_1.onRefill":
                    HandleRefill();
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                // Using the Photo only works while the refill state is still the empty string. In
                // that case it opens Bedroom_1_2_1 and reports the use as handled; otherwise it
                // falls through to the base handling.
                case "Photo":
                    if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_2.Refill") == "")
                    {
                        m_game.ActivateTrigger(m_triggers[1]);
                        return true;
                    }
                    break;
            }
            return base.HandleUseEvent(s_event);
        }
    }
}
