/*
 * Defines the handle inventory item: it loads its icons and examine model and lists its
 * combinations. With "HackSaw" it yields "HackSawHandle", and with "HackSawBlade" it yields
 * "HackSawComplete".
 */
namespace Game.Inventory.Items
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    
    public class Handle : Item
	{		
	    public const string ID = "Handle";
	    
		public Handle(global::Game.Game game, ContentManager CM) : base(game)
		{
			m_icon_large = CM.Load<Texture2D>("Inventory/Items/Handle/handle");
			m_icon_medium = CM.Load<Texture2D>("Inventory/Items/Handle/handle_medium");

			LoadExamineModel(CM, "Inventory/Items/Handle/Model/");

			m_name = ID;
			m_desc = "A handle for some kind of tool ...";
			m_id = ID;
			// Mirrors HackSaw's own entry, so both orders of combining give the same result; the
			// two lists stay index-aligned.
			m_combine_id.Add("HackSaw");
			m_combine_result_id.Add("HackSawHandle");
			m_combine_id.Add("HackSawBlade");
			m_combine_result_id.Add("HackSawComplete");
		}
	}
}
