/*
 * Drives a bathroom view where a spirit behind a drapery keeps cycling through one-shot animations
 * until a note, a shard pickup or a doll arm changes the saved state. With the spirit animations
 * loaded, scenes 1 to 3 are idle, killing and wallbash, and the note, doll arm and no-blood scenes
 * follow them. Setup builds three triggers in a fixed order and replays the saved states. Update
 * picks and plays the next spirit animation each time the current one stops. On the drapery event,
 * the zoomed Bathroom_1_1 view receives the current scene, frame and countdown, so it continues
 * the same animation.
 */
using Microsoft.Xna.Framework;

namespace Game.World.Floor1.Apartment2.Bathroom
{
    class Bathroom_1 : View
    {
        TextureAnimation m_spirit_idle = null;
        TextureAnimation m_spirit1 = null;
        TextureAnimation m_spirit_wallbash = null;

        TextureAnimation m_current_spirit_anim = null;

        Bathroom_1_1 m_bathroom_1_1 = null;

        /// <summary>
        /// Counts down once for each finished idle or killing animation in Update. At zero or
        /// below, the wallbash plays and the counter is reloaded with GetRandom(4, 10). Starting at
        /// 2, the first finished animation leaves 1 and the second brings it to 0, which starts the
        /// first bash.
        /// </summary>
        int m_wallbash_counter = 2;  // trigger wallbash after this number of animations have played

        /// <summary>
        /// Set by HandleSpirit and cleared by HandleNote. It gates the spirit sound on reset, the
        /// handoff to Bathroom_1_1 and all animation switching in Update.
        /// </summary>
        bool m_show_spirit = false;

        public Bathroom_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Bathroom_1";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/vinkel1_drapperi")));

            // The spirit scenes are added only when the state is empty or "1". Otherwise they are
            // left out, and the note, doll arm and no-blood scenes take indices 1 to 3 instead of
            // 4 to 6.
            if (m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "" || m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "1")
            {
                // idle animation, adding a scene
                m_spirit_idle = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Bathroom/Animations/Spirit_idle/");
                // Each spirit animation plays once and then stops. Update notices the stopped
                // state and chooses what plays next, which is how the continuous spirit motion is
                // produced.
                m_scenes.Add(new SceneAnimation(m_spirit_idle, Animation2D.LOOP_TYPE.NO_LOOP));

                // "killing" animation, adding a scene
                m_spirit1 = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Bathroom/Animations/Spirit1/");
                m_scenes.Add(new SceneAnimation(m_spirit1, Animation2D.LOOP_TYPE.NO_LOOP));

                // drapery wallbash animation, adding a scene
                m_spirit_wallbash = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Bathroom/Animations/Spirit_wallbash/");
                m_scenes.Add(new SceneAnimation(m_spirit_wallbash, Animation2D.LOOP_TYPE.NO_LOOP));
            }

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/vinkel1_note")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/vinkel1_dockarm")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/vinkel1_inget_drapperiblod")));

            m_enable_navigator = true;

            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            // Releases the references this view keeps to the other view and to the animations
            // before the base class clears. Setup fetches Bathroom_1_1 again.
            m_bathroom_1_1 = null;

            m_spirit_idle = null;
            m_spirit1 = null;
            m_spirit_wallbash = null;
            m_current_spirit_anim = null;

            base.Clear();
        }

        public override void Setup()
        {
            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // drapery trigger
            ViewTrigger viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // This event is raised when the drapery zoom is taken. HandleEvent uses it to pass the
            // running spirit animation on to Bathroom_1_1.
            viewtrigger.m_event = "Bathroom_1.onDrapery";
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(145, 60, 480, 250), viewtrigger, Trigger.TRIGGER_TYPE.ZOOM);
            // Trigger order matters: index 0 is this drapery zoom, 1 is the Bathroom_1_2 zoom and
            // 2 is the doll arm pickup. HandleNote, HandleDollArm and HandleNoteRemoved address
            // the triggers by these indices.
            m_triggers.Add(trigger);

            // zoom trigger (start disabled)
            viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            trigger = new CursorTrigger(m_game, new Rectangle(250, 305, 320, 335), viewtrigger, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            // doll arm pickup trigger (start disabled)
            trigger = new CursorTrigger(m_game, new Rectangle(350, 125, 380, 160), "DollArmRight", Trigger.TRIGGER_TYPE.USE_SMALL);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            // The saved states are applied in this order, so the doll arm state, handled last,
            // overrides the scene and trigger choices made for the note and the spirit. A doll arm
            // value other than "1" or "2" changes nothing.
            if (m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom_1.Note") == "1")
            {
                HandleNote();
            }

            if (m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "1")
            {
                HandleSpirit();
            }

            HandleDollArm(m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.DollArm"));

            // set the Bathroom_1_1 for later updating
            m_bathroom_1_1 = (Bathroom_1_1)m_room.GetView("Bathroom_1_1");
        }

        public override void Reset()
        {
            base.Reset();

            // The spirit sound is requested from the room on every reset while the spirit is
            // shown.
            if (m_show_spirit)
            {
                m_room.HandleEvent("onPlaySpiritSound");
            }
        }

        protected void HandleSpirit()
        {
            m_show_spirit = true;

            // Starts scene 1, the idle animation, at frame 0 and passes the current counter back
            // in, so the countdown carries on rather than restarting.
            SetSpiritAnimation(1, 0, m_wallbash_counter);
        }

        protected void HandleNote()
        {
            // hide the spirit
            m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom.Spirit", "0");
            m_show_spirit = false;

            // enable the zoom trigger
            m_triggers[1].m_enabled = true;

            ChangeScene(1);
        }


        /// <summary>
        /// Sets the state for the doll arm scene
        /// </summary>
        protected void HandleDollArm(string state)
        {
            switch (state)
            {
                case "1":
                    // disable the zoom triggers
                    m_triggers[0].m_enabled = false;
                    m_triggers[1].m_enabled = false;

                    // enable the doll arm pickup trigger
                    m_triggers[2].m_enabled = true;

                    // Index 2 is the doll arm scene only when the spirit scenes are absent, since
                    // they would otherwise occupy indices 1 to 3.
                    ChangeScene(2);
                    break;
                case "2":
                    // disable the triggers
                    m_triggers[0].m_enabled = false;
                    m_triggers[1].m_enabled = false;
                    m_triggers[2].m_enabled = false;

                    // With the arm taken, every trigger here is off and only the navigator
                    // transitions remain.
                    ChangeScene(3);
                    break;
            }
        }


        /// <summary>
        /// Sets the note gone scene stuff
        /// </summary>
        protected void HandleNoteRemoved()
        {
            // disable the zoom trigger
            m_triggers[1].m_enabled = false;

            // Returns to scene 0, the plain drapery texture, once the note has been picked up.
            ChangeScene(0);
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "PickupShard":
                    // Saved before HandleSpirit, so Setup brings the spirit back on later visits.
                    m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom.Spirit", "1");
                    HandleSpirit();
                    break;
                case "Bathroom_1.onDrapery":
                    if (m_show_spirit && m_bathroom_1_1 != null)
                    {
                        SceneAnimation sanim = (SceneAnimation)m_scenes[m_current_scene];
                        if (sanim != null)
                        {
                            // Passes the scene index, the frame the animation has reached and the
                            // remaining countdown, so the zoomed view resumes exactly where this
                            // one is.
                            m_bathroom_1_1.SetSpiritAnimation(m_current_scene, sanim.m_animation.m_current_frame, m_wallbash_counter);
                        }
                    }
                    break;
                case "PickupNote":
                    HandleNoteRemoved();
                    break;
                case "DollArmRight":
                    // This only asks; the item is added in the PickupDollArmRight case below.
                    m_game.m_inventory.AskPickup(s_event);
                    break;
                case "PickupDollArmRight":
                    m_game.m_inventory.AddItem("DollArmRight");
                    
                    // State "2" is saved so that Setup restores the taken-arm scene and the
                    // disabled triggers on later visits.
                    m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom.DollArm", "2");
                    HandleDollArm("2");

                    // Passes 2, the scene index HandleDollArm("1") uses for the doll arm, as the
                    // scene to fade from.
                    FadeFromScene(2);
                    m_game.onCursorOut();
                    break;
            }

            base.HandleEvent(s_event);
        }

        /// <summary>
        /// Public so that Bathroom_1_1 can hand the animation back. Scenes 1 and 2 resume at
        /// current_frame, but scene 3 is swapped for idle with its frame left as it was. For
        /// example, (3, 12, 5) ends on scene 1 running idle, with the counter at 5 and frame 12
        /// ignored.
        /// </summary>
        public void SetSpiritAnimation(int scene, int current_frame, int wallbash_counter)
        {
            m_wallbash_counter = wallbash_counter;

            // change to the specified scene which contains the spirit animation
            ChangeScene(scene);

            // set the texture animation object being used by this scene
            switch (scene)
            {
                case 1:
                    m_current_spirit_anim = m_spirit_idle;
                    m_current_spirit_anim.SetFrame(current_frame);
                    break;
                case 2:
                    m_current_spirit_anim = m_spirit1;
                    m_current_spirit_anim.SetFrame(current_frame);
                    break;
                case 3:
                    ChangeScene(1); // overridden
                    m_current_spirit_anim = m_spirit_idle;
                    break;
                default:
                    break;
            }
        }


        public override void Update(System.TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Acts only after the current spirit animation has stopped. Because each animation is
            // NO_LOOP, this runs once per finished play.
            if (m_show_spirit && m_current_spirit_anim != null && m_current_spirit_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
            {
                // While a trigger is active, the same animation is replayed without changing the
                // scene or the counter.
                if (m_game.m_state == Game.GAME_STATE.ACTIVE_TRIGGER) // reset it and play once on
                {
                    m_current_spirit_anim.Play();
                }
                else // currently shaking drapery
                {

                    switch (m_current_scene)
                    {
                        case 1:
                        case 2:
                            m_wallbash_counter--;

                            // With the counter at 1, a finished idle or killing animation brings
                            // it to 0. That switches to scene 3 and reloads the counter with
                            // GetRandom(4, 10).
                            if (m_wallbash_counter <= 0) // time to do the bash against the wall animation
                            {
                                m_wallbash_counter = m_game.GetRandom(4, 10);

                                // set as wall bash scene
                                ChangeScene(3);
                                m_current_spirit_anim = m_spirit_wallbash;

                                // play bash sound
                                m_room.HandleEvent("onPlayBashSound");
                            }
                            else // choose a random animation between idle and explode
                            {
                                // A result of 1 picks the killing animation and 2 picks idle. Any
                                // other value keeps the current animation, which is then replayed.
                                int r = m_game.GetRandom(1, 2);
                                if (r == 1)
                                {
                                    ChangeScene(2);
                                    m_current_spirit_anim = m_spirit1;
                                }
                                else if (r == 2)
                                {
                                    ChangeScene(1);
                                    m_current_spirit_anim = m_spirit_idle;
                                }
                            }
                            break;
                        case 3:
                            // After a wallbash the view always returns to idle, without touching
                            // the counter.
                            ChangeScene(1);
                            m_current_spirit_anim = m_spirit_idle;
                            break;
                    }

                    m_current_spirit_anim.Play();
                }
            }
        }

    }
}
