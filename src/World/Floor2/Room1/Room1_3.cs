/*
 * Navigable Room1 view facing the door. Left fades to Room1_2 and down fades to Room1_1. Using the
 * door region fades to black into Hallway_2 with the door-open sound at volume 0.2. Event handling
 * only forwards to the base view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor2.Room1
{
    class Room1_3 : View
    {
        public Room1_3( Game game, Area room )
            : base( game, room )
        {
            m_name = "Room1_3";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "Room1/vinkel_door" ) ) );
            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Setup()
        {
            m_left_trigger = new ViewTrigger( m_game,
                this,
                m_room.GetView( "Room1_2" ),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT );

            m_down_trigger = new ViewTrigger( m_game,
                this,
                m_room.GetView( "Room1_1" ),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT );

            ViewTrigger vt = new ViewTrigger( m_game,
                this,
                m_room.GetView( "Hallway_2" ),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
            vt.m_sound = m_game.m_door_open;
            vt.m_sound_vol = 0.2f;
            // The hit region comes from a collision asset loaded through the room's content loader
            // rather than from a fixed rectangle. The door transition is not added to m_triggers
            // and fires only through this trigger.
            CursorTrigger use = new CursorTrigger( m_game,
                m_room.m_CL,
                m_room.m_content_path + "Room1/Collision/kollision_door",
                vt,
                Trigger.TRIGGER_TYPE.USE );
            m_triggers.Add( use );
        }

        public override void HandleEvent( string s_event )
        {
            base.HandleEvent( s_event );
        }
    };
}
