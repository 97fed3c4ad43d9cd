/*
 * Defines the doll arm inventory item: its constructor loads large and medium icons plus an
 * examine model from content, then sets its name, description and ID.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game.Inventory.Items
{
	public class DollArmRight : Item
	{
		public const string ID = "DollArmRight";

		public DollArmRight(Game game, ContentManager CM) :  base(game)
		{
			m_icon_large = CM.Load<Texture2D>("Inventory/Items/DollArmRight/doll_rightarm");
			m_icon_medium = CM.Load<Texture2D>("Inventory/Items/DollArmRight/doll_rightarm_medium");
			LoadExamineModel(CM, "Inventory/Items/DollArmRight/Model/");

			m_name = "Doll arm";
			m_desc = "Doll arm";
			m_id = ID;
		}
	}
}
