/*
 * Wraps a video player that plays a loaded video once, without looping, and draws its current
 * frame stretched over the game view. Create the object first, which makes the player, then call
 * Load to fetch the video and Play to start it. After that, poll Finished and call Draw each
 * frame. Clear drops the video and disposes the player, so every later call to Play or Draw does
 * nothing and Finished returns false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using SGSCore;

namespace Game
{
    public class Movie
    {
        /// <summary>
        /// Null until Load runs, and null again after Clear.
        /// </summary>
        public Video m_video;
        public VideoPlayer m_video_player;

        //////////////////////////////////////////////////////////////////////////
        // Construction/Destruction
        //////////////////////////////////////////////////////////////////////////
        public Movie()
        {
            // The player is created here so that Play, Finished and Draw can rely on it until
            // Clear disposes it.
            m_video_player = new VideoPlayer();
        }

        //////////////////////////////////////////////////////////////////////////
        /// Load()
        //////////////////////////////////////////////////////////////////////////
        public void Load(SGSContentLoader CL, String path)
        {
            // Only stores the loaded video and does not start it; call Play afterwards.
            m_video = CL.LoadVideo(path);
        }

        //////////////////////////////////////////////////////////////////////////
        /// Play()
        //////////////////////////////////////////////////////////////////////////
        public void Play() 
        {
            // After Clear the player is null, so Play is skipped instead of throwing.
            if (m_video_player != null)
            {
                // Looping is forced off so the player can reach the Stopped state that Finished
                // checks for.
                m_video_player.IsLooped = false;
                m_video_player.Play(m_video);
            }
        }

        //////////////////////////////////////////////////////////////////////////
        /// Finished()
        //////////////////////////////////////////////////////////////////////////
        public bool Finished()
        {
            // Returns true only while the player exists and reports Stopped, so a cleared Movie
            // never counts as finished.
            if (m_video_player != null && m_video_player.State == MediaState.Stopped)
            {
                return true;
            }

            return false;
        }

        //////////////////////////////////////////////////////////////////////////
        /// Clear()
        //////////////////////////////////////////////////////////////////////////
        public virtual void Clear()
        {
            m_video = null;
            if (m_video_player != null)
            {
                // The player is disposed before the reference is dropped, and the null reference
                // is what the other methods test for.
                m_video_player.Dispose();
                m_video_player = null;
            }
        }

        //////////////////////////////////////////////////////////////////////////
        /// Update()
        //////////////////////////////////////////////////////////////////////////
        public virtual void Update(TimeSpan elapsed) 
        {
        }

        //////////////////////////////////////////////////////////////////////////
        /// Draw()
        //////////////////////////////////////////////////////////////////////////
        public virtual void Draw(SpriteBatch SB, Color color)
        {
            if (m_video_player == null)
            {
                return;
            }

            SB.Begin(SpriteBlendMode.AlphaBlend);
            // The current frame is stretched to Game.VIEW_RECT and tinted by color; AlphaBlend
            // lets a color with partial alpha fade the video.
            SB.Draw(m_video_player.GetTexture(), Game.VIEW_RECT, color);
            SB.End();
        }
    }
}
