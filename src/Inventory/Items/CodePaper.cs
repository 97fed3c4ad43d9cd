/*
 * Defines the paper item. The constructor loads its icons and examine image and sets its text and
 * id, and two overrides draw the pickup prompt and the examine view in their own layouts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SGSCore;

namespace Game.Inventory.Items
{
    public class CodePaper : Item
    {
        public const string ID = "CodePaper";

        public CodePaper(Game game, Microsoft.Xna.Framework.Content.ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/CodePaper/coalpaper_blank");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/CodePaper/coalpaper_blank_medium");
            m_examine_image = CM.Load<Texture2D>("Inventory/Items/CodePaper/black_paper_inventory");
            m_name = "Paper";
            m_desc = "It has markings on it, but I can't read much of it ...";
            m_id = ID;

            // The two combine lists are filled at matching positions: combining with the item id
            // Coal gives the item id CodePaperCoal.
            m_combine_id.Add("Coal");
            m_combine_result_id.Add("CodePaperCoal");
        }

        public override void DrawAskPickupImage(SpriteBatch SB, Color color)
        {
            if (m_icon_large != null)
            {
                // Doubles the large icon and centres it. For a 128 by 128 icon on a 1280 by 720
                // view, the rectangle is 256 by 256 at (512, 232).
                Rectangle r = new Rectangle(
                    (Game.VIEW_RECT.Width - m_icon_large.Width * 2) / 2, 
                    (Game.VIEW_RECT.Height - m_icon_large.Height * 2) / 2, 
                    m_icon_large.Width * 2, m_icon_large.Height * 2);

                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_icon_large, r, color);
                SB.End();
            }
        }

        public override void DrawExamineImage(SpriteBatch SB, Color color)
        {
            if (m_examine_image != null)
            {
                // Fills the view's size but is shifted up 20 pixels, so the image's top 20 pixels
                // fall above the screen and a 20-pixel strip is left at the bottom.
                Rectangle r = new Rectangle(0, -20, Game.VIEW_RECT.Width, Game.VIEW_RECT.Height);

                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_examine_image, r, color);
                SB.End();
            }
        }
    }
}
