/*
 * Plays a short cutscene with no player input: an animation runs while two lines of narration fade
 * in and out near the bottom of the screen, then the view cross-fades to a still image and moves
 * on by itself to Room2_2_1. Reset locks out input, the cursor and the inventory and arms the text
 * state machine; Update steps that machine each frame, Draw renders the current line with the
 * machine's alpha, and onFadeFromSceneFinished fires the proceed trigger once the cross-fade to
 * scene 1 ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Game.World;
using SGSCore;

namespace Game.World.Floor1.Intro.Room2
{
    class Room2_2 : View
    {
        /// <summary>
        /// The narration cycles WAIT, FADE_IN, SHOW, FADE_OUT and back to WAIT, and ends in IDLE
        /// after the last line.
        /// </summary>
        enum TEXT_STATE
        {
            IDLE = 0,           // nothing
            WAIT,               // waiting until next text should be shown
            FADE_IN,            // fading text in
            SHOW,               // showing text
            FADE_OUT            // fading text out
        }

        private TEXT_STATE m_text_state;
        /// <summary>
        /// Number of lines already started; once it reaches 2, the next finished fade-out ends the
        /// cutscene.
        /// </summary>
        private int m_text_index;
        /// <summary>
        /// Seconds left in WAIT or in SHOW; one field serves both states.
        /// </summary>
        private float m_text_timer;
        /// <summary>
        /// Text opacity from 0 to 255, turned into the colour's alpha byte in Draw.
        /// </summary>
        private float m_text_alpha;
        private string m_text = "";

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public Room2_2(Game game, Area room) : base(game, room)
        {
            m_name = "Room2_2";

            // Scene 0 is the animation from the content loader; scene 1 is the still shown when
            // the narration ends.
            m_scenes.Add(new SceneAnimation((TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Room2/Animations/MW/")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view_martin_gone")));

            m_enable_navigator = false;
            // NONE rather than BACK, in line with the input lockout in Reset.
            m_hud_state = HUD.HUD_STATE.NONE;
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Clear()
        {
            base.Clear();
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Setup()
        {
            // Kept as m_proceed_trigger, not added to m_triggers; it is fired only from
            // onFadeFromSceneFinished.
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Reset()
        {
            base.Reset();

            // Input, cursor and inventory are switched off for the cutscene.
            m_game.m_input_enabled = false;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            m_text_index = 0;
            // The first line appears after one second in WAIT.
            m_text_timer = 1.0f;
            m_text_state = TEXT_STATE.WAIT;
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        protected override void onFadeFromSceneFinished()
        {
            base.onFadeFromSceneFinished();
            // Only the fade that lands on scene 1, started when the narration ends, moves on to
            // the next view.
            if (m_current_scene == 1)
            {
                m_game.ActivateTrigger(m_proceed_trigger);
            }
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            switch (m_text_state)
            {
                case TEXT_STATE.WAIT:
                    m_text_timer -= (float)elapsed.TotalSeconds;
                    if (m_text_timer <= 0)
                    {
                        // Sets how long SHOW lasts: each line stays at full opacity for 3 seconds.
                        m_text_timer = 3.0f;
                        switch (m_text_index)
                        {
                            case 0: m_text = "That doll was a gift to my dear Lisey.";              m_text_index++; break;
                            case 1: m_text = "I never had the chance to give it to her ..."; m_text_index++; m_text_timer = 3.0f; break;
                        }
                        m_text_state = TEXT_STATE.FADE_IN; 
                        m_text_alpha = 0;
                    }
                    break;

                case TEXT_STATE.FADE_IN:
                    // At 200 units per second a fade from 0 to 255 takes about 1.275 seconds;
                    // alpha is clamped to 255 on the frame it overshoots.
                    m_text_alpha += (float)elapsed.TotalSeconds*200.0f;
                    if (m_text_alpha >= 255.0f)
                    {
                        m_text_alpha = 255.0f;
                        m_text_state = TEXT_STATE.SHOW;
                    }
                    break;

                case TEXT_STATE.SHOW:
                    m_text_timer -= (float)elapsed.TotalSeconds;
                    if (m_text_timer <= 0)
                    {
                        m_text_state = TEXT_STATE.FADE_OUT;
                    }
                    break;

                case TEXT_STATE.FADE_OUT:
                    m_text_alpha -= (float)elapsed.TotalSeconds * 200.0f;
                    if (m_text_alpha <= 0.0f)
                    {
                        // Worked timeline: 1 s wait, about 1.3 s in, 3 s shown, 1.3 s out, 0.5 s
                        // wait, then the second line the same way, so the scene change starts
                        // about 12.6 s after Reset.
                        if (m_text_index == 2)
                        {
                            m_text_alpha = 0;
                            m_text_state = TEXT_STATE.IDLE;
                            m_text = "";
                            // Switches to the still and cross-fades from the animation; the end of
                            // this fade calls onFadeFromSceneFinished.
                            ChangeScene(1);
                            FadeFromScene(0);
                        }
                        else
                        {
                            m_text_alpha = 0.0f;
                            m_text_state = TEXT_STATE.WAIT;
                            // Half-second pause before the next line.
                            m_text_timer = 0.5f;
                        }
                    }
                    break;
            }
        }
        //-----------------------------------------------------------------------------------------
        // 
        //----------------------------------------------------------------------------------------- 
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
            // Text is drawn only in the visible phases; WAIT and IDLE draw just the scene.
            switch (m_text_state)
            {
                case TEXT_STATE.FADE_IN:
                case TEXT_STATE.SHOW:
                case TEXT_STATE.FADE_OUT:
                    Vector2 size = m_game.m_hud.m_font2.MeasureString(m_text);
                    // Centred across the view width with the text's bottom edge on TS_AREA's
                    // bottom; for example, a 300-pixel-wide line in an 800-wide view would start
                    // at x 250.
                    Vector2 pos = new Vector2((Game.VIEW_RECT.Width - size.X)/2.0f, Game.TS_AREA.Bottom - size.Y);
                    // Update clamps alpha to 0..255 before each draw, so the rounded value fits
                    // the byte; for example, 127.6 becomes 128.
                    m_game.m_hud.DrawText3(SB, m_text, pos, new Color((byte)255, (byte)255, (byte)255, (byte)Math.Round(m_text_alpha)));
                    break;
            }
        }
    }
}
