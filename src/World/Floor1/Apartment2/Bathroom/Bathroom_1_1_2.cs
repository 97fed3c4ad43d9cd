/*
 * Bathtub close-up with two backdrops, one showing the shard and one empty, and a small zoom
 * hotspot onto the shard. Picking up the shard saves state "1", and Setup replays that state so
 * the empty tub and the disabled hotspot return on later visits. Reset restores input, inventory
 * and cursor and asks the room to stop the spirit sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;
using System;

namespace Game.World.Floor1.Apartment2.Bathroom
{
    class Bathroom_1_1_2 : View
    {

        public Bathroom_1_1_2(Game game, Area room) : base(game, room)
        {
            m_name = "Bathroom_1_1_2";

            // Index 0 shows the shard and index 1 the empty tub that HandleState(1) selects.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/bathtub_zoom_shard")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/bathtub_zoom_empty")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            //setup all triggers for the scene
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_event = "Bathroom_1_1_2.onBack";

            ViewTrigger v = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1_2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            CursorTrigger t = new CursorTrigger(m_game, new Rectangle(325, 270, 355, 330), v, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_triggers.Add(t);

            // Must follow the add above, because HandleState(1) disables m_triggers[0].
            if(m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom_1_1_2.State") == "1")
            {
                HandleState(1);
            }
        }

        public override void Reset()
        {
            base.Reset();
            m_game.m_input_enabled = true;
            m_game.m_inventory_enabled = true;
            m_game.m_show_cursor = true;
            m_room.HandleEvent("onStopSpiritSound");
        }

        protected void HandleState(int state)
        {
            // Only state 1 is handled; any other value leaves the hotspot and scene as they are.
            switch (state)
            {
                case 1:
                    m_triggers[0].m_enabled = false;
                    ChangeScene(1);
                    break;
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "PickupShard":
                    // Saved before it is applied, so a later Setup re-creates the same empty-tub
                    // result.
                    m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom_1_1_2.State", "1");
                    HandleState(1);
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            //update the view
            base.Update(elapsed);
        }
    }
}
