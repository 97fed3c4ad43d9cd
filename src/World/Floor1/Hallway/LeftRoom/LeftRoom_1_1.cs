/*
 * Close-up of the left room's door. The clickable shape comes from a collision asset, and using it
 * moves the player into Floor1.Apartment2 at its Bedroom_1 view. The Back button fades out to
 * LeftRoom_1, and navigation is disabled.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Game;
namespace Game.World.Floor1.Hallway.LeftRoom
{
    class LeftRoom_1_1 : View
    {
        //
        // Create a scene for a specifik view.
        public LeftRoom_1_1(Game game, Area room) : base(game, room)
        {
            m_name = "LeftRoom_1_1";
            //
            // Load scene.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "LeftRoom/left_room_door")));
            //
            // Disable navigator.
            m_enable_navigator = false;
            //
            // Set HUD state.
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        //
        // Initialise scene triggers.
        public override void Setup()
        {
            //
            // Setup ViewTriggers.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("LeftRoom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            //
            // Setup CursorTriggers.
            CursorTrigger c = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_room_door_collision", "LeftRoom_1_1.onDoor", Trigger.TRIGGER_TYPE.USE);
            // Only the area inside the collision mask raises "LeftRoom_1_1.onDoor".
            m_triggers.Add(c);
        }

        //
        // Handle events which occur in this scene.
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "LeftRoom_1_1.onDoor":
                    // The area changes to Floor1.Apartment2, opening at Bedroom_1. That
                    // apartment's Bedroom_2 door leads back to the hallway's LeftRoom_1.
                    m_game.ChangeArea("Floor1.Apartment2", "Bedroom_1", true);
                    break;
            }
            // Every event also reaches the base view after the door check.
            base.HandleEvent(s_event);
        }
    }
}
