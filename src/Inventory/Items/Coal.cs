/*
 * An inventory item that loads its icons and examine model, uses one string as its name,
 * description and id, and can be combined with CodePaper to give CodePaperCoal.
 */
using SGSCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Game.Inventory.Items {
	public class Coal : Item {
		public const string ID = "Coal";

		public Coal(Game game, ContentManager CM) : base (game) {
			m_icon_large = CM.Load<Texture2D>("Inventory/Items/Coal/coal");
			m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Coal/coal_medium");

			LoadExamineModel(CM, "Inventory/Items/Coal/Model/");

			m_name = Coal.ID;
			m_desc = Coal.ID;
			m_id = Coal.ID;

			this.m_combine_id.Add("CodePaper");
			this.m_combine_result_id.Add("CodePaperCoal");
		}

		/// <summary>
		/// Returning false for CodePaper keeps this item from being removed when it is combined
		/// with that id; any other id falls back to the base rule.
		/// </summary>
		public override bool RemoveOnCombine(string combine_id)  {
			if(combine_id == "CodePaper")  {
				return false;
			}

			return base.RemoveOnCombine(combine_id);
		}
	}
}
