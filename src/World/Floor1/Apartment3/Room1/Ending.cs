/*
 * Runs the closing credits screen. Reset locks out the menu, inventory, cursor and input, unlocks
 * extras and starts the ending music. Update then drives a timed fade state machine that advances
 * m_text_index through five credit cards to a closing line, and Draw renders the current card at
 * m_text_alpha. A press sets m_save; the next Draw shows a saving notice, saves settings and sets
 * m_goto_menu, which the following Update turns into onExitGame.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



namespace Game.World.Floor1.Apartment3.Room1
{
    internal class Ending : View
    {
        /// <summary>
        /// WAIT counts down before the first fade, FADE_IN and FADE_OUT ramp the alpha, and SHOW
        /// holds a card; NONE makes Update skip input and timing.
        /// </summary>
        enum TEXT_STATE
        {
            NONE,
            WAIT,
            FADE_IN,
            SHOW,
            FADE_OUT
        }

        float m_text_alpha = 0;
        int m_text_index = 0;
        TEXT_STATE m_text_state = TEXT_STATE.WAIT;

        float m_timer = 0;

        bool m_save = false;
        bool m_goto_menu = false;

        
        public Ending(Game game, Area room)
            : base(game, room)
        {
            m_name = "Ending";

            m_scenes.Add(new Scene(m_game.m_fade_texture));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }


        public override void Clear()
        {
            base.Clear();
        }

 

        public override void Reset()
        {
            base.Reset();


            m_game.m_game_menu_enabled = false;
            m_game.m_game_data.m_view = "View_1";


            m_text_alpha = 0;
            // Five seconds of blank screen pass before the first card fades in. m_text_index is
            // not reset here, so it keeps its value across Reset calls.
            m_timer = 5;
            m_text_state = TEXT_STATE.WAIT;

            m_game.m_show_cursor = false;


            m_game.m_inventory_enabled = false;
            m_game.m_input_enabled = false;


            //Disable A button
            m_game.m_a_pressed = true;


            //Unlock Extras
            m_game.m_game_settings.m_extras_unlocked = true;


            m_game.m_game_data.SetState("Music", "4");
            m_game.PlayMusic(m_game.m_music4);
            m_game.FadeInMusic();
            m_game.m_game_data.SetState("Music", "3");

        }



        public override void Setup()
        {
            
        }


        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }


        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "VolumeChanged":
                    break;
            }

            base.HandleEvent(s_event);
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // In NONE, input and the fade machine are both skipped, though base.Update still runs.
            if (m_text_state == TEXT_STATE.NONE)
                return;

            
            KeyboardState keyboard_state = Keyboard.GetState();
            GamePadState game_pad_state = GamePad.GetState(Game.PLAYER_INDEX);
            GamePadButtons game_pad_buttons = game_pad_state.Buttons;


            // The A button, the A key or Start all count; Start is read from a fresh
            // GamePad.GetState call.
            if (game_pad_buttons.A == ButtonState.Pressed || keyboard_state.IsKeyDown(Keys.A) || GamePad.GetState(Game.PLAYER_INDEX).Buttons.Start == ButtonState.Pressed )
            {
                // m_a_pressed is already true from Reset, so a press still held when the ending
                // starts is ignored until it is released. After that, each new press triggers only
                // once.
                if (!m_game.m_a_pressed)
                {
                    m_game.m_a_pressed = true;

                    SaveAndExit();
                }
            }
            else
            {
                m_game.m_a_pressed = false;
            }


            switch (m_text_state)
            {
                case TEXT_STATE.WAIT:
                    {
                        m_timer -= (float)elapsed.TotalSeconds;

                        if (m_timer <= 0)
                        {
                            m_text_state = TEXT_STATE.FADE_IN;
                        }
                    }
                    break;


                case TEXT_STATE.FADE_IN:
                    {
                        // Alpha rises by 127.5 per second, so a full fade from 0 to 255 takes two
                        // seconds; fading out uses the same rate.
                        m_text_alpha += (float)elapsed.TotalSeconds * 255 * .5f;

                        if (m_text_alpha >= 255)
                        {
                            m_text_alpha = 255;
                            m_text_state = TEXT_STATE.SHOW;
                            m_timer = 5;
                        }
                    }
                    break;

                case TEXT_STATE.SHOW:
                    {
                        // At index 5 the countdown stops, so the closing line stays fully visible
                        // until the player presses a button.
                        if (m_text_index < 5)
                        {
                            m_timer -= (float)elapsed.TotalSeconds;

                            if (m_timer <= 0)
                            {
                                m_text_state = TEXT_STATE.FADE_OUT;
                            }
                        }
                    }
                    break;

                case TEXT_STATE.FADE_OUT:
                    {
                        m_text_alpha -= (float)elapsed.TotalSeconds * 255 * .5f;

                        if (m_text_alpha <= 0)
                        {
                            // The index advances only after alpha reaches zero, so Draw switches
                            // text while it is invisible. FADE_IN follows at once, with no WAIT
                            // between cards.
                            m_text_state = TEXT_STATE.FADE_IN;
                            m_text_index++;
                        }
                    }
                    break;
            }

            if (m_goto_menu)
            {
                m_goto_menu = false;

                m_game.onExitGame();
            }

        }


        void SaveAndExit()
        {
            m_save = true;
        }


        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            string s = "";
            string s2 = "";

            // Indices 0 to 4 give a heading and a second line, and 5 gives only the closing line;
            // any other value leaves both strings empty.
            switch (m_text_index)
            {
                case 0:
                    s = "Programming & Design"; s2 = "Alex Morgan";
                    break;
                case 1:
                    s = "Art, Music & Design"; s2 = "Sam Carter";
                    break;
                case 2:
                    s = "Lead QA"; s2 = "Alex Morgan";
                    break;
                case 3:
                    s = "Additional QA & Ideas"; s2 = "Jordan Blake";
                    break;
                case 4:
                    s = "Additional Playtest"; s2 = "Casey Brook & Taylor Reed";
                    break;
                case 5:
                    s = "To be continued ...";
                    break;
            }



            if (m_text_index == 5)
            {
                Vector2 size = m_game.m_hud.m_font2.MeasureString(s);
                // The closing line is centred on both axes. For example, a 1280x720 view and a
                // 400x40 measurement give a position of (440, 340).
                Vector2 pos = new Vector2((Game.VIEW_RECT.Width - size.X) * .5f, (Game.VIEW_RECT.Height - size.Y) * .5f);

                m_game.m_hud.DrawText2(SB, s, pos, new Color((byte)255, (byte)255, (byte)255, (byte)Math.Round(m_text_alpha)));
            }
            else
            {
                Vector2 size = m_game.m_hud.m_font2.MeasureString(s);
                // The heading ends at the vertical centre and the second line starts there, so the
                // pair is stacked around the middle.
                Vector2 pos = new Vector2((Game.VIEW_RECT.Width - size.X) * .5f, Game.VIEW_RECT.Height / 2 - size.Y);

                m_game.m_hud.DrawText2(SB, s, pos, new Color((byte)255, (byte)255, (byte)255, (byte)Math.Round(m_text_alpha)));

                size = m_game.m_hud.m_font2.MeasureString(s2);
                pos = new Vector2((Game.VIEW_RECT.Width - size.X) * .5f, Game.VIEW_RECT.Height / 2 );

                m_game.m_hud.DrawText2(SB, s2, pos, new Color((byte)255, (byte)255, (byte)255, (byte)Math.Round(m_text_alpha)));

            }

            if (m_save)
            {
                s = "Saving, do not turn off your console.";

                Vector2 size = m_game.m_hud.m_font2.MeasureString(s);
                Vector2 pos = Vector2.Zero;
                pos.X = (Game.VIEW_RECT.Width - size.X) * .5f;
                // The notice sits one text height above the bottom edge, with its top two heights
                // up.
                pos.Y = Game.VIEW_RECT.Height - (size.Y * 2);

                m_game.m_hud.DrawText2(SB, s, pos, Color.White);


                // Presenting before the blocking SaveSettings call puts this frame on screen ahead
                // of the save rather than after it.
                m_game.GraphicsDevice.Present();

                m_game.SaveSettings();
                // After clearing to black, m_goto_menu is raised so that the exit happens in the
                // next Update.
                m_game.GraphicsDevice.Clear(Color.Black);

                m_save = false;
                m_goto_menu = true;
            }

        }

    }
}
