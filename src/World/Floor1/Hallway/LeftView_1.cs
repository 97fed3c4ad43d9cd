/*
 * Defines a floor 1 hallway view that shows one still image and links it to neighbouring views.
 * The constructor loads the image and turns on the navigator HUD. Setup then looks up the
 * BackView_1, FrontView_1, RightView_1 and LeftRoom_1 views by name and builds fade-out triggers
 * to them.
 */
namespace Game
{
    namespace World
    {
        namespace Floor1
        {
            namespace Hallway
            {
                class LeftView_1 : View
                {
                    public LeftView_1(Game game, Area room)
                        : base(game, room)
                    {
                        m_name = "LeftView_1";
                        // The only scene is a texture loaded from the room's content path with
                        // "left_view" appended.
                        m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "left_view")));

                        //allow hud
                        m_enable_navigator = true;
                        m_hud_state = HUD.HUD_STATE.NAVIGATOR;
                    }//LeftView_1

                    public override void Setup()
                    {
                        m_left_trigger = new ViewTrigger(m_game, this,
                            m_room.GetView("BackView_1"),
                            ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

                        m_right_trigger = new ViewTrigger(m_game, this,
                                m_room.GetView("FrontView_1"),
                                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

                        // The down direction leads to RightView_1, not to a view behind this one.
                        m_down_trigger = new ViewTrigger(m_game, this,
                            m_room.GetView("RightView_1"),
                            ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

                        ViewTrigger left_door = new ViewTrigger(m_game,
                                this, m_room.GetView("LeftRoom_1"),
                                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

                        // The door's clickable area comes from a collision asset rather than a
                        // rectangle, and a click fires left_door as a zoom trigger.
                        CursorTrigger left_door_cursor = new CursorTrigger(m_game, m_room.m_CL,
                                m_room.m_content_path + "Collision/collision_left_door",
                                left_door, Trigger.TRIGGER_TYPE.ZOOM);

                        // Only the door goes into m_triggers, because the directional triggers
                        // have their own fields.
                        m_triggers.Add(left_door_cursor);
                    }//Setup
                    public override void HandleEvent(string s_event)
                    {
                        // This view has no events of its own, so every event goes to the base
                        // class.
                        base.HandleEvent(s_event);
                    }//HandleEvent

                }//LeftView_1
            }//Hallway
        }//Floor1
    }//World
}//Game
