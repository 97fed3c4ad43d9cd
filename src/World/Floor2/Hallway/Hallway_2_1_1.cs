/*
 * Shows a close-up of a locked door that the player opens by using the Key item on it. The view
 * has two scenes, the plain lock and the lock with the key in it. Setup adds two use triggers over
 * the same rectangle: the first reports that the door is locked, and the second is disabled and
 * leads to Room2_1. HandleUnlocked switches which of the two is enabled and shows the key scene.
 * It runs from HandleUseEvent when the key is used, and again from Setup when the stored game
 * state already says the door is unlocked, so the unlock survives leaving and reloading the view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor2.Hallway
{
    /// <summary>
    /// Locked door close up
    /// </summary>
    class Hallway_2_1_1 : View
    {
        private SoundEffect m_unlock_sound;

        public Hallway_2_1_1(Game game, Area room) : base(game, room)
        {
            m_name = "Hallway_2_1_1";

            // Add zoom image
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Hallway/lock_zoom")));

            // Add zoom image
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Hallway/lock_zoom_key")));

            // This sound is played only at the moment the key is used. Clear releases it.
            m_unlock_sound = m_room.m_CL.LoadSound("Sound/door_lock_opens");
            
            // The close-up view turns off the navigator and shows only the HUD back control, so
            // the way out is m_back_trigger.
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        //////////////////////////////////////////////////////////////////////////
        // Clear()
        //////////////////////////////////////////////////////////////////////////
        public override void Clear()
        {
            m_unlock_sound = null;
            base.Clear();
        }

        //////////////////////////////////////////////////////////////////////////
        // Setup()
        //////////////////////////////////////////////////////////////////////////
        public override void Setup()
        {
            // Going back fades out to the hallway view Hallway_2_1.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Hallway_2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            
            // use cursor trigger
            CursorTrigger cursor_trigger = new CursorTrigger(m_game, new Rectangle(215, 145, 330, 360), "Hallway_2_1_1.onLock", Trigger.TRIGGER_TYPE.USE);
            // This is trigger index 0. HandleUnlocked depends on that index, so the order of these
            // Add calls matters.
            m_triggers.Add(cursor_trigger);

            // use cursor trigger
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("Room2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_sound = m_game.m_door_open;
            vt.m_sound_vol = 0.2f;
            // The door trigger covers the same area as the lock trigger, from x 215 to 545 and y
            // 145 to 505. This works because only one of the two is enabled at a time.
            cursor_trigger = new CursorTrigger(m_game, new Rectangle(215, 145, 330, 360), vt, Trigger.TRIGGER_TYPE.USE);
            // This is trigger index 1. It starts disabled and is enabled only by HandleUnlocked.
            cursor_trigger.m_enabled = false;
            m_triggers.Add(cursor_trigger);

            // The unlocked state is read again on every Setup, so the door stays open after the
            // view is rebuilt. Any value other than "1" leaves it locked.
            if (m_game.m_game_data.GetState("Floor2.Hallway.Door1Unlocked") == "1")
            {
                HandleUnlocked();
            }
        }

        //////////////////////////////////////////////////////////////////////////
        // Reset()
        //////////////////////////////////////////////////////////////////////////
        public override void Reset()
        {
            base.Reset();

            // Sets the stored current view to the hallway, not to this close-up.
            m_game.m_game_data.m_view = "Hallway_2_1";
        }

        //////////////////////////////////////////////////////////////////////////
        /// HandleUnlocked()
        //////////////////////////////////////////////////////////////////////////
        protected void HandleUnlocked()
        {
            // Disables the "It's locked" trigger and enables the door trigger, so clicking the
            // lock now opens the door into Room2_1.
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = true;
            // Scene 1 is the lock with the key in it, as added second in the constructor.
            ChangeScene(1);
        }

        //////////////////////////////////////////////////////////////////////////
        // HandleEvent()
        //////////////////////////////////////////////////////////////////////////
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Hallway_2_1_1.onLock":
                    m_game.m_hud.ShowText("It's locked.", m_use_text_fade);
                break;
            }

            // The base handler runs for every event, including the one handled here.
            base.HandleEvent(s_event);
        }

        //////////////////////////////////////////////////////////////////////////
        // HandleUseEvent()
        //////////////////////////////////////////////////////////////////////////
        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Key":
                    // The key is used up here, so this case can run at most once per key held.
                    m_game.m_inventory.RemoveItem("Key");
                    // This state is what Setup checks, so the unlock is kept for later visits.
                    m_game.m_game_data.SetState("Floor2.Hallway.Door1Unlocked", "1");
                    // Broadcasts the unlock through the game so that other code can react to it.
                    m_game.HandleEvent("Hallway_2_1_1.onDoorUnlocked");
                    m_game.PlaySound(m_unlock_sound);
                    
                    HandleUnlocked();     

                    // Fades from scene 0 to scene 1, which HandleUnlocked has just selected.
                    FadeFromScene(0); // fade out lock close up
                    m_game.onCursorOut(); // clear
                    // Returning true marks the key use as handled, so base.HandleUseEvent is not
                    // called for it.
                    return true;
            }

            return base.HandleUseEvent(s_event);
        }
    }
}
