using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game
{
    /// <summary>
    /// An animation whose frames are the textures 0 … count-1 of its content folder. With combined
    /// frames each texture holds a grid of frames of the given size, row by row.
    /// </summary>
    public class TextureAnimation : Animation2D
    {
        protected List<Texture2D> m_textures = new List<Texture2D>();
        public bool m_frame_smoothing = false;
        protected int m_frame_width = 0;
        protected int m_frame_height = 0;

        public TextureAnimation(Game game, SGSContentLoader CL, string content_path, uint count, bool reverse)
            : this(game, CL.m_CM, content_path, count, reverse)
        {
        }

        public TextureAnimation(Game game, ContentManager CM, string content_path, uint count, bool reverse)
            : base(game, content_path, count, reverse)
        {
            for (int i = 0; i < count; i++)
                m_textures.Add(CM.Load<Texture2D>(content_path + i.ToString()));
        }

        public void UseCombinedFrames(int frame_width, int frame_height, int num_frames)
        {
            m_frame_width = frame_width;
            m_frame_height = frame_height;
            m_num_frames = num_frames;
            m_end_frame = num_frames - 1;
        }

        public void SetFrame(int frame)
        {
            m_current_frame = frame;
            m_frame_time = 0;
        }

        public override void Clear()
        {
            m_textures.Clear();
            base.Clear();
        }

        protected override Rectangle FrameRect
        {
            get { return m_frame_width > 0 ? new Rectangle(0, 0, m_frame_width, m_frame_height) : m_textures[0].Bounds; }
        }

        /// <summary> The texture that holds a frame, and where the frame starts in it. </summary>
        protected Texture2D GetFrame(int frame, out Point origin)
        {
            int index = Math.Max(0, frame);
            if (m_frame_width <= 0)
            {
                origin = Point.Zero;
                return m_textures[Math.Min(index, m_textures.Count - 1)];
            }
            Texture2D first = m_textures[0];
            int columns = Math.Max(1, first.Width / m_frame_width);
            int per_texture = columns * Math.Max(1, first.Height / m_frame_height);
            index %= per_texture * m_textures.Count;
            int cell = index % per_texture;
            origin = new Point((cell % columns) * m_frame_width, (cell / columns) * m_frame_height);
            return m_textures[index / per_texture];
        }

        /// <summary> Draws the part source_rect (in frame pixels) of the current frame into dest_rect. </summary>
        public override void Draw(SpriteBatch SB, Rectangle dest_rect, Rectangle source_rect, Color color)
        {
            if (m_textures.Count == 0)
                return;

            Point origin;
            Texture2D texture = GetFrame(m_current_frame, out origin);
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(texture, dest_rect, new Rectangle(origin.X + source_rect.X, origin.Y + source_rect.Y, source_rect.Width, source_rect.Height), color);
            // Smoothing blends in the next frame by the time already spent on this one.
            int next = m_current_frame + m_direction;
            if (m_frame_smoothing && m_state == ANIM_STATE.ANIM_STATE_PLAYING && next >= 0 && next < m_num_frames)
            {
                texture = GetFrame(next, out origin);
                SB.Draw(texture, dest_rect, new Rectangle(origin.X + source_rect.X, origin.Y + source_rect.Y, source_rect.Width, source_rect.Height), color * (float)m_frame_time);
            }
            SB.End();
        }
    }
}
