/*
 * A bedroom view whose background flickers like a failing light and whose bed picture follows a
 * saved bed state. The constructor loads the scenes in pairs, and Setup builds the triggers in a
 * fixed order and restores the saved state. HandleEvent stores new states, and Update swaps each
 * scene with its pair at random intervals. HandleBedState reaches triggers and scenes by index, so
 * those orders must stay in step with it.
 */
using System;
using SGSCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Apartment2.Bedroom {
	class Bedroom_1 : View {
		/// <summary>
		/// Milliseconds left until the next flicker; each reset draws a new value from GetRandom
		/// between m_light_timeout_min and m_light_timeout_max.
		/// </summary>
		private float m_light_timer;
		private int m_light_timeout_min = 100;
		private int m_light_timeout_max = 1500;

		public Bedroom_1(Game game, Area room) : base(game, room)  {
			m_name = "Bedroom_1";

			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel1")));
			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel1_2")));

			// Scenes 2 to 7 are loaded only when a bed state is set. They come in pairs (bed, bed
			// with doll arm, empty bed), and the second scene of each pair is its flicker frame.
			if(m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1.BedState") != "")  {
				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel1_bed1")));
				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel1_bed2")));

				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel1_beddollarm1")));
				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel1_beddollarm2")));

				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel1_bedempty1")));
				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bedroom/vinkel1_bedempty2")));
			}

			// Starting at the minimum makes the first flicker come about 100 ms after the view is
			// built.
			m_light_timer = m_light_timeout_min;

			m_enable_navigator = true;
			m_hud_state = HUD.HUD_STATE.NAVIGATOR;
		}

		public override void Clear() {
			base.Clear();
		}

		public override void Setup() {
			//navigator triggers
			m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			// This door trigger becomes m_triggers[0], and HandleBedState never changes it.
			ViewTrigger rt0 = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			CursorTrigger ct = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Bedroom/Collision/collision_bathroomdoor", rt0, Trigger.TRIGGER_TYPE.ZOOM);
			m_triggers.Add(ct);

			//interaction triggers
			rt0 = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			// m_triggers[1] (the bed2 area) and m_triggers[2] (the bed area) both zoom to
			// Bedroom_1_2, and they start disabled until a bed state turns one of them on.
			ct = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Bedroom/Collision/collision_bed2", rt0, Trigger.TRIGGER_TYPE.ZOOM);
			ct.m_enabled = false;
			m_triggers.Add(ct);

			rt0 = new ViewTrigger(m_game, this, m_room.GetView("Bedroom_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			ct = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Bedroom/Collision/collision_bed", rt0, Trigger.TRIGGER_TYPE.ZOOM);
			ct.m_enabled = false;
			m_triggers.Add(ct);

			// States 1 to 3 are restored here.
			if(m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1.BedState") == "1")  {
				HandleBedState(1);
			}

			if(m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1.BedState") == "2")  {
				HandleBedState(2);
			}

			if(m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1.BedState") == "3")  {
				HandleBedState(3);
			}
		}

		/// <summary>
		/// State 1 enables only the bed2 trigger and shows scene 2, state 2 enables only the bed
		/// trigger and shows scene 4, and state 3 enables neither and shows scene 6; state 0 and
		/// unknown values change nothing.
		/// </summary>
		protected void HandleBedState(int state)  {
			switch(state)  {
				case 0: {
					break;
				}
				case 1: {
					m_triggers[1].m_enabled = true;
					m_triggers[2].m_enabled = false;
					ChangeScene(2);

					break;
				}
				case 2: {
					m_triggers[1].m_enabled = false;
					m_triggers[2].m_enabled = true;
					ChangeScene(4);

					break;
				}
				case 3: {
					m_triggers[1].m_enabled = false;
					m_triggers[2].m_enabled = false;
					ChangeScene(6);

					break;
				}
			}
		}

		public override void Reset() {
			base.Reset();

			m_room.HandleEvent("onPlayMusic");
		}

		public override void HandleEvent(string s_event) {
			switch(s_event) {
				case "Bedroom_1_2.onBed": {
					m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1.BedState", "2");
					HandleBedState(2);

					break;
				}
				case "PickupDollArmLeft": {
					m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1.BedState", "3");
					HandleBedState(3);

					break;
				}
			}

			base.HandleEvent(s_event);
		}

		public override void Update(TimeSpan elapsed) {
			base.Update(elapsed);

			// With 16 ms frames, the starting 100 ms runs out on the seventh frame.
			m_light_timer -= (float) (elapsed.TotalMilliseconds);
			if(m_light_timer <= 0) {
				m_light_timer = m_game.GetRandom(m_light_timeout_min, m_light_timeout_max);

				// Each pair toggles, so scene 4 goes to 5 and back again; scenes 6 and 7 have no
				// case here, so the empty bed does not flicker.
				switch(m_current_scene)  {
					case 0: {
						ChangeScene(1);
						break;
					}
					case 1: {
						ChangeScene(0);
						break;
					}
					case 2: {
						ChangeScene(3);
						break;
					}
					case 3: {
						ChangeScene(2);
						break;
					}
					case 4: {
						ChangeScene(5);
						break;
					}
					case 5: {
						ChangeScene(4);
						break;
					}
				}
			}
		}
	}
}
