/*
 * Defines the shard inventory item. Its constructor loads large and medium icons and an examine
 * model, then uses the ID string as name, description and id alike.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.Inventory.Items
{
    public class Shard : Item
    {
        public const string ID = "Shard";
        public Shard(Game game, ContentManager CM) : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Shard/shard");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Shard/shard_medium");

            LoadExamineModel(CM, "Inventory/Items/Shard/Model/");

            m_name = ID;
            m_desc = ID;

            m_id = ID;
        }
    }
}
