/*
 * Shows a close-up of a key that the player can pick up. A use trigger covering the whole view
 * fires the "Key" event. That event only asks the inventory about picking the key up. The key is
 * added, and the view goes back to Room1_2, only when a "PickupKey" event arrives.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor2.Room1
{
    /// <summary>
    /// Zoomed in key
    /// </summary>
    class Room1_2_2 : View
    {
        public Room1_2_2(Game game, Area room) : base(game, room)
        {
            m_name = "Room1_2_2";

             // Add zoom image
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture( m_room.m_content_path + @"Room1/key_zoom")));
           
            // With the navigator off and only the back control shown, the player leaves through
            // m_back_trigger or by taking the key.
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        //////////////////////////////////////////////////////////////////////////
        // Setup()
        //////////////////////////////////////////////////////////////////////////
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // Add item trigger
            CursorTrigger cursor_trigger = new CursorTrigger(m_game, Game.VIEW_RECT, "Key", Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(cursor_trigger);
        }

        //////////////////////////////////////////////////////////////////////////
        // Reset()
        //////////////////////////////////////////////////////////////////////////
        public override void Reset()
        {
            base.Reset();

            // Turns the inventory on each time this view is reset, since the pickup goes through
            // it.
            m_game.m_inventory_enabled = true;
        }

        //////////////////////////////////////////////////////////////////////////
        // HandleEvent()
        //////////////////////////////////////////////////////////////////////////
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Ask Inventory to pickup item
                case "Key":
                    // Only asks about the pickup; the key is not added to the inventory in this
                    // case.
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupKey":
                    m_game.m_inventory.AddItem("Key");
                    // Once the key is taken, the back trigger is fired directly, which fades out
                    // to Room1_2 without the player pressing back.
                    m_game.ActivateTrigger(m_back_trigger);
                    break;
            }

            // The base handler also runs for "Key" and "PickupKey".
            base.HandleEvent(s_event);
        }
    }
}
