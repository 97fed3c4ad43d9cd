/*
 * Defines a navigable bedroom view with one picture that faces the bathroom door. Setup wires the
 * left navigator arrow back to Bedroom_1 with a plain fade. It also adds a clickable door area
 * that fades to black into Bathroom_1 while the door sound plays at 0.2 volume.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor1.Apartment1.Bedroom
{
    class Bedroom_3 : View
    {
        public Bedroom_3(Game game, Area room)
            : base(game, room)
        {
            m_name = "Bedroom_3";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/view_bathroom")));

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }
        public override void Clear()
        {
            base.Clear();
        }
        public override void Setup()
        {
            // view triggers
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // cursor triggers
            ViewTrigger vtrigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vtrigger.m_sound = m_game.m_door_open;
            vtrigger.m_sound_vol = 0.2f;
            // XNA Rectangle takes x, y, width and height, so the door area spans x 275 to 640 and
            // y 85 to 360.
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(275, 85, 365, 275), vtrigger, Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
        }
        public override void Reset()
        {
            base.Reset();
        }
    }
}
