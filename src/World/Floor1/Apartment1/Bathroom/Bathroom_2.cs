/*
 * Navigable bathroom view with one still scene. Its Setup wires a down move that fades back to
 * Bathroom_1, and a door area that fades to black into Bedroom_1 with a door-open sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Apartment1.Bathroom
{
    class Bathroom_2 : View
    {
        public Bathroom_2( Game game, Area room )
            : base( game, room )
        {
            m_name = "Bathroom_2";
            m_scenes.Add( new Scene(
                m_room.m_CL.LoadTexture( m_room.m_content_path + "Bathroom/vinkel2" ) ) );
            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_down_trigger = new ViewTrigger( m_game,
                this,
                m_room.GetView( "Bathroom_1" ),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT );

            // Door transition into Bedroom_1, using the shared door sound at volume 0.2. It is not
            // added to m_triggers itself; it fires only through the cursor trigger below.
            ViewTrigger vt = new ViewTrigger( m_game,
                this,
                m_room.GetView( "Bedroom_1" ),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
            vt.m_sound = m_game.m_door_open;
            vt.m_sound_vol = 0.2f;
            // A USE action inside the area from x 135 to 645 and y 0 to 360 fires the door
            // transition.
            CursorTrigger use = new CursorTrigger( m_game,
                new Rectangle( 135, 0, 510, 360 ),
                vt,
                Trigger.TRIGGER_TYPE.USE );
            m_triggers.Add( use );
        }

        public override void Reset()
        {
            base.Reset();
        }
    };
}
