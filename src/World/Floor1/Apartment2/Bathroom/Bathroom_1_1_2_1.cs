/*
 * Zoomed view of the bathtub with a shard to pick up. Clicking the shard region asks the inventory
 * for a pickup prompt. On the PickupShard event the item is added and the back trigger fades out
 * to Bathroom_1_1_2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Game;
namespace Game.World.Floor1.Apartment2.Bathroom
{
    class Bathroom_1_1_2_1 : View
    {
        //
        // Create a scene for a specifik view.
        public Bathroom_1_1_2_1(Game game, Area room) : base(game, room)
        {
            m_name = "Bathroom_1_1_2_1";
            //
            // Load scene.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/bathtub_shard_zoom")));
            //
            // Disable navigator.
            m_enable_navigator = false; 
            //
            // Set HUD state.
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        //
        // Release resources.
        public override void Clear()
        {
            base.Clear();
        }

        //
        // Initialise scene triggers.
        public override void Setup()
        {
            //
            // Setup ViewTriggers.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            //
            // Setup CursorTriggers.
            CursorTrigger c = new CursorTrigger(m_game, new Rectangle(270, 35, 360, 245), "Shard", Trigger.TRIGGER_TYPE.USE);
            
            // The clickable area runs from x 270 to 630 and from y 35 to 280, and it raises the
            // event "Shard".
            m_triggers.Add(c);
        }

        //
        // Reset timers.
        public override void Reset()
        {
            base.Reset();
            // The saved view name is set to the parent view rather than this close-up.
            m_game.m_game_data.m_view = "Bathroom_1_1_2";
        }

        //
        // Handle events which occur in this scene.
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Shard":
                    // The item id passed is the event name "Shard". The PickupShard case below
                    // then adds it.
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                case "PickupShard":
                    m_game.m_inventory.AddItem("Shard");
                    // After adding the shard, the view leaves at once through the same trigger the
                    // Back button uses.
                    m_game.ActivateTrigger(m_back_trigger);
                    break;
            }
            base.HandleEvent(s_event);
        }
    }
}
