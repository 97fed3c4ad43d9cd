/*
 * Moves a pointer over the view from stick input and chooses how to draw it from the hotspot
 * beneath it. Move scales the stick direction by the elapsed time and clamps the position to the
 * view. Highlight turns the trigger found under the pointer into a state and a size, and Draw uses
 * both.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game.World
{
    /// <summary>
    /// The pointer the player moves over a view. Its state shows what the hotspot under it does.
    /// </summary>
    public class Cursor
    {
        public enum CURSOR_STATE
        {
            IDLE,
            USE,
            ZOOM
        }

        /// <summary> Pixels per second at full stick. </summary>
        public const float SPEED = 600f;

        public CURSOR_STATE m_state = CURSOR_STATE.IDLE;
        public bool m_small = false;
        /// <summary>
        /// Starts at the view's centre, in view pixels, the same space that CursorTrigger.Contains
        /// tests.
        /// </summary>
        public Vector2 m_pos = new Vector2(Game.VIEW_RECT.Center.X, Game.VIEW_RECT.Center.Y);
        protected Texture2D m_idle;
        protected Texture2D m_use;
        protected Texture2D m_zoom;

        public Cursor(SGSContentLoader CL)
        {
            m_idle = CL.LoadTexture("HUD/cursor");
            m_use = CL.LoadTexture("HUD/cursor_use");
            m_zoom = CL.LoadTexture("HUD/cursor_zoom");
        }

        public void Move(Vector2 direction, TimeSpan elapsed)
        {
            // At full stick to the right, (1, 0), with 1/60 s elapsed, this moves 600 / 60 = 10
            // pixels.
            m_pos += direction * SPEED * (float)elapsed.TotalSeconds;
            // Clamping to 0 … width - 1 keeps the pointer on a pixel of the view.
            m_pos.X = MathHelper.Clamp(m_pos.X, 0, Game.VIEW_RECT.Width - 1);
            m_pos.Y = MathHelper.Clamp(m_pos.Y, 0, Game.VIEW_RECT.Height - 1);
        }

        /// <summary> Shows what the trigger under the cursor does. </summary>
        public void Highlight(Trigger trigger)
        {
            CursorTrigger hotspot = trigger as CursorTrigger;
            // Only a CursorTrigger of a small type shrinks the pointer.
            m_small = hotspot != null && (hotspot.m_type == Trigger.TRIGGER_TYPE.USE_SMALL || hotspot.m_type == Trigger.TRIGGER_TYPE.ZOOM_SMALL);
            // Any non-null trigger that is not a USE hotspot, including triggers that are not
            // CursorTriggers, gets the zoom pointer.
            if (trigger == null)
                m_state = CURSOR_STATE.IDLE;
            else if (hotspot != null && (hotspot.m_type == Trigger.TRIGGER_TYPE.USE || hotspot.m_type == Trigger.TRIGGER_TYPE.USE_SMALL))
                m_state = CURSOR_STATE.USE;
            else
                m_state = CURSOR_STATE.ZOOM;
        }

        public void Draw(SpriteBatch SB)
        {
            Texture2D texture = m_state == CURSOR_STATE.USE ? m_use : m_state == CURSOR_STATE.ZOOM ? m_zoom : m_idle;
            float scale = m_small ? 0.75f : 1f;
            SB.Begin(SpriteBlendMode.AlphaBlend);
            // The origin is the texture's centre, so m_pos marks the middle of the pointer, and
            // the 0.75 scale keeps it centred.
            SB.Draw(texture, m_pos, null, Color.White, 0f, new Vector2(texture.Width, texture.Height) / 2, scale, SpriteEffects.None, 0f);
            SB.End();
        }
    }
}
