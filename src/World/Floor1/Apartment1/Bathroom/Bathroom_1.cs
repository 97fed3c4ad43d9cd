/*
 * Sets up a navigable bathroom view with two scenes, one with the rope and one without, a down
 * transition to Bathroom_2, and one zoom trigger onto Bathroom_1_1. Setup builds the triggers.
 * When the saved no-rope state is "1", it disables that zoom and shows the second scene, and the
 * PickupRope event does the same while the view is running.
 */
using Microsoft.Xna.Framework;

namespace Game.World.Floor1.Apartment1.Bathroom
{
    class Bathroom_1 : View
    {
        public Bathroom_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Bathroom_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/vinkel1")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/vinkel1_norope")));

            m_enable_navigator = true;

            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {

            base.Clear();
        }

        public override void Setup()
        {
            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // rope trigger
            ViewTrigger viewtrigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            CursorTrigger trigger = new CursorTrigger(m_game, new Rectangle(530, 0, 560, 160), viewtrigger, Trigger.TRIGGER_TYPE.ZOOM);
            // HandleNoRope disables m_triggers[0], so it relies on this zoom trigger being the
            // first one in the list.
            m_triggers.Add(trigger);

            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bathroom_1_1.NoRope") == "1")
            {
                HandleNoRope();
            }
        }

        /// <summary>
        /// Sets the no rope scene and stuff
        /// </summary>
        protected void HandleNoRope()
        {
            // disable trigger
            m_triggers[0].m_enabled = false;

            // Index 1 is the second scene added in the constructor, the texture without the rope.
            ChangeScene(1);
        }

        public override void Reset()
        {
            base.Reset();

            // The bathroom event is raised after the base reset, each time this view is reset.
            m_game.HandleEvent("onEnterBathroom");
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "PickupRope":
                    HandleNoRope();
                    break;
            }

            base.HandleEvent(s_event);
        }

    }
}
