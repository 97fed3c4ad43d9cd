/*
 * Defines the item shown as Note. The constructor loads icons and an examine image and leaves the
 * description empty, and the pickup prompt draws the large icon at twice its size in the centre of
 * the view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SGSCore;

namespace Game.Inventory.Items
{
    public class TranslationSymbols : Item
    {
        public const string ID = "TranslationSymbols";

        public TranslationSymbols(Game game, Microsoft.Xna.Framework.Content.ContentManager CM)
            : base(game)
        {
            m_icon_large = CM.Load<Texture2D>("Inventory/Items/TranslationSymbols/translation_symbols");
            m_icon_medium = CM.Load<Texture2D>("Inventory/Items/TranslationSymbols/translation_symbols_medium");
            m_examine_image = CM.Load<Texture2D>("Inventory/Items/TranslationSymbols/translation_symbols_examine");
            m_name = "Note";
            // The description is empty, unlike the other items here.
            m_desc = "";
            m_id = ID;
        }

        public override void DrawAskPickupImage(SpriteBatch SB, Color color)
        {
            if (m_icon_large != null)
            {
                // Uses the same layout as the paper item: width and height are doubled, then
                // offset by half the leftover space on each axis so the icon is centred.
                Rectangle r = new Rectangle(
                    (Game.VIEW_RECT.Width - m_icon_large.Width * 2) / 2,
                    (Game.VIEW_RECT.Height - m_icon_large.Height * 2) / 2,
                    m_icon_large.Width * 2, m_icon_large.Height * 2);

                SB.Begin(SpriteBlendMode.AlphaBlend);
                SB.Draw(m_icon_large, r, color);
                SB.End();
            }
        }
    }
}
