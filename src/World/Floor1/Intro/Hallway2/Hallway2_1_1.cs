/*
 * Next intro hallway step: one scene with a proceed trigger that fades to black into Room2_1 with
 * the door sound at 0.2 volume. Reset restores the same intro controls as the earlier hallway
 * step: vibration off, input on, cursor hidden and inventory off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Intro.Hallway2
{
    class Hallway2_1_1 : View
    {
        public Hallway2_1_1(Game game, Area room) : base(game, room)
        {
            m_name = "Hallway2_1_1";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Hallway2/0300")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.PROCEED;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_proceed_trigger.m_sound = m_game.m_door_open;
            m_proceed_trigger.m_sound_vol = 0.2f;
            // The trigger carries the event name "Intro.FadeOutSound" alongside its door sound.
            m_proceed_trigger.m_event = "Intro.FadeOutSound";
        }

        public override void Reset()
        {
            base.Reset();

            GamePad.SetVibration(Game.PLAYER_INDEX, 0, 0);
            m_game.m_input_enabled = true;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;
        }
    }
}
