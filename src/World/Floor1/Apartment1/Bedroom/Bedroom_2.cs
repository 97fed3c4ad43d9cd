/*
 * Bedroom view facing the door: the right arrow returns to Bedroom_1, and clicking the door leaves
 * the apartment for the hallway area.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game.World.Floor1.Apartment1.Bedroom
{
    class Bedroom_2 : View
    {
        public Bedroom_2(Game game, Area room) : base(game, room)
        {
            m_name = "Bedroom_2";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/view_door")));

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_right_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // Uses an event instead of a view trigger because leaving needs an area change, which
            // HandleEvent performs.
            CursorTrigger t = new CursorTrigger(m_game, new Rectangle(235, 20, 380, 340), "Bedroom_2.onDoor", Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(t);
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Bedroom_2.onDoor":
                    // The noDoll event is raised game-wide before ChangeArea moves to the
                    // hallway's FrontView_1.
                    m_game.HandleEvent("Floor1.Apartment1.Bedroom_1_1.noDoll");
                    m_game.ChangeArea("Floor1.Hallway", "FrontView_1", true);
                    break;
            }

            base.HandleEvent(s_event);
        }
    }
}
