/*
 * Defines the hacksaw blade inventory item. Its constructor loads the large and medium icons and
 * the examine model from content, then sets the display name, the description and the ID. It also
 * registers that combining the blade with "Handle" yields "HackSawComplete".
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;


namespace Game.Inventory.Items
{
    public class HackSawBlade : Item
    {
        /// <summary>
        /// This string is stored as m_id, so other code can refer to the item by it.
        /// </summary>
        public const string ID = "HackSawBlade";


        public HackSawBlade(Game game, ContentManager CM)
            : base(game)
        {
            
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/HackSawBlade/bigpart_blade");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/HackSawBlade/bigpart_blade_medium");


            LoadExamineModel(CM, "Inventory/Items/HackSawBlade/Model/");


            m_name = "Hacksaw";
            m_desc = "The handle is missing ...";

            m_id = ID;

            m_combine_id.Add("Handle");
            m_combine_result_id.Add("HackSawComplete");

        }
    }
}
