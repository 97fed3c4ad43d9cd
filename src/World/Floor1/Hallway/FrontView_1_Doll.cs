/*
 * Shows a close-up of the doll in two scenes, one with the hacksaw and one empty, and lets the
 * player take the hacksaw once. Setup adds a USE cursor trigger, then reads the shared game-state
 * key for the doll; when it is "3" or "4", that trigger is disabled and the empty scene shown.
 * Picking up the hacksaw writes "3" to the same key, so later setups start in the empty state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Hallway
{
    class FrontView_1_Doll : View
    {
        public FrontView_1_Doll(Game game, Area room) : base(game, room)
        {
            m_name = "FrontView_1_Doll";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "doll_hacksaw")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "doll_empty")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // XNA Rectangle takes x, y, width and height, so the hot area spans 310 to 725
            // horizontally and 190 to 435 vertically.
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(310, 190, 415, 245), "HackSaw", Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);

            HandleDollState(m_game.m_game_data.GetState("Floor1.Hallway.FrontView_1.DollState"));
        }

        public override void Reset()
        {
            base.Reset();
        }

        protected void HandleDollState(string state)
        {
            switch (state)
            {
                case "3":
                case "4":
                    // Index 0 is the hacksaw trigger, the first one added in Setup.
                    m_triggers[0].m_enabled = false;
                    ChangeScene(1);
                    break;
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "HackSaw":
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupHackSaw":
                    m_game.m_inventory.AddItem("HackSaw");
                    m_game.m_game_data.SetState("Floor1.Hallway.FrontView_1.DollState", "3");
                    HandleDollState("3");
                    FadeFromScene(0);
                    m_game.onCursorOut();
                    break;
            }

            base.HandleEvent(s_event);
        }
    }
}
