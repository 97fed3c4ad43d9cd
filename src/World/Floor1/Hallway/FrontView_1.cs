/*
 * Runs the hallway's front view, where scenes come in lit/unlit lamp pairs: 0–1 show the plain
 * hallway, and 2–3 and 4–5 show two doll variants. Update flips within the current pair on a
 * random timer so the lamp flickers. The stored doll state picks the pair and turns the doll zoom
 * trigger on or off. Reset advances pending door and doll states each time the view is entered.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Game.World.Floor1.Hallway
{
	class FrontView_1 : View
	{
		/// <summary>
		/// Milliseconds left until the next lamp flicker; Update counts it down.
		/// </summary>
		private float m_light_timer;
		private int m_light_timeout_min = 100;
		private int m_light_timeout_max = 1500;

		/// <summary>
		/// Loaded only when a doll state exists at construction; otherwise it stays null.
		/// </summary>
		private SoundEffect m_doll_sound;

		public FrontView_1(Game game, Area room) : base(game, room)
		{
			m_name = "FrontView_1";

			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "front_view")));
			m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "front_view_nolamp")));

			// A non-empty doll state loads scenes 2 to 5, which ChangeScene in HandleDollState and
			// Update relies on.
			if(m_game.m_game_data.GetState("Floor1.Hallway.FrontView_1.DollState") != "")
			{
				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "vinkel1_doll_hacksaw")));
				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "vinkel1_doll_hacksaw2")));
				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "vinkel1_doll_empty")));
				m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "vinkel1_doll_empty2")));

				m_doll_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Sound/docka_syns");
			}

			m_light_timer = m_light_timeout_min;

			m_enable_navigator = true;
			m_hud_state = HUD.HUD_STATE.NAVIGATOR;
		}

		public override void Clear()
		{
			m_doll_sound = null;
			
			base.Clear();
		}


		public override void Setup()
		{
			// Add triggers
			m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("LeftView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			m_right_trigger = new ViewTrigger(m_game, this, m_room.GetView("RightView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("BackView_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

			// To Skrubb door
			ViewTrigger vt = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			CursorTrigger ct = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Collision/collision_skrubb_door", vt, Trigger.TRIGGER_TYPE.ZOOM);
			m_triggers.Add(ct);

			// To apartment 3 door
			vt = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			ct = new CursorTrigger(m_game, new Rectangle(252, 97, 401, 199), vt, Trigger.TRIGGER_TYPE.ZOOM);
			m_triggers.Add(ct);

			// Doll trigger
			vt = new ViewTrigger(m_game, this, m_room.GetView("FrontView_1_Doll"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
			// Starts disabled; HandleDollState reaches it as m_triggers[2], so the order of these
			// Add calls matters.
			ct = new CursorTrigger(m_game, new Rectangle(300, 210, 350, 300), vt, Trigger.TRIGGER_TYPE.ZOOM_SMALL);
			ct.m_enabled = false;
			m_triggers.Add(ct);

			// Ensure correct doll state
			HandleDollState(m_game.m_game_data.GetState("Floor1.Hallway.FrontView_1.DollState"));
		}

		public override void Reset()
		{
			base.Reset();

			// This is a hack, should be done with another type of event handler for the view (like OnEnter or similar)...
			if(m_game.m_game_data.GetState("Floor1.Hallway.Apartment3Door") == "1")
			{
				// Moving the door state from 1 to 2 makes the open sound and event fire only on
				// the first entry after it was set.
				m_game.m_game_data.SetState("Floor1.Hallway.Apartment3Door", "2");			// Opening
				m_game.PlaySound(m_game.m_door_open, 0.3f, 1.0f, -0.5f);
				m_game.HandleEvent("RightView_1.onDoorOpens");
			}

			if(m_game.m_game_data.GetState("Floor1.Hallway.FrontView_1.DollState") == "1")
			{
				m_game.PlaySound(m_doll_sound, 0.7f);
			    // Setting 2 plays the doll sound only once, and state 2 keeps the same scene and
			    // trigger as state 1.
			    m_game.m_game_data.SetState("Floor1.Hallway.FrontView_1.DollState", "2");			// New state
			}
		}
 
		protected void HandleDollState(string state)
		{
			// States 1 and 2 show the hacksaw doll with zoom allowed, 3 shows the empty doll, and
			// 4 shows the plain hallway; any other value, empty included, changes nothing.
			switch(state)
			{
			case "1":
			case "2":
				 m_triggers[2].m_enabled = true;
				ChangeScene(2);
				break;
			
			case "3":
				m_triggers[2].m_enabled = false;
				ChangeScene(4);
				break;
			
			case "4":
				m_triggers[2].m_enabled = false;
				ChangeScene(0);
				break;
			}
		}

		public override void HandleEvent(string s_event)
		{
			switch(s_event)
			{
			case "PickupHackSaw":
				// Shows the empty-doll scene and disables the doll trigger without writing the
				// stored state.
				HandleDollState("3");
				break;
			}

			base.HandleEvent(s_event);
		}
		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);

			// Make lamp blink
			m_light_timer -= (float)elapsed.TotalMilliseconds;
			if(m_light_timer <= 0)
			{
				// Pairs toggle 0↔1, 2↔3 and 4↔5, so the flicker keeps the current doll variant;
				// for example, scene 2 becomes 3.
				m_light_timer = m_game.GetRandom(m_light_timeout_min, m_light_timeout_max);

				switch(m_current_scene)
				{
				case 0: ChangeScene(1); break;
				case 1: ChangeScene(0); break;
				case 2: ChangeScene(3); break;
				case 3: ChangeScene(2); break;
				case 4: ChangeScene(5); break;
				case 5: ChangeScene(4); break;
				}
			}
		}
	}
}
