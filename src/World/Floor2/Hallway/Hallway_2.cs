/*
 * Defines a floor 2 hallway view that plays an animated scene and can attach a hook sound to its
 * way back to Hallway_1. The "Floor2.Hallway.Hook" game state decides the sound. In Setup, a value
 * of "1" attaches it. An event with the same name attaches it at runtime, and Reset removes it
 * when the value is "2". Reset and HandleEvent both use m_down_trigger, which this class assigns
 * in Setup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game
{
    namespace World
    {
        namespace Floor2
        {
            namespace Hallway
            {
                class Hallway_2 : View
                {
                    /// <summary>
                    /// Loaded once in the constructor, then attached to or removed from the down
                    /// trigger as the hook state changes.
                    /// </summary>
                    SoundEffect m_hook_appear;

                    public Hallway_2(Game game, Area room)
                        : base(game, room)
                    {
                        m_name = "Hallway_2";
                        // The scene is an animation taken from a content folder, and GetContent's
                        // result is cast to Animation2D.
                        m_scenes.Add(new SceneAnimation((Animation2D)m_room.m_CL.GetContent(m_room.m_content_path + "Hallway/Animations/View1/")));

                        m_hook_appear = m_room.m_CL.LoadSound(m_room.m_content_path + "Hallway/Sound/hook_appear");

                        //allow hud
                        m_enable_navigator = true;
                        m_hud_state = HUD.HUD_STATE.NAVIGATOR;
                    }//Hallway_2

                    public override void Setup()
                    {
                        m_down_trigger = new ViewTrigger(m_game, this,
                                m_room.GetView("Hallway_1"),
                                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                        // The state is compared as a string, and any value other than "1" leaves
                        // the trigger without a sound here.
                        if (m_game.m_game_data.GetState("Floor2.Hallway.Hook") == "1")
                        {
                            m_down_trigger.m_sound = m_hook_appear;
                        }

                        ViewTrigger doorway_forwards = new ViewTrigger(m_game, this,
                                m_room.GetView("Hallway_2_1"),
                                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                        // An XNA Rectangle takes x, y, width and height, so the clickable area
                        // covers x 100 to 334 and y 50 to 274.
                        CursorTrigger doorway_forwards_cursor = new CursorTrigger(m_game,
                                        new Rectangle(100, 50, 235, 225),
                                        doorway_forwards,
                                        Trigger.TRIGGER_TYPE.ZOOM);
                        m_triggers.Add(doorway_forwards_cursor);
                    }//Setup

                    public override void Clear()
                    {
                        // Drops this view's own sound reference before the base class clears the
                        // rest.
                        m_hook_appear = null;
                        base.Clear();
                    }//Clear

                    public override void Reset()
                    {
                        base.Reset();

                        // This check runs after base.Reset. State "2" removes the sound, and any
                        // other state leaves the trigger as it is.
                        if (m_game.m_game_data.GetState("Floor2.Hallway.Hook") == "2")
                        {
                            m_down_trigger.m_sound = null;
                        }
                    }//Reset

                    public override void HandleEvent(string s_event)
                    {
                        switch (s_event)
                        {
                            case "Floor2.Hallway.Hook":
                                // Attaches the sound as soon as the event arrives, without
                                // checking the stored state again.
                                m_down_trigger.m_sound = m_hook_appear;
                                break;      
                            default:
                                break;
                        }//switch
                        // Every event, including the hook event, is also passed on to the base
                        // class.
                        base.HandleEvent(s_event);
                    }//HandleEvent
                }//Hallway_2
            }//Hallway
        }//Floor2
    }//World
}//Game
