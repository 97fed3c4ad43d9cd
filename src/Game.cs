/*
 * Runs every screen of the game from one loop. Update first advances the music fade, then passes
 * time to the screen named by m_screen, and Draw uses the same switch. On the world screen,
 * UpdateArea first finishes any area change that ChangeArea has queued. The HUD then updates.
 * After that the in-game menu, an open message, the inventory and finally the cursor and hotspots
 * get the buttons, in that order, and then the running trigger and the area update. Buttons share
 * edge latches, so one latch read twice in a frame reports a press only the first time. Saved
 * games and settings are XML files that Load reads and Save writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SGSCore;
using Game.World;
using Game.Inventory;

namespace Game
{
    /// <summary>
    /// The game: owns the device, the content, the saved game and the screens (the Intro, the title
    /// menu, the world), reads the pad and the keys, runs the active trigger and moves between areas.
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Sets the back buffer size in the constructor. It is also the default full-screen
        /// destination for drawing and menu layout.
        /// </summary>
        public static Rectangle VIEW_RECT = new Rectangle(0, 0, 1280, 720);
        /// <summary> Title-safe area: the inner 90% of the view. </summary>
        public static Rectangle TS_AREA = new Rectangle(64, 36, 1152, 648);
        public static PlayerIndex PLAYER_INDEX = PlayerIndex.One;

        /// <summary> Alpha units per second of the fade between areas. </summary>
        public const float AREA_FADE_SPEED = 512f;
        /// <summary> Music volume change per second while fading. </summary>
        public const float MUSIC_FADE_SPEED = 0.5f;

        /// <summary>
        /// While a trigger returned by Fire is running, the state is ACTIVE_TRIGGER. When it is
        /// ASK_TUTORIAL, the next pass of UpdatePlayInput shows the tutorial question once and
        /// returns to PLAY.
        /// </summary>
        public enum GAME_STATE
        {
            PLAY,
            ACTIVE_TRIGGER,
            ASK_TUTORIAL
        }
        public GAME_STATE m_state = GAME_STATE.PLAY;

        /// <summary>
        /// Chooses which object Update and Draw serve. Only one screen runs at a time.
        /// </summary>
        public enum SCREEN
        {
            INTRO,
            TRAILER,
            MENU,
            EXTRAS,
            AREA
        }
        public SCREEN m_screen = SCREEN.INTRO;

        /// <summary> The areas of the world; ChangeArea makes a fresh one by its m_name. </summary>
        protected static Func<Area>[] s_areas =
        {
            () => new World.Floor1.Intro.Intro(),
            () => new World.Floor1.Apartment1.Apartment1(),
            () => new World.Floor1.Hallway.Hallway(),
            () => new World.Floor1.Apartment2.Apartment2(),
            () => new World.Floor1.Apartment3.Apartment3(),
            () => new World.Floor2.Floor2()
        };

        protected GraphicsDeviceManager m_graphics;
        public SpriteBatch m_SB;
        protected SGSContentLoader m_CL;
        protected Intro m_intro;
        protected Trailer m_trailer;
        protected Extras m_extras;
        /// <summary> The program argument "trailer" shows the Trailer instead of the Intro. </summary>
        public bool m_trailer_mode = Array.IndexOf(Environment.GetCommandLineArgs(), "trailer") > 0;
        /// <summary> Where the saved game and the settings are kept. </summary>
        public static string SAVE_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Game");
        protected Random m_random = new Random();

        public GameData m_game_data = new GameData();
        public GameSettings m_game_settings = new GameSettings();
        public HUD m_hud;
        public Cursor m_cursor;
        public InventoryManager m_inventory;
        public Area m_area;
        public Trigger m_active_trigger;

        public Song m_music1;
        public Song m_music2;
        public Song m_music3;
        public Song m_music4;
        /// <summary>
        /// A multiplier from 0 to 1 for fades, applied on top of the volume setting.
        /// </summary>
        protected float m_music_level = 0f;
        /// <summary>
        /// The direction of the music fade: +1 fading in, -1 fading out, 0 steady.
        /// </summary>
        protected int m_music_fade = 0;
        public SoundEffect m_door_open;
        public Texture2D m_fade_texture;

        // edge latches: set on the first frame a button is down, cleared on release
        public bool m_a_pressed = false;
        public bool m_b_pressed = false;
        public bool m_x_pressed = false;
        public bool m_left_pressed = false;
        public bool m_right_pressed = false;
        public bool m_up_pressed = false;
        public bool m_d_up_pressed = false;
        public bool m_d_down_pressed = false;
        public bool m_d_left_pressed = false;
        public bool m_d_right_pressed = false;
        protected bool m_start_pressed = false;

        /// <summary>
        /// When false, the cursor, hotspots and the A, B and X buttons are ignored in the world.
        /// Open messages and the inventory still get their buttons.
        /// </summary>
        public bool m_input_enabled = true;
        public bool m_show_cursor = false;
        /// <summary>
        /// When false, the cursor stays still, but the hotspot under it is still found and
        /// highlighted.
        /// </summary>
        public bool m_update_cursor = true;
        public bool m_inventory_enabled = false;
        /// <summary>
        /// EnterArea clears this, so Start opens no menu in a new area unless something enables it
        /// again.
        /// </summary>
        public bool m_game_menu_enabled = false;
        public bool m_show_game_menu = false;

        // area change
        protected string m_next_area;
        /// <summary>
        /// m_next_area is non-null from a ChangeArea call until UpdateArea enters that area. This
        /// field is the view to start in.
        /// </summary>
        protected string m_next_view;
        protected bool m_area_fade = false;
        /// <summary>
        /// The alpha, from 0 to 255, of the fade texture drawn over the world. It rises while a
        /// fading change is waiting and falls back after the new area is entered.
        /// </summary>
        protected float m_area_fade_alpha = 0f;

        // title menu and in-game menu
        public List<string> m_menu_items = new List<string>();
        public int m_menu_index = 0;
        /// <summary>
        /// DrawArea overwrites index 1 with the volume text, so VOLUME must stay second.
        /// </summary>
        public static readonly string[] GAME_MENU = { "RESUME", "VOLUME", "EXIT GAME" };
        public int m_game_menu_index = 0;
        /// <summary>
        /// Set by onExitGame and acted on at the start of the next UpdateArea.
        /// </summary>
        protected bool m_exit_game = false;

        public Game()
        {
            m_graphics = new GraphicsDeviceManager(this);
            m_graphics.PreferredBackBufferWidth = VIEW_RECT.Width;
            m_graphics.PreferredBackBufferHeight = VIEW_RECT.Height;
            m_graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            Content.RootDirectory = "Content";
            // Settings are read before LoadContent so the volume is known before any sound plays.
            // A missing or unreadable file gives the defaults.
            m_game_settings = Load<GameSettings>("settings.xml") ?? new GameSettings();
        }

        protected override void LoadContent()
        {
            m_SB = new SpriteBatch(GraphicsDevice);
            m_CL = new SGSContentLoader(Services, Content.RootDirectory);

            m_hud = new HUD(this, m_CL);
            m_cursor = new Cursor(m_CL);
            m_inventory = new InventoryManager(this, m_CL);
            m_fade_texture = m_CL.LoadTexture("HUD/black");
            m_door_open = m_CL.LoadSound("Sound/door_open");
            m_music1 = Content.Load<Song>("Music/music1");
            m_music2 = Content.Load<Song>("Music/ambient");
            m_music3 = Content.Load<Song>("Music/music3");
            m_music4 = Content.Load<Song>("Music/music4");

            m_intro = new Intro(this, m_CL);
            // made in every mode: it sets m_music2
            m_trailer = new Trailer(this, m_CL);
            // The Trailer replaces the Intro only in trailer mode. The Intro object is created
            // either way.
            if (m_trailer_mode)
            {
                m_trailer.Start();
                m_screen = SCREEN.TRAILER;
            }
            else
                m_intro.Start();
        }

        public void onIntroFinished()
        {
            ShowMenu();
        }

        /// <summary> The title menu: CONTINUE when a game is saved, EXTRAS once they are unlocked. </summary>
        public void ShowMenu()
        {
            // The list is rebuilt on each call, so CONTINUE and EXTRAS reflect the save file and
            // settings as they are now.
            m_menu_items.Clear();
            m_menu_items.Add("NEW GAME");
            // CONTINUE appears only when savegame.xml exists and deserializes. A file that fails
            // to load counts as no save.
            if (Load<GameData>("savegame.xml") != null)
                m_menu_items.Add("CONTINUE");
            if (m_game_settings.m_extras_unlocked)
                m_menu_items.Add("EXTRAS");
            m_menu_items.Add("EXIT");
            // After ShowMenu the list always holds at least NEW GAME and EXIT, so UpdateMenu's
            // modulo never divides by zero.
            m_menu_index = 0;
            m_screen = SCREEN.MENU;
        }

        protected void onMenuSelected(string item)
        {
            switch (item)
            {
                // Fresh story data and an empty inventory come first, so no state from an earlier
                // run leaks into the new game.
                case "NEW GAME":
                    m_game_data = new GameData();
                    m_inventory.m_items.Clear();
                    ChangeArea("Intro", "Room1_1");
                    break;
                case "CONTINUE":
                    m_game_data = Load<GameData>("savegame.xml");
                    m_inventory.m_items.Clear();
                    // The inventory is rebuilt from the saved item ids, which SaveGame wrote out.
                    foreach (string id in m_game_data.m_items)
                        m_inventory.AddItem(id);
                    ChangeArea(m_game_data.m_area, m_game_data.m_view);
                    break;
                case "EXTRAS":
                    // A new Extras is created on each visit. onExtrasClosed clears it and drops
                    // the reference.
                    m_extras = new Extras(this, m_CL);
                    m_screen = SCREEN.EXTRAS;
                    break;
                case "EXIT":
                    Exit();
                    break;
            }
        }

        public void onExtrasClosed()
        {
            m_extras.Clear();
            m_extras = null;
            ShowMenu();
        }

        /// <summary> The Ending is over: on the next update the game is saved and the title menu shown. </summary>
        public void onExitGame()
        {
            // Only sets a flag. ExitGame then runs at the start of the next UpdateArea, outside
            // whatever update called this.
            m_exit_game = true;
        }

        /// <summary> Saves the game and leaves the world for the title menu. </summary>
        protected void ExitGame()
        {
            // The flag and the menu are cleared first, and the game is saved while the inventory
            // still holds this run's items. The area is cleared after that.
            m_exit_game = false;
            m_show_game_menu = false;
            SaveGame();
            m_area.Clear();
            m_area = null;
            m_active_trigger = null;
            MediaPlayer.Stop();
            ShowMenu();
        }

        //---------------------------------------------------------------------------------
        // saving
        //---------------------------------------------------------------------------------

        /// <summary> Reads an XML file of the save folder; null when it is missing or unreadable. </summary>
        protected static T Load<T>(string file) where T : class
        {
            // Any exception, such as a missing file or malformed XML, is written to the console
            // and turned into null. Callers treat null as "nothing saved".
            try
            {
                using (FileStream stream = File.OpenRead(Path.Combine(SAVE_FOLDER, file)))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (Exception e)
            {
                Console.WriteLine("Load " + file + ": " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the folder if needed and overwrites the file. Unlike Load, this method catches
        /// no exceptions.
        /// </summary>
        protected static void Save<T>(string file, T data)
        {
            Directory.CreateDirectory(SAVE_FOLDER);
            using (FileStream stream = File.Create(Path.Combine(SAVE_FOLDER, file)))
                new XmlSerializer(typeof(T)).Serialize(stream, data);
        }

        public void SaveGame()
        {
            // The inventory stores items, but only their ids are saved. CONTINUE rebuilds the
            // items with AddItem.
            m_game_data.m_items = m_inventory.m_items.ConvertAll(item => item.m_id);
            Save("savegame.xml", m_game_data);
        }

        public void SaveSettings()
        {
            Save("settings.xml", m_game_settings);
        }

        //---------------------------------------------------------------------------------
        // world
        //---------------------------------------------------------------------------------

        /// <summary> Leaves the current area for the view of another, on the next update (through black with fade). </summary>
        public void ChangeArea(string area, string view, bool fade = false)
        {
            // Only records the request, and a second call before the next update replaces it.
            // UpdateArea does the actual switch. Setting the screen to AREA lets this start the
            // world from the title menu as well.
            m_next_area = area;
            m_next_view = view;
            m_area_fade = fade;
            m_area_fade_alpha = 0f;
            m_screen = SCREEN.AREA;
        }

        protected void EnterArea(string name, string view)
        {
            // The old area is cleared and the running trigger and in-game menu are reset before
            // the new area is built.
            if (m_area != null)
                m_area.Clear();
            m_area = null;
            m_active_trigger = null;
            m_state = GAME_STATE.PLAY;
            m_game_menu_enabled = false;

            Area next = null;
            // Every factory is called and each Area's m_name is compared. Areas that don't match
            // are discarded, and a later match replaces an earlier one. The name must match an
            // area for the Load call below to work.
            foreach (Func<Area> create in s_areas)
            {
                Area area = create();
                if (area.m_name == name)
                    next = area;
            }
            // The save data records where the player is, so SaveGame resumes in this area and
            // view.
            m_game_data.m_area = name;
            m_game_data.m_view = view;
            // The steps run in this order: Load, then m_area, then the starting view, then Init.
            next.Load(this);
            m_area = next;
            next.m_current_view = next.GetView(view);
            next.Init();
        }

        /// <summary> Fires a trigger, unless one is still running. </summary>
        public void ActivateTrigger(Trigger trigger)
        {
            // Only one trigger runs at a time. Firing another while one runs does nothing.
            if (m_active_trigger != null)
                return;
            // Fire returns the trigger that keeps running, or null. With null, the state stays as
            // it is.
            Trigger running = trigger.Fire();
            // a handler may already have started another trigger
            if (running != null && m_active_trigger == null)
            {
                m_active_trigger = running;
                m_state = GAME_STATE.ACTIVE_TRIGGER;
            }
        }

        /// <summary> Events of the game, then of the current area and its views. </summary>
        public void HandleEvent(string s_event)
        {
            // The game's own events are handled here and are not passed on to the area.
            switch (s_event)
            {
                case "Game.onTutorial":
                    // The text's closing event is Game.onTutorialDone, so dismissing it runs the
                    // case below.
                    m_hud.ShowText("Move the cursor with the left stick or the arrows. A uses what it points at, B goes back, X opens the inventory.", "Game.onTutorialDone", true);
                    return;
                case "Game.onTutorialDone":
                    // Stores the state "AskTutorial" as "0" in the save data, then turns the world
                    // controls back on.
                    m_game_data.SetState("AskTutorial", "0");
                    m_input_enabled = true;
                    m_show_cursor = true;
                    m_inventory_enabled = true;
                    return;
            }
            // With no area loaded, any other event is dropped.
            if (m_area != null)
                m_area.HandleEvent(s_event);
        }

        public void onCursorOut()
        {
            m_cursor.Highlight(null);
        }

        /// <summary> A random number from min to max, both included. </summary>
        public int GetRandom(int min, int max)
        {
            // Random.Next excludes its upper bound, so 1 is added. For example, GetRandom(1, 3)
            // calls Next(1, 4) and gives 1, 2 or 3.
            return m_random.Next(min, max + 1);
        }

        public void PlaySound(SoundEffect sound, float volume = 1f, float pitch = 0f, float pan = 0f)
        {
            // The volume setting runs from 0 to 10, so 0.1 scales it to a factor. For example, a
            // setting of 7 plays a volume of 1 at 0.7.
            sound.Play(volume * m_game_settings.m_sound_volume * 0.1f, pitch, pan);
        }

        public void PlayMusic(Song song)
        {
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(song);
            // at full level, unless FadeInMusic follows
            m_music_level = 1f;
            m_music_fade = 0;
            ApplyMusicVolume();
        }

        /// <summary>
        /// Must follow PlayMusic, which sets the level to 1. Rising at 0.5 per second, the fade
        /// reaches full level after 2 s.
        /// </summary>
        public void FadeInMusic()
        {
            m_music_level = 0f;
            m_music_fade = 1;
            ApplyMusicVolume();
        }

        public void FadeOutMusic()
        {
            // The fade continues from the current level. UpdateMusic stops the player when the
            // level reaches 0.
            m_music_fade = -1;
        }

        protected void ApplyMusicVolume()
        {
            // For example, a level of 0.5 with a setting of 8 gives a volume of 0.5 × 8 × 0.1 =
            // 0.4.
            MediaPlayer.Volume = m_music_level * m_game_settings.m_sound_volume * 0.1f;
        }

        protected void UpdateMusic(TimeSpan elapsed)
        {
            if (m_music_fade == 0)
                return;
            // For example, fading in at 0.5 per second over a 0.1 s frame adds 0.05 to the level.
            m_music_level += m_music_fade * MUSIC_FADE_SPEED * (float)elapsed.TotalSeconds;
            // Past either end, the level is clamped, the fade ends, and at 0 the song stops.
            if (m_music_level >= 1f || m_music_level <= 0f)
            {
                m_music_level = MathHelper.Clamp(m_music_level, 0f, 1f);
                if (m_music_level <= 0f)
                    MediaPlayer.Stop();
                m_music_fade = 0;
            }
            ApplyMusicVolume();
        }

        //---------------------------------------------------------------------------------
        // update
        //---------------------------------------------------------------------------------

        /// <summary> True on the first frame the button is down; the latch holds it until release. </summary>
        protected static bool Pressed(ref bool latch, bool down)
        {
            // For example, held down over four frames as down, down, up, down, this returns true,
            // false, false, true. Every caller of the same latch shares it.
            bool pressed = down && !latch;
            latch = down;
            return pressed;
        }

        /// <summary> Up, Down, A and B as the pad (D-pad or left stick) and the keys give them. </summary>
        protected static bool IsUp(GamePadState pad, KeyboardState keys) { return pad.DPad.Up == ButtonState.Pressed || pad.ThumbSticks.Left.Y > 0.5f || keys.IsKeyDown(Keys.Up); }
        /// <summary>
        /// A stick counts as a direction only past half its travel.
        /// </summary>
        protected static bool IsDown(GamePadState pad, KeyboardState keys) { return pad.DPad.Down == ButtonState.Pressed || pad.ThumbSticks.Left.Y < -0.5f || keys.IsKeyDown(Keys.Down); }
        protected static bool IsA(GamePadState pad, KeyboardState keys) { return pad.Buttons.A == ButtonState.Pressed || keys.IsKeyDown(Keys.A); }
        protected static bool IsB(GamePadState pad, KeyboardState keys) { return pad.Buttons.B == ButtonState.Pressed || keys.IsKeyDown(Keys.B); }

        protected override void Update(GameTime gameTime)
        {
            TimeSpan elapsed = gameTime.ElapsedGameTime;
            // The music fade advances on every screen, not only in the world.
            UpdateMusic(elapsed);
            switch (m_screen)
            {
                case SCREEN.INTRO:
                    m_intro.Update(elapsed);
                    break;
                case SCREEN.TRAILER:
                    m_trailer.Update(elapsed);
                    break;
                case SCREEN.MENU:
                    UpdateMenu();
                    break;
                case SCREEN.EXTRAS:
                    m_extras.Update(elapsed);
                    break;
                case SCREEN.AREA:
                    UpdateArea(elapsed);
                    break;
            }
            base.Update(gameTime);
        }

        protected void UpdateArea(TimeSpan elapsed)
        {
            // A change is waiting. The world does not update until the new area has been entered.
            if (m_next_area != null)
            {
                // At 512 per second the overlay reaches 255 in about 0.5 s. With no current area,
                // the change happens at once.
                m_area_fade_alpha += AREA_FADE_SPEED * (float)elapsed.TotalSeconds;
                if (m_area_fade && m_area_fade_alpha < 255f && m_area != null)
                    return;
                string area = m_next_area;
                m_next_area = null;
                // After a fading change the overlay starts at full black, and the line below fades
                // it out over about 0.5 s.
                m_area_fade_alpha = m_area_fade ? 255f : 0f;
                EnterArea(area, m_next_view);
                return;
            }
            m_area_fade_alpha = Math.Max(0f, m_area_fade_alpha - AREA_FADE_SPEED * (float)elapsed.TotalSeconds);
            // ExitGame runs here, before the HUD, the menu or the area update.
            if (m_exit_game)
            {
                ExitGame();
                return;
            }

            m_hud.Update(elapsed);
            // While the in-game menu is open or has just opened, the rest of the frame is skipped,
            // so triggers and the area pause.
            if (UpdateGameMenu())
                return;
            UpdatePlayInput(elapsed);
            // A trigger's Update returns false when it is done.
            if (m_active_trigger != null && !m_active_trigger.Update(elapsed))
            {
                m_active_trigger = null;
                // PLAY is restored only if nothing changed the state while the trigger ran.
                if (m_state == GAME_STATE.ACTIVE_TRIGGER)
                    m_state = GAME_STATE.PLAY;
            }
            // A trigger may have requested an area change or cleared the area during this frame.
            // In that case the area waits for the next update.
            if (m_area == null || m_next_area != null)
                return;
            m_area.Update(elapsed);
            m_area.UpdateEffect(elapsed);
        }

        /// <summary>
        /// The player's buttons in the world: an open message takes them first; otherwise, with input
        /// on and no trigger running, the cursor moves, A fires the proceed trigger or the hotspot
        /// under the cursor and B the back trigger.
        /// </summary>
        protected void UpdatePlayInput(TimeSpan elapsed)
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(PLAYER_INDEX);
            bool a = IsA(pad, keys);
            bool b = IsB(pad, keys);
            bool up = IsUp(pad, keys);
            bool down = IsDown(pad, keys);
            bool left = pad.DPad.Left == ButtonState.Pressed || pad.ThumbSticks.Left.X < -0.5f || keys.IsKeyDown(Keys.Left);
            bool right = pad.DPad.Right == ButtonState.Pressed || pad.ThumbSticks.Left.X > 0.5f || keys.IsKeyDown(Keys.Right);

            // An open message takes the buttons first, then the inventory. Each returns before the
            // cursor is touched.
            if (m_hud.IsShowingText())
            {
                m_hud.HandleButtons(Pressed(ref m_a_pressed, a), Pressed(ref m_b_pressed, b), Pressed(ref m_d_up_pressed, up), Pressed(ref m_d_down_pressed, down));
                return;
            }
            if (m_inventory.IsOpen())
            {
                m_inventory.HandleButtons(Pressed(ref m_a_pressed, a), Pressed(ref m_b_pressed, b), Pressed(ref m_left_pressed, left),
                                          Pressed(ref m_right_pressed, right), Pressed(ref m_d_up_pressed, up), Pressed(ref m_d_down_pressed, down));
                return;
            }
            if (m_state == GAME_STATE.ASK_TUTORIAL)
            {
                // The state goes back to PLAY before asking, so the question is shown only once.
                m_state = GAME_STATE.PLAY;
                m_hud.ShowAsk("Do you want to see how to play?", "YES", "NO", "Game.onTutorial", "Game.onTutorialDone", true);
                return;
            }
            if (!m_input_enabled || m_active_trigger != null || m_area == null)
                return;

            View view = m_area.m_current_view;
            Trigger under = null;
            if (m_show_cursor)
            {
                if (m_update_cursor)
                {
                    // The stick's Y axis points up while screen Y points down, so Y is flipped.
                    // D-pad or key directions replace the stick with a full step.
                    Vector2 direction = pad.ThumbSticks.Left * new Vector2(1, -1);
                    if (left) direction.X = -1;
                    if (right) direction.X = 1;
                    if (up) direction.Y = -1;
                    if (down) direction.Y = 1;
                    m_cursor.Move(direction, elapsed);
                }
                // The hotspot under the cursor is found and highlighted even while m_update_cursor
                // freezes the cursor.
                under = view.GetTriggerAt(m_cursor.m_pos);
                m_cursor.Highlight(under);
            }

            // The chain is else-if, so only one of A, B or X acts per frame. A prefers the view's
            // proceed trigger over the hotspot under the cursor.
            if (Pressed(ref m_a_pressed, a))
            {
                Trigger trigger = view.GetButtonTrigger(true) ?? under;
                if (trigger != null)
                    ActivateTrigger(trigger);
            }
            else if (Pressed(ref m_b_pressed, b))
            {
                Trigger trigger = view.GetButtonTrigger(false);
                if (trigger != null)
                    ActivateTrigger(trigger);
            }
            else if (Pressed(ref m_x_pressed, pad.Buttons.X == ButtonState.Pressed || keys.IsKeyDown(Keys.X)) && m_inventory_enabled)
                m_inventory.Open();
        }

        /// <summary>
        /// Start/Escape opens the in-game menu where it is enabled; while it is open it takes the
        /// buttons: Up/Down choose, Left/Right change the volume, A picks, B or Start resume.
        /// </summary>
        protected bool UpdateGameMenu()
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(PLAYER_INDEX);
            // Start's latch is read on every frame, even while the menu is closed, so a held Start
            // reports only one press.
            bool start = Pressed(ref m_start_pressed, pad.Buttons.Start == ButtonState.Pressed || keys.IsKeyDown(Keys.Escape));
            if (!m_show_game_menu)
            {
                // The menu won't open over an open message. Opening it sends "Game.Pause" on to
                // the area.
                if (start && m_game_menu_enabled && !m_hud.IsShowingText())
                {
                    m_show_game_menu = true;
                    m_game_menu_index = 0;
                    HandleEvent("Game.Pause");
                }
                return m_show_game_menu;
            }

            if (Pressed(ref m_d_up_pressed, IsUp(pad, keys)))
                m_game_menu_index = (m_game_menu_index + GAME_MENU.Length - 1) % GAME_MENU.Length;
            if (Pressed(ref m_d_down_pressed, IsDown(pad, keys)))
                m_game_menu_index = (m_game_menu_index + 1) % GAME_MENU.Length;
            // Right gives +1 and Left gives -1. Both at once cancel to 0. Only the D-pad and the
            // arrow keys count here, not the stick.
            int change = (Pressed(ref m_right_pressed, pad.DPad.Right == ButtonState.Pressed || keys.IsKeyDown(Keys.Right)) ? 1 : 0)
                       - (Pressed(ref m_left_pressed, pad.DPad.Left == ButtonState.Pressed || keys.IsKeyDown(Keys.Left)) ? 1 : 0);
            if (GAME_MENU[m_game_menu_index] == "VOLUME" && change != 0)
                ChangeVolume(change);

            bool a = Pressed(ref m_a_pressed, IsA(pad, keys));
            bool b = Pressed(ref m_b_pressed, IsB(pad, keys));
            // Start, B, or A on RESUME closes the menu. A on EXIT GAME saves the game and goes to
            // the title menu.
            if (start || b || (a && GAME_MENU[m_game_menu_index] == "RESUME"))
                m_show_game_menu = false;
            else if (a && GAME_MENU[m_game_menu_index] == "EXIT GAME")
                ExitGame();
            return true;
        }

        /// <summary> Volume up or down a step within 0–10; the area hears "VolumeChanged" and the settings are saved. </summary>
        public void ChangeVolume(int change)
        {
            // Clamped to 0..10. For example, one step up from 10 stays at 10, but the event still
            // fires and the settings are still saved.
            m_game_settings.m_sound_volume = MathHelper.Clamp(m_game_settings.m_sound_volume + change, 0, 10);
            ApplyMusicVolume();
            HandleEvent("VolumeChanged");
            // The settings are saved on each step, so the volume survives a restart.
            SaveSettings();
        }

        /// <summary> Up/Down move the selection, A picks the item. </summary>
        protected void UpdateMenu()
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(PLAYER_INDEX);

            if (Pressed(ref m_d_up_pressed, IsUp(pad, keys)))
                m_menu_index = (m_menu_index + m_menu_items.Count - 1) % m_menu_items.Count;
            if (Pressed(ref m_d_down_pressed, IsDown(pad, keys)))
                m_menu_index = (m_menu_index + 1) % m_menu_items.Count;
            if (Pressed(ref m_a_pressed, IsA(pad, keys)))
                onMenuSelected(m_menu_items[m_menu_index]);
        }

        //---------------------------------------------------------------------------------
        // draw
        //---------------------------------------------------------------------------------

        protected override void Draw(GameTime gameTime)
        {
            // The screen is cleared to black before each draw, so a screen that draws nothing
            // stays black.
            GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.Stencil, Color.Black, 1f, 0);
            switch (m_screen)
            {
                case SCREEN.INTRO:
                    m_intro.Draw(m_SB);
                    break;
                case SCREEN.TRAILER:
                    m_trailer.Draw(m_SB);
                    break;
                case SCREEN.MENU:
                    DrawMenu(m_menu_items, m_menu_index);
                    break;
                case SCREEN.EXTRAS:
                    m_extras.Draw(m_SB);
                    break;
                case SCREEN.AREA:
                    DrawArea();
                    break;
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Drawing order from bottom to top is: area, running trigger, area effect, inventory, HUD,
        /// cursor, then the in-game menu, with the area fade on top of everything.
        /// </summary>
        protected void DrawArea()
        {
            if (m_area != null)
            {
                m_area.Draw(m_SB);
                if (m_active_trigger != null)
                    m_active_trigger.Draw(m_SB);
                m_area.DrawEffect(m_SB);
                m_inventory.Draw(m_SB);
                m_hud.Draw(m_SB);
                // The cursor is hidden while a message or the inventory is open, the same cases in
                // which UpdatePlayInput gives the buttons to those instead.
                if (m_show_cursor && !m_hud.IsShowingText() && !m_inventory.IsOpen())
                    m_cursor.Draw(m_SB);
            }
            if (m_show_game_menu)
            {
                m_SB.Begin(SpriteBlendMode.AlphaBlend);
                // The fade texture, drawn at alpha 192 of 255, dims the world behind the menu.
                m_SB.Draw(m_fade_texture, VIEW_RECT, new Color(255, 255, 255, 192));
                m_SB.End();
                List<string> items = new List<string>(GAME_MENU);
                // The volume entry shows the current setting, for example "VOLUME  < 7 >".
                items[1] = "VOLUME  < " + m_game_settings.m_sound_volume + " >";
                DrawMenu(items, m_game_menu_index);
            }
            if (m_area_fade_alpha > 0)
            {
                m_SB.Begin(SpriteBlendMode.AlphaBlend);
                // The alpha can exceed 255 while rising, so it is capped before being turned into
                // a color byte.
                m_SB.Draw(m_fade_texture, VIEW_RECT, new Color(255, 255, 255, (int)Math.Min(255f, m_area_fade_alpha)));
                m_SB.End();
            }
        }

        protected void DrawMenu(IList<string> items, int selected)
        {
            SpriteFont font = m_hud.m_font;
            m_SB.Begin(SpriteBlendMode.AlphaBlend);
            for (int i = 0; i < items.Count; i++)
            {
                Vector2 size = font.MeasureString(items[i]);
                // Each item is centred across the view, and the rows are spaced 1.5 of their own
                // height apart around the middle. For example, with 4 items the first row sits 3
                // heights above the centre.
                Vector2 pos = new Vector2((VIEW_RECT.Width - size.X) / 2, VIEW_RECT.Height / 2 + (i - items.Count / 2.0f) * size.Y * 1.5f);
                m_SB.DrawString(font, items[i], pos, i == selected ? Color.White : Color.Gray);
            }
            m_SB.End();
        }
    }
}
