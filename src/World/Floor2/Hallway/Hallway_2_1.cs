/*
 * Close view of the second-floor hallway with two doors: the first can be zoomed into
 * Hallway_2_1_1 and the second opens into Room1_1. The scene shows the first door locked or, once
 * the saved flag Floor2.Hallway.Door1Unlocked is "1", the unlocked image; Setup restores that
 * image on entry, and HandleEvent switches to it when the Hallway_2_1_1.onDoorUnlocked event
 * arrives.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game.World;
using SGSCore;

namespace Game.World.Floor2.Hallway
{
    class Hallway_2_1 : View
    {
        //---------------------------------------------------------------------------------------
        //
        //
        //---------------------------------------------------------------------------------------
        public Hallway_2_1(Game game, Area room) : base(game, room)
        {
            m_name = "Hallway_2_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Hallway/view2")));
            // Scene 1, the view2_key image, is the one shown after the unlock.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Hallway/view2_key")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Hallway_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            ViewTrigger view_trigger = new ViewTrigger(m_game, this, m_room.GetView("Hallway_2_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // Index 0: zooming on the first door leads to Hallway_2_1_1; its hit area comes from
            // the door1_collision asset instead of a rectangle.
            CursorTrigger trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Hallway/Collision/door1_collision", view_trigger, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(trigger);

            // Index 1 uses the same door area but starts disabled; while enabled it raises the
            // Hallway_2_1.onDoor1 event.
            trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Hallway/Collision/door1_collision", "Hallway_2_1.onDoor1", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            // Index 2: the second door fades to black into Room1_1 with the door-open sound at
            // volume 0.2.
            view_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            view_trigger.m_sound = m_game.m_door_open;
            view_trigger.m_sound_vol = 0.2f;
            trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Hallway/Collision/door2_collision", view_trigger, Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);

            // Any value other than "1" keeps scene 0.
            if (m_game.m_game_data.GetState("Floor2.Hallway.Door1Unlocked") == "1") HandleUnlocked();
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        protected void HandleUnlocked()
        {
            // Only the image changes; the triggers keep their enabled state.
            ChangeScene(1);
        }
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Hallway_2_1_1.onDoorUnlocked":
                    HandleUnlocked();
                    break;
            }

            // Every event is also passed on to View, including the unlock event handled above.
            base.HandleEvent(s_event);
        }
    }
}
