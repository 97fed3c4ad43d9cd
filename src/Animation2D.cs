/*
 * Tracks which frame of a frame animation is showing as time passes. Play sets the starting frame
 * and the direction of travel. Each Update turns elapsed seconds into whole frame steps and uses
 * the loop type to decide what happens when a step would leave the range from m_start_frame to
 * LastFrame. The Draw overloads fill in full-view defaults and all lead to the last overload,
 * which draws a source rectangle of the texture into a destination rectangle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game
{
    /// <summary>
    /// A frame animation played by time. Play runs it from the first frame (the last when reversed);
    /// a NO_LOOP play stops on its last frame, CYCLE starts over and PING_PONG turns back at each end.
    /// </summary>
    public class Animation2D : SGSContent
    {
        public enum ANIM_STATE
        {
            ANIM_STATE_PLAYING,
            ANIM_STATE_PAUSED,
            ANIM_STATE_STOPPED
        }
        public enum LOOP_TYPE
        {
            NO_LOOP,
            CYCLE,
            PING_PONG
        }

        protected Game m_game;
        protected Texture2D m_texture;
        public ANIM_STATE m_state = ANIM_STATE.ANIM_STATE_STOPPED;
        public LOOP_TYPE m_loop = LOOP_TYPE.NO_LOOP;
        /// <summary>
        /// Only Play reads this, so a change takes effect on the next Play and not during the
        /// current one.
        /// </summary>
        public bool m_reverse;
        public int m_current_frame;
        protected int m_num_frames;
        /// <summary>
        /// This is the lower bound of the range Update steps through, and the frame where a forward
        /// Play begins.
        /// </summary>
        public int m_start_frame = 0;
        /// <summary> Last frame played. </summary>
        public int m_end_frame;
        /// <summary>
        /// The playback rate in frames per second. Update multiplies elapsed seconds by it to get
        /// frame steps.
        /// </summary>
        protected double m_fps = 30;
        /// <summary> Time into the current frame, in frames (0..1). </summary>
        protected double m_frame_time;
        /// <summary>
        /// Either +1 or -1. Play sets it from m_reverse, and PING_PONG flips it at each end.
        /// </summary>
        protected int m_direction = 1;

        public Animation2D(Game game, string content_path, uint frames, bool reverse)
        {
            m_game = game;
            m_path = content_path;
            m_num_frames = (int)frames;
            // By default the range runs to the texture's last frame. Callers may lower m_end_frame
            // to stop earlier.
            m_end_frame = m_num_frames - 1;
            m_reverse = reverse;
        }

        /// <summary>
        /// Clamps m_end_frame so a value past the frame count can never be reached. For example,
        /// with 8 frames and m_end_frame 20, LastFrame is 7.
        /// </summary>
        protected int LastFrame { get { return Math.Min(m_end_frame, m_num_frames - 1); } }

        public void SetFPS(double fps)
        {
            // Only the rate of later Updates changes. The current frame and its partial time are
            // left alone.
            m_fps = fps;
        }

        public virtual void Play()
        {
            m_direction = m_reverse ? -1 : 1;
            m_current_frame = m_reverse ? LastFrame : m_start_frame;
            // Discards leftover partial-frame time from an earlier run, so the first step takes a
            // full 1/fps second.
            m_frame_time = 0;
            m_state = ANIM_STATE.ANIM_STATE_PLAYING;
        }

        public void Play(LOOP_TYPE loop_type)
        {
            m_loop = loop_type;
            Play();
        }

        /// <summary>
        /// With the texture dropped, every Draw overload returns without drawing until a texture is
        /// set again.
        /// </summary>
        public virtual void Clear()
        {
            m_state = ANIM_STATE.ANIM_STATE_STOPPED;
            m_texture = null;
        }

        public virtual void Update(TimeSpan elapsed)
        {
            if (m_state != ANIM_STATE.ANIM_STATE_PLAYING)
                return;

            // For example, at 30 fps a 0.1 s update adds 3, so the loop below advances three
            // frames in one call.
            m_frame_time += elapsed.TotalSeconds * m_fps;
            // The state check ends the loop as soon as NO_LOOP stops, so leftover time cannot move
            // the frame any further.
            while (m_frame_time >= 1 && m_state == ANIM_STATE.ANIM_STATE_PLAYING)
            {
                m_frame_time -= 1;
                int next = m_current_frame + m_direction;
                // This is true only when the step would leave the range from m_start_frame to
                // LastFrame.
                if (next > LastFrame || next < m_start_frame)
                {
                    switch (m_loop)
                    {
                        case LOOP_TYPE.NO_LOOP:
                            m_state = ANIM_STATE.ANIM_STATE_STOPPED;
                            m_frame_time = 0;
                            // The animation stays on the end frame it reached, whether that is the
                            // last frame or, when reversed, the start frame.
                            next = m_current_frame;
                            break;
                        case LOOP_TYPE.CYCLE:
                            // The animation wraps to the opposite end in its current direction,
                            // for example from frame 7 back to frame 0 when playing forward.
                            next = m_direction > 0 ? m_start_frame : LastFrame;
                            break;
                        case LOOP_TYPE.PING_PONG:
                            m_direction = -m_direction;
                            // The direction flips and the animation steps back one frame from the
                            // end. For example, at frame 7 of 0..7 it moves to 6. The clamp keeps
                            // a one-frame range on that frame.
                            next = Math.Max(m_start_frame, Math.Min(LastFrame, m_current_frame + m_direction));
                            break;
                    }
                }
                m_current_frame = next;
            }
        }

        /// <summary> The whole of a frame, as a source rectangle. </summary>
        protected virtual Rectangle FrameRect { get { return m_texture != null ? m_texture.Bounds : Game.VIEW_RECT; } }

        public virtual void Draw(SpriteBatch SB)
        {
            // By default the whole frame is drawn over the whole view.
            Draw(SB, Game.VIEW_RECT, FrameRect, Color.White);
        }

        public virtual void Draw(SpriteBatch SB, Color color)
        {
            Draw(SB, Game.VIEW_RECT, FrameRect, color);
        }

        public virtual void Draw(SpriteBatch SB, Vector2 pos)
        {
            Draw(SB, pos, Color.White);
        }

        public virtual void Draw(SpriteBatch SB, Vector2 pos, Color color)
        {
            // The frame is drawn at full view size with its top-left corner at pos. The fractions
            // of pos are dropped.
            Draw(SB, new Rectangle((int)pos.X, (int)pos.Y, Game.VIEW_RECT.Width, Game.VIEW_RECT.Height), FrameRect, color);
        }

        /// <summary> Draws the part source_rect of the frame into dest_rect. </summary>
        public virtual void Draw(SpriteBatch SB, Rectangle dest_rect, Rectangle source_rect, Color color)
        {
            // Without a texture, after Clear or before loading, nothing is drawn.
            if (m_texture == null)
                return;
            // This overload opens and closes its own batch, so it must not be called between
            // another Begin and End on the same SpriteBatch.
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(m_texture, dest_rect, source_rect, color);
            SB.End();
        }
    }
}
