/*
 * Plays an intro title view: a fade overlay clears, two centred lines of text hold and then fade
 * away, and only afterwards is the way onward opened. Update steps m_text_state through
 * WAIT_FADE_IN, WAIT_FADE_OUT, FADE_OUT and WAIT_PROCEED to NO_TEXT. It uses m_timer for the
 * one-second holds and m_alpha for the text fade, while Draw reads the same state to decide what
 * to paint. Reset must run before Update so that the state, the alpha and the overlay animation
 * start fresh.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using SGSCore;

namespace Game.World.Floor1.Intro.Room1
{
    class Room1_1 : View
    {
        protected enum TEXT_STATE
        {
            WAIT_FADE_IN,
            WAIT_FADE_OUT,
            FADE_OUT,
            WAIT_PROCEED,
            NO_TEXT
        }

        protected SpriteFont m_font;
        protected float m_timer;

        protected TEXT_STATE m_text_state;
        protected AlphaAnimation m_fade_in_animation;
        protected float m_alpha = 255;

        public Room1_1(Game game, Area room) : base(game, room)
        {
            m_name = "Room1_1";

            m_scenes.Add(new SceneAnimation((TextureAnimation) m_room.m_CL.GetContent(m_room.m_content_path + "Room1/Animations/View1/")));

            // A fifty-frame forward fade, so the overlay starts opaque and clears as Update
            // advances it.
            m_fade_in_animation = new AlphaAnimation(m_game, 50, false, m_game.m_fade_texture);

            m_font = m_room.m_CL.LoadFont("Fonts/SpriteFont2");

            // Navigation and the HUD stay off until the intro finishes and Update switches the HUD
            // to PROCEED.
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }

        public override void Clear()
        {
            m_font = null;

            if (m_fade_in_animation != null)
            {
                m_fade_in_animation.Clear();
                m_fade_in_animation = null;
            }

            base.Clear();
        }

        public override void Setup()
        {
            // Proceed trigger
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // Kept disabled so the player cannot leave before the text sequence ends; Update
            // enables it at the end of WAIT_PROCEED.
            m_proceed_trigger.m_enabled = false;
        }

        public override void Reset()
        {
            base.Reset();
            // The cursor, inventory and game menu stay hidden for the whole intro.
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;
            m_game.m_game_menu_enabled = false;

            m_text_state = TEXT_STATE.WAIT_FADE_IN;
            m_alpha = 255;
            m_fade_in_animation.Play();
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            switch (m_text_state)
            {
                case TEXT_STATE.WAIT_FADE_IN:
                    m_fade_in_animation.Update(elapsed);
                    if (m_fade_in_animation.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_text_state = TEXT_STATE.WAIT_FADE_OUT;
                        m_timer = 1.0f;
                    }
                    break;

                case TEXT_STATE.WAIT_FADE_OUT:
                    m_timer -= (float)elapsed.TotalSeconds;
                    if (m_timer <= 0.0f)
                    {
                        m_text_state = TEXT_STATE.FADE_OUT;
                        m_alpha = 255;
                    }
                    break;

                case TEXT_STATE.FADE_OUT:
                    // Text alpha drops 64 per second, so fading from 255 takes about 4 seconds
                    // (255 / 64 ≈ 3.98).
                    m_alpha -= (float)elapsed.TotalSeconds * 64;
                    if (m_alpha <= 0.0f)
                    {
                        // Clamped so that the byte cast in Draw never receives a negative value.
                        m_alpha = 0.0f;
                        m_timer = 1.0f;
                        m_text_state = TEXT_STATE.WAIT_PROCEED;
                    }
                    break;

                case TEXT_STATE.WAIT_PROCEED:
                    m_timer -= (float)elapsed.TotalSeconds;
                    if (m_timer <= 0.0f)
                    {
                        m_alpha = 0.0f;
                        m_text_state = TEXT_STATE.NO_TEXT;
                        // After the last one-second pause, the trigger and the HUD are switched on
                        // together and the HUD fades in. The view then stays in NO_TEXT, where
                        // Update does nothing more.
                        m_proceed_trigger.m_enabled = true;
                        m_hud_state = HUD.HUD_STATE.PROCEED;
                        m_game.m_hud.m_state = m_hud_state;
                        m_game.m_hud.FadeIn();
                    }
                    break;
            }
        }

        public override void Draw(SpriteBatch SB)
        {
            // Draw the animaton
            base.Draw(SB);

            switch (m_text_state)
            {
                case TEXT_STATE.WAIT_FADE_IN:
                case TEXT_STATE.WAIT_FADE_OUT:
                case TEXT_STATE.FADE_OUT:
                    // The overlay is drawn only while fading in, and before the text, so it covers
                    // the scene but not the words.
                    if (m_text_state == TEXT_STATE.WAIT_FADE_IN &&
                        m_fade_in_animation != null)
                    {
                        m_fade_in_animation.Draw(SB);
                    }

                    string display = "Brightforge Studios";
                    Vector2 dim = m_font.MeasureString(display);
                    // The first line sits directly above the vertical centre and the second starts
                    // at it; both are centred horizontally using the measured string width.
                    Vector2 pos = new Vector2((Game.VIEW_RECT.Width - dim.X) / 2, (Game.VIEW_RECT.Height) / 2 - dim.Y);
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.DrawString(m_font, display, pos, new Color(255, 255, 255, (int)(byte)Math.Round(m_alpha)));

                    display = "Presents";
                    dim = m_font.MeasureString(display);
                    pos = new Vector2((Game.VIEW_RECT.Width - dim.X) / 2, (Game.VIEW_RECT.Height) / 2);
                    SB.DrawString(m_font, display, pos, new Color(255, 255, 255, (int)(byte)Math.Round(m_alpha)));

                    SB.End();
                    break;
            }
        }
    }
}
