/*
 * Close-up of a lock with one scene and a back trigger to Room2_2. Clicking anywhere in the view
 * raises an unlock prompt. Choosing unlock fires the first trigger, a change to the lock puzzle
 * view. Reset also stores Room2_2 as the game data's view name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor2.Room2
{
    class Room2_2_Lock : View
    {
        public Room2_2_Lock(Game game, Area room)
            : base(game, room)
        {
            m_name = "Room2_2_Lock";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/Lock/lock_zoom")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        public override void Clear()
        {
            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();

            // Stores the parent view's name instead of this close-up's, so the saved view points
            // to Room2_2.
            m_game.m_game_data.m_view = "Room2_2";
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2"),
                    ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            {
                // Added first so HandleEvent can fire it as m_triggers[0]; it has no cursor area
                // of its own.
                ViewTrigger trigger =
                    new ViewTrigger(m_game, this, m_room.GetView("Room2_2_LockPuzzle"),
                    ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

                m_triggers.Add(trigger);
            }

            {
                // Covers the whole view rect, so any click on the lock raises the prompt.
                CursorTrigger trigger = new CursorTrigger(m_game, Game.VIEW_RECT, "Room2_2_Lock.onUse", Trigger.TRIGGER_TYPE.USE);
                m_triggers.Add(trigger);
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Room2_2_Lock.onCancel":
                    break;
                case "Room2_2_Lock.onUse":
                    m_game.m_hud.ShowAsk(
                        "",
                        "UNLOCK",
                        "CANCEL",

                        "Room2_2_Lock.onUnlock",
                        "Room2_2_Lock.onCancel",

                        m_use_text_fade);

                    break;
                case "Room2_2_Lock.onUnlock":
                    m_game.ActivateTrigger(m_triggers[0]);
                    break;
                default:
                    break;
            }

            base.HandleEvent(s_event);
        }
    }
}
