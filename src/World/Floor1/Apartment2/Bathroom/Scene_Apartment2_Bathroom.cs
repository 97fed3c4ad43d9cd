/*
 * Two close-up views of the bathroom. Bathroom_1_2 shows a zoomed cryptogram with a full-view
 * trigger that offers to pick up the note. Picking it up writes three game-state keys, adds the
 * note to the inventory and switches to the second scene, and later setups read the saved key to
 * restore that state. Bathroom_1_1_1 shows the bathtub, where using the tub raises a drain prompt.
 * Accepting it disables input and runs a frame-driven sequence: fade out, a four-second wait with
 * a sound and a scene change, fade back in, then a handover to the next view through its second
 * trigger.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor1.Apartment2.Bathroom
{
    /// <summary>
    /// Scene 0 shows the note in place and scene 1 shows the view after it is taken;
    /// HandleNoteRemoved selects scene 1.
    /// </summary>
    class Bathroom_1_2 : View
    {
        public Bathroom_1_2(Game game, Area room)
            : base(game, room)
        {
            m_name = "Bathroom_1_2";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + 
                "Bathroom/secret_cryptogram_zoom")));

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + 
                "Bathroom/secret_cryptogram_zoom2")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1"),
                    ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            {
                // Covers the whole view rect. It is the first trigger added, so it sits at
                // m_triggers[0], which HandleNoteRemoved disables.
                CursorTrigger trigger = new CursorTrigger(m_game, Game.VIEW_RECT, "Note", Trigger.TRIGGER_TYPE.USE);
                m_triggers.Add(trigger);
            }

            // A value of "0" marks the note as already taken, so entering the view again starts
            // with the trigger off and scene 1 shown.
            if(m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom_1.Note") == "0")
            {
                HandleNoteRemoved();
            }
        }

        /// <summary>
        /// Depends on the note trigger being at index 0, which holds because Setup adds it first.
        /// </summary>
        protected void HandleNoteRemoved()
        {
            m_triggers[0].m_enabled = false;           
            ChangeScene(1);
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Note":
                    // This only asks; the pickup itself is done in the "PickupNote" case below.
                    m_game.m_inventory.AskPickup("Note");
                    break;
                case "PickupNote":
                    // Records the pickup so Setup can restore it, and also moves two other floor-1
                    // state keys forward.
                    m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom_1.Note", "0");
                    m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom.Spirit", "2");
                    m_game.m_game_data.SetState("Floor1.Hallway.Apartment3Door", "1");
                    m_game.m_inventory.AddItem("Note");
                    HandleNoteRemoved();
                    
                    FadeFromScene(0);

                    // The trigger under the cursor was just disabled, so the cursor-out handler is
                    // called by hand.
                    m_game.onCursorOut();
                    break;
                default:
                    break;
            }

            // Base handling runs for every event, including the ones handled above.
            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }
    }

    /// <summary>
    /// Bathtub close-up with two scenes, blood at index 0 and shard at index 1; the drain sequence
    /// moves from the first to the second.
    /// </summary>
    class Bathroom_1_1_1 : View
    {
        private Microsoft.Xna.Framework.Audio.SoundEffect m_drain_sound;

        /// <summary>
        /// The same animation is played twice: first with the settings it was built with, then
        /// again after m_reverse is cleared.
        /// </summary>
        private AlphaAnimation m_fade_anim;

        /// <summary>
        /// Stays true only while the drain sequence runs; Update and Draw skip their extra work
        /// while it is false.
        /// </summary>
        private bool m_show_drain;

        private enum DRAIN_STATE
        {
            FADE_OUT,
            WAIT,
            FADE_IN
        }

        /// <summary>
        /// Defaults to FADE_OUT, the first enum member, so the sequence starts there.
        /// </summary>
        private DRAIN_STATE m_drain_state;

        /// <summary>
        /// Seconds left in the WAIT step, reduced each frame by the elapsed time.
        /// </summary>
        private float m_timer;

        public Bathroom_1_1_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Bathroom_1_1_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + 
                "Bathroom/bathtub_zoom_blood")));

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + 
                "Bathroom/bathtub_zoom_shard")));

            m_fade_anim = new AlphaAnimation(m_game, 50, true, m_game.m_fade_texture);

            m_drain_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Bathroom/Sound/blod_avlopp");

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;

            m_use_text_fade = true;
        }

        public override void Clear()
        {
            // The null check lets Clear run more than once without touching a released animation.
            if (m_fade_anim != null)
            {
                m_fade_anim.Clear();
                m_fade_anim = null;
            }

            m_drain_sound = null;

            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1"),
                    ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            // Leaving through the back control also raises this event name.
            m_back_trigger.m_event = "Bathroom_1.PlayDraperySound";

            {
                // The clickable region comes from a collision mask asset instead of a rectangle.
                // Using it raises the drain prompt.
                CursorTrigger trigger = new CursorTrigger(m_game, m_room.m_CL,
                        m_room.m_content_path + "Bathroom/Collision/collision_bathtub_zoom_blood",
                        "Bathroom_1_1_1.onAskDrain", Trigger.TRIGGER_TYPE.USE);

                trigger.m_enabled = true;

                m_triggers.Add(trigger);
            }

            {
                // Has no cursor area of its own. Because it is added second, the drain sequence
                // fires it as m_triggers[1] to move to Bathroom_1_1_2 when it ends.
                ViewTrigger trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1_2"),
                        ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

                m_triggers.Add(trigger);
            }
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Bathroom_1.onCancel":
                    break;
                case "Bathroom_1_1_1.onAskDrain":
                    m_game.m_hud.ShowAsk(
                        "It's filled with blood.",
                        "DRAIN",
                        "CANCEL",
                       
                        "Bathroom_1_1_1.onDrain",
                        "Bathroom_1_1_1.onCancel",

                        m_use_text_fade);

                    break;
                case "Bathroom_1_1_1.onDrain":
                    
                    // Starts the frame-driven sequence in Update. Input, inventory and cursor are
                    // switched off so the player cannot act while it runs.
                    m_show_drain = true;

                    m_game.m_input_enabled = false;
                    m_game.m_inventory_enabled = false;
                    m_game.m_show_cursor = false;

                    m_game.m_hud.FadeOut();

                    m_fade_anim.Play();

                    break;
                default:
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (!m_show_drain)
                return;

            // Each frame advances one step. Example: after the fade out stops, the timer is 4.0 s.
            // At 60 frames per second, about 0.0167 s per frame, it reaches zero after about 240
            // frames, and then the fade back starts.
            switch (m_drain_state)
            {
                case DRAIN_STATE.FADE_OUT:
                    m_fade_anim.Update(elapsed);

                    if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_drain_state = DRAIN_STATE.WAIT;

                        m_timer = 4.0f;

                        // Switches to the shard scene as soon as the fade out stops, so it is
                        // already in place for the fade back.
                        ChangeScene(1);

                        m_game.PlaySound(m_drain_sound);
                    }
                    break;

                case DRAIN_STATE.WAIT:
                    m_timer -= (float)elapsed.TotalSeconds;

                    if (m_timer <= 0)
                    {  
                        m_drain_state = DRAIN_STATE.FADE_IN;

                        ChangeScene(1);

                        // Clearing m_reverse before replaying makes the second run differ from the
                        // first.
                        m_fade_anim.m_reverse = false;

                        m_fade_anim.Play();
                    }
                    break;

                case DRAIN_STATE.FADE_IN:
                    m_fade_anim.Update(elapsed);

                    if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_show_drain = false;

                        m_game.m_cursor.m_state = Cursor.CURSOR_STATE.IDLE;

                        // Index 1 is the Bathroom_1_1_2 view trigger that Setup adds second.
                        m_game.ActivateTrigger(m_triggers[1]);
                    }
                    break;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            if (!m_show_drain)
                return;

            // The fade overlay is drawn over the base scene in every step of the sequence.
            switch (m_drain_state)
            {
                case DRAIN_STATE.FADE_OUT:
                case DRAIN_STATE.WAIT:
                case DRAIN_STATE.FADE_IN:
                    m_fade_anim.Draw(SB);
                    break;
            }

        }
    }
}
