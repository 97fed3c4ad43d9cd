/*
 * Shows a room view whose scene 0 is a looping animation, with two pickable props drawn on top,
 * and runs a one-time scripted scene once the player has gathered a set of items. Picking up both
 * props turns off the zoom trigger and writes the chapter 2 states into shared game data. The
 * scripted scene switches to scene 1 and locks out input. It then runs a timed series of fading
 * subtitle lines through Update and Draw, and fades back to scene 0. onFadeFromSceneFinished then
 * gives control back and records the scene as done. All progress flags live in m_game.m_game_data,
 * so Setup and Reset rebuild the view's state from them.
 */
namespace Game.World.Floor2.Room2
{
    class Room2_1 : View
    {
        #region Local enums
        private enum TEXT_STATE
        {
            IDLE,
            WAIT,
            FADE_IN,
            SHOW,
            FADE_OUT,
        };
        #endregion

        #region Fields
        /// <summary>
        /// Both props start visible. Each is cleared once, by its pickup event or by the saved
        /// state read in Setup, and is never set back to true.
        /// </summary>
        private bool m_show_photo = true;
        private bool m_show_lighter = true;

        private Microsoft.Xna.Framework.Audio.SoundEffect m_ghost_appear;

        private Microsoft.Xna.Framework.Graphics.Texture2D m_photo;
        private Microsoft.Xna.Framework.Graphics.Texture2D m_lighter;
        private Microsoft.Xna.Framework.Graphics.Texture2D m_nolighter;

        /// <summary>
        /// True only while the scripted scene runs; when it is false, Update returns early and Draw
        /// skips the text.
        /// </summary>
        private bool m_show_emily_lisey;
        private TEXT_STATE m_text_state;
        /// <summary>
        /// Index of the next subtitle line, from 0 to 22. It becomes 23 after the last line, which
        /// ends the series.
        /// </summary>
        private int m_text_index;
        private string m_text = "";
        /// <summary>
        /// Shared countdown: in WAIT it is the delay before the next line, and in SHOW it is how
        /// long the line stays fully visible.
        /// </summary>
        private float m_text_timer;
        private float m_text_alpha;

        /// <summary>
        /// Seconds until the music fades out; it is only set when the last line is picked.
        /// </summary>
        private float m_fade_music_timer;
        #endregion

        #region Constructor/Destructor
        public Room2_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Room2_1";

            // Scene 0 is the room's normal animation and scene 1 the one shown during the scripted
            // scene; ChangeScene and FadeFromScene use these indexes.
            m_scenes.Add(new SceneAnimation((TextureAnimation)m_room.m_CL.GetContent(
                m_room.m_content_path + "Room2/Animations/Hangman/")));
            m_scenes.Add(new SceneAnimation((TextureAnimation)m_room.m_CL.GetContent(
                m_room.m_content_path + "Room2/Animations/EmilyLisey/")));

            m_photo = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view1_photo430x125");
            m_lighter = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view1_lighter_394x149");
            m_nolighter = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view1_nolighter_394x149");
            // Loaded from a fixed path rather than under m_content_path.
            m_ghost_appear = m_room.m_CL.LoadSound("World/Floor1/Intro/Room2/Sound/wallace_flash");

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            m_photo = null;
            m_lighter = null;
            m_nolighter = null;
            m_ghost_appear = null;

            base.Clear();
        }
        #endregion

        #region Member functions
        public override void Setup()
        {
            m_right_trigger = new ViewTrigger(
                m_game,
                this,
                m_room.GetView("Room2_2"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_down_trigger = new ViewTrigger(
                m_game,
                this,
                m_room.GetView("Room2_3"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            ViewTrigger VT = new ViewTrigger(
                m_game,
                this,
                m_room.GetView("Room2_1_1"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // The zoom area is a fixed screen rectangle. The pickup handlers turn off
            // m_triggers[0], so they rely on this being the first entry.
            CursorTrigger CT = new CursorTrigger(m_game, new Microsoft.Xna.Framework.Rectangle(390, 120, 450, 165),
                VT, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(CT);

            // Replays saved pickups, so a reloaded or re-entered view hides the props and turns
            // the zoom off again if both are gone.
            if (m_game.m_game_data.GetState("Floor2.Room2_1_1.NoPhoto") == "1")
                HandleNoPhoto();

            if (m_game.m_game_data.GetState("Floor2.Room2_1_1.NoLighter") == "1")
                HandleNoLighter();

            // "0" marks the scripted scene as finished, and Reset only starts it when the state
            // holds anything else.
            if (m_game.m_game_data.GetState("Floor2.Room2_1.EmilyLisey") == "0")
                HandleEmilyLisey();
        }

        public override void Reset()
        {
            base.Reset();

            m_room.HandleEvent("onPlayRopeSound");

            // Starts only when the scene has not finished, both props are gone, Note and Blade are
            // in the inventory and both fireplace items have been taken. It then stores "1" to
            // mark the scene as started.
            if (m_game.m_game_data.GetState("Floor2.Room2_1.EmilyLisey") != "0" &&
                m_game.m_inventory.FindItem("Note") &&
                m_game.m_inventory.FindItem("Blade") &&
                m_show_lighter == false && m_show_photo == false &&
                m_game.m_game_data.GetState("Floor2.Room1_1_FirePlace.NoHandle") == "1" &&
                m_game.m_game_data.GetState("Floor2.Room1_1_FirePlace.NoCoal") == "1")
            {
                m_game.m_game_data.SetState("Floor2.Room2_1.EmilyLisey", "1");

                m_show_emily_lisey = true;

                m_room.HandleEvent("onStopRopeSound");

                // Switching to scene 1 and fading from scene 0 crossfades into the second
                // animation. This fade ends on scene 1, so onFadeFromSceneFinished does not give
                // control back yet.
                ChangeScene(1);
                FadeFromScene(0);
                m_game.m_hud.FadeOut();
                m_game.m_input_enabled = false;
                m_game.m_inventory_enabled = false;
                m_game.m_show_cursor = false;

                m_game.PlaySound(m_ghost_appear);

                m_game.m_game_data.SetState("Music", "4");
                m_game.PlayMusic(m_game.m_music4);

                // The first line appears after a 2 second delay and then fades in.
                m_text_state = TEXT_STATE.WAIT;
                m_text_index = 0;
                m_text_timer = 2.0f;

                m_fade_music_timer = 0;
            }
        }

        protected void TriggerChapter2()
        {
            // Guarded by the note state, so once it holds "1", later calls leave all three states
            // alone.
            if (m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom_1.Note") == "")
            {
                System.Console.WriteLine("*** Trigger Chapter 2 ***");

                m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom_1.Note", "1");
                m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom.Spirit", "0");
                m_game.m_game_data.SetState("Floor1.Hallway.Spirit", "1");
            }
        }

        protected void HandleNoPhoto()
        {
            m_show_photo = false;

            // Both pickup handlers share this check, so whichever prop goes last turns off the
            // zoom and sets the chapter states.
            if (m_show_photo == false && m_show_lighter == false)
            {
                m_triggers[0].m_enabled = false;
                
                TriggerChapter2();
            }
        }

        protected void HandleNoLighter()
        {
            m_show_lighter = false;

            if (m_show_photo == false && m_show_lighter == false)
            {
                m_triggers[0].m_enabled = false;

                TriggerChapter2();
            }
        }

        protected void HandleEmilyLisey()
        {
            m_show_emily_lisey = false;
        }
        #endregion

        #region Events
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "PickupPhoto":
                    HandleNoPhoto();
                    break;

                case "PickupLighterEmpty":
                    HandleNoLighter();
                    break;

                // Same name as the event Update sends to m_game after the last line. Fading back
                // to scene 0 leads on to onFadeFromSceneFinished.
                case "Room2_1.onEmilyLiseyFinished":
                    ChangeScene(0);
                    FadeFromScene(1);

                    break;
            }

            base.HandleEvent(s_event);
        }
        #endregion

        #region Loop
        public override void Update(System.TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (m_show_emily_lisey == false)
                return;

            // Forced on every frame of the series, so nothing else can hand control back before
            // onFadeFromSceneFinished.
            m_game.m_show_cursor = false;
            m_game.m_input_enabled = false;
            m_game.m_inventory_enabled = false;

            switch (m_text_state)
            {
                case TEXT_STATE.WAIT:
                    m_text_timer -= (float)elapsed.TotalSeconds;
                    if (m_text_timer <= 0.0f)
                    {
                        // Default hold time for a line; cases that need longer reading time
                        // overwrite it below.
                        m_text_timer = 3.0f;

                        switch (m_text_index)
                        {
                            case 0: m_text = "Wait ... don't be afraid."; m_text_index++; break;
                            case 1: m_text = "Things are not what they seem to be."; m_text_index++; break;
                            case 2: m_text = "Your name is Jim ..."; m_text_index++; break;
                            case 3: m_text = "... and I'm your wife, Emily ..."; m_text_index++; break;
                            case 4: m_text = "... and this is our daughter, Lisey."; m_text_index++; break;
                            case 5: m_text = "Lisey: Hi, daddy!"; m_text_index++; m_text_timer = 3.5f; break;
                            case 6: m_text = "Lisey: I try to help you sometimes, you know ..."; m_text_index++; m_text_timer = 4.0f; break;
                            case 7: m_text = "Lisey: ... I use my doll to give you stuff."; m_text_index++; m_text_timer = 4.0f; break;
                            case 8: m_text = "Lisey: I really miss you, daddy ... I want to go home ... daddy?"; m_text_index++; m_text_timer = 5.0f; break;
                            case 9: m_text = "Emily: There was no traffic accident ..."; m_text_index++; m_text_timer = 4.0f; break;
                            case 10: m_text = "Emily: ... we were all murdered by Oswald White ..."; m_text_index++; m_text_timer = 4.0f; break;
                            case 11: m_text = "Emily: ... he made it look like an incident but ..."; m_text_index++; m_text_timer = 5.0f; break;
                            case 12: m_text = "Emily: ... we were all dead before he dumped the car into the river."; m_text_index++; m_text_timer = 5.0f; break;
                            case 13: m_text = "Emily: Now, we are stuck in this world ..."; m_text_index++; m_text_timer = 4.0f; break;
                            case 14: m_text = "Emily: ... a world full of death."; m_text_index++; break;
                            case 15: m_text = "Emily: This is HIS world ..."; m_text_index++; break;
                            case 16: m_text = "Emily: ... where he keeps his victims. He calls them his slaves."; m_text_index++; m_text_timer = 5.0f; break;
                            case 17: m_text = "Emily: My father, Martin Wallace, sacrificed his body to you ..."; m_text_index++; m_text_timer = 5.0f; break;
                            case 18: m_text = "Emily: ... so you can track down Oswald White ..."; m_text_index++; m_text_timer = 4.0f; break;
                            case 19: m_text = "Emily: ... and stop him."; m_text_index++; break;
                            case 20: m_text = "Emily: You must believe me, Jim ..."; m_text_index++; break;
                            case 21: m_text = "Emily: ... please hurry before he gets away ..."; m_text_index++; m_text_timer = 4.0f; break;
                            // The last line also starts the 3 second music countdown, which runs
                            // from the moment the line begins fading in.
                            case 22: m_text = "Emily: ... we love you and miss you so much!"; m_text_index++; m_text_timer = 4.0f; m_fade_music_timer = 3.0f; break;
                        }

                        // Each line fades in at 200 alpha per second, taking about 1.3 seconds to
                        // reach 255.
                        m_text_state = TEXT_STATE.FADE_IN;
                        m_text_alpha = 0;
                    }
                    break;
                case TEXT_STATE.FADE_IN:
                    m_text_alpha += (float)elapsed.TotalSeconds * 200.0f;
                    if (m_text_alpha >= 255.0f)
                    {
                        m_text_alpha = 255.0f;
                        m_text_state = TEXT_STATE.SHOW;
                    }
                    break;
                case TEXT_STATE.SHOW:
                    m_text_timer -= (float)elapsed.TotalSeconds;
                    if (m_text_timer <= 0.0f)
                        m_text_state = TEXT_STATE.FADE_OUT;
                    break;
                case TEXT_STATE.FADE_OUT:
                    m_text_alpha -= (float)elapsed.TotalSeconds * 200.0f;
                    if (m_text_alpha <= 0.0f)
                    {
                        if (m_text_index == 23)
                        {
                            m_text_state = TEXT_STATE.IDLE;
                            m_game.HandleEvent("Room2_1.onEmilyLiseyFinished");
                        }
                        else
                        {
                            m_text_alpha = 0;
                            m_text_state = TEXT_STATE.WAIT;
                            m_text_timer = 0.5f;
                        }
                    }
                    break;
            }

            if (m_fade_music_timer > 0)
            {
                m_fade_music_timer -= (float)elapsed.TotalSeconds;
                if (m_fade_music_timer <= 0)
                {
                    m_game.FadeOutMusic();
                }
            }
        }

        protected override void onFadeFromSceneFinished()
        {
            base.onFadeFromSceneFinished();

            // Only the return fade ends on scene 0 while the flag is still set, so this runs once
            // at the end of the scripted scene and not after the opening crossfade.
            if (m_current_scene == 0 && m_show_emily_lisey)
            {
                // Storing "0" makes Setup and Reset treat the scene as done from now on.
                // HandleEmilyLisey clears the flag, which stops the lockout in Update.
                m_game.m_game_data.SetState("Floor2.Room2_1.EmilyLisey", "0");
                HandleEmilyLisey();
                m_game.m_game_data.SetState("Floor2.Hallway.Hook", "1");
                m_game.HandleEvent("Floor2.Hallway.Hook");
                m_game.m_hud.m_state = m_hud_state;
                m_game.m_hud.FadeIn();
                m_game.m_input_enabled = true;
                m_game.m_inventory_enabled = true;
                m_game.m_show_cursor = true;
                m_game.m_game_data.SetState("Music", "1");
                m_game.PlayMusic(m_game.m_music1);
                m_room.HandleEvent("onPlayRopeSound");
            }
        }

        public override void UpdateLayerAnimations(System.TimeSpan elapsed)
        {
            base.UpdateLayerAnimations(elapsed);
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch SB)
        {
            base.Draw(SB);

            if (m_show_photo)
            {
                SB.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend);
                // Each prop is drawn as a small overlay at a fixed screen rectangle in its own
                // alpha-blended batch.
                SB.Draw(m_photo, new Microsoft.Xna.Framework.Rectangle(860, 250, 34, 48), Microsoft.Xna.Framework.Color.White);
                SB.End();
            }

            if (m_show_lighter)
            {
                SB.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend);
                SB.Draw(m_lighter, new Microsoft.Xna.Framework.Rectangle(788, 298, 48, 38), Microsoft.Xna.Framework.Color.White);
                SB.End();
            }
            else
            {
                // Once the lighter is gone, the empty-lighter image takes its place in the same
                // rectangle, except during the scripted scene.
                if (m_show_emily_lisey == false)
                {
                    SB.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_nolighter, new Microsoft.Xna.Framework.Rectangle(788, 298, 48, 38), Microsoft.Xna.Framework.Color.White);
                    SB.End();
                }
            }

            if (m_show_emily_lisey)
            {
                switch (m_text_state)
                {
                    case TEXT_STATE.IDLE:
                    case TEXT_STATE.WAIT:
                        break;
                    case TEXT_STATE.FADE_IN:
                    case TEXT_STATE.SHOW:
                    case TEXT_STATE.FADE_OUT:
                        // Text is centred across VIEW_RECT with its bottom edge on TS_AREA.Bottom,
                        // and the alpha is rounded into a byte for the colour.
                        var textSize = m_game.m_hud.m_font2.MeasureString(m_text);
                        Microsoft.Xna.Framework.Vector2 pos = new Microsoft.Xna.Framework.Vector2(
                            (Game.VIEW_RECT.Width - textSize.X) / 2.0f,
                            Game.TS_AREA.Bottom - textSize.Y);
                        m_game.m_hud.DrawText3(SB, m_text, pos,
                            new Microsoft.Xna.Framework.Color(255, 255, 255, (int)(byte)System.Math.Round(m_text_alpha)));
                        break;
                }
            }
        }
        #endregion
    };
}
