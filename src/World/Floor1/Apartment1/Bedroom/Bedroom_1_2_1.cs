/*
 * Close-up with a polaroid image drawn over the scene and one small use hotspot; using the hotspot
 * records the refill state as "1" and leaves through the back trigger to Bedroom_1_2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;
using System;

namespace Game.World.Floor1.Apartment1.Bedroom
{
    class Bedroom_1_2_1 : View
    {
        Texture2D m_photo;

        public Bedroom_1_2_1(Game game, Area room) : base(game, room)
        {
            m_name = "Bedroom_1_2_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bokhylla_zoom_norefill")));

            m_photo = m_room.m_CL.LoadTexture("Inventory/Items/RefillPhoto/polaroid");
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.CANCEL;
        }

        public override void Clear()
        {
            m_photo = null;

            base.Clear();
        }

        public override void Setup()
        {
            //setup all triggers for the scene
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // Carries an event string instead of a view change, so the click arrives in
            // HandleEvent below as "Bedroom_1_2_1.onRefill".
            CursorTrigger t = new CursorTrigger(m_game, new Rectangle(300, 125, 330, 195), "Bedroom_1_2_1.onRefill", Trigger.TRIGGER_TYPE.USE_SMALL);
            m_triggers.Add(t);
        }

        public override void Reset()
        {
            base.Reset();

            // Records the parent close-up, not this view, as the current view in game data.
            m_game.m_game_data.m_view = "Bedroom_1_2";
            m_game.m_inventory_enabled = false;
        }

        protected void HandleRefill()
        {
            m_triggers[0].m_enabled = true;
            ChangeScene(1);
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Bedroom_1_2_1.onRefill":
                    // The state is written before the transition, so a later Setup that reads it,
                    // such as Bedroom_1's, already sees "1".
                    m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1_2.Refill", "1");
                    m_game.ActivateTrigger(m_back_trigger);
                    break;
            }
            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            //update the view
            base.Update(elapsed);
        }

        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            // Drawn after the base scene in its own AlphaBlend batch, so the polaroid covers the
            // whole view rectangle and its transparent parts show the scene underneath.
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(m_photo, Game.VIEW_RECT, Color.White);
            SB.End();
        }
    }
}
