/*
 * Runs the opening sequence as a timed state machine. Start sets a one-second wait, then Update,
 * driven by the game's elapsed time each frame, fades a logo in, holds it, fades it out, pauses,
 * and fades in two lines of text. Draw reads the same state and alpha to choose what to render, so
 * it shares m_timer and m_alpha with Update and does no timing of its own. Once the text is fully
 * shown, the game window is active and the Guide is closed, the state becomes FINISHED and the
 * game is told the intro is over. Exceptions in either method are logged to the console rather
 * than thrown.
 */
using System;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;

using SGSCore;

namespace Game
{
    public class Intro
    {
        protected Game m_game;
        protected Texture2D m_logo;

        protected SpriteFont m_font;

        /// <summary>
        /// Seconds left in the current WAIT, SHOW_LOGO or WAIT_TEXT step; it counts down toward
        /// zero.
        /// </summary>
        protected float m_timer;
        /// <summary>
        /// Opacity on the 0 to 255 scale used for the Color alpha in Draw; each fade moves it by 64
        /// per second.
        /// </summary>
        protected float m_alpha;

        public enum INTRO_STATE
        {
            WAIT,
            FADE_IN_LOGO,
            SHOW_LOGO,
            FADE_OUT_LOGO,
            WAIT_TEXT,
            FADE_IN_TEXT,
            FINISHED
        }
        /// <summary>
        /// Public, so other code can read whether the intro has reached FINISHED.
        /// </summary>
        public INTRO_STATE m_state;
        public Intro(Game game, SGSContentLoader CL)
        {
            m_game = game;
            m_logo = CL.LoadTexture("Intro/sg_logo");
            m_font = CL.LoadFont("Fonts/SpriteFont2");
        }

        public virtual void Clear()
        {
            m_game = null;
            m_logo = null;
            m_font = null;
        }

        /// <summary>
        /// Must be called before the first Update. It sets the one-second delay that WAIT counts
        /// down and zeroes the opacity.
        /// </summary>
        public void Start()
        {
            m_state = INTRO_STATE.WAIT;
            m_alpha = 0.0f;
            m_timer = 1.0f;
        }

        public virtual void Update(TimeSpan elapsed)
        {
            try
            {
                switch (m_state)
                {
                    case INTRO_STATE.WAIT:
                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0)
                        {
                            m_state = INTRO_STATE.FADE_IN_LOGO;
                            m_alpha = 0.0f;
                        }
                        break;
                    case INTRO_STATE.FADE_IN_LOGO:

                        // The rate is 64 alpha units per second, so a full fade from 0 to 255
                        // takes about 4 seconds (255 / 64 ≈ 3.98).
                        m_alpha += (float)elapsed.TotalMilliseconds * 0.001f * 64;

                        if (m_alpha >= 255.0f)
                        {
                            m_alpha = 255.0f;
                            m_state = INTRO_STATE.SHOW_LOGO;
                            // The logo is held for two seconds before it fades out.
                            m_timer = 2.0f;
                        }
                        break;
                    case INTRO_STATE.SHOW_LOGO:
                        // TotalMilliseconds * 0.001 equals TotalSeconds, so the hold ends after 2
                        // seconds of accumulated frame time.
                        m_timer -= (float)elapsed.TotalMilliseconds * 0.001f;
                        if (m_timer <= 0) 
                        {
                            m_timer = 0.0f;
                            m_state = INTRO_STATE.FADE_OUT_LOGO;
                        }
                        break;
                    case INTRO_STATE.FADE_OUT_LOGO:
                        m_alpha -= (float)elapsed.TotalMilliseconds * 0.001f * 64;

                        if (m_alpha <= 0.0f)
                        {
                            // A half-second blank pause between the logo and the text.
                            m_state = INTRO_STATE.WAIT_TEXT;
                            m_timer = 0.5f;
                        }
                        break;
                    case INTRO_STATE.WAIT_TEXT:
                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0)
                        {
                            m_state = INTRO_STATE.FADE_IN_TEXT;
                            m_alpha = 0.0f;
                        }
                        break;
                    case INTRO_STATE.FADE_IN_TEXT:
                        m_alpha += (float)elapsed.TotalMilliseconds * 0.001f * 64;

                        if (m_alpha >= 255.0f)
                        {
                            m_alpha = 255.0f;

                            // The text stays at full opacity until the window is active and the
                            // Guide overlay is closed. Only then does the intro finish, and
                            // because FINISHED does nothing in Update, onIntroFinished runs once.
                            if (m_game.IsActive && (Guide.IsVisible == false))
                            {
                                m_state = INTRO_STATE.FINISHED;
                                //Trigger intro finished event
                                m_game.onIntroFinished();
                            }
                        }
                        break;
                    case INTRO_STATE.FINISHED:
                        break;
                }//End of switch(m_state)

            }
            catch (Exception e)
            {
                // A failure is logged and the state is left as it was, so the next frame runs the
                // same step again.
                Console.WriteLine("Intro.Update: " + e.Message);
            }//End of try catch
        }

        private void UpdateText(TimeSpan elapsed)
        {
        }

        private void UpdateAnim(TimeSpan elapsed)
        {
        }

        public virtual void Draw(SpriteBatch SB)
        {
            try
            {
                switch (m_state)
                {
                    case INTRO_STATE.WAIT:
                        break;
                    case INTRO_STATE.FADE_IN_LOGO:
                    case INTRO_STATE.SHOW_LOGO:
                    case INTRO_STATE.FADE_OUT_LOGO:
                        {
                            SB.Begin(SpriteBlendMode.AlphaBlend);
                            // Stretches the logo over the whole view with a white tint, so only
                            // the alpha changes. The float opacity is rounded to a whole alpha
                            // value.
                            SB.Draw(m_logo, Game.VIEW_RECT, new Color(255, 255, 255, (int)(byte)(System.Math.Round(m_alpha))));
                            SB.End();
                        }
                        break;
                    // FINISHED keeps drawing the text at full opacity. WAIT_TEXT has no case, so
                    // nothing is drawn during that pause.
                    case INTRO_STATE.FADE_IN_TEXT:
                    case INTRO_STATE.FINISHED:
                        {
                            string name = "Bluefield Interactive";

                            //Name
                            Vector2 size = m_font.MeasureString(name);

                            // Centres the line horizontally and puts its bottom edge on the
                            // vertical middle. For example, an 800-wide view and a 300-wide string
                            // give x = 250.
                            Vector2 pos = new Vector2((Game.VIEW_RECT.Width - size.X) / 2.0f, (Game.VIEW_RECT.Height) / 2 - size.Y);


                            SB.Begin(SpriteBlendMode.AlphaBlend);
                            SB.DrawString(m_font, name, pos, new Color(255, 255, 255, (int)(byte)(System.Math.Round(m_alpha))));

                            //Presents
                            name = "Presents";
                            size = m_font.MeasureString(name);

                            // The second line starts at the vertical middle, directly under the
                            // first.
                            pos = new Vector2((Game.VIEW_RECT.Width - size.X) / 2.0f, (Game.VIEW_RECT.Height) / 2);

                            SB.DrawString(m_font, name, pos, new Color(255, 255, 255, (int)(byte)(System.Math.Round(m_alpha))));
                            SB.End();

                        }//End of INTRO_STATE.FADE_IN_TEXT:
                        break;
                }//End of switch
            }
            catch (Exception e)
            {
                Console.WriteLine("Intro.Draw: " + e.Message);
            }//End of try catch
        }
    }
}
