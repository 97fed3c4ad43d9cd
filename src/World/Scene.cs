/*
 * Holds one background texture and the tint it is drawn with over the whole view. SetAlpha keeps
 * m_alpha and m_color in step. FadeOut and FadeIn set a starting alpha and a fade state. Update
 * then moves the alpha toward 0 or 255 and sets the state back to NONE when it arrives, so a fade
 * only advances while Update is called each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World
{
    /// <summary>
    /// One background picture of a view, drawn over the whole view with m_color. FadeOut and FadeIn
    /// run its alpha down to 0 or up to 255.
    /// </summary>
    public class Scene
    {
        public enum FADE_STATE
        {
            NONE,
            FADE_IN,
            FADE_OUT
        }

        /// <summary> Alpha units per second of a scene fade. </summary>
        public const float FADE_SPEED = 512f;

        public Texture2D m_texture;
        public Color m_color = Color.White;
        public FADE_STATE m_fade_state = FADE_STATE.NONE;
        protected float m_alpha = 255f;

        public Scene(Texture2D texture)
        {
            m_texture = texture;
        }

        public float GetAlpha()
        {
            return m_alpha;
        }

        public void SetAlpha(float alpha)
        {
            // The clamp makes any overshoot from Update land exactly on 0 or 255, which the
            // end-of-fade tests rely on.
            m_alpha = MathHelper.Clamp(alpha, 0f, 255f);
            // Draw reads only m_color, so the alpha must be copied into it on every change.
            m_color = new Color(255, 255, 255, (int)m_alpha);
        }

        public void FadeOut(float start_alpha)
        {
            SetAlpha(start_alpha);
            m_fade_state = FADE_STATE.FADE_OUT;
        }

        public void FadeIn()
        {
            SetAlpha(0);
            m_fade_state = FADE_STATE.FADE_IN;
        }

        /// <summary> Ends any fade at full alpha. </summary>
        public void ResetFade()
        {
            m_fade_state = FADE_STATE.NONE;
            SetAlpha(255);
        }

        public virtual void Clear()
        {
            m_texture = null;
        }

        public virtual void Update(TimeSpan elapsed)
        {
            // At 60 fps elapsed is about 0.0167 s, so the step is about 8.5 and a full fade from
            // 255 takes about 0.5 s.
            float step = (float)elapsed.TotalSeconds * FADE_SPEED;
            if (m_fade_state == FADE_STATE.FADE_OUT)
            {
                SetAlpha(m_alpha - step);
                if (m_alpha <= 0)
                    m_fade_state = FADE_STATE.NONE;
            }
            else if (m_fade_state == FADE_STATE.FADE_IN)
            {
                SetAlpha(m_alpha + step);
                if (m_alpha >= 255)
                    m_fade_state = FADE_STATE.NONE;
            }
        }

        public virtual void Draw(SpriteBatch SB)
        {
            if (m_texture == null)
                return;
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(m_texture, Game.VIEW_RECT, m_color);
            SB.End();
        }
    }
}
