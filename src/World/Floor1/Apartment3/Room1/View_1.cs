/*
 * Shows one fixed backdrop with navigation exits to View_2 and View_3 and a zoom into the Duel
 * view, and plays a door-lock sound the first time the view is reset. The first-time check is kept
 * in shared game data, so it still holds after the player leaves the view and comes back.
 */
namespace Game.World.Floor1.Apartment3.Room1
{
    class View_1 : View
    {
        #region Field
        private Microsoft.Xna.Framework.Audio.SoundEffect m_lock_sound;
        #endregion

        #region Constructor/Destructor
        public View_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "View_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "view1")));

            m_lock_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/door_lock");

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }

        public override void Clear()
        {
            m_lock_sound = null;
            
            base.Clear();
        }
        #endregion

        #region Member functions
        public override void Setup()
        {
            // Setup looks up its neighbours with m_room.GetView, so those views must already be
            // registered in the room when it runs.
            m_left_trigger = new ViewTrigger(
                m_game,
                this,
                m_room.GetView("View_2"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            m_down_trigger = new ViewTrigger(
                m_game,
                this,
                m_room.GetView("View_3"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // The zoom target gets an event name, and the cursor trigger takes its hit area from
            // the content at Collision/collision_board instead of from a rectangle.
            ViewTrigger VT = new ViewTrigger(
                m_game,
                this,
                m_room.GetView("Duel"),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            VT.m_event = "Duel.onResetGame";
            CursorTrigger CT = new CursorTrigger(
                m_game, m_room.m_CL, m_room.m_content_path + "Collision/collision_board", VT, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(CT);
        }

        public override void Reset()
        {
            base.Reset();

            // The flag is written before the sound plays, so the sound plays once per saved game
            // state rather than once per visit.
            if (m_game.m_game_data.GetState("Floor1.Apartment3.LockSound") != "1")
            {
                m_game.m_game_data.SetState("Floor1.Apartment3.LockSound", "1");
                m_game.PlaySound(m_lock_sound);
            }

            m_game.m_input_enabled = true;
            m_game.m_inventory_enabled = true;
        }
        #endregion

        #region Events
        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }
        #endregion
    };
}
