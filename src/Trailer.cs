/*
 * Plays a one-shot trailer as a state machine that the caller drives by calling Update and Draw
 * each frame; only Update changes m_state. After an A press in WAIT, it fades a logo in and out,
 * then runs the hallway animation and the OW animation over m_fade_anim. After that it fades the
 * part3 image in and out, fades in the coming image, fades out, and finally lowers the MediaPlayer
 * volume and pauses it. Draw chooses what to render from m_state alone. The constructor loads all
 * content, Clear releases it, and Start only rewinds the state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using SGSCore;

namespace Game
{
    public class Trailer
    {
        protected Game m_game;
        protected Texture2D m_logo = null;
        /// <summary>
        /// Logo opacity on the 0..255 scale that Color takes. Update clamps it at 255 and leaves
        /// FADE_OUT_LOGO as soon as it reaches 0, so the byte cast in Draw does not wrap.
        /// </summary>
        protected float m_alpha = 0f;
        SpriteFont m_font = null;

        /// <summary>
        /// Update moves only forward through these states, from WAIT towards END, and never returns
        /// to an earlier one; once in END it stays there.
        /// </summary>
        enum TRAILER_STATE
        {
            WAIT,  
            FADE_IN_LOGO,
            SHOW_LOGO,
            FADE_OUT_LOGO,
            SHOW_HALLWAY,
            SHOW_OW_ANIM,
            WAIT_SHOW_DECAY,
            FADE_PART3,
            WAIT_PART3,
            FADE_OUT_PART3,
            FADE_COMING,
            WAIT_COMING,      // semmi +1s
            FADE_OUT,
            END
        }

        TRAILER_STATE m_state = TRAILER_STATE.WAIT;

        // INTRO STATE: SHOW_HALLWAY
        protected TextureAnimation m_hallway_anim = null;
        /// <summary>
        /// Seconds left on the breath countdown. It first expires 3 s into SHOW_HALLWAY and then
        /// every 5 s after that.
        /// </summary>
        protected float m_breath_timer = 3;
        // INTRO STATE: SHOW_OW_ANIM (folytatas m_hallway_anim-al)
        protected TextureAnimation m_ow_anim;
        /// <summary>
        /// Opacity of the OW animation on the 0..255 scale. It is set to 0 when SHOW_OW_ANIM begins
        /// and rises 64 per second, so it reaches full in about 4 s.
        /// </summary>
        protected float m_OW_alpha = 255;

        /// <summary>
        /// Shared countdown in seconds that each waiting state reloads: 3 for SHOW_LOGO and for the
        /// OW sound delay, and 1 for WAIT_PART3 and WAIT_COMING.
        /// </summary>
        protected float m_timer = 0;

        protected bool m_fade_in_part = false;
        /// <summary>
        /// The same fade animation runs twice: over the hallway during SHOW_OW_ANIM, and over the
        /// coming image during FADE_OUT.
        /// </summary>
        protected Animation2D m_fade_anim;
        protected Texture2D m_decay_logo;
        protected Texture2D m_part3;
        protected AlphaAnimation m_part3_anim = null;
        protected Texture2D m_coming;
        protected AlphaAnimation m_coming_anim = null;

        // SOUND
        protected SoundEffect m_wind = null;
        protected SoundEffectInstance m_wind_inst = null;
        protected SoundEffect m_ambient = null;
        protected SoundEffect m_ow_sound = null;
        protected SoundEffect m_breath = null;
        protected SoundEffect m_logo_sound = null;
        /// <summary>
        /// Wind volume ramp running from 0 to 0.5. It rises in FADE_OUT_LOGO and falls through the
        /// three part3 states.
        /// </summary>
        protected float m_music_vol = 0;

        public Trailer(Game game, SGSContentLoader CL )
        {
            m_game = game;

            // Update waits for each animation to report ANIM_STATE_STOPPED before moving to the
            // next state, so the lengths of these two animations set how long SHOW_HALLWAY and
            // SHOW_OW_ANIM last.
            m_hallway_anim = new TextureAnimation(m_game, CL.m_CM, "Trailer/Animations/Hallway/", 139, false);
            m_hallway_anim.UseCombinedFrames(640, 360, 555);
            m_hallway_anim.SetFPS(15);
            m_hallway_anim.m_frame_smoothing = true;
            CL.AddContent(m_hallway_anim);

            m_ow_anim = new TextureAnimation(m_game, CL.m_CM, "Trailer/Animations/OW/", 25, false);
            m_ow_anim.UseCombinedFrames(640, 360, 100);
            m_ow_anim.SetFPS(15);
            m_ow_anim.m_frame_smoothing = true;
            CL.AddContent(m_ow_anim);

            m_logo = CL.LoadTexture("Intro/sg_logo");
            m_font = CL.LoadFont("Fonts/SpriteFont3");

            m_fade_anim = new AlphaAnimation(m_game, 50, true, CL.LoadTexture("HUD/black"));
            m_decay_logo = CL.LoadTexture("Intro/logo");
            m_part3 = CL.LoadTexture("Trailer/part3");
            m_part3_anim = new AlphaAnimation(m_game, 100 , true, m_part3);
            m_coming = CL.LoadTexture("Trailer/coming");
            m_coming_anim = new AlphaAnimation(m_game, 100, true, m_coming);

            m_wind = CL.LoadSound("Trailer/Sound/wind");
            // The wind instance loops and starts at m_music_vol, which is 0, so it stays silent
            // until FADE_OUT_LOGO raises it. It is panned halfway to the left.
            m_wind_inst = m_wind.CreateInstance();
            m_wind_inst.IsLooped = true;
            m_wind_inst.Volume = m_music_vol;
            m_wind_inst.Pan = -0.5f;
            m_ambient = CL.LoadSound("Trailer/Sound/ambient");
            m_ow_sound = CL.LoadSound("Trailer/Sound/ow");
            m_breath = CL.LoadSound("Trailer/Sound/breath");

            // The song goes into the game's shared m_music2 field. SHOW_OW_ANIM starts it, and
            // Apartment2 also plays that same field.
            m_game.m_music2 = m_game.Content.Load<Song>("Music/ambient");
        }
        public void Start()
        {
            // Only the state and the logo opacity are reset. Timers, volumes and animations keep
            // their values, and nothing released by Clear is reloaded.
            m_state = TRAILER_STATE.WAIT;
            m_alpha = 0;
        }
        public virtual void Clear()
        {
            // After Clear the object no longer holds the game or its content, so a new Trailer has
            // to be constructed to play again.
            m_game = null;
            m_logo = null;

            m_breath.Dispose();
            m_breath = null;

            m_hallway_anim.Clear();
            m_hallway_anim = null;

            m_ow_anim.Clear();
            m_ow_anim = null;

            m_fade_anim = null;
            m_decay_logo = null;
            m_part3 = null;
            if (m_part3_anim != null)
            {
                m_part3_anim.Clear();
                m_part3_anim = null;
            }
            if (m_coming_anim != null)
            {
                m_coming_anim.Clear();
                m_coming_anim = null;
            }

            m_font = null;
            m_wind = null;
            if (m_wind_inst != null)
            {
                m_wind_inst.Dispose();
                m_wind_inst = null;
            }
            m_ambient = null;
            m_ow_sound = null;
            m_logo_sound = null;
        }
        private void StartIntro()
        {
            m_state = TRAILER_STATE.SHOW_HALLWAY;
            // The hallway animation was already started when SHOW_LOGO ended, so this state check
            // keeps Play from restarting it part way through.
            if( m_hallway_anim.m_state != Animation2D.ANIM_STATE.ANIM_STATE_PLAYING )
                m_hallway_anim.Play();
            m_wind_inst.Volume = m_music_vol;
            // The wind volume ends up as the settings volume times 0.1 (a setting of 5 gives 0.5)
            // rather than m_music_vol. m_music_vol keeps its value, and FADE_PART3 later writes
            // the volume from it again.
            m_wind_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
        }

        public virtual void Update(TimeSpan elapsed)
        {
            // An exception in a frame is written to the console and the state stays as it was, so
            // the next call retries the same step.
            try
            {
                // The breath countdown runs only in SHOW_HALLWAY and reloads to 5 s each time it
                // reaches 0.
                if (m_state == TRAILER_STATE.SHOW_HALLWAY)
                {
                    m_breath_timer -= (float)elapsed.TotalSeconds;
                    if (m_breath_timer <= 0)
                    {
                        m_breath_timer = 5;
                        float pan = (float)m_game.GetRandom(-10, 10) * 0.1f;
                        float pan2 = (float)m_game.GetRandom(-10, -5) * 0.1f;
                    }
                }
                KeyboardState kb = Keyboard.GetState();

                switch (m_state)
                {
                    case TRAILER_STATE.WAIT:
                        // The trailer starts on a fresh press of A on the pad or keyboard.
                        // m_a_pressed is shared with the game and stays true until A is released,
                        // so a press held over from an earlier screen does not start the trailer.
                        if( GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed ||
                            kb.IsKeyDown(Keys.A))
                        {
                            if (m_game.m_a_pressed == false)
                            {
                                m_game.m_a_pressed = true;
                                m_state = TRAILER_STATE.FADE_IN_LOGO;
                            }
                        }
                        else
                        {
                            m_game.m_a_pressed = false;
                        }
                        break;
                    case TRAILER_STATE.FADE_IN_LOGO:
                        {
                            // Opacity rises 256 per second, so the logo reaches full in about one
                            // second; a 16 ms frame adds about 4.1.
                            m_alpha += (float)elapsed.TotalMilliseconds * 0.001f * 256;
                            if (m_alpha >= 255)
                            {
                                m_alpha = 255;
                                m_state = TRAILER_STATE.SHOW_LOGO;
                                m_timer = 3;
                            }
                        }
                        break;

                    case TRAILER_STATE.SHOW_LOGO:
                        // m_timer was set to 3, so the logo holds for 3 s. The hallway animation,
                        // the wind loop and the ambient sound all start at that moment, so the
                        // hallway is already moving under the fading logo.
                        m_timer -= (float)elapsed.TotalMilliseconds * 0.001f;
                        if (m_timer <= 0)
                        {
                            m_timer = 0;
                            m_state = TRAILER_STATE.FADE_OUT_LOGO;
                            m_hallway_anim.Play();
                            m_wind_inst.Play();
                            m_game.PlaySound(m_ambient, 0.3f, 0, -0.45f);
                        }
                        break;
                    case TRAILER_STATE.FADE_OUT_LOGO:
                        {
                            m_hallway_anim.Update(elapsed);
                            // Opacity falls 128 per second, taking about 2 s from 255. Meanwhile
                            // the wind ramp rises 0.5 per second and reaches its 0.5 cap after 1
                            // s.
                            m_alpha -= (float)elapsed.TotalMilliseconds * 0.001f * 128;
                            m_music_vol += (float)elapsed.TotalSeconds * 0.5f;
                            if (m_music_vol > 0.5f) m_music_vol = 0.5f;
                            m_wind_inst.Volume = m_music_vol;
                            if (m_alpha <= 0)
                            {
                                // m_alpha goes back to 255 on leaving the logo states; no later
                                // state reads it.
                                m_alpha = 255;
                                StartIntro();
                            }
                        }
                        break;

                    case TRAILER_STATE.SHOW_HALLWAY:
                        m_hallway_anim.Update(elapsed);
                        // When the hallway animation stops, the OW animation starts from zero
                        // opacity and the fade animation begins, while m_timer delays the OW sound
                        // by 3 s.
                        if (m_hallway_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        {
                            m_state = TRAILER_STATE.SHOW_OW_ANIM;
                            m_ow_anim.Play();
                            m_OW_alpha = 0;
                            m_timer = 3;
                            m_fade_anim.Play();
                        }
                        break;

                    case TRAILER_STATE.SHOW_OW_ANIM:
                        m_fade_anim.Update(elapsed);
                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0)
                        {
                            m_game.PlaySound(m_ow_sound, 1, 0, -0.5f);
                            // Reloading the timer with 1000 means the sound cannot fire again
                            // until 1000 s more have passed in this state.
                            m_timer = 1000;
                        }
                        m_ow_anim.Update(elapsed);
                        m_OW_alpha += (float)elapsed.TotalSeconds * 64;
                        if (m_OW_alpha > 255) m_OW_alpha = 255;
                        if (m_ow_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        {
                            m_state = TRAILER_STATE.FADE_PART3;
                            m_part3_anim.Play();
                            // The game music starts as the part3 image begins to fade in, while
                            // the wind keeps fading over the next three states.
                            m_game.PlayMusic(m_game.m_music2);
                        }
                        break;

                    case TRAILER_STATE.FADE_PART3:
                        // The wind fade carries on across FADE_PART3, WAIT_PART3 and
                        // FADE_OUT_PART3 without being reset. Each state continues from where the
                        // previous one stopped, and the volume stays at 0 once it gets there.
                        m_music_vol -= (float)elapsed.TotalSeconds * 0.25f;     /// 2sec
                        if (m_music_vol <= 0) m_music_vol = 0;
                        m_wind_inst.Volume = m_music_vol;
                        m_part3_anim.Update(elapsed);
                        if (m_part3_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        {
                            m_state = TRAILER_STATE.WAIT_PART3;
                            // Holds the fully shown part3 image for 1 s; during this state Draw
                            // shows the plain texture.
                            m_timer = 1;
                        }
                        break;

                    case TRAILER_STATE.WAIT_PART3:
                        m_music_vol -= (float)elapsed.TotalSeconds * 0.25f;     /// 2sec
                        if (m_music_vol <= 0) m_music_vol = 0;
                        m_wind_inst.Volume = m_music_vol;
                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0)
                        {
                            m_state = TRAILER_STATE.FADE_OUT_PART3;
                            // The same m_part3_anim is replayed for the fade out, with m_reverse
                            // set to false before Play. FADE_OUT_PART3 again waits for it to
                            // report stopped.
                            m_part3_anim.m_reverse = false;
                            m_part3_anim.Play();
                        }
                        break;

                    case TRAILER_STATE.FADE_OUT_PART3:
                        m_music_vol -= (float)elapsed.TotalSeconds * 0.25f;     /// 2sec
                        if (m_music_vol <= 0) m_music_vol = 0;
                        m_wind_inst.Volume = m_music_vol;
                        m_part3_anim.Update(elapsed);
                        if (m_part3_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        {
                            m_state = TRAILER_STATE.FADE_COMING;
                            m_coming_anim.Play();
                        }
                        break;

                    case TRAILER_STATE.FADE_COMING:
                        m_coming_anim.Update(elapsed);
                        if (m_coming_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        {
                            m_state = TRAILER_STATE.WAIT_COMING;
                            // Holds the coming image for 1 s before the final fade.
                            m_timer = 1;
                        }
                        break;

                    case TRAILER_STATE.WAIT_COMING:
                        m_timer -= (float)elapsed.TotalSeconds;
                        if (m_timer <= 0)
                        {
                            m_state = TRAILER_STATE.FADE_OUT;
                            m_fade_anim.Play();
                        }
                        break;

                    case TRAILER_STATE.FADE_OUT:
                        {
                            m_fade_anim.Update(elapsed);
                            if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                            {
                                m_state = TRAILER_STATE.END;
                            }
                        }
                        break;
                    case TRAILER_STATE.END:
                        // Lowers the media player volume by 0.2 per second, taking 5 s from a
                        // volume of 1, and then pauses it. The state stays END from here on, and
                        // Draw draws nothing.
                        MediaPlayer.Volume -= (float)elapsed.TotalSeconds * 0.2f;
                        if (MediaPlayer.Volume <= 0)
                        {
                            MediaPlayer.Volume = 0;
                            MediaPlayer.Pause();
                        }
                        break;
                }
            }
            catch (Exception e)
            { Console.WriteLine("Intro.Update: " + e.Message); }
        }
        
        private void UpdateText(TimeSpan elapsed)
        { 
        }
        private void UpdateAnim( TimeSpan elapsed )
        {
        }

        public virtual void Draw(SpriteBatch SB)
        {
            try
            {
                // Draw only reads m_state and changes nothing; in WAIT and END it draws nothing at
                // all.
                switch (m_state)
                {
                    case TRAILER_STATE.WAIT:
                    case TRAILER_STATE.END:
                        return;
                    case TRAILER_STATE.FADE_IN_LOGO:
                    case TRAILER_STATE.SHOW_LOGO:
                    case TRAILER_STATE.FADE_OUT_LOGO:
                        // In FADE_OUT_LOGO the hallway is drawn first, so it shows through as the
                        // logo's alpha falls.
                        if (m_state == TRAILER_STATE.FADE_OUT_LOGO)
                        {
                            m_hallway_anim.Draw(SB);
                        }
                        SB.Begin(SpriteBlendMode.AlphaBlend);
                        SB.Draw(m_logo,
                            Game.VIEW_RECT,
                            new Color(255, 255, 255, (int)(byte)Math.Round(m_alpha)));
                        SB.End();
                        break;
                    case TRAILER_STATE.SHOW_HALLWAY:
                        m_hallway_anim.Draw(SB);
                        break;
                    case TRAILER_STATE.SHOW_OW_ANIM:
                        m_hallway_anim.Draw(SB);
                        m_fade_anim.Draw(SB);
                        // Layer order is the hallway, then the fade animation over it, then the OW
                        // animation offset 20 pixels right with its own alpha. The OW layer is
                        // skipped while its alpha is 0.
                        if (m_OW_alpha > 0) m_ow_anim.Draw(SB, new Vector2(20, 0), new Color(255, 255, 255, (int)(byte)m_OW_alpha));
                        break;
                    case TRAILER_STATE.FADE_PART3:
                        // The OW animation stays on screen under the fading-in part3 image, at
                        // whatever alpha it reached.
                        m_ow_anim.Draw(SB, new Vector2(20,0), new Color(255, 255, 255, (int)(byte)m_OW_alpha));
                        m_part3_anim.Draw(SB);
                        break;
                    case TRAILER_STATE.WAIT_PART3:
                        // Between the two part3 fades, the plain texture is drawn at full opacity
                        // in place of the animation.
                        SB.Begin(SpriteBlendMode.AlphaBlend);
                        SB.Draw(m_part3, Game.VIEW_RECT, Color.White);
                        SB.End();
                        break;
                    case TRAILER_STATE.FADE_OUT_PART3:
                        m_part3_anim.Draw(SB);
                        break;
                    case TRAILER_STATE.FADE_COMING:
                        m_coming_anim.Draw(SB);
                        break;
                    case TRAILER_STATE.WAIT_COMING:
                        SB.Begin(SpriteBlendMode.AlphaBlend);
                        SB.Draw(m_coming, Game.VIEW_RECT, Color.White);
                        SB.End();
                        break;
                    case TRAILER_STATE.FADE_OUT:
                        // The coming image stays underneath while the fade animation is drawn over
                        // it.
                        SB.Begin(SpriteBlendMode.AlphaBlend);
                        SB.Draw(m_coming, Game.VIEW_RECT, Color.White);
                        SB.End();
                        m_fade_anim.Draw(SB);
                        break;
                }
            }
            catch (Exception e)
            { Console.WriteLine("Intro.Draw: " + e.Message); }
        }
    }
}
