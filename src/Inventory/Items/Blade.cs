/*
 * Defines an inventory item that loads its large and medium icons and its examine model, and uses
 * one constant as its name, description and id. It registers two combinations in parallel lists,
 * where each combine id pairs with the result id at the same index.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.Inventory.Items
{
    /// <summary>
    /// Blade - combines with the hack saw parts
    /// </summary>
    public class Blade : Item
    {
        public const string ID = "Blade";

        public Blade(Game game, ContentManager CM) : base(game)
        {
            // icon texture
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/Blade/blade");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Blade/blade_medium");

            LoadExamineModel(CM, "Inventory/Items/Blade/Model/");

            // name, description and id
            m_name = ID;
            m_desc = ID;
            m_id = ID;

            // combine list
            m_combine_id.Add("HackSaw");
            // Index 0 pairs HackSaw with HackSawBlade and index 1 pairs HackSawHandle with
            // HackSawComplete, so each Add must stay next to its partner.
            m_combine_result_id.Add("HackSawBlade");

            m_combine_id.Add("HackSawHandle");
            m_combine_result_id.Add("HackSawComplete");

        }
    }
}
