/*
 * Inventory item whose constructor loads a large and a medium icon texture and an examine model
 * from content, then sets its name, description and id.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using SGSCore;

namespace Game.Inventory.Items
{
    public class HackSawComplete : Item
    {
        /// <summary>
        /// Copied into m_id by the constructor, so every instance reports this same id.
        /// </summary>
        public const string ID = "HackSawComplete";

        public HackSawComplete(Game game, ContentManager CM) : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/HackSawComplete/all");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/HackSawComplete/all_medium");
            LoadExamineModel(CM, "Inventory/Items/HackSawComplete/Model/");

            m_name = "Hacksaw";
            m_desc = "Hacksaw";

            m_id = ID;
        }
    }
}
