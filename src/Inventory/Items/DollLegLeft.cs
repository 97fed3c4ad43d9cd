/*
 * Defines the left doll leg item. It loads two icon sizes and, for examining, a model from a
 * content folder rather than a flat image; its name and description are the same text.
 */
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using SGSCore;

namespace Game.Inventory.Items
{
    public class DollLegLeft : Item
    {
        public const string ID = "DollLegLeft";

        public DollLegLeft(Game game, Microsoft.Xna.Framework.Content.ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/DollLegLeft/doll_legleft");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/DollLegLeft/doll_legleft_medium");

            LoadExamineModel(CM, "Inventory/Items/DollLegLeft/Model/");

            m_name = "Doll leg";
            m_desc = "Doll leg";
            m_id = ID;
        }
    }
}
