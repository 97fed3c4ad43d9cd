/*
 * Provides a close-up of a doll leg inside the closet that the player can pick up. A full-view
 * cursor trigger raises DollLegRight, which asks the inventory to confirm. The confirming
 * PickupDollLegRight event adds the item, records the state, disables the trigger and crossfades
 * to the empty picture. The back trigger returns to Closet_1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor1.Hallway.Closet
{
    class Closet_1_1 : View
    {
        public Closet_1_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Closet_1_1";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Closet/dollleg_zoom")));
            // Scene 1 is the picture shown after the leg has been taken, and scene 0 is the
            // starting picture.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Closet/dollleg_zoom_empty")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }
        public override void Clear()
        {
            base.Clear();
        }
        public override void Setup()
        {
            // back trigger
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Closet_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // cursor triggers
            CursorTrigger trigger = new CursorTrigger(m_game, Game.VIEW_RECT, "DollLegRight", Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(trigger);
        }
        public override void Reset()
        {
            m_room.HandleEvent("onPlayAmbient");
            base.Reset();
            // Set after base.Reset, so whatever the base stores, the saved view ends up as
            // Closet_1, the view the back trigger leads to.
            m_game.m_game_data.m_view = "Closet_1";
        }
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "DollLegRight":

                    m_game.m_inventory.AskPickup(s_event);

                    break;

                case "PickupDollLegRight":

                    m_game.m_inventory.AddItem("DollLegRight");
                    m_game.m_game_data.SetState("Floor1.Hallway.Closet_1.DollLeg", "0");
                    // Index 0 is the trigger Setup adds, so disabling it stops further pickup
                    // prompts.
                    m_triggers[0].m_enabled = false;

                    ChangeScene(1);
                    FadeFromScene(0);

                    m_game.onCursorOut();

                    break;
            }
            base.HandleEvent(s_event);
        }
    }
}
