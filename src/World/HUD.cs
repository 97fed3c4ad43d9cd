/*
 * Draws the overlay above the view and runs its message box. Prompts for the current HUD_STATE are
 * drawn in m_color, whose alpha Update moves toward 255 or 0 after FadeIn or FadeOut. A message
 * has its own alpha, which climbs from 0 when it is shown with fade. ShowText and ShowAsk open the
 * box, HandleButtons answers it, and Close clears it and raises the chosen event through the game;
 * while a message is open, Draw shows only the box. Each drawing method begins and ends its own
 * SpriteBatch pass, so callers must not have a batch open.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game.World
{
    /// <summary>
    /// The layer over the view: the button prompts of the current HUD_STATE, faded in and out by
    /// the alpha of m_color, and the message box of ShowText and ShowAsk, which takes the buttons
    /// while it is open and raises its event when answered.
    /// </summary>
    public class HUD
    {
        public enum HUD_STATE
        {
            NONE,
            NAVIGATOR,
            BACK,
            CANCEL,
            PROCEED,
            MOVE_FORWARD
        }

        /// <summary> Alpha units per second of a HUD fade. </summary>
        public const float FADE_SPEED = 512f;

        protected Game m_game;
        /// <summary>
        /// Chooses the prompt Draw shows when no message is open; NONE draws nothing.
        /// </summary>
        public HUD_STATE m_state = HUD_STATE.NONE;
        /// <summary>
        /// Only the alpha changes. It starts at 0, so prompts stay invisible until a FadeIn.
        /// </summary>
        public Color m_color = new Color(255, 255, 255, 0);
        public SpriteFont m_font;
        public SpriteFont m_font2;
        /// <summary>
        /// 1 while fading in, -1 while fading out, 0 when idle.
        /// </summary>
        protected int m_fade = 0;
        protected Texture2D m_black;
        protected Texture2D m_a_button;
        protected Texture2D m_b_button;
        protected Texture2D m_LS;

        // message box
        protected string m_text;
        /// <summary>
        /// Raised when a plain message is confirmed with A; null raises nothing.
        /// </summary>
        protected string m_event;
        /// <summary>
        /// True when the open message is a yes/no question.
        /// </summary>
        protected bool m_ask = false;
        protected string m_yes_text;
        protected string m_no_text;
        protected string m_yes_event;
        protected string m_no_event;
        /// <summary> 0 = yes, 1 = no. </summary>
        public int m_choice = 0;
        /// <summary>
        /// Message alpha from 0 to 255. It drives the text, the backing box and the choices.
        /// </summary>
        protected float m_text_alpha = 255f;

        public HUD(Game game, SGSContentLoader CL)
        {
            m_game = game;
            m_font = CL.LoadFont("Fonts/SpriteFont1");
            m_font2 = CL.LoadFont("Fonts/SpriteFont3");
            m_black = CL.LoadTexture("HUD/black");
            m_a_button = CL.LoadTexture("HUD/a_button");
            m_b_button = CL.LoadTexture("HUD/b_button");
            m_LS = CL.LoadTexture("HUD/LS");
        }

        /// <summary> True while a message or question is open. </summary>
        public bool IsShowingText()
        {
            // A non-null text is the only "open" flag, and Close sets it back to null.
            return m_text != null;
        }

        public void FadeIn()
        {
            m_fade = 1;
        }

        public void FadeOut()
        {
            m_fade = -1;
        }

        /// <summary> Makes the HUD invisible at once; a running fade goes on from there. </summary>
        public void ClearAlpha()
        {
            m_color.A = 0;
        }

        public void ShowText(string text, bool fade)
        {
            ShowText(text, null, fade);
        }

        public void ShowText(string text, string s_event, bool fade)
        {
            m_text = text;
            m_event = s_event;
            m_ask = false;
            // Starting at 0 makes the message fade in; at 512 per second it takes about half a
            // second.
            m_text_alpha = fade ? 0f : 255f;
        }

        public void ShowAsk(string text, string yes_text, string no_text, string yes_event, string no_event, bool fade)
        {
            // ShowText comes first because it resets m_ask to false and m_event to null; the
            // question fields set after it are what turn the box into a question. The choice
            // starts on yes.
            ShowText(text, null, fade);
            m_ask = true;
            m_yes_text = yes_text;
            m_no_text = no_text;
            m_yes_event = yes_event;
            m_no_event = no_event;
            m_choice = 0;
        }

        public void Update(TimeSpan elapsed)
        {
            // At 60 updates per second, step is 512 / 60 ≈ 8.53, so the prompt alpha changes by
            // (int)8.53 = 8 per update and 0 to 255 takes 32 updates.
            float step = (float)elapsed.TotalSeconds * FADE_SPEED;
            if (m_fade != 0)
            {
                int alpha = m_color.A + (int)(m_fade * step);
                // Reaching either bound stops the fade, and the clamp keeps the byte from
                // wrapping: 250 + 8 = 258 is stored as 255.
                if (alpha >= 255 || alpha <= 0)
                    m_fade = 0;
                m_color.A = (byte)MathHelper.Clamp(alpha, 0, 255);
            }
            // The message alpha rises on every update, whether or not a prompt fade is running,
            // and stops at 255.
            m_text_alpha = Math.Min(255f, m_text_alpha + step);
        }

        /// <summary> Buttons while a message is open: A answers (yes or the chosen one), B says no, Up/Down choose. </summary>
        public void HandleButtons(bool a, bool b, bool up, bool down)
        {
            // Up and Down both toggle between the two choices, so pressing both toggles once.
            if (m_ask && (up || down))
                m_choice = 1 - m_choice;
            // A answers a question with the highlighted choice or confirms a plain message with
            // its own event. B works only on a question, where it always means no.
            if (a)
                Close(m_ask ? (m_choice == 0 ? m_yes_event : m_no_event) : m_event);
            else if (b && m_ask)
                Close(m_no_event);
        }

        protected void Close(string s_event)
        {
            // The text is cleared before the event is raised, so a handler that opens a new
            // message through ShowText or ShowAsk keeps it open.
            m_text = null;
            m_ask = false;
            if (s_event != null)
                m_game.HandleEvent(s_event);
        }

        public void Draw(SpriteBatch SB)
        {
            // An open message replaces every prompt.
            if (m_text != null)
            {
                DrawMessage(SB);
                return;
            }

            switch (m_state)
            {
                case HUD_STATE.PROCEED:
                    DrawPrompt(SB, m_a_button, "PROCEED", false);
                    break;
                case HUD_STATE.BACK:
                    DrawPrompt(SB, m_b_button, "BACK", true);
                    break;
                case HUD_STATE.CANCEL:
                    DrawPrompt(SB, m_b_button, "CANCEL", true);
                    break;
                case HUD_STATE.MOVE_FORWARD:
                    DrawPrompt(SB, m_LS, "MOVE FORWARD", false);
                    break;
                case HUD_STATE.NAVIGATOR:
                    // Arrows left, right and below the title-safe area, drawn in the fading prompt
                    // colour.
                    DrawText(SB, "<", new Vector2(Game.TS_AREA.Left - 40, Game.VIEW_RECT.Height / 2), m_color);
                    DrawText(SB, ">", new Vector2(Game.TS_AREA.Right + 30, Game.VIEW_RECT.Height / 2), m_color);
                    DrawText(SB, "v", new Vector2(Game.VIEW_RECT.Width / 2, Game.TS_AREA.Bottom + 6), m_color);
                    break;
            }
        }

        /// <summary> A button icon and its label at the bottom left (or right) of the title-safe area. </summary>
        protected void DrawPrompt(SpriteBatch SB, Texture2D icon, string text, bool right)
        {
            Vector2 size = m_font.MeasureString(text);
            // Right-aligned prompts place the icon, a 10-pixel gap and the text so they end at the
            // right edge. Left-aligned ones start at the left edge, and the text's bottom sits on
            // the area's bottom.
            Vector2 pos = new Vector2(right ? Game.TS_AREA.Right - size.X - icon.Width - 10 : Game.TS_AREA.Left, Game.TS_AREA.Bottom - size.Y);
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(icon, pos, m_color);
            SB.End();
            DrawText(SB, text, new Vector2(pos.X + icon.Width + 10, pos.Y), m_color);
        }

        protected void DrawMessage(SpriteBatch SB)
        {
            Color color = new Color(255, 255, 255, (int)m_text_alpha);
            Vector2 size = m_font.MeasureString(m_text);
            // A box 160 pixels tall across the full width of the title-safe area, at its bottom.
            Rectangle box = new Rectangle(Game.TS_AREA.Left, Game.TS_AREA.Bottom - 160, Game.TS_AREA.Width, 160);
            SB.Begin(SpriteBlendMode.AlphaBlend);
            // The backing uses 75% of the text alpha, so it fades in together with the message.
            SB.Draw(m_black, box, new Color(255, 255, 255, (int)(m_text_alpha * 0.75f)));
            SB.End();
            DrawText(SB, m_text, new Vector2(box.Center.X - size.X / 2, box.Top + 20), color);

            if (!m_ask)
            {
                // A plain message shows only "OK" in the box's lower right.
                DrawText(SB, "OK", new Vector2(box.Right - 60, box.Bottom - 40), color);
                return;
            }
            string[] choices = { m_yes_text, m_no_text };
            for (int i = 0; i < 2; i++)
            {
                Vector2 choice_size = m_font.MeasureString(choices[i]);
                // The unchosen option is gray at the same alpha.
                Color choice_color = i == m_choice ? color : new Color(128, 128, 128, (int)m_text_alpha);
                // Each choice is centred horizontally; they start 70 pixels below the box top and
                // sit 36 pixels apart.
                DrawText(SB, choices[i], new Vector2(box.Center.X - choice_size.X / 2, box.Top + 70 + i * 36), choice_color);
            }
        }

        public void DrawText(SpriteBatch SB, string text, Vector2 pos, Color color)
        {
            DrawString(SB, m_font, text, pos, color, false);
        }

        public void DrawText2(SpriteBatch SB, string text, Vector2 pos, Color color)
        {
            DrawString(SB, m_font2, text, pos, color, false);
        }

        /// <summary> m_font2 with a drop shadow. </summary>
        public void DrawText3(SpriteBatch SB, string text, Vector2 pos, Color color)
        {
            DrawString(SB, m_font2, text, pos, color, true);
        }

        protected void DrawString(SpriteBatch SB, SpriteFont font, string text, Vector2 pos, Color color, bool shadow)
        {
            SB.Begin(SpriteBlendMode.AlphaBlend);
            if (shadow)
                SB.DrawString(font, text, pos + new Vector2(1, 2), new Color(0, 0, 0, (int)color.A));
            SB.DrawString(font, text, pos, color);
            SB.End();
        }
    }
}
