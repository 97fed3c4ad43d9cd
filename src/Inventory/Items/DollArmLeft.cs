/*
 * Defines an inventory item whose constructor loads a large icon, a medium icon and an examine
 * model from its own content folder, then sets the display name, description and id.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.Inventory.Items
{
    public class DollArmLeft : Item
    {
        public const string ID = "DollArmLeft";
        public DollArmLeft(Game game, ContentManager CM) : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/DollArmLeft/doll_leftarm");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/DollArmLeft/doll_leftarm_medium");

            LoadExamineModel(CM, "Inventory/Items/DollArmLeft/Model/");

            m_name = "Doll arm";
            m_desc = "Doll arm";

            m_id = ID;
        }
    }
}
