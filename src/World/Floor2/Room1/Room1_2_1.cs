/*
 * Zoomed, non-navigable view in which using anywhere asks the player whether to play. Choosing
 * PLAY resets Room1_2_1_1 by event and fades to black into it, while back fades out to Room1_2.
 * Triggers are addressed by position, so the ask trigger must stay first and the game transition
 * second.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor2.Room1
{
    class Room1_2_1 : View
    {
        public Room1_2_1( Game game, Area room )
            : base( game, room )
        {
            m_name = "Room1_2_1";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "Room1/spel_zoom" ) ) );
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger( m_game,
                this,
                m_room.GetView( "Room1_2" ),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT );

            // Covers all of Game.VIEW_RECT, so any USE action on the view raises onAskPlay.
            CursorTrigger use = new CursorTrigger( m_game,
                Game.VIEW_RECT,
                "Room1_2_1.onAskPlay",
                Trigger.TRIGGER_TYPE.USE );
            m_triggers.Add( use );

            ViewTrigger vt = new ViewTrigger( m_game,
                this,
                m_room.GetView( "Room1_2_1_1" ),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );   
            m_triggers.Add( vt );
        }

        public override void Reset()
        {
            base.Reset();

            // Records Room1_2, the view that back navigation leads to, as the current view in game
            // data.
            m_game.m_game_data.m_view = "Room1_2";
        }

        protected void HandleGameCompleted()
        {
            // Turns off the ask trigger at index 0, so the game can no longer be started from this
            // view.
            m_triggers[0].m_enabled = false;
        }

        public override void HandleEvent( string s_event )
        {
            switch( s_event )
            {
                // Cancel needs no handling here, and the event still reaches base.HandleEvent.
                case "Room1_2_1.onCancel":
                    {

                    }
                    break;

                case "Room1_2_1.onAskPlay":
                    {
                        // An empty prompt text, with PLAY and CANCEL mapped to the onPlay and
                        // onCancel events handled in this switch.
                        m_game.m_hud.ShowAsk( "", "PLAY", "CANCEL", "Room1_2_1.onPlay", "Room1_2_1.onCancel", m_use_text_fade );
                    }
                    break;

                case "Room1_2_1.onPlay":
                    {
                        // ResetGame is raised before the transition, so Room1_2_1_1 is reset
                        // before it is entered.
                        m_game.HandleEvent( "Room1_2_1_1.ResetGame" );
                        m_game.ActivateTrigger( m_triggers[ 1 ] );
                    }
                    break;
            }

            base.HandleEvent( s_event );
        }
    };
}
