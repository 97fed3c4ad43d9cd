/*
 * Plays a scripted walk down a hallway. While up is held on the left stick or the keyboard, two
 * frame animations speed up smoothly; letting go slows them down and brings the HUD back. The
 * second animation is drawn over the first with an alpha built from a slow fade-in plus a random
 * flicker. Near the end of the walk the view forces a stop and fires its proceed trigger into
 * Hallway2_1_1. Reset arms the timers and turns off input, cursor and inventory, so it must run
 * before Update.
 */
namespace Game.World.Floor1.Intro.Hallway2
{
    class Hallway2_1 : View
    {
        #region Local enums
        /// <summary>
        /// WAIT is idle with the HUD shown. FADE_OUT_HUD waits for the HUD alpha to reach 0.
        /// PLAY_ANIM speeds up, and STOP_ANIM slows down and then fades the HUD in. FORCE_STOP_ANIM
        /// slows down and then proceeds. FADE_IN_HUD waits for full HUD alpha.
        /// </summary>
        private enum ANIM_STATE
        {
            WAIT,
            FADE_OUT_HUD,
            PLAY_ANIM,
            STOP_ANIM,
            FORCE_STOP_ANIM,
            FADE_IN_HUD,
        };

        /// <summary>
        /// Flicker cycle added on top of the overlay alpha: WAIT pauses, SHOW ramps up to a random
        /// peak, HIDE ramps back down to 0, and OFF holds it at 0 once the fade is complete.
        /// </summary>
        private enum FLICKER_STATE
        {
            OFF,
            WAIT,
            SHOW,
            HIDE,
        };
        #endregion

        #region Fields
        private TextureAnimation m_anim1;
        private TextureAnimation m_anim2;

        private bool m_fade;
        /// <summary>
        /// Seconds of actual walking (m_speed &gt; 0) left before the overlay starts fading in.
        /// </summary>
        private float m_fade_timer;
        private float m_fade_alpha;
        private Microsoft.Xna.Framework.Color m_anim2_color = Microsoft.Xna.Framework.Color.TransparentWhite;
        private float m_max_fade = 255;

        private float m_flicker_timer;
        private float m_flicker_alpha;
        private float m_flicker_max_alpha;
        private float m_flicker_speed;
        private FLICKER_STATE m_flicker_state = FLICKER_STATE.SHOW;

        private ANIM_STATE m_anim_state;
        /// <summary>
        /// Walk speed factor from 0 to 1; the frame rate is 15 times this value, so 0.5 gives 7.5
        /// fps.
        /// </summary>
        private float m_speed;
        #endregion

        #region Constructor/Destructor
        public Hallway2_1(Game game, Area room) : base(game, room)
        {
            m_name = "Hallway2_1";

            m_anim1 = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Hallway2/Animations/Walk1/");
            m_anim1.m_state = Animation2D.ANIM_STATE.ANIM_STATE_STOPPED;
            m_scenes.Add(new SceneAnimation(m_anim1));
            m_anim2 = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Hallway2/Animations/Walk2/");
            m_anim2.m_state = Animation2D.ANIM_STATE.ANIM_STATE_STOPPED;
            m_scenes.Add(new SceneAnimation(m_anim2));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.MOVE_FORWARD;
        }

        public override void Clear()
        {
            m_anim1 = null;
            m_anim2 = null;

            base.Clear();
        }
        #endregion

        #region Member functions
        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("Hallway2_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_input_enabled = false;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            m_anim1.m_loop = Animation2D.LOOP_TYPE.NO_LOOP;

            m_anim2_color = Microsoft.Xna.Framework.Color.TransparentWhite;
            m_anim2.Play(Animation2D.LOOP_TYPE.NO_LOOP);

            // This timer only counts down while walking, so standing still does not bring the
            // overlay in.
            m_fade_timer = 3 * 5;
            m_fade = false;
            m_fade_alpha = 0;

            m_flicker_state = FLICKER_STATE.SHOW;
            m_flicker_timer = 1;
            m_flicker_alpha = 0;

            m_speed = 0;

            m_anim_state = ANIM_STATE.WAIT;
        }
        #endregion

        #region Events
        public override bool HandleUseEvent(string s_event)
        {
            return base.HandleUseEvent(s_event);
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }
        #endregion

        #region Loop
        public override void Update(System.TimeSpan elapsed)
        {
            base.Update(elapsed);

            {
                // Maps walk progress to a volume from 0 to 0.2 and sends it every frame as text
                // appended to the event name. For example, frame 40 of 80 gives 0.5 * 0.2 = 0.1.
                float f = (float)m_anim1.m_current_frame / (float)m_anim1.m_end_frame * 2 * 0.1f;
                m_room.HandleEvent("Intro.PianoVolume" + f.ToString());
            }

            switch (m_flicker_state)
            {
                case FLICKER_STATE.OFF:
                    m_flicker_alpha = 0;
                    break;
                case FLICKER_STATE.WAIT:
                    m_flicker_timer -= (float)elapsed.TotalSeconds;
                    if (m_flicker_timer <= 0)
                    {
                        m_flicker_state = FLICKER_STATE.SHOW;
                        // A new peak and ramp speed are chosen for each flash, so flashes vary in
                        // strength and length. At speed 255, a peak of 255 takes one second to
                        // reach.
                        m_flicker_max_alpha = m_game.GetRandom(64, 255);
                        m_flicker_speed = m_game.GetRandom(128, 255 * 2);
                    }
                    break;
                case FLICKER_STATE.SHOW:
                    m_flicker_alpha += (float)elapsed.TotalSeconds * m_flicker_speed;
                    if (m_flicker_alpha >= m_flicker_max_alpha)
                    {
                        m_flicker_alpha = m_flicker_max_alpha;
                        m_flicker_state = FLICKER_STATE.HIDE;
                        m_flicker_speed = m_game.GetRandom(128, 255 * 2);
                    }
                    break;
                case FLICKER_STATE.HIDE:
                    m_flicker_alpha -= (float)elapsed.TotalSeconds * m_flicker_speed;
                    if (m_flicker_alpha <= 0)
                    {
                        m_flicker_state = FLICKER_STATE.WAIT;
                        m_flicker_alpha = 0;
                        m_flicker_timer = m_game.GetRandom(1, 3);
                    }
                    break;
            }

            m_anim2.Update(elapsed);

            Microsoft.Xna.Framework.Input.KeyboardState KS = Microsoft.Xna.Framework.Input.Keyboard.GetState();

            switch (m_anim_state)
            {
                case ANIM_STATE.FADE_OUT_HUD:
                    // Moves on only when the HUD has fully faded, so the walk never starts under a
                    // visible HUD.
                    if (m_game.m_hud.m_color.A <= 0)
                    {
                        m_anim_state = ANIM_STATE.PLAY_ANIM;
                        m_speed = 0;
                    }
                    break;
                case ANIM_STATE.PLAY_ANIM:
                    // Speeds up at 0.5 per second, reaching full speed 2 seconds after the HUD has
                    // gone.
                    m_speed += (float)elapsed.TotalSeconds * 0.5f;
                    if (m_speed >= 1)
                        m_speed = 1;
                    break;
                case ANIM_STATE.STOP_ANIM:
                    m_speed -= (float)elapsed.TotalSeconds * 0.5f;
                    if (m_speed <= 0)
                    {
                        m_speed = 0;
                        m_anim_state = ANIM_STATE.FADE_IN_HUD;
                        m_game.m_hud.m_state = m_hud_state;
                        m_game.m_hud.FadeIn();
                    }
                    break;
                // Input cannot leave this state. Once speed reaches 0, the proceed trigger moves
                // on to the next view.
                case ANIM_STATE.FORCE_STOP_ANIM:
                    m_speed -= (float)elapsed.TotalSeconds * 0.5f;
                    if (m_speed <= 0)
                    {
                        m_speed = 0;
                        m_game.ActivateTrigger(m_proceed_trigger);
                    }
                    break;
                case ANIM_STATE.FADE_IN_HUD:
                    if (m_game.m_hud.m_color.A >= 255)
                    {
                        m_anim_state = ANIM_STATE.WAIT;
                        m_speed = 0;
                    }
                    break;
                case ANIM_STATE.WAIT:
                    m_speed = 0;
                    break;
            }

            //left stick/keyboard up move commands
            if ((Microsoft.Xna.Framework.Input.GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y > 0.5f
                || KS.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Up)))
            {
                // m_up_pressed lives on the game object and acts as edge detection, so state
                // changes happen once per press, not on every frame the key is held.
                if (!m_game.m_up_pressed)
                {
                    m_game.m_up_pressed = true;
                    switch (m_anim_state)
                    {
                        case ANIM_STATE.WAIT:
                        case ANIM_STATE.FADE_IN_HUD:
                            //fade hud out
                            m_anim_state = ANIM_STATE.FADE_OUT_HUD;
                            m_game.m_hud.FadeOut();
                            break;
                        // Pressing again while slowing down resumes speeding up from the current
                        // speed, without touching the HUD.
                        case ANIM_STATE.STOP_ANIM:
                            //play anim
                            m_anim_state = ANIM_STATE.PLAY_ANIM;
                            break;
                        case ANIM_STATE.FORCE_STOP_ANIM:
                            break;
                    }
                }
            }
            else
            {
                // Letting go clears the latch and reverses what the press started: an unfinished
                // HUD fade-out becomes a fade-in, and walking becomes slowing down.
                m_game.m_up_pressed = false;
                switch (m_anim_state)
                {
                    case ANIM_STATE.FADE_OUT_HUD:
                        m_anim_state = ANIM_STATE.FADE_IN_HUD;
                        m_game.m_hud.m_state = m_hud_state;
                        m_game.m_hud.FadeIn();
                        break;
                    case ANIM_STATE.PLAY_ANIM:
                        m_anim_state = ANIM_STATE.STOP_ANIM;
                        break;
                }
            }

            if (m_speed > 0)
            {
                m_anim1.SetFPS(15 * m_speed);
                m_anim1.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PLAYING;
                m_anim2.SetFPS(15 * m_speed);
                m_anim2.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PLAYING;
                // The overlay fade only advances while the animations are actually playing.
                if (m_fade == false)
                {
                    m_fade_timer -= (float)elapsed.TotalSeconds;
                    if (m_fade_timer <= 0)
                        m_fade = true;
                }
                else
                {
                    // Fades in at 25.5 alpha per second, so the overlay reaches 255 about 10
                    // seconds after the timer runs out. At that point the flicker is switched off
                    // until the next Reset.
                    m_fade_alpha += (float)elapsed.TotalSeconds * 255 * 0.1f;
                    if (m_fade_alpha > m_max_fade)
                    {
                        m_fade_alpha = m_max_fade;
                        m_flicker_state = FLICKER_STATE.OFF;
                    }
                }
            }
            else
            {
                m_anim1.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
                m_anim2.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
            }

            // Ten frames before the end, the walk is taken out of the player's hands. Speed is set
            // to full and then braked over 2 seconds, so the last frames play as a slowdown. The
            // state check keeps speed from being reset to 1 on every frame.
            if (m_anim_state != ANIM_STATE.FORCE_STOP_ANIM &&
                m_anim1.m_current_frame >= m_anim1.m_end_frame - 10)
            {
                m_speed = 1;
                m_anim_state = ANIM_STATE.FORCE_STOP_ANIM;
            }

            // Fade and flicker are added and capped at 255 before the byte cast, so the sum cannot
            // wrap; for example, 200 + 100 gives 255.
            m_anim2_color.A = (byte)System.Math.Min(m_fade_alpha + m_flicker_alpha, 255);
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch SB)
        {
            base.Draw(SB);

            if (m_anim2 != null)
                m_anim2.Draw(SB, m_anim2_color);
        }
        #endregion
    };
}
