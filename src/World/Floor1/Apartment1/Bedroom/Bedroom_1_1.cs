/*
 * Close-up of a doll on a table whose picture and triggers follow the saved DollState string. The
 * constructor loads the doll-state and no-doll scenes. It loads the other two scenes and the four
 * limb textures only when DollState is already "2", "3" or "4". Setup adds three triggers in a
 * fixed order, reads the four attached-limb flags, and applies DollState through HandleDollState,
 * which switches triggers 0 and 1 by index. HandleEvent and Reset move DollState forward and write
 * states for other areas. Using a doll part from the inventory forwards events to the DollParts
 * view and switches to it. Draw paints attached limbs over scene 2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using Game;
namespace Game.World.Floor1.Apartment1.Bedroom
{
    class Bedroom_1_1 : View
    {
        //
        // Attach doll texture, do it internally, if we want to use it more then once, which is the case here ...
        Texture2D m_doll_arm_left, m_doll_arm_right, m_doll_leg_left, m_doll_leg_right;

        /// <summary>
        /// Tell Draw which limb overlays to paint. Setup sets them from saved state, the attach
        /// events in HandleEvent set them, and HandleDollState clears them for states "1", "4" and
        /// "5".
        /// </summary>
        bool m_show_left_arm = false, m_show_right_arm = false, m_show_left_leg = false, m_show_right_leg = false;

        //
        // Create a scene for a specifik view.
        public Bedroom_1_1(Game game, Area room) : base(game, room)
        {
            m_name = "Bedroom_1_1";
            //
            // First scene is when doll doesn't have attached body parts.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/zoom_table_doll")));
            // Scenes 0 and 1 always exist; 2 and 3 are added only when DollState is "2", "3" or "4".
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/zoom_table_nodoll")));

            //
            // Load body parts ...
            if (
                m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "2" ||
                m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "3" ||
                m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "4"
                )
            {
                // These become scene indices 2 and 3, which HandleDollState selects for states
                // "2"/"3" and "4" respectively.
                m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/zoom_table_doll_missingparts")));
                m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/zoom_table_doll_puttogether")));

                // These textures stay null unless DollState was "2", "3" or "4" when the view
                // was built.
                m_doll_arm_left = m_room.m_CL.LoadTexture(m_room.m_content_path + "/Bedroom/doll_arm_left478x124");
                m_doll_arm_right = m_room.m_CL.LoadTexture(m_room.m_content_path + "/Bedroom/doll_arm_right413x172");
                m_doll_leg_left = m_room.m_CL.LoadTexture(m_room.m_content_path + "/Bedroom/doll_leg_left502x168");
                m_doll_leg_right = m_room.m_CL.LoadTexture(m_room.m_content_path + "/Bedroom/doll_leg_right463x207");
            }      
            
            //
            // Set HUD state.
            m_enable_navigator = false;
            // Navigation is only through the back trigger, which Setup points at Bedroom_1 with a
            // fade to black.
            m_hud_state = HUD.HUD_STATE.BACK;
        }

        //
        // Release resources.
        public override void Clear()
        {
            // The limb references are dropped before the base class releases the scenes. The
            // constructor is the only place that loads them again.
            m_doll_arm_left = null;
            m_doll_arm_right = null;
            m_doll_leg_left = null;
            m_doll_leg_right = null;            
            base.Clear();
        }

        //
        // Initialise scene triggers.
        public override void Setup()
        {
            //
            // Setup ViewTriggers.
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

            //
            // Setup CursorTriggers.
            CursorTrigger c = new CursorTrigger(m_game, Game.VIEW_RECT, "Bedroom_1_1.onDoll", Trigger.TRIGGER_TYPE.ZOOM);
            // Index 0 covers the whole view. HandleDollState and HandleUseEvent reach these
            // triggers by position, so the insertion order of all three must stay as it is.
            m_triggers.Add(c);

            c = new CursorTrigger(m_game, Game.VIEW_RECT, "Bedroom_1_1.onDollParts", Trigger.TRIGGER_TYPE.ZOOM);
            // Index 1 also covers the whole view but starts disabled. Only DollState "2" or "3"
            // enables it.
            c.m_enabled = false;
            m_triggers.Add(c);

            // Index 2 is never clicked. HandleUseEvent activates it directly to fade into the
            // DollParts view.
            ViewTrigger v = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1_1_DollParts"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(v);

            //
            // Check the state of the doll ...
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.LeftArmAttached") == "1")
            {
                // Only the exact value "1" sets a flag. Any other value, including empty, leaves
                // the flag as it was.
                m_show_left_arm = true;
            }
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.RightArmAttached") == "1")
            {
                m_show_right_arm = true;
            }
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.LeftLegAttached") == "1")
            {
                m_show_left_leg = true;
            }
            // The flags are read before HandleDollState runs, so states "1", "4" and "5" then
            // clear whatever was just set.
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.RightLegAttached") == "1")
            {
                m_show_right_leg = true;
            }

            //
            // Handle the state of the doll ...
            HandleDollState(m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState"));
        }

        //
        // Reset timers.
        public override void Reset()
        {
            // The base reset runs first. Then a pending DollState "2" is promoted.
            base.Reset();

            //
            // We have pickup that doll, so set new state, and reset ...
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "2")
            {
                // With DollState "2", Reset moves it to "3" and sets the bed state plus the
                // doll-arm and doll-leg states in the bathroom, hallway front view and closet to
                // "1". Because the state is no longer "2", this block runs only once.
                m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1_1.DollState", "3");
                m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1.BedState", "1");
                m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom.DollArm", "1");
                m_game.m_game_data.SetState("Floor1.Hallway.FrontView_1_2.DollLeg", "1");
                m_game.m_game_data.SetState("Floor1.Hallway.Closet_1.DollLeg", "1");
            }
            // These are set on every Reset. This undoes the inventory lock that HandleUseEvent
            // applies before switching to the DollParts view.
            m_game.m_inventory_enabled = true;
            m_game.m_show_cursor = true;
            m_game.m_update_cursor = true;
        }

        protected void HandleRemoveDoll()
        {
        }

        protected void HandleDollState(string state)
        {
            // Any value not listed, including an empty string, leaves the triggers, scene and
            // flags untouched.
            switch (state)
            {
                case "1":
                case "5":
                    // States "1" and "5" show the no-doll scene with both text triggers off.
                    m_triggers[0].m_enabled = false;
                    m_triggers[1].m_enabled = false;
                    ChangeScene(1);

                    m_show_left_arm = false;
                    m_show_right_arm = false;
                    m_show_left_leg = false;
                    m_show_right_leg = false;
                    break;
                case "2":
                case "3":
                    // States "2" and "3" show the scene with missing parts and enable only the
                    // parts trigger. The limb flags keep what Setup read, so attached limbs are
                    // drawn.
                    m_triggers[0].m_enabled = false;
                    m_triggers[1].m_enabled = true;
                    ChangeScene(2);
                    break;
                case "4":
                    // State "4" shows the assembled doll with both text triggers off. The flags
                    // are cleared because Draw would otherwise paint limbs only in scene 2.
                    m_triggers[0].m_enabled = false;
                    m_triggers[1].m_enabled = false;
                    ChangeScene(3);

                    m_show_left_arm = false;
                    m_show_right_arm = false;
                    m_show_left_leg = false;
                    m_show_right_leg = false;
                    break;
            }
        }
        
        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                // The event name is built by appending the item id with no separator. For example,
                // "DollArmLeft" becomes "Bedroom_1_1_DollPartsDollArmLeft". Then the DollParts
                // view gets a Reset event, the inventory is locked, and trigger 2 fades to that
                // view.
                case "DollArmLeft":
                case "DollArmRight":
                case "DollLegLeft":
                case "DollLegRight":
                    m_game.HandleEvent("Bedroom_1_1_DollParts" + s_event);
                    m_game.HandleEvent("Bedroom_1_1_DollParts.Reset");

                    m_game.m_inventory_enabled = false; 
                    
                    m_game.ActivateTrigger(m_triggers[2]);
                    // Returning true marks the use as handled here. Any other item id falls
                    // through to the base view.
                    return true;
            }
            return base.HandleUseEvent(s_event);
        }

        //
        // Handle events which occur in this scene.
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Floor1.Apartment1.Bedroom_1_1.noDoll":
                    // Only two transitions happen here: empty becomes "1", and "4" becomes "5".
                    // Any other DollState ignores this event.
                    if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "")
                    {
                        m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1_1.DollState", "1");
                        HandleDollState("1");
                    }
                    //
                    // Doll state 4 is when the doll is fully repaired, 5 is when the painting has fallen down ...
                    else if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "4")
                    {
                        m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1_1.DollState", "5");
                        HandleDollState("5");
                    }
                    break;

                case "Bedroom_1_1.onDoll":
                    // The second argument names the follow-up event, and the next case handles it.
                    m_game.m_hud.ShowText("This doll was a gift to Lisey from her grandfather.", "Bedroom_1_1.onDoll2", m_use_text_fade);
                    break;

                case "Bedroom_1_1.onDoll2":
                    m_game.m_hud.ShowText("It looks decayed in this world ...", m_use_text_fade);
                    break;

                case "Bedroom_1_1.onDollParts":
                    // When no limb is attached, the line that chains to onDollParts2 is shown.
                    // With one or more limbs attached, only the repair line appears.
                    if (m_show_left_arm == false &&
                        m_show_left_leg == false &&
                        m_show_right_arm == false &&
                        m_show_right_leg == false)
                    {
                        m_game.m_hud.ShowText("The arms and legs are missing ...", "Bedroom_1_1.onDollParts2", m_use_text_fade);
                    }
                    else
                    {
                        m_game.m_hud.ShowText("I need to repair this doll for Lisey ...", m_use_text_fade);
                    }
                    break;

                case "Bedroom_1_1.onDollParts2":
                    m_game.m_hud.ShowText("... I need to repair this doll for Lisey ...", m_use_text_fade);
                    break;

                case "Bedroom_1_1.onLeftArmAttached":
                    // The attach events set the overlay flags directly, so a limb shows at once
                    // without re-reading saved state.
                    m_show_left_arm = true;
                    break;

                case "Bedroom_1_1.onRightArmAttached":
                    m_show_right_arm = true;
                    break;

                case "Bedroom_1_1.onLeftLegAttached":
                    m_show_left_leg = true;
                    break;

                case "Bedroom_1_1.onRightLegAttached":
                    m_show_right_leg = true;
                    break;
                

                case "Bedroom_1_1.onDollRepaired":
                    //
                    // All three painting has fall, we are ready for last painting ...        
                    m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1_1.DollState", "4");
                    // This also marks the hallway front view's DollState as "1".
                    HandleDollState("4");

                    m_game.m_game_data.SetState("Floor1.Hallway.FrontView_1.DollState", "1");
                    break;
            }
            // Every event reaches the base view, including those handled above.
            base.HandleEvent(s_event);
        }

        //
        // Paint attached doll parts over the current content ...
        public override void Draw(SpriteBatch SB)
        {
            // The scene is drawn first so the limb overlays land on top of it.
            base.Draw(SB);

            //
            // Paint attached doll parts framents.
            if (m_current_scene == 2)
            {
                // Overlays appear only in scene 2 (DollState "2" or "3"), each in its own
                // Begin/End at fixed view coordinates. For example, the right arm fills 140x192
                // pixels starting at (826, 344). Later draws cover earlier ones where they
                // overlap.
                if (m_show_right_arm == true)
                {
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_doll_arm_right, new  Rectangle(826, 344, 140, 192), Color.White);
                    SB.End();
                }
                if (m_show_right_leg == true)
                {
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_doll_leg_right, new Rectangle(926, 414, 172, 168), Color.White);
                    SB.End();
                }
                if (m_show_left_leg == true)
                {
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_doll_leg_left, new Rectangle(1004, 336, 154, 206), Color.White);
                    SB.End();
                }
                if (m_show_left_arm == true)
                {
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    // The left arm is drawn last, so it sits above the other three limbs.
                    SB.Draw(m_doll_arm_left, new Rectangle(956, 248, 184, 146), Color.White);
                    SB.End();
                }
            }
        }
    }
}
