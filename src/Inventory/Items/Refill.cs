/*
 * Defines the lighter fluid refill item, loading its icons and examine model and setting its name,
 * description and ID.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.Inventory.Items
{
	public class Refill : Item
	{
		public const string ID = "Refill";

		public Refill(Game game, ContentManager CM) :  base(game)
		{
			m_icon_large = CM.Load<Texture2D>("Inventory/Items/Refill/refill");
			m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Refill/refill_medium");
			LoadExamineModel(CM, "Inventory/Items/Refill/Model/");

			m_name = "Lighter fluid Refill";
			m_desc = "Refill for the lighter.";
			m_id = ID;

			// Combining with LighterEmpty yields Lighter; the two combine lists are filled in
			// matching order.
			m_combine_id.Add("LighterEmpty");
			m_combine_result_id.Add("Lighter");
		}		   
	}
}
