/*
 * Drives a hallway view with four scenes: rope, no rope, hook and blood. Which scene shows follows
 * game-data keys under "Floor2.Hallway". Setup adds three cursor triggers in a fixed order (rope,
 * hook, hole). HandleNoRope, HandleHook and HandleBlood switch those triggers by index and change
 * the scene, so that order must be kept. Reset starts a rope-pull cutscene when one is queued;
 * Update plays it, records the rope as gone and signals Room2_2. Pulling the hook runs a fade-out,
 * a 10-second wait and a fade-in that switch on the blood scene. The hole leads to Closet_1 in
 * Floor1.Hallway after one second.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using SGSCore;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor2.Hallway
{
	#region Class Hallway_1

	class Hallway_1 : View
	{
		#region Construction & Destruction

		public Hallway_1(Game game, Area room)
			: base(game, room)
		{
			m_name = "Hallway_1";
			// Scenes are added in order as indices 0 to 3, which are the numbers passed to
			// ChangeScene below.
			m_scenes.Add(
				new Scene(
					m_room.m_CL.LoadTexture(
					m_room.m_content_path + @"Hallway/view_rope"
					)
				));
			m_scenes.Add(
				new Scene(
					m_room.m_CL.LoadTexture(
					m_room.m_content_path + @"Hallway/view_norope"
					)
				));
			m_scenes.Add(
				new Scene(
					m_room.m_CL.LoadTexture(
					m_room.m_content_path + @"Hallway/view1_krok"
					)
				));
			m_scenes.Add(
				new Scene(
					m_room.m_CL.LoadTexture(
					m_room.m_content_path + @"Hallway/view1_blood"
					)
				));

			m_rope_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + @"Hallway/Animations/Rope/");
			m_blood_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + @"Hallway/Animations/Blood/");

			// Play starts here, but the blood animation is only updated and drawn once
			// m_show_blood_anim is set.
			m_blood_anim.Play(Animation2D.LOOP_TYPE.PING_PONG);

			m_fade_anim = new AlphaAnimation(
				m_game,
				50,
				true,
				m_game.m_fade_texture
				);

			m_pull_rope_sound = m_room.m_CL.LoadSound(m_room.m_content_path + @"Hallway/Sound/pullrope");
			m_rope1_sound = m_room.m_CL.LoadSound(m_room.m_content_path + @"Hallway/Sound/rep1");
			m_rope2_sound = m_room.m_CL.LoadSound(m_room.m_content_path + @"Hallway/Sound/rep2");

			m_hook_appear = m_room.m_CL.LoadSound(m_room.m_content_path + @"Hallway/Sound/hook_appear");
			m_pull_hook_sound = m_room.m_CL.LoadSound(m_room.m_content_path + @"Hallway/Sound/kedja");

			m_blood_sound = m_room.m_CL.LoadSound(m_room.m_content_path + @"Hallway/Sound/pouring_water");
			m_blood_leave = m_room.m_CL.LoadSound(m_room.m_content_path + @"Hallway/Sound/dive");

			m_enable_navigator = true;
			m_hud_state = HUD.HUD_STATE.NAVIGATOR;
		}

		#endregion // Construction & Destruction

		public override void Setup()
		{
			m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Hallway_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

			// Trigger index 0: the rope.
			CursorTrigger c = new CursorTrigger(m_game, m_room.m_CL, 
				m_room.m_content_path + @"Hallway/Collision/view1_rope_collision",
				"Hallway_1.onAskRope",
				Trigger.TRIGGER_TYPE.USE_SMALL);
			m_triggers.Add(c);

			// Trigger index 1: the hook, disabled until HandleHook.
			c = new CursorTrigger(m_game, m_room.m_CL,
				m_room.m_content_path + @"Hallway/Collision/collision_hook",
				"Hallway_1.onAskHook",
				Trigger.TRIGGER_TYPE.USE);
			c.m_enabled = false;
			m_triggers.Add(c);

			// Trigger index 2: the hole, disabled until HandleBlood.
			c = new CursorTrigger(m_game, m_room.m_CL,
				m_room.m_content_path + @"Hallway/Collision/view1_hole",
				"Hallway_1.onAskHole",
				Trigger.TRIGGER_TYPE.USE);
			c.m_enabled = false;
			m_triggers.Add(c);

			// Rope state: state of rope in this room
			if (m_game.m_game_data.GetState("Floor2.Hallway.RopeState") == "2")
			{ 
				HandleNoRope();
			}

			if (m_game.m_game_data.GetState("Floor2.Hallway.RopeState") == "1" &&
				m_game.m_inventory.FindItem("Note")
				)
			{
				m_pull_rope = true;
			}

			// Any non-empty value shows the hook, so both "1" and "2" count.
			if (m_game.m_game_data.GetState("Floor2.Hallway.Hook") != "")
			{
				HandleHook();
			}

			if (m_game.m_game_data.GetState("Floor2.Hallway.Blood") == "1")
			{
				HandleBlood();
			}
		}

		/// <summary>
		/// References are only dropped here, not disposed.
		/// </summary>
		public override void Clear()
		{
			m_rope_anim = null;
			m_pull_rope_sound = null;
			m_rope1_sound = null;
			m_rope2_sound = null;

			m_hook_appear = null;
			m_pull_hook_sound = null;

			m_blood_sound = null;
			m_blood_leave = null;
			m_blood_anim = null;

			m_fade_anim = null;

			base.Clear();
		}

		public override void Reset()
		{
			base.Reset();

			m_room.HandleEvent("onPlayMusic");

			// The rope cutscene hides the HUD, takes away input, starts the rope animation and
			// restarts the sound sequence at step 0 with no delay.
			if (m_pull_rope)
			{
				m_game.m_inventory_enabled = false;
				m_game.m_input_enabled = false;
				m_game.m_show_cursor = false;
				m_game.m_hud.m_state = HUD.HUD_STATE.NONE;

				m_rope_anim.Play();
				m_rope_sound = 0;
				m_rope_sound_timer = 0.0f;
			}

			// On the first Reset after the hook is set, "1" is changed to "2". Setup still shows
			// the hook for either value.
			if (m_game.m_game_data.GetState("Floor2.Hallway.Hook") == "1")
			{
				m_game.m_game_data.SetState("Floor2.Hallway.Hook", "2");
			}
		}

		protected void HandleNoRope()
		{
			m_triggers[0].m_enabled = false;
			ChangeScene(1);
		}

		protected void HandleHook()
		{
			m_triggers[0].m_enabled = false;
			
			m_triggers[1].m_enabled = true;

			ChangeScene(2);
		}

		/// <summary>
		/// The blood scene removes every exit except the hole. It disables the down trigger and the
		/// rope and hook triggers, and sets the HUD state to NONE.
		/// </summary>
		protected void HandleBlood()
		{
			m_down_trigger.m_enabled = false;
			m_hud_state = HUD.HUD_STATE.NONE;

			m_triggers[0].m_enabled = false;
			m_triggers[1].m_enabled = false;
			m_triggers[2].m_enabled = true;

			ChangeScene(3);

			m_show_blood_anim = true;
		}

		public override void HandleEvent(string s_event)
		{
			// The three ask cases open dialogs whose answers come back here as "onClimbUp",
			// "onHook", "onHole" or "onCancel". Every event is also passed on to the base class.
			switch (s_event)
			{
				case "Hallway_1.onAskRope":
					m_game.m_hud.ShowAsk(
						"",
						"CLIMB UP",
						"CANCEL",
						"Hallway_1.onClimbUp",
						"Hallway_1.onCancel",
						m_use_text_fade
						);
				break;

				case "Hallway_1.onAskHook":
					m_game.m_hud.ShowAsk(
						"",
						"PULL",
						"CANCEL",
						"Hallway_1.onHook",
						"Hallway_1.onCancel",
						m_use_text_fade
						);
				break;

				case "Hallway_1.onAskHole":
					m_game.m_hud.ShowAsk(
						"",
						"CLIMB UP",
						"CANCEL",
						"Hallway_1.onHole",
						"Hallway_1.onCancel",
						m_use_text_fade
						);
				break;

				// Leaving through the hole does not change area at once. Update counts this
				// 1-second timer down and then raises "onClimbUp".
				case "Hallway_1.onHole":
					m_leave = true;
					m_game.m_input_enabled = false;
					m_game.m_inventory_enabled = false;
					m_game.m_show_cursor = false;
					m_timer = 1.0f;

					m_game.PlaySound(m_blood_leave, 0.25f);

				break;

				case "Hallway_1.onClimbUp":
					m_game.ChangeArea("Floor1.Hallway", "Closet_1", false);
				break;

				// Lets another view reveal the hook while this view is live, without waiting for
				// Setup.
				case "Floor2.Hallway.Hook":
					HandleHook();
				break;

				case "Hallway_1.onHook":
					// Starts the blood sequence. m_blood_state begins at FADE_OUT, and the HUD and
					// the fade overlay fade out together.
					m_show_blood = true;
					m_game.m_input_enabled = false;
					m_game.m_inventory_enabled = false;
					m_game.m_show_cursor = false;

					m_game.PlaySound(m_pull_hook_sound);
					m_game.m_hud.FadeOut();
					m_fade_anim.Play();
				break;
			}

			base.HandleEvent(s_event);
		}

		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);

			if (m_leave)
			{
				m_timer -= (float)elapsed.TotalSeconds;
				if (m_timer <= 0.0f)
				{
					HandleEvent("Hallway_1.onClimbUp");
					m_leave = false;
				}

				// While leaving, Update returns early, so the rope and blood logic stop for that
				// second.
				return;
			}

			if (m_pull_rope)
			{
				m_rope_sound_timer -= (float)elapsed.TotalSeconds;
				if (m_rope_sound_timer <= 0.0f)
				{
					// Sound steps: step 0 plays the pull and first rope sounds, and step 1, 3
					// seconds later, plays the second rope sound. At step 2 no case matches, so
					// the 100-second timer runs out without effect.
					switch (m_rope_sound)
					{
						case 0:
							m_game.PlaySound(m_pull_rope_sound, 0.5f);
							m_game.PlaySound(m_rope1_sound, 0.5f);
							m_rope_sound_timer = 3.0f;
							m_rope_sound = 1;
						break;

						case 1:
							m_game.PlaySound(m_rope2_sound, 0.5f);
							m_rope_sound_timer = 100.0f;
							m_rope_sound = 2;
						break;
					}
				}

				m_rope_anim.Update(elapsed);
				// When the rope animation finishes, the rope is stored as gone and the hand on
				// Room2_2's window is flagged and signalled. Then this view switches to the
				// no-rope scene and gives control back.
				if (m_rope_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
				{
					m_pull_rope = false;

					m_game.m_game_data.SetState("Floor2.Hallway.RopeState", "2");

					// Show hand on the window on Room2_2
					m_game.m_game_data.SetState("Floor2.Room2_2.Hand", "1");
					m_game.HandleEvent("Room2_2.onShowHand");

					HandleNoRope();

					m_game.m_inventory_enabled = true;
					m_game.m_input_enabled = true;
					m_game.m_show_cursor = true;
					m_game.m_hud.m_state = m_hud_state;
					m_game.m_hud.FadeIn();
					m_game.onCursorOut();
				}
			}

			// Heavy blood
			if (m_show_blood_anim)
			{
				m_blood_anim.Update(elapsed);
			}

			// The code below runs only during the hook sequence.
			if (!m_show_blood)
			{
				return;
			}

			switch (m_blood_state)
			{
				// Fade out
				case BLOOD_STATE.FADE_OUT:
					m_fade_anim.Update(elapsed);
					if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
					{
						// The scene changes to blood while the screen is faded out. The blood
						// sound then plays three times with different extra arguments.
						m_blood_state = BLOOD_STATE.WAIT;
						m_timer = 10.0f;

						HandleBlood();

						m_game.PlaySound(m_blood_sound, 1.0f, -0.5f, -0.6f);
						m_game.PlaySound(m_blood_sound, 1.0f, 0.5f, -0.7f);
						m_game.PlaySound(m_blood_sound, 1.0f, 0.0f, -0.5f);
					}
				break;

				// Wait
				case BLOOD_STATE.WAIT:
					// Rumble is set on every frame of the 10-second wait and cleared on the first
					// frame of the fade-in.
					GamePad.SetVibration(Game.PLAYER_INDEX, 0.15f, 0.15f);

					m_timer -= (float)elapsed.TotalSeconds;
					if (m_timer <= 0.0f)
					{
						m_blood_state = BLOOD_STATE.FADE_IN;
						// m_reverse is set to false before the overlay plays again for the
						// fade-in.
						m_fade_anim.m_reverse = false;
						m_fade_anim.Play();
					}
				break;

				// Fade in
				case BLOOD_STATE.FADE_IN:
					GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);

					m_fade_anim.Update(elapsed);
					if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
					{
						m_show_blood = false;

						// With Blood "1" stored, a later Setup calls HandleBlood directly instead
						// of replaying the sequence.
						m_game.m_game_data.SetState("Floor2.Hallway.Blood", "1");

						// Pour doll with blood
						m_game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1_1.DollState", "2");

						m_game.m_input_enabled = true;
						m_game.m_inventory_enabled = true;
						m_game.m_show_cursor = true;
						m_game.onCursorOut();

						m_game.m_hud.m_state = m_hud_state;
						m_game.m_hud.FadeIn();
					}
				break;
			}
		}

		public override void Draw(SpriteBatch SB)
		{
			base.Draw(SB);

			if (m_pull_rope)
			{
				m_rope_anim.Draw(SB);
			}

			if (m_show_blood_anim)
			{
				// The source region is 640×170 and the target is 1280×340 at y 380, so the blood
				// strip is drawn at twice its size. It is tinted with the current scene's colour.
				m_blood_anim.Draw(SB,
					new Rectangle(
					0,
					380,
					1280,
					340
					),
					new Rectangle(
					0,
					0,
					640,
					170
					),
					m_scenes[m_current_scene].m_color
					);
			}

			if (!m_show_blood)
			{
				return;
			}

			// The fade overlay is drawn in all three blood states, so it covers the screen through
			// the wait as well.
			switch (m_blood_state)
			{
				case BLOOD_STATE.FADE_OUT:
				case BLOOD_STATE.WAIT:
				case BLOOD_STATE.FADE_IN:
					m_fade_anim.Draw(SB);
				break;
			}
		}

		#region Variables

		// Rope animation
		private TextureAnimation m_rope_anim;
		/// <summary>
		/// Set by Setup and cleared by Update when the rope animation stops. It also decides
		/// whether the rope animation is drawn.
		/// </summary>
		private bool m_pull_rope = false;

		// Rope sounds
		private SoundEffect m_pull_rope_sound;
		private SoundEffect m_rope1_sound;
		private SoundEffect m_rope2_sound;

		// Hook sounds
		private SoundEffect m_hook_appear;
		private SoundEffect m_pull_hook_sound;

		/// <summary>
		/// Rope sound step, from 0 to 2, as driven in Update.
		/// </summary>
		private int m_rope_sound;
		private float m_rope_sound_timer;

		// Blood sound
		private SoundEffect m_blood_sound;
		private SoundEffect m_blood_leave;

		// Heavy blood
		private AlphaAnimation m_fade_anim;
		private bool m_show_blood = false;
		private bool m_leave = false;
		private enum BLOOD_STATE
		{
			FADE_OUT = 0,
			WAIT,
			FADE_IN
		}
		private BLOOD_STATE m_blood_state = BLOOD_STATE.FADE_OUT;
		/// <summary>
		/// Shared by the hole's 1-second leave delay and the blood sequence's 10-second wait.
		/// </summary>
		private float m_timer;

		// Blood animation
		private bool m_show_blood_anim = false;
		private TextureAnimation m_blood_anim;

		#endregion
	}

	#endregion // Class Hallway_1
}
