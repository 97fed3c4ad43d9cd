/*
 * A view that flickers between its two scenes at random intervals and leads into Bathroom_1.
 * Update counts a millisecond timer down; each time the timer runs out, it toggles between scene 0
 * and scene 1 and draws a new delay. Setup wires the back trigger and a hotspot shaped by a
 * collision texture that opens the bathroom with a door sound.
 */
using System;

namespace Game.World.Floor1.Apartment2.Bedroom
{
    class Bedroom_1_1 : View
    {
        /// <summary>
        /// Countdown in milliseconds. It starts at the 100 ms minimum, so the first toggle comes
        /// soon after the view is created; later delays are drawn from the 100 to 1500 range.
        /// </summary>
        private float m_light_timer = 0;
        private int m_light_timeout_min = 100;
        private int m_light_timeout_max = 1500;

        public Bedroom_1_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Bedroom_1_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel_bathroomdoor1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel_bathroomdoor1_2")));

            m_light_timer = m_light_timeout_min;

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }



        public override void Clear()
        {
            base.Clear();
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // Opening the bathroom plays the door sound at volume 0.2 and raises "onPlayAmbient".
            // The hotspot shape comes from a collision texture rather than a rectangle.
            ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            vt.m_sound = m_game.m_door_open;
            vt.m_sound_vol = 0.2f;
            vt.m_event = "onPlayAmbient";

            CursorTrigger ct = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Bedroom/Collision/collision_bathroomdoor_zoom", vt, Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(ct);
        }


        public override void Reset()
        {
            base.Reset();
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Leftover negative time is discarded when the timer is refilled, so one update
            // toggles at most once. For example, a 250 ms frame against a 100 ms timer still
            // causes a single toggle.
            m_light_timer -= (float)elapsed.TotalMilliseconds;

            if (m_light_timer <= 0)
            {
                m_light_timer = m_game.GetRandom(m_light_timeout_min, m_light_timeout_max);
                if (m_current_scene == 0)
                {
                    ChangeScene(1);
                }
                else
                {
                    ChangeScene(0);
                }
            }
        }
    }
}
