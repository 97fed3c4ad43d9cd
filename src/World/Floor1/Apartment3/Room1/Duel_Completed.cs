/*
 * Transition view shown after the duel: Reset raises "Duel.onCompleted", locks input, cursor and
 * inventory and arms a two-second timer. Update counts the timer down and then fires the proceed
 * trigger down to View_2_Completed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;
using System;

namespace Game.World.Floor1.Apartment3.Room1
{
    class Duel_Completed : View
    {
        float m_timer;

        public Duel_Completed(Game game, Area room) : base(game, room)
        {
            m_name = "Duel_Completed";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Duel/blackboard_gate")));

            m_down_animation = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/Turn/");
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();

            m_game.HandleEvent("Duel.onCompleted");
            m_game.m_game_data.m_view = "View_1";
            m_game.m_show_cursor = false;
            m_game.m_input_enabled = false;
            m_game.m_inventory_enabled = false;
            // Seconds left until the proceed trigger fires; Update stops counting once this
            // reaches 0.
            m_timer = 2.0f;
        }

        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_2_Completed"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.DOWN);
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // The > 0 guard and the clamp to 0 make the trigger fire once per Reset: with 0.5 s
            // frames, 2.0 falls to 0 on the fourth frame, which activates it, and later frames
            // skip the block.
            if (m_timer > 0)
            {
                m_timer -= (float)elapsed.TotalSeconds;
                if (m_timer <= 0)
                {
                    m_timer = 0;
                    m_game.ActivateTrigger(m_proceed_trigger);
                }
            }
        }
    }
}
