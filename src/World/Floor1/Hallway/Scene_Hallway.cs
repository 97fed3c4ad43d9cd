/*
 * Three hallway views linked by left, right and down navigation triggers. RightView_1 plays an
 * animated scene. Once a doll state exists, it also loads a broken-bars animation, a fade and two
 * sounds. Using the finished hacksaw there runs a fade out, timed saw and bar sounds and a fade
 * in, then records the bars as broken and enables a cursor area that leads to the door close-up.
 * The same view draws an open-door overlay when a hallway state or an event marks the door open.
 * BackView_1 offers a door area that moves the player to another area.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor1.Hallway
{
    /// <summary>
    /// Scene 0 is the barred view. Scene 1, added only when the doll state is set, shows the broken
    /// bars.
    /// </summary>
    class RightView_1 : View
    {
        private SoundEffect m_saw_sound;
        private SoundEffect m_bars_sound;

        private AlphaAnimation m_fade_anim;

        private bool m_show_saw;

        private enum FADE_STATE
        {
            FADE_OUT,
            WAIT,
            WAIT2,
            FADE_IN
        }

        private FADE_STATE m_fade_state;

        /// <summary>
        /// Seconds remaining in the WAIT or WAIT2 step.
        /// </summary>
        private float m_timer;

        private Texture2D m_door;
        /// <summary>
        /// Set from the Apartment3Door state "2" in Setup or by the onDoorOpens event; Draw then
        /// overlays m_door.
        /// </summary>
        private bool m_door_open;

        public RightView_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "RightView_1";

            m_scenes.Add(new SceneAnimation(
                (Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/View3/")));

            m_door = m_room.m_CL.LoadTexture(m_room.m_content_path + "vinkel3_opendoor_0x495");

            // Any non-empty value of this state adds scene 1, along with the fade and the sounds
            // used by the saw sequence.
            if (m_game.m_game_data.GetState("Floor1.Hallway.FrontView_1.DollState") != "")
            {
                m_scenes.Add(new SceneAnimation(
                    (Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/View3_broken_bars/")));

                m_fade_anim = new AlphaAnimation(m_game, 50, true, m_game.m_fade_texture);

                m_saw_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/saw");
                m_bars_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/metal_bar");
            }

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            m_door = null;

            if (m_fade_anim != null)
            {
                m_fade_anim.Clear();
                m_fade_anim = null;
            }

            m_saw_sound = null;
            m_bars_sound = null;

            base.Clear();
        }

        public override void Setup()
        {
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            m_right_trigger = new ViewTrigger(m_game, this, m_room.GetView("BackView_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("LeftView_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            {
                ViewTrigger trigger =
                    new ViewTrigger(m_game, this, m_room.GetView("RightView_1_Door"),
                    ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

                // The click area is the rectangle at x 120, y 0, 355 wide and 295 tall. Using it
                // fires the wrapped view trigger to RightView_1_Door.
                CursorTrigger cursor_door = new CursorTrigger(m_game, new Rectangle(120, 0, 355, 295), trigger, 
                    Trigger.TRIGGER_TYPE.USE);

                // Starts disabled and is the first entry in m_triggers, so HandleBrokenBars can
                // enable it at index 0.
                cursor_door.m_enabled = false;

                m_triggers.Add(cursor_door);
            }

            if (m_game.m_game_data.GetState("Floor1.Hallway.Apartment3Door") == "2")
            {
                m_door_open = true;
            }

            // Restores the broken state on later visits. The saw sequence sets this key when it
            // ends.
            if (m_game.m_game_data.GetState("Floor1.Hallway.RightView_1.BrokenBars") == "1")
            {
                HandleBrokenBars();
            }
        }

        public override void Reset()
        {
            base.Reset();
        }

        protected void HandleBrokenBars()
        {
            m_triggers[0].m_enabled = true;
            ChangeScene(1);
        }

        /// <summary>
        /// Returns true for the saw items so base handling is skipped; any other item goes to the
        /// base class.
        /// </summary>
        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "HackSawComplete":
                    // Scene 1 means the bars are already cut, so only a message is shown.
                    if (m_current_scene == 1)
                    {
                        m_game.m_hud.ShowText("It's already open ...", m_use_text_fade);

                        ResetCursorTriggers();

                        return true;
                    }
                    else
                    {
                        // Starts the Update sequence with input, inventory and cursor disabled;
                        // its FADE_IN step turns them back on.
                        m_show_saw = true;

                        m_game.m_input_enabled = false;
                        m_game.m_inventory_enabled = false;
                        m_game.m_show_cursor = false;

                        m_game.m_hud.FadeOut();

                        m_fade_anim.Play();

                        return true;
                    }
                // The separate saw parts show their inventory description only while the bars are
                // intact. On scene 1 they do nothing but still report the event as handled.
                case "HackSawHandle":
                case "HackSaw":
                case "HackSawBlade":
                    if (m_current_scene == 0)
                    {
                        m_game.m_hud.ShowText(m_game.m_inventory.GetItem(s_event).m_desc, m_use_text_fade);

                        ResetCursorTriggers();
                    }
                    return true;
                default:
                    return base.HandleUseEvent(s_event);
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "RightView_1.onDoorOpens":
                    m_door_open = true;
                    break;
                default:
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (!m_show_saw)
                return;

            // Example timing: fade out, then WAIT for 4.5 s with the saw sound, then the bar sound
            // and WAIT2 for 1.0 s, then fade back in. That puts about 5.5 s between the two fades.
            switch (m_fade_state)
            {
                case FADE_STATE.FADE_OUT:
                    m_fade_anim.Update(elapsed);

                    if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_fade_state = FADE_STATE.WAIT;

                        m_timer = 4.5f;

                        // Switches to scene 1 at the end of the fade out, so it is in place when
                        // the fade back starts.
                        ChangeScene(1);

                        m_game.PlaySound(m_saw_sound);
                    }
                    break;

                case FADE_STATE.WAIT:
                    m_timer -= (float)elapsed.TotalSeconds;

                    if (m_timer <= 0)
                    {
                        // Any overshoot below zero is dropped, and WAIT2 starts a fresh 1.0 s.
                        m_timer = 1.0f;

                        m_game.PlaySound(m_bars_sound);

                        m_fade_state = FADE_STATE.WAIT2;
                    }
                    break;

                case FADE_STATE.WAIT2:
                    m_timer -= (float)elapsed.TotalSeconds;

                    if (m_timer <= 0)
                    {
                        m_fade_state = FADE_STATE.FADE_IN;

                        m_fade_anim.m_reverse = false;
                        m_fade_anim.Play();
                    }
                    break;

                case FADE_STATE.FADE_IN:
                    m_fade_anim.Update(elapsed);

                    if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_show_saw = false;

                        // Saved before HandleBrokenBars so Setup reproduces this state on a later
                        // visit.
                        m_game.m_game_data.SetState("Floor1.Hallway.RightView_1.BrokenBars", "1");

                        HandleBrokenBars();

                        m_game.m_input_enabled = true;
                        m_game.m_inventory_enabled = true;
                        m_game.m_show_cursor = true;

                        // Restores this view's HUD state, because the HUD was faded out when the
                        // sequence began.
                        m_game.m_hud.m_state = m_hud_state;

                        m_game.m_hud.FadeIn();
                    }
                    break;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            // The door gets its own sprite batch at x 990, 290 wide and the full view height. It
            // is tinted with the current scene's color so it matches that scene.
            if (m_door_open)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend);

                SB.Draw(m_door, new Rectangle(990, 0, 290, Game.VIEW_RECT.Height), m_scenes[m_current_scene].m_color);

                SB.End();
            }

            // The door overlay is drawn first, then the fade on top while the saw sequence runs.
            if (!m_show_saw)
                return;

            switch (m_fade_state)
            {
                case FADE_STATE.FADE_OUT:
                case FADE_STATE.WAIT:
                case FADE_STATE.WAIT2:
                case FADE_STATE.FADE_IN:
                    m_fade_anim.Draw(SB);
                    break;
            }
        }
    }

    /// <summary>
    /// Single-scene door view. Its navigation triggers use FADE_OUT, while RightView_1 uses
    /// FADE_TO_BLACK.
    /// </summary>
    class BackView_1 : View
    {
        public BackView_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "BackView_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "own_door")));

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("RightView_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            m_right_trigger = new ViewTrigger(m_game, this, m_room.GetView("LeftView_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            {
                // The click area comes from a collision mask; using it raises BackView_1.onDoor.
                CursorTrigger trigger = new CursorTrigger(m_game, m_room.m_CL,
                    m_room.m_content_path + "Collision/collision_own_door",
                    "BackView_1.onDoor", Trigger.TRIGGER_TYPE.USE);

                m_triggers.Add(trigger);
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "BackView_1.onDoor":
                    // Leaves the hallway for the Floor1.Apartment1 area at its Bedroom_1 view.
                    m_game.ChangeArea("Floor1.Apartment1", "Bedroom_1", true);
                    break;
                default:
                    break;
            }

            base.HandleEvent(s_event);
        }
    }
}
