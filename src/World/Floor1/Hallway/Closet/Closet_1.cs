/*
 * Runs the closet view as a state machine over saved game data: boxes that can be moved to uncover
 * a hole, a rope used there to climb down to Floor2, a blood scene, a one-time spirit appearance
 * and a box that opens a close-up. The constructor loads the scenes, adding blood and spirit ones
 * only when their flags are set. Setup adds triggers in a fixed order, then replays the saved
 * states to pick the scene and enabled triggers. Event handlers change and save state, Update
 * drives the spirit sequence and store prompt, and onFadeFromSceneFinished ends the spirit
 * sequence.
 */
using System;
using System.Linq;


using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Game.World.Floor1.Hallway.Closet
{
    class Closet_1 : View
    {
        /// <summary>
        /// Steps of the spirit appearance; NONE is 0, so a newly built view has no spirit sequence
        /// running.
        /// </summary>
        private enum SPIRIT_STATE
        {
            NONE = 0,
            SHOW_ANIM,
            FADE_OUT
        };

        /// <summary>
        /// Set by the message box callback when the unlock button is picked, and read by Update,
        /// which opens the store once the Guide has closed.
        /// </summary>
        private bool m_goto_store;

        private SoundEffect m_move_boxes;
        private SoundEffect m_spirit_sound;
        private TextureAnimation m_spirit_anim;
        /// <summary>
        /// Scene shown before the spirit took over, restored when the spirit animation stops.
        /// </summary>
        private int m_prev_scene;

        private AlphaAnimation m_fade_anim;
        private SoundEffect m_drapery_sound;

        private SPIRIT_STATE m_spirit_state;

        //--------------------------------------------------------//
        /// <summary> Constructor. </summary>
        public Closet_1(Game game, Area room) : base(game, room)
        {
            m_name = "Closet_1";

            // load scenes.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Closet/view_1_boxes")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Closet/view_1_norope")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Closet/view_1_rope")));

            // The blood scene exists only if this flag is "1" now; HandleBlood's ChangeScene(3)
            // relies on Setup later reading the same flag value.
            if(m_game.m_game_data.GetState("Floor2.Hallway.Blood") == "1")
                m_scenes.Add(new SceneAnimation((Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "Closet/Animations/Blood/")));

            // Spirit resources are loaded only while the spirit flag is "1";
            // onFadeFromSceneFinished sets it to "0", so later builds of this view leave them out
            // and the spirit appears once.
            if (m_game.m_game_data.GetState("Floor1.Hallway.Spirit") == "1")
            {
                m_spirit_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/Spirit/");
                m_scenes.Add(new SceneAnimation(m_spirit_anim, Animation2D.LOOP_TYPE.NO_LOOP));
                // Created only together with the spirit, which is why Clear checks it for null
                // before clearing it.
                m_fade_anim = new AlphaAnimation(m_game, 50, true, m_game.m_fade_texture);

                m_spirit_sound = m_room.m_CL.LoadSound("World/Floor2/Hallway/Sound/hook_appear");
            }

            m_move_boxes = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/move_boxes");
            m_drapery_sound = m_room.m_CL.LoadSound("World/Floor1/Apartment2/Bathroom/Sound/sheet");

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }
        //--------------------------------------------------------//
        /// <summary> Clears the component, deallocates all reasourses. </summary>
        public override void Clear()
        {
            m_drapery_sound = null;
            m_move_boxes = null;
            m_spirit_sound = null;
            m_spirit_anim = null;

            if (m_fade_anim != null)
            {
                m_fade_anim.Clear();
                m_fade_anim = null;
            }

            base.Clear();
        }
        //--------------------------------------------------------//
        /// <summary> Add and set up it's triggers. </summary>
        public override void Setup()
        {
            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Closet_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // Boxes trigger. 
            CursorTrigger btrigger = new CursorTrigger(m_game, new Rectangle(270, 255, 350, 300), "Closet_1.onBoxes", Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            m_triggers.Add(btrigger);

            // hole trigger. 
            CursorTrigger rtrigger = new CursorTrigger(m_game, new Rectangle(210, 235, 400, 300), "Closet_1.onHole", Trigger.TRIGGER_TYPE.ZOOM);
            rtrigger.m_enabled = false;
            m_triggers.Add(rtrigger);

            // rope trigger. 
            CursorTrigger rstrigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/collision_closet_rope","Closet_1.onRope", Trigger.TRIGGER_TYPE.USE);
            rstrigger.m_enabled = false;
            m_triggers.Add(rstrigger);

            // blood trigger. 
            CursorTrigger btrigger1 = new CursorTrigger(m_game, new Rectangle(210, 235, 400, 300), "Closet_1.onBlood", Trigger.TRIGGER_TYPE.ZOOM);
            btrigger1.m_enabled = false;
            m_triggers.Add(btrigger1);

            // box trigger. 
            CursorTrigger strigger = new CursorTrigger(m_game, new Rectangle(155, 110, 250, 160), "Closet_1.onAskOpenBox", Trigger.TRIGGER_TYPE.USE_SMALL);
            strigger.m_enabled = false;
            m_triggers.Add(strigger);

            // Has no cursor area of its own; the onOpenBox event activates it, and it carries the
            // drapery sound at volume 0.3.
            ViewTrigger atrigger = new ViewTrigger(m_game, this, m_room.GetView("Closet_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            atrigger.m_sound = m_drapery_sound;
            atrigger.m_sound_vol = 0.3f;
            m_triggers.Add(atrigger);

            // have we moved boxes already?
            if (m_game.m_game_data.GetState("Floor1.Hallway.Closet_1.State") == "1")
            {
                HandleBoxesMoved();
            }
            // have we picked up the rope already?
            if (m_game.m_game_data.GetState("Floor1.Hallway.Closet_1.State") == "2")
            {
                HandleRope();
            }

            // have we seen the blood?
            if (m_game.m_game_data.GetState("Floor2.Hallway.Blood") == "1")
            {
                // Runs after the rope states so the blood scene and its trigger override them.
                HandleBlood();
            }

            // have we seen the spirit on view 2 yet? Checked after the blood, so the spirit
            // returns to the blood scene.
            if (m_game.m_game_data.GetState("Floor1.Hallway.Spirit") == "1")
            {
                HandleSpirit();
            }

            // have we picked up the leg?
            if (m_game.m_game_data.GetState("Floor1.Hallway.Closet_1.DollLeg") == "1")
            {
                // Only re-enables the box trigger without changing the scene, so it applies on top
                // of whichever state was restored above.
                HandleDollLeg();
            }
        }
        //--------------------------------------------------------//
        /// <summary> Handle boxes moved. </summary>
        protected void HandleBoxesMoved()
        {
            // Called both from Setup and from onMoveBoxes, so it sets the boxes, hole and rope
            // triggers outright instead of relying on their earlier values.
            m_triggers[0].m_enabled = false;                   // remove boxes cursor trigger.
            m_triggers[1].m_enabled = true;                   // open hole cursor trigger.
            m_triggers[2].m_enabled = false;                    // close rope cursor trigger.
            ChangeScene(1);                                    // change to no rope scene.
        }
        //--------------------------------------------------------//
        /// <summary> Handle rope. </summary>
        protected void HandleRope()
        {
            m_triggers[0].m_enabled = false;                   // remove boxes cursor trigger.
            m_triggers[1].m_enabled = false;                   // remove hole cursor trigger.
            m_triggers[2].m_enabled = true;                   // open rope cursor trigger.
            ChangeScene(2);                                    // change to rope scene.
        }
        //--------------------------------------------------------//
        /// <summary> Handle spirit. </summary>
        protected void HandleSpirit()
        {
            // Records the scene Setup has already chosen from the saved states so the view can
            // return there when the animation ends; the spirit scene itself is shown by Reset.
            m_prev_scene = m_current_scene;
            m_spirit_state = SPIRIT_STATE.SHOW_ANIM;
        }
        //--------------------------------------------------------//
        /// <summary> Handle blood. </summary>
        protected void HandleBlood()
        {
            // Leaves only the blood trigger active; scene 3 is the blood scene because it is added
            // right after the three fixed scenes.
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = false;
            m_triggers[2].m_enabled = false;
            m_triggers[3].m_enabled = true;
            ChangeScene(3);
        }
        //--------------------------------------------------------//
        /// <summary> Handle doll leg. </summary>
        protected void HandleDollLeg()
        {
            // Trigger 4 is the box trigger that asks to open the box.
            m_triggers[4].m_enabled = true;
        }
        //--------------------------------------------------------//
        /// <summary> Resets the component. </summary>
        public override void Reset()
        {
            // play ambient sound
            m_room.HandleEvent("onPlayAmbient");

            // base version;
            base.Reset();

            // Input, inventory and cursor are turned on for every entry and then turned off again
            // below while a spirit sequence is pending.
            m_game.m_input_enabled = true;
            m_game.m_inventory_enabled = true;
            m_game.m_show_cursor = true;

            // A pending spirit takes over the view: it jumps to the last scene, starts the
            // animation and its sound, and hides the HUD until onFadeFromSceneFinished restores
            // it.
            if (m_spirit_state != SPIRIT_STATE.NONE)
            {
                m_game.m_input_enabled = false;
                m_game.m_inventory_enabled = false;
                m_game.m_show_cursor = false;
                // The spirit is the last scene: 3, or 4 after the blood.
                ChangeScene(m_scenes.Count - 1);
                m_spirit_anim.Play();
                m_game.PlaySound(m_spirit_sound, 1, 0, -1);
                m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
            }
        }
        //--------------------------------------------------------//
        /// <summary> Handle events.</summary>
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Closet_1.onBoxes":
                    {
                        // The two event names answer the question box; onCancel has no case here
                        // and only reaches base.HandleEvent.
                        m_game.m_hud.ShowAsk("I can see light coming from underneath those boxes.", "MOVE BOXES", "CANCEL", "Closet_1.onMoveBoxes", "Closet_1.onCancel",m_use_text_fade);
                    }
                    break;

                case "Closet_1.onMoveBoxes":
                    {
                        // set the state
                        m_game.m_game_data.SetState("Floor1.Hallway.Closet_1.State", "1");
                        // Saving state first keeps the boxes moved when the view is set up again;
                        // the view then fades out from the boxes scene 0.
                        HandleBoxesMoved();
                        m_game.PlaySound(m_move_boxes, 0.5f, 0, 0.5f);
                        FadeFromScene(0);
                        m_game.onCursorOut();
                    }
                    break;
                case "Closet_1.onHole":
                    {
                        // Names Closet_1.onHole2 as the follow-up event, so the second line of
                        // text comes from the next case.
                        m_game.m_hud.ShowText("I can see down to the floor below.", "Closet_1.onHole2",m_use_text_fade);
                       
                    }
                    break;
                case "Closet_1.onHole2":
                    {
                        m_game.m_hud.ShowText("It's too high for me to jump. I need to find a way to get down there ...", m_use_text_fade);
                    }
                    break;
                case "Closet_1.onRope":
                    {
                        m_game.m_hud.ShowAsk("", "CLIMB DOWN", "CANCEL", "Closet_1.onClimbDown", "Closet_1.onCancel", m_use_text_fade);
                    }
                    break;
                case "Closet_1.onClimbDown":
                    { 
                        // In trial mode the climb is blocked by a message box with "Continue"
                        // focused as button 1; picking "Unlock full game" is handled in
                        // onMessageFinished.
                        if (Guide.IsTrialMode)
                        {
                            Guide.BeginShowMessageBox(
                                    Game.PLAYER_INDEX,
                                    "Message",
                                    "This area is only available in the full version.",
                                    new string[] { "Unlock full game", "Continue" },
                                    1,
                                    MessageBoxIcon.None,
                                    new AsyncCallback(onMessageFinished),
                                    true);
                        }
                        else
                        {
                            m_game.ChangeArea("Floor2", "Hallway_1");
                        }
                    }
                    break;
                case "Closet_1.onBlood":
                    {
                        m_game.m_hud.ShowText("The floor below is filled with blood ...", m_use_text_fade);
                    }
                    break;

                case "PickupDollLegRight":
                    {
                        // Taking the leg turns off the box trigger, the same one HandleDollLeg
                        // enables.
                        m_triggers[4].m_enabled = false;
                    }
                    break;

                case "Closet_1.onAskOpenBox":
                    {
                        m_game.m_hud.ShowAsk("", "OPEN BOX", "CANCEL", "Closet_1.onOpenBox", "Closet_1.onCancel", m_use_text_fade);
                    }
                    break;

                case "Closet_1.onOpenBox":
                    {
                        // Activates the close-up view trigger at index 5 directly rather than
                        // through a cursor area.
                        m_game.ActivateTrigger(m_triggers[5]);
                    }
                    break;
            }


            // base version;
            base.HandleEvent(s_event);
        }
        //--------------------------------------------------------//
        /// <summary> On message finished. </summary>
        protected void onMessageFinished(IAsyncResult res)
        {
            try
            {
                // EndShowMessageBox returns the index of the chosen button, so 0 is "Unlock full
                // game"; a dismissed box returns null, which does not equal 0, and any exception
                // is swallowed, leaving m_goto_store false.
                if (Guide.EndShowMessageBox(res) == 0)
                {
                    m_goto_store = true;
                }
            }
            catch
            {
            }
        }
        //--------------------------------------------------------//
        /// <summary> On message finished. </summary>
        protected void onMessage2Finished(IAsyncResult res)
        {
            try
            {
                // Only closes the error box opened in Update; its result is not used.
                Guide.EndShowMessageBox(res);
            }
            catch
            {
            }
        }
        //--------------------------------------------------------//
        /// <summary> Handle use events. </summary>
        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Rope":
                    {
                        // Switches to the rope scene 2 and rope trigger, then saves state "2" so
                        // Setup restores it, takes the rope from the inventory and fades out from
                        // the hole scene 1.
                        HandleRope();
                        m_game.m_game_data.SetState("Floor1.Hallway.Closet_1.State", "2");
                        m_game.m_inventory.RemoveItem("Rope");
                        FadeFromScene(1);
                        m_game.onCursorOut();
                        return true;
                    }

            }

            // base version;
            return base.HandleUseEvent(s_event);
        }
        //--------------------------------------------------------//
        /// <summary> Update triggers (public because they may get called from triggers). </summary>
        public override void Update(TimeSpan elapsed)
        {
            // base version;
            base.Update(elapsed);

            // While a store visit is pending the method returns early, so the spirit sequence
            // waits until the Guide has closed and the store request has been made.
            if (m_goto_store)
            {
                if (!Guide.IsVisible)
                {
                    m_goto_store = false;

                    try
                    {
                        // If opening the store throws, the message goes to the console and into a
                        // message box with a single Ok button.
                        Guide.ShowMarketplace(Game.PLAYER_INDEX);
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e.Message);
                        Guide.BeginShowMessageBox(
                                    Game.PLAYER_INDEX,
                                    "Message",
                                    e.Message,
                                    new string[] { "Ok"},
                                    0,
                                    MessageBoxIcon.None,
                                    new AsyncCallback(onMessage2Finished),
                                    true);
                    }
                }

                return;
            }

            switch (m_spirit_state)
            {
                case SPIRIT_STATE.SHOW_ANIM:
                    {
                        // Input, inventory and cursor are forced off on every update while the
                        // spirit plays, not only once in Reset.
                        m_game.m_input_enabled = false;
                        m_game.m_inventory_enabled = false;
                        m_game.m_show_cursor = false;

                        // The spirit animation is NO_LOOP, so it stops after one play. The view
                        // then returns to the scene saved in HandleSpirit and fades out from the
                        // spirit scene, the last one.
                        if (m_spirit_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        {
                            m_spirit_state = SPIRIT_STATE.FADE_OUT;
                            ChangeScene(m_prev_scene);
                            FadeFromScene(m_scenes.Count - 1);                         
                        }
                    }
                    break;

                case SPIRIT_STATE.FADE_OUT:
                    {
                        // The lock holds through the fade until onFadeFromSceneFinished releases
                        // it.
                        m_game.m_input_enabled = false;
                        m_game.m_inventory_enabled = false;
                        m_game.m_show_cursor = false;
                    }
                    break;
            }
        }
        //--------------------------------------------------------//
        /// <summary> On hide finished. </summary>
        protected override void onFadeFromSceneFinished()
        {
            // Only the FADE_OUT state ends the spirit sequence here; in any other state the call
            // just goes on to the base.
            if (m_spirit_state == SPIRIT_STATE.FADE_OUT)
            {
                // set not to show spirit again.
                m_game.m_game_data.SetState("Floor1.Hallway.Spirit", "0");
                m_spirit_state = SPIRIT_STATE.NONE;
                m_game.m_input_enabled = true;
                m_game.m_inventory_enabled = true;
                m_game.m_show_cursor = true;
                // show hud again
                m_game.m_hud.m_state = m_hud_state;
                // Restores the HUD state this view was built with, which Reset had set to NONE for
                // the spirit.
                m_game.m_hud.FadeIn();
            }

            base.onFadeFromSceneFinished();
        }

    }
}
