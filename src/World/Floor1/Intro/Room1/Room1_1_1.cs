/*
 * An intro view with no HUD, cursor or inventory that moves straight on to Room1_2. On each Reset
 * it records the saved view and fires its proceed trigger with the LEFT transition type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor1.Intro.Room1
{
    class Room1_1_1 : View
    {
        #region CONSTRUCTORS

        public Room1_1_1( Game game, Area room )
            : base( game, room )
        {
            m_name = "Room1_1_1";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "Room1/0001" ) ) );
            m_left_animation = (TextureAnimation)m_room.m_CL.GetContent( m_room.m_content_path + "Room1/Animations/View1to2/" );
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }

        #endregion

        #region PUBLIC METHODS

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger( m_game, this, m_room.GetView( "Room1_2" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.LEFT );
        }

        public override void Reset()
        {
            base.Reset();
            // The saved view name is "Room1_1", not this view's own name "Room1_1_1".
            m_game.m_game_data.m_view = "Room1_1";
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;
            // Setup must have run before Reset, because m_proceed_trigger is only assigned there.
            m_game.ActivateTrigger( m_proceed_trigger );
        }

        #endregion
    }
}
