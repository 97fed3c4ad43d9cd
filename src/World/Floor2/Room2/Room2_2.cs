/*
 * Runs a room view whose contents change as the puzzle progresses: a locker that opens onto a note
 * and a box, a blade, a note on the table and a hand. Setup builds the navigation and cursor
 * triggers plus two hidden items. It then replays saved game-state flags through the same Handle
 * methods that live events call, so a revisited view matches progress. Those methods switch
 * triggers and items by their list position, HandleEvent maps incoming events onto them, and Draw
 * paints extra sprites for the flags on top of the current scene.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using SGSCore;

namespace Game.World.Floor2.Room2
{
    class Room2_2 : View
    {
        private Texture2D m_blade;
        private Texture2D m_table_note;
        private Texture2D m_hand;
        private bool m_show_table_note;
        private bool m_show_hand;

        public Room2_2(Game game, Area room) : base(game, room)
        {
            m_name = "Room2_2";
            
            // Scene 0 shows the closed locker; HandleLockerUnlocked switches to scene 1, the open
            // locker.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2_locker_open2")));

            m_blade = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2_blade_240x110");
            m_table_note = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/table_note_387x196");
            m_hand = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2_hand415x144");

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            m_blade = null;
            m_table_note = null;
            m_hand = null;

            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();
            m_game.m_input_enabled = true;
            m_game.m_inventory_enabled = true;
            m_game.m_show_cursor = true;
            // Turns on input, the inventory and the cursor for this interactive view, then raises
            // the reset events for the locker and box close-up views through the game.
            m_game.m_update_cursor = true;

            // Locker
            m_game.HandleEvent("Room2_2_Lock.onReset");
            
            // Box
            m_game.HandleEvent("Room2_2_Box.onReset");
            
         }

        public override void Setup()
        {
            // Right trigger
            m_right_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_3"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            m_right_trigger.m_render_to_scene = true;
            // Left trigger
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            m_left_trigger.m_render_to_scene = true;

            // Locker trigger
            ViewTrigger lockerTrigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2_Lock"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            lockerTrigger.m_render_to_scene = true;
            // Cursor triggers are added in a fixed order that the Handle methods index by: 0
            // locker, 1 note, 2 open box, 3 knife box, 4 table note. Rectangles are given as x, y,
            // width, height.
            CursorTrigger cursorTrigger = new CursorTrigger(m_game, new Rectangle(200, 45, 325, 225), lockerTrigger, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(cursorTrigger);

            // Note trigger
            cursorTrigger = new CursorTrigger(m_game, new Rectangle(150, 100, 190, 145), "TranslationSymbols", Trigger.TRIGGER_TYPE.USE_SMALL);
            cursorTrigger.m_enabled = false;
            m_triggers.Add(cursorTrigger);

            // Open box trigger
            ViewTrigger boxTrigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2_Box"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            boxTrigger.m_render_to_scene = true;
            // The open box trigger and the knife box trigger share one rectangle;
            // HandleBoxUnlocked swaps which of the two is enabled, so only one responds.
            cursorTrigger = new CursorTrigger(m_game, new Rectangle(212, 98, 310, 130), boxTrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            cursorTrigger.m_enabled = false;
            m_triggers.Add(cursorTrigger);

            // Knife box trigger
            ViewTrigger knifeBoxTrigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2_BoxOpen"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            knifeBoxTrigger.m_render_to_scene = true;
            cursorTrigger = new CursorTrigger(m_game, new Rectangle(212, 98, 310, 130), knifeBoxTrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            cursorTrigger.m_enabled = false;
            m_triggers.Add(cursorTrigger);

            // Take note from table trigger
            ViewTrigger tableNoteTrigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2_Table"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            tableNoteTrigger.m_render_to_scene = true;
            cursorTrigger = new CursorTrigger(m_game, new Rectangle(350, 75, 485, 255), tableNoteTrigger, Trigger.TRIGGER_TYPE.ZOOM);
            cursorTrigger.m_enabled = false;
            m_triggers.Add(cursorTrigger);

            // State items
            ViewItem noteItem = new ViewItem("TranslationSymbols", m_game, m_room.m_CL, m_room.m_content_path + "Room2/view2_locker_open1", new Rectangle(300, 200, 80, 90));
            // Both items start removed and are put in the SCENE state only when the locker is
            // unlocked.
            noteItem.Remove();
            m_items.Add(noteItem);

            ViewItem knifeBoxItem = new ViewItem("Room2_2.BoxItem", m_game, m_room.m_CL, m_room.m_content_path + "Room2/view2_locker_open1", new Rectangle(394, 152, 246, 112));
            knifeBoxItem.Remove();
            m_items.Add(knifeBoxItem);

            // Handle states
            if (m_game.m_game_data.GetState("Floor2.Room2_2.LockerUnlocked") == "1")
            {
                // Flags are replayed in this order because later handlers undo earlier ones. With
                // every flag set, the locker unlock enables triggers 1 and 2, NoNote disables 1,
                // the box unlock disables 2 and enables 3, and NoBlade disables 3, which leaves
                // only the table trigger 4, enabled by Hand.
                HandleLockerUnlocked();
            }

            if (m_game.m_game_data.GetState("Floo2.Room2_2.NoNote") == "1")
            {
                HandleNoNote();
            }

            if (m_game.m_game_data.GetState("Floor2.Room2_2_Box.Unlocked") == "1")
            {
                HandleBoxUnlocked();
            }

            if (m_game.m_game_data.GetState("Floor2.Room2_2.NoBlade") == "1")
            {
                HandleNoBlade();
            }

            if (m_game.m_game_data.GetState("Floor2.Room2_2_Table.Note") == "1")
            {
                HandleTableNote();
            }

            if (m_game.m_game_data.GetState("Floor2.Room2_2.Hand") == "1")
            {
                HandleHand();
            }

        }

        protected void HandleLockerUnlocked()
        {
            // Turns off locker trigger 0 and enables the note and open box triggers, with both
            // items shown on the open-locker scene.
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = true;
            m_triggers[2].m_enabled = true;
            m_items[0].m_state = ViewItem.VIEWITEM_STATE.SCENE;
            m_items[1].m_state = ViewItem.VIEWITEM_STATE.SCENE;
            ChangeScene(1);
        }

        protected void HandleNoNote()
        {
            m_triggers[1].m_enabled = false;
            m_items[0].Remove();
        }

        protected void HandleBoxUnlocked()
        {
            m_triggers[2].m_enabled = false;
            m_triggers[3].m_enabled = true;
            // The box item is removed once the box is open, and trigger 3 now leads to the open
            // box view.
            m_items[1].Remove();
        }

        protected void HandleNoBlade()
        {
            // Disabling trigger 3 also hides the blade sprite, because Draw shows it only while
            // this trigger is enabled.
            m_triggers[3].m_enabled = false;
        }

        protected void HandleTableNote()
        {
            m_show_table_note = true;
        }

        protected void HandleHand()
        {
            // The hand also enables table note trigger 4, which no other path here turns on.
            m_triggers[4].m_enabled = true;
            m_show_hand = true;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Room2_2.onLockerUnlocked":
                    HandleLockerUnlocked();
                    break;

                case "TranslationSymbols":
                    m_game.m_inventory.AskPickup(s_event);
                    break;

                case "PickupTranslationSymbols":
                    m_game.m_inventory.AddItem("TranslationSymbols");
                    // Records the same flag that Setup reads, so the note stays gone on later
                    // visits; then it fades the item out, resets the cursor and reloads the
                    // open-locker texture for scene 1.
                    m_game.m_game_data.SetState("Floo2.Room2_2.NoNote", "1");
                    m_triggers[1].m_enabled = false;
                    m_items[0].FadeOutRemove();
                    m_game.onCursorOut();
                    m_scenes[1].m_texture = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2_locker_open2");
                    break;

                case "Room2_2_Box.onUnlocked":
                    HandleBoxUnlocked();
                    m_scenes[1].m_texture = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2_locker_open2");
                    break;

                case "PickupBlade":
                    HandleNoBlade();
                    m_scenes[1].m_texture = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view2_locker_open2");
                    break;

                case "Room2_2_Table.onNote":
                    HandleTableNote();
                    break;

                case "Room2_2.onShowHand":
                    HandleHand();
                    break;
            }

            // The base handler runs for every event, including those matched above.
            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }

        public override void UpdateLayerAnimations(TimeSpan elapsed)
        {

            base.UpdateLayerAnimations(elapsed);
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
            // Each overlay is skipped while the current scene fades out, so no sprite is painted
            // over a fading scene.
            if (m_triggers[3].m_enabled && m_scenes[m_current_scene].m_fade_state != Scene.FADE_STATE.FADE_OUT)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend);
                // The blade is tied to trigger 3: it shows from the box unlock until the blade is
                // picked up.
                SB.Draw(m_blade, new Rectangle(480, 220, 112, 24), Color.White);
                SB.End();
            }
            if (m_show_table_note && m_scenes[m_current_scene].m_fade_state != Scene.FADE_STATE.FADE_OUT)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_table_note, new Rectangle(774, 392, 116, 22), Color.White);
                SB.End();
            }
            if (m_show_hand && m_scenes[m_current_scene].m_fade_state != Scene.FADE_STATE.FADE_OUT)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_hand, new Rectangle(830, 288, 92, 102), Color.White);
                SB.End();
            }
        }

    }
}
