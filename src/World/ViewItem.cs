using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game.World
{
    /// <summary>
    /// A thing lying in a view: the part rect of a texture, drawn at the same place over the scene
    /// until it is removed (at once, or by fading out after a pickup).
    /// </summary>
    public class ViewItem
    {
        public enum VIEWITEM_STATE
        {
            SCENE,
            FADE_OUT,
            REMOVED
        }

        public string m_id;
        public VIEWITEM_STATE m_state = VIEWITEM_STATE.SCENE;
        protected Game m_game;
        protected Texture2D m_texture;
        protected Rectangle m_rect;
        protected float m_alpha = 255f;

        public ViewItem(string id, Game game, SGSContentLoader CL, string texture_path, Rectangle rect)
        {
            m_id = id;
            m_game = game;
            m_texture = CL.LoadTexture(texture_path);
            m_rect = rect;
        }

        public void Remove()
        {
            m_state = VIEWITEM_STATE.REMOVED;
        }

        public void FadeOutRemove()
        {
            m_alpha = 255f;
            m_state = VIEWITEM_STATE.FADE_OUT;
        }

        public void Update(TimeSpan elapsed)
        {
            if (m_state != VIEWITEM_STATE.FADE_OUT)
                return;
            m_alpha -= (float)elapsed.TotalSeconds * Scene.FADE_SPEED;
            if (m_alpha <= 0)
                m_state = VIEWITEM_STATE.REMOVED;
        }

        public void Draw(SpriteBatch SB, Color color)
        {
            if (m_state == VIEWITEM_STATE.REMOVED)
                return;
            if (m_state == VIEWITEM_STATE.FADE_OUT)
                color = new Color(color.R, color.G, color.B, (int)(color.A * m_alpha / 255f));
            // the source is the same part of the texture, scaled to its size
            float sx = (float)m_texture.Width / Game.VIEW_RECT.Width;
            float sy = (float)m_texture.Height / Game.VIEW_RECT.Height;
            Rectangle source = new Rectangle((int)(m_rect.X * sx), (int)(m_rect.Y * sy), Math.Max(1, (int)(m_rect.Width * sx)), Math.Max(1, (int)(m_rect.Height * sy)));
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(m_texture, m_rect, source, color);
            SB.End();
        }
    }
}
