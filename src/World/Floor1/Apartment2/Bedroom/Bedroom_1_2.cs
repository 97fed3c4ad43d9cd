/*
 * Runs a bedroom close-up whose six scenes form three pairs: covered bed, bed with a doll arm
 * showing, and empty bed. A random timer flickers between the two images of the current pair.
 * Setup builds the back trigger and two cursor triggers, then restores progress from the saved
 * "BedState" value. Through events, the player moves the sheet, which gives state 2, then picks up
 * the arm, which gives state 3. HandleBedState is the single place that maps a state to trigger
 * flags and a scene.
 */
namespace Game.World.Floor1.Apartment2.Bedroom
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Audio;
    using Game = global::Game.Game;

    class Bedroom_1_2 : View
    {
        /// <summary>
        /// The flicker interval bounds in milliseconds; the timer picks a new random wait between
        /// these after each flicker.
        /// </summary>
        int             m_light_timeout_min = 100;
		int             m_light_timeout_max = 1500;
		
        /// <summary>
        /// Counts down in milliseconds and starts at the minimum, so the first flicker comes after
        /// about 100 ms.
        /// </summary>
        float           m_light_timer;

        SoundEffect     m_sheet_sound;

		public Bedroom_1_2(Game game, Area room) : base(game, room)
		{
		    m_name = "Bedroom_1_2";

		    // Scene indices: 0/1 covered bed, 2/3 doll arm, 4/5 empty bed. The even index is the
		    // one HandleBedState selects, and the odd one is its flicker partner.
		    m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bed_zoom1")));
			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bed_zoom2")));

			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bed_dollarm1")));
			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bed_dollarm2")));
			
			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bed_empty1")));
			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/bed_empty2")));
			
			m_sheet_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Bathroom/Sound/sheet");

			m_light_timer = m_light_timeout_min;

			// The navigator is turned off, and the HUD offers only "back".
			m_enable_navigator = false;
		    m_hud_state =  HUD.HUD_STATE.BACK;
		}
 
        public override void Clear()
        {
            m_sheet_sound = null;

            base.Clear();
        }

		public override void Setup()
		{
			// Create back trigger
			m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

			// Create triggers
			CursorTrigger trigger;
			
			// trigger[0] bed
			trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Bedroom/Collision/collision_bed_zoom",
                                                    "Bedroom_1_2.onAskBed", Trigger.TRIGGER_TYPE.USE);
			// Trigger order matters, because HandleBedState reaches these triggers by index 0 and
			// 1.
			m_triggers.Add(trigger);
			
			// trigger[1] doll arm
			trigger = new CursorTrigger(m_game, new Rectangle(210, 120, 270, 145), "DollArmLeft", Trigger.TRIGGER_TYPE.USE_SMALL);
			// The arm can't be clicked until the sheet has been moved.
			trigger.m_enabled = false;
			m_triggers.Add(trigger);

            // Any saved value other than "2" or "3" leaves the initial setup in place: bed trigger
            // on and scene 0.
            if( m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1.BedState") == "2")
            {
                HandleBedState(2);
            }
            if( m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1.BedState") == "3")
            {
                HandleBedState(3);
            }
		}
		
		/// <summary>
		/// State 2 disables the bed, enables the arm and shows scene 2. State 3 disables both and
		/// shows scene 4. Other values change nothing.
		/// </summary>
		protected void HandleBedState(int state)
        {
            switch(state)
			{
				case 2:
				m_triggers[0].m_enabled = false;
				m_triggers[1].m_enabled = true;
				ChangeScene(2);
				break;
				
				case 3:
				m_triggers[0].m_enabled = false;
				m_triggers[1].m_enabled = false;
				ChangeScene(4);
				break;
			}
        }

        public override void Reset()
		{
		    base.Reset();
		}

		public override void HandleEvent(string s_event)
		{
			switch(s_event)
			{
			    case "Bedroom_1_2.onAskBed":
					// Confirming raises "Bedroom_1_2.onBed"; the cancel event has no case here and
					// goes only to the base handler.
					m_game.m_hud.ShowAsk("", "MOVE SHEET", "CANCEL", "Bedroom_1_2.onBed", "Bedroom_1_2.onCancel", m_use_text_fade);
					break;

			    case "Bedroom_1_2.onBed":
			        // Switches to the arm scene first, then passes the previous scene index, 0, to
			        // FadeFromScene.
			        HandleBedState(2);
                    FadeFromScene(0);
                    m_game.onCursorOut();
                    
                    m_game.PlaySound(m_sheet_sound, 0.4f, 0, -0);
					break;
					
			    case "DollArmLeft":
					// The arm is added to the inventory only in the separate "PickupDollArmLeft"
					// case.
					m_game.m_inventory.AskPickup(s_event);
					break;
					
				case "PickupDollArmLeft":
					m_game.m_inventory.AddItem("DollArmLeft");
					HandleBedState(3);
                    // As with the sheet, the state changes first and the previous scene index, 2,
                    // goes to FadeFromScene.
                    FadeFromScene(2);
                    m_game.onCursorOut();
					break;
			}

			// Every event reaches the base handler, including the ones handled above.
			base.HandleEvent(s_event);
		}

        public override void Update(TimeSpan elapsed)
		{
		       base.Update(elapsed);
		       
		       // check timer for light change
		       m_light_timer -= (float)elapsed.TotalMilliseconds;
		       // For example, with 16 ms frames and a start of 100, the seventh frame takes the
		       // timer to -12, which triggers a flicker and a new random wait.
		       if( m_light_timer <= 0)
		       {
		           // new random time
		           m_light_timer = m_game.GetRandom(m_light_timeout_min, m_light_timeout_max);

		           // During a scene fade the flicker is skipped, but the timer has already been
		           // reset, so the next try waits a full new interval.
		           if(m_fade_scene == false)
		           {
		               // Toggles within the current pair: 0↔1, 2↔3, 4↔5.
		               switch(m_current_scene)
                        {
                            case 0:
                                ChangeScene(1);
                                break;

                            case 1:
                                ChangeScene(0);
                                break;

                            case 2:
                                ChangeScene(3);
                                break;

                            case 3:
                                ChangeScene(2);
                                break;

                            case 4:
                                ChangeScene(5);
                                break;

                            case 5:
                                ChangeScene(4);
                                break;
                        }
		           }
		       }
		}
	}
}
