/*
 * Navigable bedroom view with two backdrops, the plain room and a refill version, and two zoom
 * hotspots. Setup rebuilds its triggers and then restores the saved "Refill" state, which the
 * close-up view Bedroom_1_2_1 sets to "1". State "1" shows the refill backdrop and enables the
 * second hotspot, and state "2" turns both back off. The hotspot indexes 0 and 1 used throughout
 * follow the order in which Setup adds the triggers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game.World.Floor1.Apartment1.Bedroom
{
    class Bedroom_1 : View
    {
        public Bedroom_1(Game game, Area room) : base(game, room)
        {
            m_name = "Bedroom_1";

            // Scene 0 is the plain room and scene 1 the refill version; HandleRefill and
            // HandleRefillRemoved switch between these two indexes.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/view1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/view1_refill")));

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            m_right_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_3"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            ViewTrigger v = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            CursorTrigger t = new CursorTrigger(m_game, new Rectangle(440, 265, 540, 310), v, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(t);

            // Added second, so this is m_triggers[1], the entry every refill handler toggles;
            // reordering the adds would retarget them.
            v = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            t = new CursorTrigger(m_game, new Rectangle(265, 85, 475, 250), v, Trigger.TRIGGER_TYPE.ZOOM);
            t.m_enabled = false;    // enable this when the photo polaroid item is found
            m_triggers.Add(t);

            if (m_game.m_inventory.FindItem("Photo") == true)
            {
                m_triggers[1].m_enabled = true;
            }

            // These checks run after the Photo check and so override it: with the Photo in
            // inventory but state "2", the hotspot ends up disabled.
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_2.Refill") == "1")
            {
                HandleRefill();
            }

            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_2.Refill") == "2")
            {
                HandleRefillRemoved();
            }
        }

        protected void HandleRefill()
        {
            m_triggers[1].m_enabled = true;
            ChangeScene(1);
        }

        protected void HandleRefillRemoved()
        {
            m_triggers[1].m_enabled = false;
            ChangeScene(0);
        }

        public override void Reset()
        {
            base.Reset();

            // While the tutorial prompt is pending, input, cursor and inventory are turned off and
            // the game moves into the ASK_TUTORIAL state.
            if (m_game.m_game_data.GetState("AskTutorial") == "1")
            {
                m_game.m_input_enabled = false;
                m_game.m_show_cursor = false;
                m_game.m_inventory_enabled = false;
                m_game.m_state = Game.GAME_STATE.ASK_TUTORIAL;
            }

            m_game.m_hud.ClearAlpha();
            m_game.HandleEvent("onLeaveBathroom");
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Returns to the plain room and disables the hotspot without writing the saved
                // state.
                case "PickupRefill":
                    m_triggers[1].m_enabled = false;
                    ChangeScene(0);
                    break;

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
                // Handled here only while the refill state has never been set (empty); once it is
                // "1" or "2" the use falls through to the base handler.
                case "Photo":
                    if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_2.Refill") == "")
                    {
                        m_game.m_hud.ShowText("The bookshelf appears in this photo.", m_use_text_fade);
                        return true;
                    }
                    break;
            }

            return base.HandleUseEvent(s_event);
        }
    }
}
