using System;
using System.Collections.Generic;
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
        public static Rectangle VIEW_RECT = new Rectangle(0, 0, 1280, 720);
        /// <summary> Title-safe area: the inner 90% of the view. </summary>
        public static Rectangle TS_AREA = new Rectangle(64, 36, 1152, 648);
        public static PlayerIndex PLAYER_INDEX = PlayerIndex.One;

        /// <summary> Alpha units per second of the fade between areas. </summary>
        public const float AREA_FADE_SPEED = 512f;
        /// <summary> Music volume change per second while fading. </summary>
        public const float MUSIC_FADE_SPEED = 0.5f;

        public enum GAME_STATE
        {
            PLAY,
            ACTIVE_TRIGGER,
            ASK_TUTORIAL
        }
        public GAME_STATE m_state = GAME_STATE.PLAY;

        public enum SCREEN
        {
            INTRO,
            MENU,
            AREA
        }
        public SCREEN m_screen = SCREEN.INTRO;

        /// <summary> The areas of the world; ChangeArea makes a fresh one by its m_name. </summary>
        protected static Func<Area>[] s_areas =
        {
            () => new World.Floor1.Intro.Intro(),
            () => new World.Floor2.Floor2()
        };

        protected GraphicsDeviceManager m_graphics;
        public SpriteBatch m_SB;
        protected SGSContentLoader m_CL;
        protected Intro m_intro;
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
        protected float m_music_level = 0f;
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

        public bool m_input_enabled = true;
        public bool m_show_cursor = false;
        public bool m_update_cursor = true;
        public bool m_inventory_enabled = false;
        public bool m_game_menu_enabled = false;
        public bool m_show_game_menu = false;

        // area change
        protected internal string m_next_area;
        protected internal string m_next_view;
        protected bool m_area_fade = false;
        protected float m_area_fade_alpha = 0f;

        // title menu
        public List<string> m_menu_items = new List<string>();
        public int m_menu_index = 0;

        public Game()
        {
            m_graphics = new GraphicsDeviceManager(this);
            m_graphics.PreferredBackBufferWidth = VIEW_RECT.Width;
            m_graphics.PreferredBackBufferHeight = VIEW_RECT.Height;
            m_graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
            Content.RootDirectory = "Content";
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
            m_intro.Start();
        }

        public void onIntroFinished()
        {
            ShowMenu();
        }

        /// <summary> The title menu. </summary>
        public void ShowMenu()
        {
            m_menu_items.Clear();
            m_menu_items.Add("NEW GAME");
            m_menu_items.Add("EXIT");
            m_menu_index = 0;
            m_screen = SCREEN.MENU;
        }

        protected void onMenuSelected(string item)
        {
            switch (item)
            {
                case "NEW GAME":
                    m_game_data = new GameData();
                    m_inventory.m_items.Clear();
                    ChangeArea("Intro", "Room1_1");
                    break;
                case "EXIT":
                    Exit();
                    break;
            }
        }

        //---------------------------------------------------------------------------------
        // world
        //---------------------------------------------------------------------------------

        /// <summary> Leaves the current area for the view of another, on the next update (through black with fade). </summary>
        public void ChangeArea(string area, string view, bool fade = false)
        {
            m_next_area = area;
            m_next_view = view;
            m_area_fade = fade;
            m_area_fade_alpha = 0f;
            m_screen = SCREEN.AREA;
        }

        protected void EnterArea(string name, string view)
        {
            if (m_area != null)
                m_area.Clear();
            m_area = null;
            m_active_trigger = null;
            m_state = GAME_STATE.PLAY;

            Area next = null;
            foreach (Func<Area> create in s_areas)
            {
                Area area = create();
                if (area.m_name == name)
                    next = area;
            }
            m_game_data.m_area = name;
            m_game_data.m_view = view;
            next.Load(this);
            m_area = next;
            next.m_current_view = next.GetView(view);
            next.Init();
        }

        /// <summary> Fires a trigger, unless one is still running. </summary>
        public void ActivateTrigger(Trigger trigger)
        {
            if (m_active_trigger != null)
                return;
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
            switch (s_event)
            {
                case "Game.onTutorial":
                    m_hud.ShowText("Move the cursor with the left stick or the arrows. A uses what it points at, B goes back, X opens the inventory.", "Game.onTutorialDone", true);
                    return;
                case "Game.onTutorialDone":
                    m_game_data.SetState("AskTutorial", "0");
                    m_input_enabled = true;
                    m_show_cursor = true;
                    m_inventory_enabled = true;
                    return;
            }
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
            return m_random.Next(min, max + 1);
        }

        public void PlaySound(SoundEffect sound, float volume = 1f, float pitch = 0f, float pan = 0f)
        {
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

        public void FadeInMusic()
        {
            m_music_level = 0f;
            m_music_fade = 1;
        }

        public void FadeOutMusic()
        {
            m_music_fade = -1;
        }

        protected void ApplyMusicVolume()
        {
            MediaPlayer.Volume = m_music_level * m_game_settings.m_sound_volume * 0.1f;
        }

        protected void UpdateMusic(TimeSpan elapsed)
        {
            if (m_music_fade == 0)
                return;
            m_music_level += m_music_fade * MUSIC_FADE_SPEED * (float)elapsed.TotalSeconds;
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
            bool pressed = down && !latch;
            latch = down;
            return pressed;
        }

        protected override void Update(GameTime gameTime)
        {
            TimeSpan elapsed = gameTime.ElapsedGameTime;
            UpdateMusic(elapsed);
            switch (m_screen)
            {
                case SCREEN.INTRO:
                    m_intro.Update(elapsed);
                    break;
                case SCREEN.MENU:
                    UpdateMenu();
                    break;
                case SCREEN.AREA:
                    UpdateArea(elapsed);
                    break;
            }
            base.Update(gameTime);
        }

        protected void UpdateArea(TimeSpan elapsed)
        {
            if (m_next_area != null)
            {
                m_area_fade_alpha += AREA_FADE_SPEED * (float)elapsed.TotalSeconds;
                if (m_area_fade && m_area_fade_alpha < 255f && m_area != null)
                    return;
                string area = m_next_area;
                m_next_area = null;
                m_area_fade_alpha = m_area_fade ? 255f : 0f;
                EnterArea(area, m_next_view);
                return;
            }
            m_area_fade_alpha = Math.Max(0f, m_area_fade_alpha - AREA_FADE_SPEED * (float)elapsed.TotalSeconds);

            m_hud.Update(elapsed);
            UpdatePlayInput(elapsed);
            if (m_active_trigger != null && !m_active_trigger.Update(elapsed))
            {
                m_active_trigger = null;
                if (m_state == GAME_STATE.ACTIVE_TRIGGER)
                    m_state = GAME_STATE.PLAY;
            }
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
            bool a = pad.Buttons.A == ButtonState.Pressed || keys.IsKeyDown(Keys.A);
            bool b = pad.Buttons.B == ButtonState.Pressed || keys.IsKeyDown(Keys.B);
            bool up = pad.DPad.Up == ButtonState.Pressed || pad.ThumbSticks.Left.Y > 0.5f || keys.IsKeyDown(Keys.Up);
            bool down = pad.DPad.Down == ButtonState.Pressed || pad.ThumbSticks.Left.Y < -0.5f || keys.IsKeyDown(Keys.Down);
            bool left = pad.DPad.Left == ButtonState.Pressed || pad.ThumbSticks.Left.X < -0.5f || keys.IsKeyDown(Keys.Left);
            bool right = pad.DPad.Right == ButtonState.Pressed || pad.ThumbSticks.Left.X > 0.5f || keys.IsKeyDown(Keys.Right);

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
                    Vector2 direction = pad.ThumbSticks.Left * new Vector2(1, -1);
                    if (left) direction.X = -1;
                    if (right) direction.X = 1;
                    if (up) direction.Y = -1;
                    if (down) direction.Y = 1;
                    m_cursor.Move(direction, elapsed);
                }
                under = view.GetTriggerAt(m_cursor.m_pos);
                m_cursor.Highlight(under);
            }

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

        /// <summary> Up/Down move the selection, A picks the item. </summary>
        protected void UpdateMenu()
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(PLAYER_INDEX);

            if (Pressed(ref m_d_up_pressed, pad.DPad.Up == ButtonState.Pressed || pad.ThumbSticks.Left.Y > 0.5f || keys.IsKeyDown(Keys.Up)))
                m_menu_index = (m_menu_index + m_menu_items.Count - 1) % m_menu_items.Count;
            if (Pressed(ref m_d_down_pressed, pad.DPad.Down == ButtonState.Pressed || pad.ThumbSticks.Left.Y < -0.5f || keys.IsKeyDown(Keys.Down)))
                m_menu_index = (m_menu_index + 1) % m_menu_items.Count;
            if (Pressed(ref m_a_pressed, pad.Buttons.A == ButtonState.Pressed || keys.IsKeyDown(Keys.A)))
                onMenuSelected(m_menu_items[m_menu_index]);
        }

        //---------------------------------------------------------------------------------
        // draw
        //---------------------------------------------------------------------------------

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.Stencil, Color.Black, 1f, 0);
            switch (m_screen)
            {
                case SCREEN.INTRO:
                    m_intro.Draw(m_SB);
                    break;
                case SCREEN.MENU:
                    DrawMenu();
                    break;
                case SCREEN.AREA:
                    DrawArea();
                    break;
            }
            base.Draw(gameTime);
        }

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
                if (m_show_cursor && !m_hud.IsShowingText() && !m_inventory.IsOpen())
                    m_cursor.Draw(m_SB);
            }
            if (m_area_fade_alpha > 0)
            {
                m_SB.Begin(SpriteBlendMode.AlphaBlend);
                m_SB.Draw(m_fade_texture, VIEW_RECT, new Color(255, 255, 255, (int)Math.Min(255f, m_area_fade_alpha)));
                m_SB.End();
            }
        }

        protected void DrawMenu()
        {
            SpriteFont font = m_hud.m_font;
            m_SB.Begin(SpriteBlendMode.AlphaBlend);
            for (int i = 0; i < m_menu_items.Count; i++)
            {
                Vector2 size = font.MeasureString(m_menu_items[i]);
                Vector2 pos = new Vector2((VIEW_RECT.Width - size.X) / 2, VIEW_RECT.Height / 2 + (i - m_menu_items.Count / 2.0f) * size.Y * 1.5f);
                m_SB.DrawString(font, m_menu_items[i], pos, i == m_menu_index ? Color.White : Color.Gray);
            }
            m_SB.End();
        }
    }
}
