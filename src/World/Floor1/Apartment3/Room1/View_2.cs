/*
 * Navigable room view with a single scene. Setup links the left side to View_3 and the right side
 * to View_1, both with fade-out transitions. There are no cursor triggers, and every event goes
 * straight to the base view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Game;
namespace Game.World.Floor1.Apartment3.Room1
{
    class View_2 : View
    {
        //
        // Create a scene for a specifik view.
        public View_2(Game game, Area room) : base(game, room)
        {
            m_name = "View_2";
            //
            // Load scene.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "view2")));
            //
            // Enable navigator.
            m_enable_navigator = true;
            //
            // Set HUD state.
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        //
        // Release resources.
        public override void Clear()
        {
            // No resources of its own beyond the scene, so clearing is left to the base view.
            base.Clear();
        }

        //
        // Initialise scene triggers.
        public override void Setup()
        {
            //
            // Setup ViewTriggers.
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_3"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // Only left and right triggers are set. The other directions stay as the base view
            // leaves them.
            m_right_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
        }

        public override void HandleEvent(string s_event)
        {
            // There are no events of its own; everything is handled by the base view.
            base.HandleEvent(s_event);
        }
    }
}
