using Microsoft.Xna.Framework.Graphics;
using Game.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using SGSCore;

namespace Game.Inventory.Items
{
    //Item "Doll Leg Right"
    public class DollLegRight : Item
    {
        /// <summary>
        /// Views refer to items only by this string, so AddItem calls must use exactly
        /// "DollLegRight".
        /// </summary>
        public const string ID = "DollLegRight";

        public DollLegRight (Game game, ContentManager CM) : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/DollLegRight/doll_legright");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/DollLegRight/doll_legright_medium");

            LoadExamineModel(CM, "Inventory/Items/DollLegRight/Model/");

            m_name = "Doll leg";// this is the UI name
            m_desc = "Doll leg";

            // No combine entries are added, so this item sets up no combination of its own.
            m_id = ID; // this is the system name; eg. used in item combinations to reference which item to use in the combination
        }
    }
}
