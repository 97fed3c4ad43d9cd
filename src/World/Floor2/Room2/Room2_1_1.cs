/*
 * Close view of a table in Room2 where a photo and an empty lighter can each be picked up once.
 * Setup builds one small use trigger and one overlay item per object, then hides whatever the
 * saved flags mark as already taken. Picking an object goes through two events: the plain name
 * asks for the pickup, and the Pickup-prefixed name adds it to the inventory, stores its flag,
 * disables its trigger, fades its overlay out and sets the scene texture to the empty table.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Game.World;
using SGSCore;

namespace Game.World.Floor2.Room2
{
    class Room2_1_1 : View
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public Room2_1_1(Game game, Area room) : base(game, room)
        {
            m_name = "Room2_1_1";

            // The base image is the empty table; the objects are drawn on top as view items.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/table_empty")));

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
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // m_render_to_scene is set on the back trigger only in this view.
            m_back_trigger.m_render_to_scene = true;

            // Index 0, the photo: x 270 to 630, y 30 to 150, since Rectangle takes width and
            // height after x and y.
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(270, 30, 360, 120), "Photo", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trigger);

            // Index 1, the lighter: x 210 to 470, y 230 to 495.
            trigger = new CursorTrigger(m_game, new Rectangle(210, 230, 260, 265), "LighterEmpty", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trigger);

            // Both items take their image from the same table_photo_lighter texture, each with its
            // own rectangle.
            ViewItem item = new ViewItem("Photo", m_game, m_room.m_CL, m_room.m_content_path + "Room2/table_photo_lighter", new Rectangle(520, 40, 230, 240));
            m_items.Add(item);

            item = new ViewItem("LighterEmpty", m_game, m_room.m_CL, m_room.m_content_path + "Room2/table_photo_lighter", new Rectangle(400, 440, 140, 120));
            m_items.Add(item);

            // The two flags are checked separately, so either object, both or neither may already
            // be gone.
            if (m_game.m_game_data.GetState("Floor2.Room2_1_1.NoPhoto") == "1") HandleNoPhoto();
            if (m_game.m_game_data.GetState("Floor2.Room2_1_1.NoLighter") == "1") HandleNoLighter();
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        protected void HandleNoPhoto()
        {
            // Trigger 0 is the photo trigger because of the order of the Add calls in Setup.
            m_triggers[0].m_enabled = false;
            RemoveItem("Photo");
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        protected void HandleNoLighter()
        {
            m_triggers[1].m_enabled = false;
            RemoveItem("LighterEmpty");
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Photo":
                    // This event only asks; the photo is added when the PickupPhoto event arrives.
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupPhoto":
                    m_game.m_inventory.AddItem("Photo");
                    // Storing "1" makes Setup call HandleNoPhoto on later visits.
                    m_game.m_game_data.SetState("Floor2.Room2_1_1.NoPhoto", "1");
                    m_triggers[0].m_enabled = false;
                    m_items[0].FadeOutRemove();
                    m_game.onCursorOut();
                    // Sets the current scene's texture to the empty-table image again after the
                    // pickup.
                    m_scenes[m_current_scene].m_texture = (m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/table_empty"));
                    break;

                case "LighterEmpty":
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupLighterEmpty":
                    m_game.m_inventory.AddItem("LighterEmpty");
                    m_game.m_game_data.SetState("Floor2.Room2_1_1.NoLighter", "1");
                    // Trigger 1 is the lighter trigger, matching the order of the Add calls in
                    // Setup.
                    m_triggers[1].m_enabled = false;
                    m_items[1].FadeOutRemove();
                    m_game.onCursorOut();
                    m_scenes[m_current_scene].m_texture = (m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/table_empty"));
                    break;
            }

            // Every event is also passed on to View.
            base.HandleEvent(s_event);
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void UpdateLayerAnimations(TimeSpan elapsed)
        {
            base.UpdateLayerAnimations(elapsed);
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
        }
    }
}
