

/*
 * Shows a single left-room picture with the navigator on and links it to two views: the down
 * trigger fades to LeftRoom_2, and a cursor trigger shaped by a collision mask zooms into
 * LeftRoom_1_1. HandleEvent only passes events to the base View.
 */
namespace Game.World.Floor1.Hallway.LeftRoom
{
    class LeftRoom_1:View
    {
        //--------------------------------------------------------//
        /// <summary> Constructor. </summary>
        public LeftRoom_1(Game game, Area room) : base(game, room)
        {
            m_name = "LeftRoom_1";

            // load scenes.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "LeftRoom/left_room")));

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }
        //--------------------------------------------------------//
        /// <summary> Add and set up it's triggers. </summary>
        public override void Setup()
        {
            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("LeftRoom_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // sleep trigger
            ViewTrigger left_trigger = new ViewTrigger(m_game,this,m_room.GetView("LeftRoom_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            // The cursor trigger receives the view trigger itself instead of an event name, so it
            // is tied to a view change rather than to a string handled in HandleEvent.
            CursorTrigger strigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/left_room_collision", left_trigger, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(strigger);
        }
        //--------------------------------------------------------//
        /// <summary> Handle events.</summary>
        public override void HandleEvent(string s_event)
        {
            // base version;
            base.HandleEvent(s_event);
        }

    }
}
