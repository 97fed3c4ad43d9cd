/*
 * Scene whose picture comes from an Animation2D instead of a texture. The constructors start
 * playback at once, ping-pong by default; Update advances the animation after the base scene
 * update, Draw renders its current frame tinted with the scene colour, and Clear releases it,
 * after which the scene draws nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SGSCore;
using System;

namespace Game.World
{
    public class SceneAnimation : Scene
    {
        public Animation2D m_animation;
        /// <summary>
        /// Used as is by the one-argument constructor.
        /// </summary>
        public Animation2D.LOOP_TYPE m_loop_type = Animation2D.LOOP_TYPE.PING_PONG;

        //---------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------
        public SceneAnimation(Animation2D animation) : base(null)
        {
            // if no animation provided, we can only rely on texture
            if (animation == null) return;

            // set animation and play it
            m_animation = animation;
            // Playback starts at construction, not on the first Update.
            m_animation.Play(m_loop_type);
        }
        //---------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------
        public SceneAnimation(Animation2D animation, Animation2D.LOOP_TYPE loop_type) : base(null)
        {
            // if no animation provided, we can only rely on texture
            if (animation == null) return;

            // set animation and play it
            m_loop_type = loop_type;
            m_animation = animation;
            m_animation.Play(m_loop_type);
        }
        //---------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------
        public override void Clear()
        {
            if (m_animation != null) 
            {
                m_animation.Clear();
                // With the reference set to null, later Update and Draw calls skip the animation.
                m_animation = null;
            }
        }
        //---------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // With no animation, only the base update runs.
            if (m_animation != null) m_animation.Update(elapsed);
        }
        //---------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------
        public override void Draw(SpriteBatch SB)
        {
            // With no sprite batch there is nothing to draw into.
            if (SB == null) return;

            if (m_animation != null)
            {
                // Only the animation is drawn; base Draw is not called.
                m_animation.Draw(SB, m_color);
            }
        }
    }
}
