/*
 * Defines the Rope inventory item. The constructor loads its large and medium icon textures and
 * its examine model from the content manager, and uses "Rope" as name, description and id.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace Game.Inventory.Items
{
    public class Rope : Item
    {
        public const string ID = "Rope";

        public Rope(Game game, ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Rope/rope");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Rope/rope_medium");

            LoadExamineModel(CM, "Inventory/Items/Rope/Model/");

            m_name = ID;
            m_desc = ID;

            m_id = ID;

        }
    }
}
