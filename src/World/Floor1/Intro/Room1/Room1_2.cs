/*
 * A still intro view showing the proceed HUD. Its proceed trigger fades to black into Hallway1_1
 * and plays the game's door-open sound at volume 0.2.
 */
using Microsoft.Xna.Framework;

namespace Game.World.Floor1.Intro.Room1
{
    class Room1_2 : View
    {
        #region CONSTRUCTORS

        public Room1_2( Game game, Area room )
            : base( game, room )
        {
            m_name = "Room1_2";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "Room1/water_room_view_2" ) ) );
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.PROCEED;
        }

        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger( m_game, this, m_room.GetView( "Hallway1_1" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
            m_proceed_trigger.m_sound = m_game.m_door_open;
            m_proceed_trigger.m_sound_vol = 0.2f;
        }

        #endregion
    }
}
