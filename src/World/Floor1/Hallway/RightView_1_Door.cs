/*
 * Shows a zoomed door view with a back trigger and one use trigger. Using the door raises an
 * ENTER/CANCEL prompt, and choosing enter moves the game to View_1 of the Floor1.Apartment3 area.
 */
using Microsoft.Xna.Framework;

namespace Game.World.Floor1.Hallway
{
    class RightView_1_Door : View
    {
        public RightView_1_Door(Game game, Area room)
            : base(game, room)
        {
            m_name = "RightView_1_Door";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "owhite_door_zoom")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("RightView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // The rectangle starts at x 175, is 475 wide and spans the full view height. It raises
            // the ask event instead of entering straight away.
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(175, 0, 475, Game.VIEW_RECT.Height), "RightView_1_Door.onAskEnter", Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "RightView_1_Door.onAskEnter":
                    m_game.m_hud.ShowAsk("", "ENTER", "CANCEL", "RightView_1_Door.onEnter", "RightView_1_Door.onCancel", m_use_text_fade);
                    break;
                case "RightView_1_Door.onEnter":
                    // The cancel event has no case here and goes straight to base.HandleEvent.
                    m_game.ChangeArea("Floor1.Apartment3", "View_1", false);
                    break;
            }

            base.HandleEvent(s_event);
        }
    }
}
