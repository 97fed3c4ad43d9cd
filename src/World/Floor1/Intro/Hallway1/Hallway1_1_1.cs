/*
 * Single-scene intro hallway step whose only action is the proceed trigger, which fades to black
 * into Hallway2_1 with the door-open sound at 0.2 volume. Reset puts the game back into intro
 * controls: input on, cursor hidden, inventory off and gamepad vibration stopped.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Intro.Hallway1
{
    class Hallway1_1_1 : View
    {
        public Hallway1_1_1(Game game, Area room) : base(game, room)
        {
            m_name = "Hallway1_1_1";
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Hallway1/0311")));
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.PROCEED;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("Hallway2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_proceed_trigger.m_sound = m_game.m_door_open;
            m_proceed_trigger.m_sound_vol = 0.2f;
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_input_enabled = true;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;
            // Both motor speeds at 0 stop any rumble left running.
            GamePad.SetVibration(Game.PLAYER_INDEX, 0, 0);
        }
    }
}
