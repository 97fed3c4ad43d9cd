/*
 * Defines the photo refill item, whose ID is "Photo". It is examined through a flat image instead
 * of a model and has an empty description. Its pickup prompt draws the large icon at double size.
 */
namespace Game.Inventory.Items
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Game = global::Game.Game;

    public class RefillPhoto : Item
	{
	    public const string ID = "Photo";
		
		public RefillPhoto(Game game, ContentManager CM ) : base(game)
		{
			m_icon_large = CM.Load<Texture2D>("Inventory/Items/RefillPhoto/refill_photo");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/RefillPhoto/refill_photo_medium");
            
			m_examine_image = CM.Load<Texture2D>("Inventory/Items/RefillPhoto/polaroid");
			
			m_name = ID;
			m_desc = "";
			m_id = ID;
		}

		public override void DrawAskPickupImage(SpriteBatch SB, Color color)
		{
			if(m_icon_large != null)
			{
				// The icon is doubled and centred. For example, a 100x80 icon becomes a 200x160
				// rectangle at ((W-200)/2, (H-160)/2). Nothing is drawn when the icon is null.
				Rectangle dest_rect = new Rectangle((Game.VIEW_RECT.Width - m_icon_large.Width*2)/2, 
													(Game.VIEW_RECT.Height - m_icon_large.Height*2)/2,
													m_icon_large.Width*2, m_icon_large.Height*2);

				SB.Begin(SpriteBlendMode.AlphaBlend);
				SB.Draw(m_icon_large, dest_rect, color);
				SB.End();
			}
		}
	}
}
