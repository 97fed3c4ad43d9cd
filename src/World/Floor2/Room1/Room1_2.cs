/*
 * Manages a room view with a zoom into Room1_2_1_1, a second zoom into Room1_2_2 that opens after
 * that zoom's game is completed, and a code paper pickup. Progress is kept in two saved states.
 * State becomes "1" on Room1_2_1.onGameCompleted and "2" on PickupKey, and NoNote becomes "1" once
 * the paper is taken. Setup builds the three triggers in a fixed order and then replays these
 * states, so a revisit shows the same triggers and scene.
 */
using Microsoft.Xna.Framework;

namespace Game.World.Floor2.Room1
{
    class Room1_2 : View
    {
        public Room1_2(Game game, Area room)
            : base(game, room)
        {
            m_name = "Room1_2";

            // Scene 0 shows the note and scene 1 shows the room without it, which HandleNoNote
            // selects.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/vinkel2_note")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/vinkel2")));

            m_enable_navigator = true;

            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Setup()
        {
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            m_right_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_3"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            ViewTrigger viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_2_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // The first zoom fades to black and attaches the Room1_2_1_1.ResetGame event to the
            // transition.
            viewtrigger.m_event = "Room1_2_1_1.ResetGame";
            // Both zoom triggers use the same collision asset for their hit area, so only their
            // enabled flags decide which of them responds.
            CursorTrigger trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Room1/Collision/kollision_spel",
                viewtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_triggers.Add(trigger);

            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_2_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Room1/Collision/kollision_spel",
                viewtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            trigger = new CursorTrigger(m_game, new Rectangle(144, 215, 200, 237), "CodePaper", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(trigger);

            // The two checks compare the same state with "1" and "2", so at most one of them runs.
            if (m_game.m_game_data.GetState("Floor2.Room1_2.State") == "1")
            {
                HandleState(1);
            }
            if (m_game.m_game_data.GetState("Floor2.Room1_2.State") == "2")
            {
                HandleState(2);
            }

            if (m_game.m_game_data.GetState("Floor2.Room1_2.NoNote") == "1")
            {
                HandleNoNote();
            }
        }

        public override void Reset()
        {
            base.Reset();

            // The inventory is switched on every time this view is reset.
            m_game.m_inventory_enabled = true;
        }

        /// <summary>
        /// State 1 turns the first zoom off and the second on, and state 2 turns both off. Any
        /// other value changes nothing.
        /// </summary>
        protected void HandleState(int state)
        {
            switch (state)
            {
                case 1:
                    m_triggers[0].m_enabled = false; // zoom trigger to open it
                    m_triggers[1].m_enabled = true; // expose key zoom trigger
                    break;
                case 2:
                    m_triggers[0].m_enabled = false; // zoom trigger to open it
                    m_triggers[1].m_enabled = false; // expose key zoom trigger
                    break;
            }
        }

        protected void HandleNoNote()
        {
            // The triggers are addressed by index, so this relies on the code paper pickup being
            // the third trigger added in Setup.
            m_triggers[2].m_enabled = false; // getCodePaper trigger
            ChangeScene(1); // the no note scene
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Room1_2_1.onGameCompleted":
                    m_game.m_game_data.SetState("Floor2.Room1_2.State", "1");
                    HandleState(1);
                    break;
                case "PickupKey":
                    m_game.m_game_data.SetState("Floor2.Room1_2.State", "2");
                    HandleState(2);
                    break;
                case "CodePaper":
                    m_game.m_inventory.AskPickup("CodePaper");
                    break;
                case "PickupCodePaper":
                    m_game.m_inventory.AddItem("CodePaper");

                    m_game.m_game_data.SetState("Floor2.Room1_2.NoNote", "1");
                    HandleNoNote();

                    // Passes 0, the scene that still showed the note, as the scene to fade from.
                    FadeFromScene(0);
                    m_game.onCursorOut();
                    break;
            }

            base.HandleEvent(s_event);
        }

    }
}
