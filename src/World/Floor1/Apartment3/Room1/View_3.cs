/*
 * A navigable view showing one still image. Its right and down directions fade out to View_2 and
 * View_1, which are looked up by name in the same room. Using the door region of the screen only
 * shows a "locked" message.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Floor1.Apartment3.Room1
{
    class View_3 : View
    {
        #region CONSTRUCTORS

        public View_3( Game game, Area room )
            : base( game, room )
        {
            m_name = "View_3";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "view3" ) ) );
            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        #endregion

        #region PUBLIC METHODS

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_right_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_2" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT );
            m_down_trigger = new ViewTrigger( m_game, this, m_room.GetView( "View_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT );
            // The region spans x 215 to 665 over the full view height. Using it raises
            // "View_3.onDoor", which HandleEvent below answers.
            CursorTrigger cursor_trigger = new CursorTrigger( m_game, new Rectangle( 215, 0, 450, Game.VIEW_RECT.Height ), "View_3.onDoor", Trigger.TRIGGER_TYPE.USE );
            m_triggers.Add( cursor_trigger );
        }

        public override void HandleEvent( string s_event )
        {
            switch ( s_event )
            {
                case "View_3.onDoor":
                    m_game.m_hud.ShowText( "It's locked!", m_use_text_fade );
                    break;
            }
            // Base handling runs after the local case, so events matched here and events not
            // matched here both still reach View.
            base.HandleEvent( s_event );
        }

        #endregion
    }
}
