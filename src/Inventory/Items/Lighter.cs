/*
 * Defines the lighter item with two icon sizes. It loads no examine image or model itself and
 * instead names the item id LighterEmpty in m_examine_model_from_item.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SGSCore;

namespace Game.Inventory.Items
{
    public class Lighter : Item
    {
        public const string ID = "Lighter";

        public Lighter(Game game, Microsoft.Xna.Framework.Content.ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Lighter/lighter");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Lighter/lighter_medium");
            m_examine_model_from_item = "LighterEmpty";
            // The display name is the id string itself.
            m_name = ID;
            m_desc = "Lighter with lighter fluid.";
            m_id = ID;
        }
    }
}
