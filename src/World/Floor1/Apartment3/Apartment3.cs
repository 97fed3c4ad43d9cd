/*
 * Sets up the third apartment area of floor one. Load registers three texture animations,
 * constructs the eight room views and then runs SetupViews, and loads the sounds and textures for
 * a full-screen overlay effect. The effect has two parts, advanced in UpdateEffect and drawn in
 * DrawEffect: a random flash that shows one of three overlay textures and plays a breathing sound,
 * and three FilterLayer instances that fade their textures in and out. Both parts stop once the
 * saved state Floor1.Apartment3.DuelCompleted is "1", either at load or when the Duel.onCompleted
 * event arrives. Clear releases the effect objects before disposing the textures they point to.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using SGSCore;

namespace Game.World.Floor1.Apartment3
{
    public class Apartment3 : Area
    {


        Animation2D m_effect = null;

        /// <summary>
        /// Idle time between flashes, 4000 to 8000 ms; it is converted to seconds when stored in
        /// m_ow_timer.
        /// </summary>
        private int m_ow_timout_min = 4000;
        private int m_ow_timout_max = 8000;

        /// <summary>
        /// How long a flash stays up, 500 to 2000 ms, also converted to seconds.
        /// </summary>
        private int m_ow_show_timer_min = 500;
        private int m_ow_show_timer_max = 2000;

        /// <summary>
        /// Flash opacity out of 255. It is re-drawn every update while a flash is shown, which
        /// makes the flash flicker.
        /// </summary>
        private int m_ow_alpha_min = 32;
        private int m_ow_alpha_max = 92;

        Texture2D m_o_white_1 = null;
        Texture2D m_o_white_2 = null;
        Texture2D m_o_white_3 = null;
        /// <summary>
        /// The overlay currently drawn by a flash; it aliases one of the three textures above.
        /// </summary>
        Texture2D m_o_white = null;

        Texture2D m_filter1 = null;
        Texture2D m_filter2 = null;
        Texture2D m_filter3 = null;
        /// <summary>
        /// Both timers hold seconds. m_ow_timer starts at 0, so the first UpdateEffect call starts
        /// a flash immediately.
        /// </summary>
        float m_ow_timer = 0;
        float m_ow_show_timer = 0;
        bool m_show_ow = false;
        /// <summary>
        /// This stays 0 until the first update inside a flash. As a result, the frame on which a
        /// flash starts draws with the previous flash's alpha, which is 0 the very first time.
        /// </summary>
        int m_ow_alpha = 0;

        SoundEffect m_breathe1 = null;
        SoundEffect m_breathe2 = null;
        SoundEffect m_breathe3 = null;

        FilterLayer m_fl1 = null;
        FilterLayer m_fl2 = null;
        FilterLayer m_fl3 = null;

        /// <summary>
        /// HandleDuelCompleted clears this flag. While it is false, UpdateEffect and DrawEffect
        /// skip everything after their base calls.
        /// </summary>
        bool m_draw_effect = true;

        public Apartment3()
        {
            m_content_path = "World/Floor1/Apartment3/";
            m_name = "Floor1.Apartment3";

        }

        public override void Load(Game game)
        {
            base.Load(game);

            //Water ripple animation:
            TextureAnimation ta = null;

            ta = new TextureAnimation(game, m_CL, m_content_path + "Animations/Water/", 3, false);
            ta.SetFPS(2.5f);
            ta.m_frame_smoothing = true;
            ta.m_start_frame = 1;
            ta.UseCombinedFrames(640, 360, 32);
            m_CL.AddContent(ta);

            ta = new TextureAnimation(game, m_CL, m_content_path + "Animations/Turn/", 1, false);
            ta.SetFPS(21);
            ta.m_frame_smoothing = true;
            ta.UseCombinedFrames(320, 180, 50);
            m_CL.AddContent(ta);

            ta = new TextureAnimation(m_game, m_CL, m_content_path + "Animations/White/", 3, false);
            ta.SetFPS(7.5f);
            ta.m_frame_smoothing = true;
            ta.UseCombinedFrames(640, 360, 34);
            m_CL.AddContent(ta);

            // The views are not stored here. SetupViews must run only after all eight have been
            // constructed with this area.
            new global::Game.World.Floor1.Apartment3.Room1.View_1(m_game, this);
            new global::Game.World.Floor1.Apartment3.Room1.Duel(m_game, this);
            new global::Game.World.Floor1.Apartment3.Room1.Duel_Completed(m_game, this);
            new global::Game.World.Floor1.Apartment3.Room1.View_2(m_game, this);
            new global::Game.World.Floor1.Apartment3.Room1.View_2_Completed(m_game, this);
            new global::Game.World.Floor1.Apartment3.Room1.View_2_Completed_2(m_game, this);
            new global::Game.World.Floor1.Apartment3.Room1.View_3(m_game, this);
            new global::Game.World.Floor1.Apartment3.Room1.Ending(m_game, this);

            SetupViews();



            m_game.m_game_menu_enabled = true;

            m_breathe1 = m_CL.LoadSound(m_content_path + "Sound/andning1");
            m_breathe2 = m_CL.LoadSound(m_content_path + "Sound/andning2");
            m_breathe3 = m_CL.LoadSound(m_content_path + "Sound/andning3");

            m_o_white_1 = m_CL.LoadTexture(m_content_path + "Effect/o_white_effect1");
            m_o_white_2 = m_CL.LoadTexture(m_content_path + "Effect/o_white_effect2");
            m_o_white_3 = m_CL.LoadTexture(m_content_path + "Effect/o_white_effect3");

            // Default overlay until the first flash picks one at random.
            m_o_white = m_o_white_1;

            m_filter1 = m_CL.LoadTexture(m_content_path + "Filter/filter1");
            m_filter2 = m_CL.LoadTexture(m_content_path + "Filter/filter2");
            m_filter3 = m_CL.LoadTexture(m_content_path + "Filter/filter3");

            // fl1 starts at 0 and rises to 32, while fl2 starts at 32 and falls to 0, so the two
            // begin out of phase. After each reaches its first target, later peaks come from
            // FilterLayer's 16 to 24 range.
            m_fl1 = new FilterLayer(m_game, m_filter1, m_filter3);
            m_fl1.m_filter_alpha = 0;
            m_fl1.m_next_filter_alpha = 32;

            m_fl2 = new FilterLayer(m_game, m_filter2, m_filter3);
            m_fl2.m_filter_alpha = 32;
            m_fl2.m_next_filter_alpha = 0;

            //grain filter:
            m_fl3 = new FilterLayer(m_game, m_filter3, m_filter3);
            // Both textures are filter3, so the swap on each return to zero changes nothing
            // visible for this layer. It starts at 24 and fades out first.
            m_fl3.m_filter_alpha = 24;
            m_fl3.m_next_filter_alpha = 0;

            // A finished duel disables the effect before it ever draws. Only when the duel is not
            // finished is the Music state set to "3".
            if (m_game.m_game_data.GetState("Floor1.Apartment3.DuelCompleted") == "1")
            {
                HandleDuelCompleted();
            }
            else
            {
                m_game.m_game_data.SetState("Music", "3");
            }
      

        }

        public override void Clear()
        {

            m_breathe1 = null;
            m_breathe2 = null;
            m_breathe3 = null;

            if (m_effect != null)
            {
                m_effect.Clear();
                m_effect = null;
            }

            // m_o_white only aliases one of the three textures, so it is dropped rather than
            // disposed.
            m_o_white = null;
            if (m_o_white_1 != null)
            {
                m_o_white_1.Dispose();
                m_o_white_1 = null;
            }
            if (m_o_white_2 != null)
            {
                m_o_white_2.Dispose();
                m_o_white_2 = null;
            }
            if (m_o_white_3 != null)
            {
                m_o_white_3.Dispose();
                m_o_white_3 = null;
            }


            // Filter layers are cleared before the filter textures are disposed, because they hold
            // references to those textures; base.Clear runs last.
            if (m_fl1 != null)
            {
                m_fl1.Clear();
                m_fl1 = null;
            }
            if (m_fl2 != null)
            {
                m_fl2.Clear();
                m_fl2 = null;
            }
            if (m_fl3 != null)
            {
                m_fl3.Clear();
                m_fl3 = null;
            }

            if (m_filter1 != null)
            {
                m_filter1.Dispose();
                m_filter1 = null;
            }
            if (m_filter2 != null)
            {
                m_filter2.Dispose();
                m_filter2 = null;
            }
            if (m_filter3 != null)
            {
                m_filter3.Dispose();
                m_filter3 = null;
            }

            base.Clear();
        }



        public override void Init()
        {
            base.Init();

            // When the saved view is Duel, input, the inventory and the cursor are all switched
            // off.
            if (m_game.m_game_data.m_view == "Duel")
            {
                m_game.m_input_enabled = false;
                m_game.m_inventory_enabled = false;
                m_game.m_show_cursor = false;
            }
        }

        private void HandleDuelCompleted()
        {
            m_draw_effect = false;
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Persists completion so that a later Load also disables the effect, and switches
                // the effect off immediately.
                case "Duel.onCompleted":
                    m_game.m_game_data.SetState("Floor1.Apartment3.DuelCompleted", "1");
                    HandleDuelCompleted();
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override void UpdateEffect(TimeSpan elapsed)
        {
            base.UpdateEffect(elapsed);


            // The base effect still updates while this area's effect is off; only the flash and
            // the filter layers stop.
            if (!m_draw_effect)
            {
                return;
            }

            if (m_effect != null)
            {
                m_effect.Update(elapsed);
            }

            if (m_fl1 != null)
            {
                m_fl1.Update(elapsed);
            }
            if (m_fl2 != null)
            {
                m_fl2.Update(elapsed);
            }
            if (m_fl3 != null)
            {
                m_fl3.Update(elapsed);
            }


            if (!m_show_ow)
            {
                // Milliseconds are scaled to seconds to match the timer values.
                m_ow_timer -= (float)elapsed.TotalMilliseconds * 0.001f;
                if (m_ow_timer <= 0)
                {
                    // Starting a flash: roll its duration, then pick one of three overlays and one
                    // of three breathing sounds by random index.
                    m_show_ow = true;
                    m_ow_show_timer = m_game.GetRandom(m_ow_show_timer_min, m_ow_show_timer_max) * 0.001f;

                    SoundEffect se = null;

                    switch (m_game.GetRandom(0, 2))
                    {
                        case 0: m_o_white = m_o_white_1; break;
                        case 1: m_o_white = m_o_white_2; break;
                        case 2: m_o_white = m_o_white_3; break;
                    }

                    se = null;

                    switch (m_game.GetRandom(0, 2))
                    {
                        case 0: se = m_breathe1; break;
                        case 1: se = m_breathe2; break;
                        case 2: se = m_breathe3; break;
                    }

                    if (se != null)
                    {
                        //0<x<2
                        float sound_x = m_game.GetRandom(0, 20);
                        float sound_y = m_game.GetRandom(0, 8);
                        sound_x *= 0.1f;
                        sound_y *= 0.1f;

                        // Shifting by 1 centres the values. For example, an x roll of 15 gives 1.5
                        // and then 0.5, and a y roll of 3 gives 0.3 and then -0.7.
                        sound_x -= 1;
                        sound_y -= 1;
                        m_game.PlaySound(se, 0.1f, sound_x, sound_y);
                    }

                }
            }
            else
            {



                // Flash phase: count down its duration, then schedule the next flash 4 to 8
                // seconds later.
                m_ow_show_timer -= (float)elapsed.TotalMilliseconds * 0.001f;

                if (m_ow_show_timer <= 0)
                {
                    m_show_ow = false;
                    m_ow_timer = m_game.GetRandom(m_ow_timout_min, m_ow_timout_max) * 0.001f;
                }

                // Re-rolled on every update, which produces the flicker. The value rolled on the
                // update that ends a flash is the one drawn on the next flash's first frame.
                m_ow_alpha = m_game.GetRandom(m_ow_alpha_min, m_ow_alpha_max);
            }
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

        }

        public override void DrawEffect(SpriteBatch SB)
        {
            // The base effect is drawn even while this area's effect is off.
            base.DrawEffect(SB);

            if (!m_draw_effect)
            {
                return;
            }


            // Draw order is the flash, then the three filter layers, then m_effect, so each later
            // layer lands over the earlier ones.
            if (m_show_ow)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend);
                // The byte cast keeps alpha within 0–255; m_ow_alpha already lies between 32 and
                // 92.
                SB.Draw(m_o_white, Game.VIEW_RECT, new Color(255, 255, 255, (int)(byte)m_ow_alpha));
                SB.End();
            }


            if (m_fl1 != null)
            {
                m_fl1.Draw(SB);
            }
            if (m_fl2 != null)
            {
                m_fl2.Draw(SB);
            }
            if (m_fl3 != null)
            {
                m_fl3.Draw(SB);
            }


            if (m_effect != null)
            {
                m_effect.Draw(SB);
            }
        }

        /// <summary>
        /// Fades one full-screen texture between zero and a target alpha, with speed measured in
        /// alpha units per second. Each time a target is reached, the speed is re-rolled between 50
        /// and 100. Reaching a positive target sends the fade back toward 0, while reaching 0 picks
        /// a new target from 16 to 24 and swaps between the two textures. For example, fading from
        /// 0 toward 20 at 50 per second takes 0.4 seconds.
        /// </summary>
        private class FilterLayer
        {
            /// <summary>
            /// Public so the owner can set the starting alpha and the first target; that first
            /// target may lie outside the 16–24 range.
            /// </summary>
            public float m_filter_alpha = 0;
            public int m_next_filter_alpha = 0;

            Texture2D m_texture = null;
            Texture2D m_texture1 = null;
            Texture2D m_texture2 = null;
            Game m_game = null;


            private int m_filter_alpha_min = 16;
            private int m_filter_alpha_max = 24;

            private float m_filter_alpha_speed = 50;
            private int m_filter_alpha_speed_min = 50;
            private int m_filter_alpha_speed_max = 100;

            public FilterLayer(Game game, Texture2D texture, Texture2D texture2)
            {
                m_game = game;

                m_texture1 = texture;
                m_texture2 = texture2;
                m_texture = m_texture1;

            }

            public void Clear()
            {
                m_game = null;
                m_texture = null;
                m_texture1 = null;
                m_texture2 = null;
            }

            public void Update(TimeSpan elapsed)
            {
                bool handle = false;

                // The direction comes from comparing the alpha with the target. Equal values take
                // the rising branch and finish on that same update.
                if (m_filter_alpha <= m_next_filter_alpha)
                {
                    m_filter_alpha += (float)elapsed.TotalMilliseconds * 0.001f * m_filter_alpha_speed;

                    if (m_filter_alpha >= m_next_filter_alpha)
                    {
                        handle = true;
                    }
                }
                else
                {
                    m_filter_alpha -= (float)elapsed.TotalMilliseconds * 0.001f * m_filter_alpha_speed;

                    if (m_filter_alpha <= m_next_filter_alpha)
                    {
                        handle = true;
                    }
                }

                if (handle)
                {
                    // Snapping to the target removes overshoot from the last step; for example,
                    // 31.5 + 1.2 = 32.7 becomes 32.
                    m_filter_alpha = m_next_filter_alpha;
                    m_filter_alpha_speed = m_game.GetRandom(m_filter_alpha_speed_min, m_filter_alpha_speed_max);
                    m_game.GetRandom(0, 1);
                    if (m_next_filter_alpha > 0)
                    {
                        m_next_filter_alpha = 0;
                    }
                    else
                    {
                        m_next_filter_alpha = m_game.GetRandom(m_filter_alpha_min, m_filter_alpha_max);

                        if (m_texture == m_texture1)
                        {
                            m_texture = m_texture2;
                        }
                        else
                        {
                            m_texture = m_texture1;
                        }
                    }

                }

            }

            public void Draw(SpriteBatch SB)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
                SB.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                SB.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                // The byte cast truncates the float alpha, so 23.7 draws as 23.
                SB.Draw(m_texture, Game.VIEW_RECT, new Color(255, 255, 255, (int)(byte)m_filter_alpha));
                SB.End();
            }
        }
    }
}
