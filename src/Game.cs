using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SGSCore;

namespace Game
{
    /// <summary>
    /// The game: owns the device, the content and the screens (the Intro, the title menu), reads the
    /// pad and the keys, and moves between the screens.
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        public static Rectangle VIEW_RECT = new Rectangle(0, 0, 1280, 720);
        /// <summary> Title-safe area: the inner 90% of the view. </summary>
        public static Rectangle TS_AREA = new Rectangle(64, 36, 1152, 648);
        public static PlayerIndex PLAYER_INDEX = PlayerIndex.One;

        public enum SCREEN
        {
            INTRO,
            MENU
        }
        public SCREEN m_screen = SCREEN.INTRO;

        protected GraphicsDeviceManager m_graphics;
        protected SpriteBatch m_SB;
        protected SGSContentLoader m_CL;
        protected Intro m_intro;
        protected SpriteFont m_font;

        // edge latches: set on the first frame a button is down, cleared on release
        public bool m_a_pressed = false;
        public bool m_d_up_pressed = false;
        public bool m_d_down_pressed = false;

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
            m_font = m_CL.LoadFont("Fonts/SpriteFont1");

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
                case "EXIT":
                    Exit();
                    break;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            TimeSpan elapsed = gameTime.ElapsedGameTime;
            switch (m_screen)
            {
                case SCREEN.INTRO:
                    m_intro.Update(elapsed);
                    break;
                case SCREEN.MENU:
                    UpdateMenu();
                    break;
            }
            base.Update(gameTime);
        }

        /// <summary> Up/Down move the selection, A picks the item. </summary>
        protected void UpdateMenu()
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(PLAYER_INDEX);

            if (pad.DPad.Up == ButtonState.Pressed || pad.ThumbSticks.Left.Y > 0.5f || keys.IsKeyDown(Keys.Up))
            {
                if (!m_d_up_pressed)
                {
                    m_d_up_pressed = true;
                    m_menu_index = (m_menu_index + m_menu_items.Count - 1) % m_menu_items.Count;
                }
            }
            else
                m_d_up_pressed = false;

            if (pad.DPad.Down == ButtonState.Pressed || pad.ThumbSticks.Left.Y < -0.5f || keys.IsKeyDown(Keys.Down))
            {
                if (!m_d_down_pressed)
                {
                    m_d_down_pressed = true;
                    m_menu_index = (m_menu_index + 1) % m_menu_items.Count;
                }
            }
            else
                m_d_down_pressed = false;

            if (pad.Buttons.A == ButtonState.Pressed || keys.IsKeyDown(Keys.A))
            {
                if (!m_a_pressed)
                {
                    m_a_pressed = true;
                    onMenuSelected(m_menu_items[m_menu_index]);
                }
            }
            else
                m_a_pressed = false;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            switch (m_screen)
            {
                case SCREEN.INTRO:
                    m_intro.Draw(m_SB);
                    break;
                case SCREEN.MENU:
                    DrawMenu();
                    break;
            }
            base.Draw(gameTime);
        }

        protected void DrawMenu()
        {
            m_SB.Begin(SpriteBlendMode.AlphaBlend);
            for (int i = 0; i < m_menu_items.Count; i++)
            {
                Vector2 size = m_font.MeasureString(m_menu_items[i]);
                Vector2 pos = new Vector2((VIEW_RECT.Width - size.X) / 2, VIEW_RECT.Height / 2 + (i - m_menu_items.Count / 2.0f) * size.Y * 1.5f);
                m_SB.DrawString(m_font, m_menu_items[i], pos, i == m_menu_index ? Color.White : Color.Gray);
            }
            m_SB.End();
        }
    }
}
