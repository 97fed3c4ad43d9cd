/*
 * Shows the closet seen from inside, looking out. The down arrow returns to Closet_1, and clicking
 * the doorway fades to black into FrontView_1 while the door sound plays and onPlayMusic is set as
 * the trigger's event. Reset asks the area to start its ambient sound before the base reset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor1.Hallway.Closet
{
    class Closet_2 : View
    {
        public Closet_2(Game game, Area room)
            : base(game, room)
        {
            m_name = "Closet_2";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Closet/view_2")));

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }
        public override void Clear()
        {
            base.Clear();
        }
        public override void Setup()
        {
            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Closet_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            ViewTrigger vtrigger = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vtrigger.m_sound = m_game.m_door_open;
            vtrigger.m_sound_vol = 0.2f;
            vtrigger.m_event = "onPlayMusic";
            // The arguments are x, y, width and height, so the doorway covers x 195 to 605 over
            // the full 360-pixel height.
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(195, 0, 410, 360), vtrigger, Trigger.TRIGGER_TYPE.USE);

            m_triggers.Add(trigger);
        }
        public override void Reset()
        {
            m_room.HandleEvent("onPlayAmbient");
            base.Reset();
        }
    }
}
