/*
 * Defines three inventory items whose constructors load their textures through the given
 * ContentManager and fill the name, description and id fields inherited from Item. LighterEmpty
 * also records a combine entry. CodePaperCoal draws its own pickup and examine images instead of
 * using an examine model.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game.Inventory.Items
{
    public class LighterEmpty : Item
    {
        public const string ID = "LighterEmpty";
        public LighterEmpty(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Lighter/lighter");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Lighter/lighter_medium");
            LoadExamineModel(CM, "Inventory/Items/Lighter/Model/");

            m_name = "Lighter";
            m_desc = "It's not working. Seems to be out of fluid ...";
            m_id = ID;

            // Both lists get one entry here, so they stay the same length; add to them in matching
            // pairs.
            m_combine_id.Add("Refill");
            m_combine_result_id.Add("Lighter");
        }
    }
    public class Key : Item
    {
        public const string ID = "Key";
        public Key(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Key/key");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Key/key_medium");
            LoadExamineModel(CM, "Inventory/Items/Key/Model/");
            // Key uses its ID string as both name and description.
            m_name = ID;
            m_desc = ID;
            m_id = ID;
        }
    }
    public class CodePaperCoal : Item
    {
        public const string ID = "CodePaperCoal";
        public CodePaperCoal(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/CodePaperCoal/coalpaper_coal");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/CodePaperCoal/coalpaper_coal_medium");
            // Unlike the other two items, this one loads a flat examine image rather than calling
            // LoadExamineModel.
            m_examine_image = CM.Load<Texture2D>("Inventory/Items/CodePaperCoal/black_paper_coal_inventory");
            m_name = "Paper";
            m_desc = "Code 147";
            m_id = ID;
        }
        public override void DrawAskPickupImage(SpriteBatch SB, Color color)
        {
            if (m_icon_large != null)
            {
                // Draws the large icon at twice its size, centred in the view: a 100x50 icon in a
                // 640x360 view becomes 200x100 at (220, 130). Each draw method opens and closes
                // its own SpriteBatch pass, so it must be called outside any Begin/End the caller
                // holds.
                Rectangle view = new Rectangle((Game.VIEW_RECT.Width - m_icon_large.Width * 2) / 2, (Game.VIEW_RECT.Height - m_icon_large.Height * 2) / 2, m_icon_large.Width * 2, m_icon_large.Height * 2);

                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_icon_large, view, color);
                SB.End();
            }
        }
        public override void DrawExamineImage(SpriteBatch SB, Color color)
        {
            if (m_examine_image != null)
            {
                // The examine image is stretched to the full view size and shifted up 20 pixels,
                // which leaves the bottom 20 rows of the view uncovered.
                Rectangle view = new Rectangle(0, -20, Game.VIEW_RECT.Width, Game.VIEW_RECT.Height);
                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_examine_image, view, color);
                SB.End();
            }
        }
    }
}
