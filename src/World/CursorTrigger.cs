/*
 * Tests whether a view position hits a hotspot and passes the activation on when fired. A
 * rectangle is tested directly, while a collision texture is turned once into a per-pixel mask
 * that is stretched over the whole view. A trigger built with a target forwards Fire to it, and
 * one built with an event raises that event through the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game.World
{
    /// <summary>
    /// A hotspot of a view: a rectangle (x, y, width, height) or the drawn pixels of a collision
    /// image laid over the view. Fired, it fires its target trigger or raises its event.
    /// </summary>
    public class CursorTrigger : Trigger
    {
        public TRIGGER_TYPE m_type;
        protected Rectangle m_area;
        /// <summary>
        /// Row-major, one entry per texture pixel. It is null when the trigger was built from a
        /// rectangle, and then Contains uses m_area instead.
        /// </summary>
        protected bool[] m_mask;
        protected int m_mask_width;
        protected int m_mask_height;
        protected Trigger m_target;
        protected string m_event;

        public CursorTrigger(Game game, Rectangle area, Trigger target, TRIGGER_TYPE type)
            : base(game)
        {
            m_area = area;
            m_target = target;
            m_type = type;
        }

        public CursorTrigger(Game game, Rectangle area, string s_event, TRIGGER_TYPE type)
            : base(game)
        {
            m_area = area;
            m_event = s_event;
            m_type = type;
        }

        public CursorTrigger(Game game, SGSContentLoader CL, string collision_path, Trigger target, TRIGGER_TYPE type)
            : base(game)
        {
            LoadMask(CL, collision_path);
            m_target = target;
            m_type = type;
        }

        public CursorTrigger(Game game, SGSContentLoader CL, string collision_path, string s_event, TRIGGER_TYPE type)
            : base(game)
        {
            LoadMask(CL, collision_path);
            m_event = s_event;
            m_type = type;
        }

        protected void LoadMask(SGSContentLoader CL, string collision_path)
        {
            Texture2D texture = CL.LoadTexture(collision_path);
            Color[] pixels = new Color[texture.Width * texture.Height];
            texture.GetData(pixels);
            m_mask_width = texture.Width;
            m_mask_height = texture.Height;
            m_mask = new bool[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
                m_mask[i] = pixels[i].A > 0;
        }

        /// <summary> True when the view position lies on the hotspot. </summary>
        public bool Contains(Vector2 pos)
        {
            if (m_mask == null)
                return m_area.Contains((int)pos.X, (int)pos.Y);
            // The position is scaled to mask pixels, so a mask of any size covers the whole view:
            // with a view 1280 wide and a mask 640 wide, x = 300 maps to column 150. The range
            // check runs before the array is indexed.
            int x = (int)(pos.X * m_mask_width / Game.VIEW_RECT.Width);
            int y = (int)(pos.Y * m_mask_height / Game.VIEW_RECT.Height);
            return x >= 0 && y >= 0 && x < m_mask_width && y < m_mask_height && m_mask[y * m_mask_width + x];
        }

        public override Trigger Fire()
        {
            // The target takes precedence and its result is returned, while raising an event
            // returns null.
            if (m_target != null)
                return m_target.Fire();
            m_game.HandleEvent(m_event);
            return null;
        }
    }
}
