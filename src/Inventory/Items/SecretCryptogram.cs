/*
 * Defines an inventory item whose constructor loads three textures (large icon, medium icon,
 * examine image) and sets both name and id to the ID constant, leaving the description empty. When
 * the game asks whether to pick it up, the large icon is drawn at twice its size, centred in the
 * view rectangle, using its own Begin/End pair.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Game;
using Game.Inventory;

namespace Game.Inventory.Items
{
    public class SecretCryptogram : Item
    {
        public const string ID = "Note";

        public SecretCryptogram(Game game, ContentManager CM) : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/SecretCryptogram/secret_cryptogram");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/SecretCryptogram/secret_cryptogram_medium");
            m_examine_image = CM.Load<Texture2D>("Inventory/Items/SecretCryptogram/secret_cryptogram_inventory");

            m_name = ID;
            m_desc = "";
            m_id = ID;
        }

        public override void DrawAskPickupImage(SpriteBatch SB, Color color)
        {
            if (m_icon_large != null)
            {
                // The icon is doubled and then centred. For example, with a 100x80 icon in a
                // 1280x720 view, dest becomes (540, 280, 200, 160). If the doubled icon is wider
                // or taller than the view, the offset goes negative.
                Rectangle dest = new Rectangle(
                    ((Game.VIEW_RECT.Width - (m_icon_large.Width * 2)) / 2),
                    ((Game.VIEW_RECT.Height - (m_icon_large.Height * 2)) / 2),
                    (m_icon_large.Width * 2), (m_icon_large.Height * 2));

                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_icon_large, dest, color);
                SB.End();
            }
        }
    }
}
