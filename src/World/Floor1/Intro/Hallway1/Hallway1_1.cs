/*
 * Plays a first-person walk that the player drives by holding up on the left stick or the Up
 * arrow. Reset takes away input, the cursor and the inventory, and puts the walk state machine in
 * WAIT. Each Update then moves that machine through HUD fade-out, speeding up, slowing down and
 * HUD fade-in. m_speed runs from 0 to 1 and scales the animation's frame rate. When the animation
 * reaches frame 299, a forced slow-down starts and ends by activating the proceed trigger to
 * Hallway1_1_1. A breathing sound with a short gamepad rumble repeats on a timer the whole time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using SGSCore;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Intro.Hallway1
{
	class Hallway1_1 : View
	{
		public Hallway1_1(Game game, Area room)
			: base(game, room)
		{
			m_name = "Hallway1_1";

			// The walk animation starts stopped, so nothing plays until Update sees a positive
			// m_speed.
			m_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + @"Hallway1/Animations/Walk/");
			m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_STOPPED;

			m_scenes.Add(
				new SceneAnimation(this.m_anim)
				);

			m_breath = m_room.m_CL.LoadSound(m_room.m_content_path + @"Hallway1/Sound/breath");
			m_breath_inst = m_breath.CreateInstance();

			m_enable_navigator = false;
			m_hud_state = HUD.HUD_STATE.MOVE_FORWARD;
		}

		public override void Clear()
		{
			m_anim = null;

			// The instance is disposed before the SoundEffect it was created from.
			m_breath_inst.Dispose();
			m_breath_inst = null;

			m_breath.Dispose();
			m_breath = null;

			base.Clear();
		}

		public override void Setup()
		{
			m_proceed_trigger = new ViewTrigger(m_game, this,
				m_room.GetView("Hallway1_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
		}

		public override void Reset()
		{
			base.Reset();

			// This class never turns input back on. Update polls the gamepad and keyboard
			// directly, so the walk still responds while game input is off.
			m_game.m_input_enabled = false;
			m_game.m_show_cursor = false;
			m_game.m_inventory_enabled = false;

			m_anim.m_loop = Animation2D.LOOP_TYPE.NO_LOOP;
			m_speed = 0.0f;

			m_anim_state = ANIM_STATE.WAIT;
		}

		public override bool HandleUseEvent(string s_event)
		{
			return base.HandleUseEvent(s_event);
		}

		public override void HandleEvent(string s_event)
		{
			base.HandleEvent(s_event);
		}

		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);

			// Breathing sound
			m_breath_timer -= (float)elapsed.TotalSeconds;
			// The timer starts at 3, so the first breath comes after 3 seconds and then every 5
			// seconds. Each breath starts 1 second of rumble.
			if (m_breath_timer <= 0.0f)
			{
				m_breath_timer = 5.0f;
				m_game.PlaySound(m_breath, 0.5f, 0.0f, -1.0f);

				m_vibrate = true;
				m_vibration_timer = 1.0f;
			}

			// Vibration is written every frame, and the else branch writes zero each frame, which
			// keeps the rumble off between breaths.
			if (m_vibrate)
			{
				GamePad.SetVibration(Game.PLAYER_INDEX, 0.2f, 0.2f);
				m_vibration_timer -= (float)elapsed.TotalSeconds;
				if (m_vibration_timer <= 0.0f)
				{
					m_vibrate = false;
				}
			}
			else 
			{
				GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
			}

			KeyboardState kbd = Keyboard.GetState();

			switch (m_anim_state)
			{
				// Fade out HUD
				case ANIM_STATE.FADE_OUT_HUD:
					if (m_game.m_hud.m_color.A <= 0)
					{
						m_anim_state = ANIM_STATE.PLAY_ANIM;
						m_speed = 0.0f;
					}
					break;

				// Play animation forward (start and stop)
				case ANIM_STATE.PLAY_ANIM:
					// Speed rises by 0.5 per second, so going from standstill to full takes 2
					// seconds. At 1 second, for example, the rate is 15 × 0.5 = 7.5 FPS.
					m_speed += (float)elapsed.TotalSeconds * 0.5f;
					if (m_speed >= 1.0f)
					{
						m_speed = 1.0f;
					}
					break;

				// Stop animation
				case ANIM_STATE.STOP_ANIM:
					// Slowing down mirrors the speed-up: from full speed to 0 takes 2 seconds.
					// After that the HUD fades back in.
					m_speed -= (float)elapsed.TotalSeconds * 0.5f;
					if (m_speed <= 0.0f)
					{
						m_speed = 0.0f;
						m_anim_state = ANIM_STATE.FADE_IN_HUD;

						m_game.m_hud.m_state = m_hud_state;
						m_game.m_hud.FadeIn();
					}
					break;

				// Forced stop animation
				case ANIM_STATE.FORCE_STOP_ANIM:
					// The forced stop begins at speed 1 (set where the last frame is detected), so
					// it takes 2 seconds before the proceed trigger is activated.
					m_speed -= (float)elapsed.TotalSeconds * 0.5f;
					if (m_speed <= 0.0f)
					{
						m_speed = 0.0f;
						m_game.ActivateTrigger(m_proceed_trigger);
					}
					break;

				// Fade in HUD
				case ANIM_STATE.FADE_IN_HUD:
					if (m_game.m_hud.m_color.A >= 255)
					{
						m_anim_state = ANIM_STATE.WAIT;
						m_speed = 0.0f;
					}
					break;

				// Waiting
				case ANIM_STATE.WAIT:
					m_speed = 0.0f;
					break;
			}

			// Check key and stuff

			if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y > 0.5f || 
				kbd.IsKeyDown(Keys.Up))
			{
				// Key is down
				if (m_game.m_up_pressed == false)
				{
					m_game.m_up_pressed = true;

					switch (m_anim_state)
					{
						// During the forced stop, pressing up is ignored, so the player cannot
						// resume at the end of the walk.
						case ANIM_STATE.FORCE_STOP_ANIM:
							break;

						case ANIM_STATE.FADE_IN_HUD:
						case ANIM_STATE.WAIT:
							m_anim_state = ANIM_STATE.FADE_OUT_HUD;
							m_game.m_hud.FadeOut();
						break;

						case ANIM_STATE.STOP_ANIM:
							m_anim_state = ANIM_STATE.PLAY_ANIM;
						break;
					}
				}
			}
			else 
			{
				// Releasing up undoes the current step. During a HUD fade-out it fades the HUD
				// back in; while playing it starts slowing down. Other states are left as they
				// are.
				m_game.m_up_pressed = false;

				switch (m_anim_state)
				{
					case ANIM_STATE.FADE_OUT_HUD:
						m_anim_state = ANIM_STATE.FADE_IN_HUD;
						m_game.m_hud.m_state = m_hud_state;
						m_game.m_hud.FadeIn();
					break;

					case ANIM_STATE.PLAY_ANIM:
						m_anim_state = ANIM_STATE.STOP_ANIM;
					break;
				}
			}

			// At zero speed the animation is paused rather than stopped, so it keeps its current
			// frame for the next press.
			if (m_speed > 0.0f)
			{
				m_anim.SetFPS(15.0f * m_speed);
				m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PLAYING;
			}
			else
			{
				m_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_PAUSED;
			}

			// Frame 299 is 300 - 1. FORCE_STOP_ANIM is excluded so that m_speed is set to 1 only
			// once and the slow-down can proceed.
			if (m_anim_state != ANIM_STATE.FORCE_STOP_ANIM && 
				m_anim.m_current_frame >= 300 - 1)
			{
				m_speed = 1.0f;
				m_anim_state = ANIM_STATE.FORCE_STOP_ANIM;
			}
		}

		#region Variables

		private TextureAnimation m_anim;

		protected SoundEffect m_breath;
		protected SoundEffectInstance m_breath_inst;
		/// <summary>
		/// Gives the 3-second delay before the first breath.
		/// </summary>
		protected float m_breath_timer = 3.0f;

		protected bool m_vibrate;
		protected float m_vibration_timer;

		private enum ANIM_STATE
		{
			WAIT = 0, FADE_OUT_HUD, PLAY_ANIM, STOP_ANIM, FORCE_STOP_ANIM, FADE_IN_HUD
		}
		private ANIM_STATE m_anim_state = ANIM_STATE.WAIT;

		/// <summary>
		/// Stays within 0 to 1 through the clamps in Update.
		/// </summary>
		private float m_speed = 0.0f;

		#endregion
	}
}
