/*
 * Zoomed view into the opened box in Room2 where the hacksaw blade can be taken. Reset turns
 * input, inventory and cursor back on and records Room2_2 as the current view in the game data;
 * the whole screen acts as a single use trigger, and taking the blade stores
 * Floor2.Room2_2.NoBlade and cross-fades to the empty box.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game.World;
using SGSCore;
using Game.Inventory.Items;

namespace Game.World.Floor2.Room2
{
    class Room2_2_BoxOpen : View
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public Room2_2_BoxOpen(Game game, Area room) : base(game, room)
        {
            m_name = "Room2_2_BoxOpen";

            // Scene 0 shows the blade and scene 1 the empty box.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2_box_zoom_blade")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2_box_zoom_empty")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Clear()
        {
            base.Clear();
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Reset()
        {
            base.Reset();

            // Records the parent view Room2_2 instead of this view's own name.
            m_game.m_game_data.m_view = "Room2_2"; // we're back at Room2_2

            // Input, inventory and cursor are turned back on whenever this view is entered.
            m_game.m_input_enabled = true;
            m_game.m_inventory_enabled = true;
            m_game.m_show_cursor = true;
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // The trigger covers the whole view rectangle, so a use click anywhere in the view
            // raises Blade.
            CursorTrigger trigger = new CursorTrigger(m_game, Game.VIEW_RECT, "Blade", Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Blade":
                    // This event only asks; the blade is added when the PickupBlade event arrives.
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupBlade":
                    // Blade is the id the hacksaw handle lists as its combine partner, with
                    // HackSawComplete as the result.
                    m_game.m_inventory.AddItem("Blade");
                    m_game.m_game_data.SetState("Floor2.Room2_2.NoBlade", "1");
                    m_triggers[0].m_enabled = false;
                    ChangeScene(1);
                    // Cross-fades from the blade image to the empty box instead of cutting.
                    FadeFromScene(0);
                    m_game.onCursorOut();
                    break;
            }

            base.HandleEvent(s_event);
        }
    }
}
