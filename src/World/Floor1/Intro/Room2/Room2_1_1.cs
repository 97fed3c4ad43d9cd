/*
 * Shows a still picture of a doll with the proceed HUD and no navigator, and the proceed trigger
 * built in Setup fades on to Room2_1_2. Reset leaves input on while hiding the cursor and turning
 * off the inventory, so the player can proceed but has no cursor or inventory here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Floor1.Intro.Room2
{
    class Room2_1_1 : View
    {
        //--------------------------------------------------------//
        /// <summary> Constructor. </summary>
        public Room2_1_1(Game game, Area room) : base(game,room)
        {
            m_name = "Room2_1_1";

            // load scenes.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/doll")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.PROCEED;
        }
        //--------------------------------------------------------//
        /// <summary> Clears the component, deallocates all reasourses. </summary>
        public override void Clear()
        {
            base.Clear();
        }
        //--------------------------------------------------------//
        /// <summary> Add and set up it's triggers. </summary>
        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
        }
        //--------------------------------------------------------//
        /// <summary> Resets the component. </summary>
        public override void Reset()
        {
            // base version;
            base.Reset();

            // Set after base.Reset, so these values are the ones in effect when the view opens.
            m_game.m_input_enabled = true;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;
        }
    }
}
