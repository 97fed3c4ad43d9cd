/*
 * Drives a full-screen fade by tinting a texture with a changing alpha. Play sets the starting
 * alpha, and each Update recomputes it from the frame counter the base class advances. The Draw
 * overloads paint the texture with that alpha, and each one wraps its draw in its own SpriteBatch
 * Begin/End pair, so callers must not already be inside one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game
{
    public class AlphaAnimation: Animation2D
    {
        private Color m_color = Color.White;

        public AlphaAnimation(Game game, uint frames, bool reverse, Texture2D texture) : base(game, "", frames, reverse)
        {
            m_texture = texture;
        }

        /// <summary>
        /// A reverse animation starts fully transparent and a forward one fully opaque; the next
        /// Update overwrites this from the frame counter.
        /// </summary>
        public override void Play()
        {
            base.Play();
            if (m_reverse)
                m_color.A = 0;
            else
                m_color.A = 255;
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Alpha falls linearly with the frame: frame 25 of 50 gives 0.5, so A = 255 - 127 =
            // 128, and frame 50 of 50 gives 0.
            float alpha_part = (float) m_current_frame / (float) m_num_frames;
            m_color.A = (byte)(255 - (int) (alpha_part * 255));
        }
        public override void Draw(SpriteBatch SB)
        {
            if (m_texture != null)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_texture, Game.VIEW_RECT, m_color);
                SB.End();
            }
        }
        public override void Draw(SpriteBatch SB, Vector2 pos)
        {
            if (m_texture != null)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_texture, new Rectangle((int)pos.X, (int)pos.Y, Game.VIEW_RECT.Width, Game.VIEW_RECT.Height), m_color);
                SB.End();
            }
        }

        /// <summary>
        /// Keeps the caller's RGB but always uses the animation's own alpha.
        /// </summary>
        public override void Draw(SpriteBatch SB, Rectangle dest_rect, Rectangle source_rect, Color color)
        {
            if (m_texture != null)
            {
                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_texture, dest_rect, source_rect, new Color(color.R, color.G, color.B, m_color.A));
                SB.End();
            }
        }
    }
}
