/*
 * Shows a view of the left room with one spot that can be examined. The down arrow fades back to
 * LeftRoom_1, and clicking the area that starts at x 245, y 65 moves to LeftView_1 with a plain
 * fade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor1.Hallway.LeftRoom
{
    class LeftRoom_2 : View
    {
        public LeftRoom_2(Game game, Area room)
            : base(game, room)
        {
            m_name = "LeftRoom_2";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "LeftRoom/view_3")));

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }
        public override void Setup()
        {
            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("LeftRoom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            ViewTrigger vtrigger = new ViewTrigger(m_game, this, m_room.GetView("LeftView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // Uses the ZOOM trigger type, where the door triggers in the other views use USE.
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(245, 65, 390, 360), vtrigger, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(trigger);
        }
    }
}
