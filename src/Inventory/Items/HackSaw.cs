/*
 * Defines the hacksaw inventory item: it loads its icons and examine model, sets its texts, and
 * registers what it combines with. Combining with "Handle" gives "HackSawHandle", and combining
 * with "Blade" gives "HackSawBlade".
 */
namespace Game.Inventory.Items
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    public class HackSaw : Item
	{	
	    public const string ID = "HackSaw";
	    
		public HackSaw(global::Game.Game game, ContentManager CM) : base(game)
		{
			m_icon_large = CM.Load<Texture2D>("Inventory/Items/HackSaw/bigpart");
			m_icon_medium = CM.Load<Texture2D>("Inventory/Items/HackSaw/bigpart_medium");

			LoadExamineModel(CM, "Inventory/Items/HackSaw/Model/");

			m_name = "Hacksaw";
			m_desc = "The blade and handle are missing.";
			m_id = ID;
			// IDs and results are added in pairs, so index i in both lists describes one
			// combination.
			m_combine_id.Add("Handle");
			m_combine_result_id.Add("HackSawHandle");
			m_combine_id.Add("Blade");
			m_combine_result_id.Add("HackSawBlade");
			
		}
	}
}
