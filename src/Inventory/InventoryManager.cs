/*
 * Holds the carried items and runs the inventory screen as a state machine. HandleButtons moves
 * between BROWSE, ACTIONS, EXAMINE and COMBINE and back to CLOSED, DoAction and Combine carry out
 * the chosen action, and Draw shows whatever the current state needs. m_selected, m_action,
 * m_combine_with and m_examine_frame are indexes kept in range by wrap-around arithmetic, and both
 * input handling and drawing read them. Items are built by id through CreateItem when one is
 * added, offered for pickup or asked for its examine model. A pickup goes through the HUD's
 * question box: AskPickup keeps a separate item only to draw its picture while the question is
 * open.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;
using Game.Inventory.Items;

namespace Game.Inventory
{
    /// <summary>
    /// The items the player carries and the inventory screen: Left/Right pick an item, A opens its
    /// actions (use on the view, examine, combine with another item), B steps back and closes.
    /// AskPickup offers an item lying in a view; a yes raises "Pickup"+id for the views to take it.
    /// </summary>
    public class InventoryManager
    {
        /// <summary>
        /// Only CLOSED makes IsOpen false, and Open always enters BROWSE.
        /// </summary>
        public enum INVENTORY_STATE
        {
            CLOSED,
            BROWSE,
            ACTIONS,
            EXAMINE,
            COMBINE
        }

        /// <summary>
        /// The order matters because m_action indexes this array and Draw lists the entries top to
        /// bottom in this order, while DoAction matches on the strings themselves.
        /// </summary>
        public static readonly string[] ACTIONS = { "USE", "EXAMINE", "COMBINE" };

        protected Game m_game;
        protected ContentManager m_CM;
        /// <summary>
        /// Held items in display order; an item's index is its slot in the row that Draw lays out.
        /// </summary>
        public List<Item> m_items = new List<Item>();
        public INVENTORY_STATE m_state = INVENTORY_STATE.CLOSED;
        /// <summary>
        /// Index into m_items of the highlighted item; RemoveItem and Open clamp it, and it is 0
        /// when the list is empty.
        /// </summary>
        public int m_selected = 0;
        /// <summary>
        /// Index into ACTIONS, reset to 0 (USE) each time the action list opens.
        /// </summary>
        public int m_action = 0;
        /// <summary>
        /// Index into m_items of the item the selected one would be combined with; it can equal
        /// m_selected.
        /// </summary>
        public int m_combine_with = 0;
        protected int m_examine_frame = 0;
        /// <summary>
        /// Frames turned with Left/Right while examining, taken from the selected item or from the
        /// item named by its m_examine_model_from_item.
        /// </summary>
        protected List<Texture2D> m_examine_model;
        /// <summary>
        /// Built for the pickup question and not part of m_items; Draw uses it only while the HUD
        /// message is open.
        /// </summary>
        protected Item m_pickup_item;
        public Texture2D m_a_button;
        public Texture2D m_x_button;
        protected Texture2D m_black;

        /// <summary>
        /// The content manager is kept because CreateItem hands it to every item constructor.
        /// </summary>
        public InventoryManager(Game game, SGSContentLoader CL)
        {
            m_game = game;
            m_CM = CL.m_CM;
            m_a_button = CL.LoadTexture("HUD/a_button");
            m_x_button = CL.LoadTexture("HUD/x_button");
            m_black = CL.LoadTexture("HUD/black");
        }

        /// <summary> A new item of the class whose ID is id. </summary>
        protected Item CreateItem(string id)
        {
            // Each call builds a new instance, so asking for the same id twice gives two separate
            // items.
            switch (id)
            {
                case Blade.ID: return new Blade(m_game, m_CM);
                case CodePaper.ID: return new CodePaper(m_game, m_CM);
                case CodePaperCoal.ID: return new CodePaperCoal(m_game, m_CM);
                case LighterEmpty.ID: return new LighterEmpty(m_game, m_CM);
                case Key.ID: return new Key(m_game, m_CM);
                case DollArmLeft.ID: return new DollArmLeft(m_game, m_CM);
                case DollArmRight.ID: return new DollArmRight(m_game, m_CM);
                case DollLegLeft.ID: return new DollLegLeft(m_game, m_CM);
                case DollLegRight.ID: return new DollLegRight(m_game, m_CM);
                case HackSaw.ID: return new HackSaw(m_game, m_CM);
                case HackSawBlade.ID: return new HackSawBlade(m_game, m_CM);
                case HackSawComplete.ID: return new HackSawComplete(m_game, m_CM);
                case HackSawHandle.ID: return new HackSawHandle(m_game, m_CM);
                case Handle.ID: return new Handle(m_game, m_CM);
                case Lighter.ID: return new Lighter(m_game, m_CM);
                case Refill.ID: return new Refill(m_game, m_CM);
                case RefillPhoto.ID: return new RefillPhoto(m_game, m_CM);
                case Rope.ID: return new Rope(m_game, m_CM);
                case SecretCryptogram.ID: return new SecretCryptogram(m_game, m_CM);
                case Shard.ID: return new Shard(m_game, m_CM);
                case TranslationSymbols.ID: return new TranslationSymbols(m_game, m_CM);
                case Coal.ID: return new Coal(m_game, m_CM);
            }
            // Any id without a case here throws, whether it comes from AddItem, AskPickup, a
            // combine result or an examine-model reference.
            throw new ArgumentException("No item " + id);
        }

        /// <summary> Adds the item, unless it is already held. </summary>
        public void AddItem(string id)
        {
            // An id already held is ignored, so the list never holds two items with the same id
            // through this method.
            if (!FindItem(id))
                m_items.Add(CreateItem(id));
        }

        public void RemoveItem(string id)
        {
            m_items.RemoveAll(item => item.m_id == id);
            // Keeps the selection on a valid slot. With three items and the third selected (2),
            // removing one leaves two and the selection becomes 1. An empty list gives Min(…, -1)
            // = -1, which is raised to 0.
            m_selected = Math.Max(0, Math.Min(m_selected, m_items.Count - 1));
        }

        public bool FindItem(string id)
        {
            return GetItem(id) != null;
        }

        public Item GetItem(string id)
        {
            return m_items.Find(item => item.m_id == id);
        }

        /// <summary> Shows the item and asks whether to take it; yes raises "Pickup"+id. </summary>
        public void AskPickup(string id)
        {
            m_pickup_item = CreateItem(id);
            // Only the yes answer raises an event; cancelling raises none because the no event is
            // null.
            m_game.m_hud.ShowAsk(m_pickup_item.m_name, "PICK UP", "CANCEL", "Pickup" + id, null, true);
        }

        public bool IsOpen()
        {
            return m_state != INVENTORY_STATE.CLOSED;
        }

        public void Open()
        {
            m_state = INVENTORY_STATE.BROWSE;
            // Clamped again because items may have been removed while the screen was closed.
            m_selected = Math.Max(0, Math.Min(m_selected, m_items.Count - 1));
        }

        /// <summary> One press of the buttons while the inventory is open. </summary>
        public void HandleButtons(bool a, bool b, bool left, bool right, bool up, bool down)
        {
            // Left and right pressed together cancel out, so step is -1, 0 or 1.
            int step = (right ? 1 : 0) - (left ? 1 : 0);
            switch (m_state)
            {
                case INVENTORY_STATE.BROWSE:
                    // Adding Count before % keeps the result non-negative, since C#'s % takes the
                    // sign of the dividend: with 3 items, stepping left from 0 gives (0 - 1 + 3) %
                    // 3 = 2. The move happens before A is checked, so A in the same press acts on
                    // the newly selected item.
                    if (m_items.Count > 0)
                        m_selected = (m_selected + step + m_items.Count) % m_items.Count;
                    // With no items A does nothing, and only B leaves BROWSE.
                    if (a && m_items.Count > 0)
                    {
                        m_state = INVENTORY_STATE.ACTIONS;
                        m_action = 0;
                    }
                    else if (b)
                        m_state = INVENTORY_STATE.CLOSED;
                    break;
                case INVENTORY_STATE.ACTIONS:
                    // The list wraps, so Down on COMBINE (2) goes to USE (0).
                    m_action = (m_action + (down ? 1 : 0) - (up ? 1 : 0) + ACTIONS.Length) % ACTIONS.Length;
                    // DoAction sets the next state itself: CLOSED, EXAMINE or COMBINE.
                    if (a)
                        DoAction(ACTIONS[m_action]);
                    else if (b)
                        m_state = INVENTORY_STATE.BROWSE;
                    break;
                case INVENTORY_STATE.EXAMINE:
                    // A model with no frames skips the turn, which would otherwise divide by zero.
                    if (m_examine_model.Count > 0)
                        m_examine_frame = (m_examine_frame + step + m_examine_model.Count) % m_examine_model.Count;
                    // A and B both return to the action list, not to browsing.
                    if (a || b)
                        m_state = INVENTORY_STATE.ACTIONS;
                    break;
                case INVENTORY_STATE.COMBINE:
                    // COMBINE is reached only from ACTIONS, which needs at least one item, so
                    // Count is never zero here.
                    m_combine_with = (m_combine_with + step + m_items.Count) % m_items.Count;
                    if (a)
                        Combine(m_items[m_selected], m_items[m_combine_with]);
                    else if (b)
                        m_state = INVENTORY_STATE.ACTIONS;
                    break;
            }
        }

        protected void DoAction(string action)
        {
            Item item = m_items[m_selected];
            switch (action)
            {
                case "USE":
                    // The screen is closed before the view is asked, so it stays closed either
                    // way; false from HandleUseEvent means the current view took no action, and
                    // the refusal message is shown.
                    m_state = INVENTORY_STATE.CLOSED;
                    if (!m_game.m_area.m_current_view.HandleUseEvent(item.m_id))
                        m_game.m_hud.ShowText("I can't use that here.", true);
                    break;
                case "EXAMINE":
                    // When the item names another id, an item of that id is created only to read
                    // its model frames; the examine image and description still come from the
                    // selected item in Draw.
                    m_examine_model = item.m_examine_model_from_item != null ? CreateItem(item.m_examine_model_from_item).m_examine_model : item.m_examine_model;
                    m_examine_frame = 0;
                    m_state = INVENTORY_STATE.EXAMINE;
                    break;
                case "COMBINE":
                    // The candidate starts at the next slot and wraps: with three items and 2
                    // selected it is 0, and with one item it is that item itself.
                    m_combine_with = (m_selected + 1) % m_items.Count;
                    m_state = INVENTORY_STATE.COMBINE;
                    break;
            }
        }

        /// <summary>
        /// Combines two items by the first's list, else the second's; each is used up as its
        /// RemoveOnCombine says, and the result is added.
        /// </summary>
        public void Combine(Item first, Item second)
        {
            string result = null;
            // The combine lists are parallel, so the index found in m_combine_id picks the
            // matching entry of m_combine_result_id. The first item's list is searched before the
            // second's.
            int index = first.m_combine_id.IndexOf(second.m_id);
            if (index >= 0)
                result = first.m_combine_result_id[index];
            else if ((index = second.m_combine_id.IndexOf(first.m_id)) >= 0)
                result = second.m_combine_result_id[index];

            // The screen goes back to browsing before the outcome is known, so a failed combine
            // also lands there.
            m_state = INVENTORY_STATE.BROWSE;
            if (result == null)
            {
                m_game.m_hud.ShowText("That doesn't work.", true);
                return;
            }
            // Each side is asked with the other's id, and RemoveItem re-clamps m_selected after
            // each removal.
            if (first.RemoveOnCombine(second.m_id))
                RemoveItem(first.m_id);
            if (second.RemoveOnCombine(first.m_id))
                RemoveItem(second.m_id);
            AddItem(result);
            // The result is in the list whether AddItem appended it or it was already held, so the
            // selection lands on it. For example, if A and C are used up from [A, B, C], the list
            // becomes [B, R] and m_selected becomes 1.
            m_selected = m_items.FindIndex(item => item.m_id == result);
        }

        public void Draw(SpriteBatch SB)
        {
            // This runs before the CLOSED check, so the pickup picture shows over the view while
            // the question is open. Once the box closes the item is dropped and no longer drawn.
            if (m_pickup_item != null)
            {
                if (m_game.m_hud.IsShowingText())
                    m_pickup_item.DrawAskPickupImage(SB, Color.White);
                else
                    m_pickup_item = null;
            }
            if (m_state == INVENTORY_STATE.CLOSED)
                return;

            SB.Begin(SpriteBlendMode.AlphaBlend);
            // Dims the view with the black texture at alpha 192 of 255 beneath everything else the
            // screen draws.
            SB.Draw(m_black, Game.VIEW_RECT, new Color(255, 255, 255, 192));
            SB.End();

            if (m_state == INVENTORY_STATE.EXAMINE)
            {
                // Draw order: the item's full-view examine image, then the current model frame if
                // there is one, then the description near the bottom.
                Item examined = m_items[m_selected];
                examined.DrawExamineImage(SB, Color.White);
                if (m_examine_model.Count > 0)
                {
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    Texture2D frame = m_examine_model[m_examine_frame];
                    // Drawn at scale 2 with its top-left at the centre minus the frame's size, so
                    // the doubled frame is centred on the view.
                    SB.Draw(frame, new Vector2(Game.VIEW_RECT.Center.X - frame.Width, Game.VIEW_RECT.Center.Y - frame.Height), null, Color.White, 0f, Vector2.Zero, 2f, SpriteEffects.None, 0f);
                    SB.End();
                }
                m_game.m_hud.DrawText(SB, examined.m_desc, new Vector2(Game.TS_AREA.Left, Game.TS_AREA.Bottom - 40), Color.White);
                return;
            }

            // An empty inventory shows only this line where the item name would be.
            if (m_items.Count == 0)
            {
                m_game.m_hud.DrawText(SB, "The inventory is empty.", new Vector2(Game.TS_AREA.Left, Game.TS_AREA.Top + 170), Color.White);
                return;
            }
            // the items in a row, the selected one (and the one to combine with) marked below
            SB.Begin(SpriteBlendMode.AlphaBlend);
            // Slots are 110 pixels apart with 100-pixel icons, leaving a 10-pixel gap. An item
            // without an icon leaves its slot blank but keeps the spacing.
            for (int i = 0; i < m_items.Count; i++)
                if (m_items[i].Icon != null)
                    SB.Draw(m_items[i].Icon, new Rectangle(Game.TS_AREA.Left + i * 110, Game.TS_AREA.Top + 40, 100, 100), Color.White);
            SB.End();
            // The marker sits 45 pixels into the slot, near the middle of the 100-pixel icon. The
            // "+" for the combine candidate uses the same spacing.
            m_game.m_hud.DrawText(SB, "^", new Vector2(Game.TS_AREA.Left + m_selected * 110 + 45, Game.TS_AREA.Top + 140), Color.White);
            if (m_state == INVENTORY_STATE.COMBINE)
                m_game.m_hud.DrawText(SB, "+", new Vector2(Game.TS_AREA.Left + m_combine_with * 110 + 45, Game.TS_AREA.Top + 140), Color.White);

            Item item = m_items[m_selected];
            m_game.m_hud.DrawText(SB, item.m_name, new Vector2(Game.TS_AREA.Left, Game.TS_AREA.Top + 170), Color.White);
            if (m_state == INVENTORY_STATE.ACTIONS)
                for (int i = 0; i < ACTIONS.Length; i++)
                    m_game.m_hud.DrawText(SB, ACTIONS[i], new Vector2(Game.TS_AREA.Left, Game.TS_AREA.Top + 200 + i * 30), i == m_action ? Color.White : Color.Gray);
            if (m_state == INVENTORY_STATE.COMBINE)
                m_game.m_hud.DrawText(SB, "COMBINE WITH " + m_items[m_combine_with].m_name, new Vector2(Game.TS_AREA.Left, Game.TS_AREA.Top + 200), Color.White);
        }
    }
}
