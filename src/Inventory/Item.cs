using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.Inventory
{
    /// <summary>
    /// A thing the player carries: its icons, its examine image or model (frames turned with
    /// Left/Right), and what it makes when combined with another item.
    /// </summary>
    public class Item
    {
        protected Game m_game;
        protected Texture2D m_icon_large;
        protected Texture2D m_icon_medium;
        protected Texture2D m_examine_image;
        protected internal List<Texture2D> m_examine_model = new List<Texture2D>();
        /// <summary> The id of the item whose examine model this one shows. </summary>
        protected internal string m_examine_model_from_item;
        public string m_name;
        public string m_desc;
        public string m_id;
        /// <summary> Parallel lists: combined with m_combine_id[i] this item gives m_combine_result_id[i]. </summary>
        protected internal List<string> m_combine_id = new List<string>();
        protected internal List<string> m_combine_result_id = new List<string>();

        public Item(Game game)
        {
            m_game = game;
        }

        public Texture2D Icon { get { return m_icon_medium; } }

        /// <summary> Loads the frames 0, 1, … of the examine model in the folder. </summary>
        protected void LoadExamineModel(ContentManager CM, string path)
        {
            while (true)
            {
                try
                {
                    m_examine_model.Add(CM.Load<Texture2D>(path + m_examine_model.Count.ToString()));
                }
                catch (ContentLoadException)
                {
                    return;
                }
            }
        }

        /// <summary> The large icon at double size, centred on the view. </summary>
        public virtual void DrawAskPickupImage(SpriteBatch SB, Color color)
        {
            if (m_icon_large == null)
                return;
            Rectangle r = new Rectangle((Game.VIEW_RECT.Width - m_icon_large.Width * 2) / 2,
                                        (Game.VIEW_RECT.Height - m_icon_large.Height * 2) / 2,
                                        m_icon_large.Width * 2, m_icon_large.Height * 2);
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(m_icon_large, r, color);
            SB.End();
        }

        /// <summary> The examine image over the whole view. </summary>
        public virtual void DrawExamineImage(SpriteBatch SB, Color color)
        {
            if (m_examine_image == null)
                return;
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(m_examine_image, Game.VIEW_RECT, color);
            SB.End();
        }

        /// <summary> Whether this item is used up when combined with the item combine_id. </summary>
        public virtual bool RemoveOnCombine(string combine_id)
        {
            return true;
        }
    }
}
