/*
 * Sets up the apartment area: it loads the doll animations and views, and switches between a
 * looping ambient sound in the bathroom and music everywhere else. Load builds everything and
 * picks the music state from the current view. Init starts the ambient if that view is a bathroom
 * one. HandleEvent swaps the sound when the bathroom is entered or left, and Update fades the
 * ambient out after leaving. Music state "0" marks bathroom sound and "2" marks music, so each
 * event acts only when the state is not already its own.
 */
using System;
using SGSCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Apartment1 {
	public class Apartment1 : Area {
		private SoundEffect m_ambient;
		private SoundEffectInstance m_ambient_inst;
		private float m_ambient_volume;
		private bool m_fade_out_ambient;

		public Apartment1() {
			m_content_path = "World/Floor1/Apartment1/";
			m_name = "Floor1.Apartment1";
		}

		public override void Load(Game game) {
			base.Load(game);
			TextureAnimation ta = null;

			// The three doll animations are loaded only when the doll state is "2" or "3", which
			// is the same test that adds the doll parts view below.
			if(m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "2" || m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "3")  {
				ta = new TextureAnimation(game, m_CL, m_content_path + "Bedroom/Animations/DollParts/", 4, false);
				ta.UseCombinedFrames(640, 360, 50);
				m_CL.AddContent(ta);

				ta = new TextureAnimation(game, m_CL, m_content_path + "Bedroom/Animations/DollEyes/", 1, false);
				ta.SetFPS(7.5);
				ta.UseCombinedFrames(640, 360, 6);
				m_CL.AddContent(ta);

				ta = new TextureAnimation(game, m_CL, m_content_path + "Bedroom/Animations/DollEyesZoom/", 1, false);
				ta.SetFPS(7.5);
				ta.m_frame_smoothing = true;
				ta.UseCombinedFrames(640, 360, 6);
				m_CL.AddContent(ta);
			}

			new Bedroom.Bedroom_1(m_game, this);
			new Bedroom.Bedroom_1_1(m_game, this);

			if(m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "2" || m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState") == "3")  {
				new Bedroom.Bedroom_1_1_DollParts(m_game, this);
			}

			new Bedroom.Bedroom_1_2(m_game, this);
			new Bedroom.Bedroom_1_2_1(m_game, this);
			new Bedroom.Bedroom_2(m_game, this);
			new Bedroom.Bedroom_3(m_game, this);

			new Bathroom.Bathroom_1(m_game, this);
			new Bathroom.Bathroom_1_1(m_game, this);
			new Bathroom.Bathroom_2(m_game, this);

			SetupViews();

			m_game.m_game_menu_enabled = true;

			//SETUP AMBIENT
			m_ambient = m_CL.LoadSound("World/Floor1/Intro/Room1/Sound/ambient");
			m_ambient_inst = m_ambient.CreateInstance();
			m_ambient_inst.IsLooped = true;
			// The ambient plays at a tenth of the sound setting, so a setting of 0.8 gives 0.08;
			// m_ambient_volume keeps that level as the starting point for the fade.
			m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
			m_ambient_volume = m_ambient_inst.Volume;

			//SETUP AUDIO STATE
			if(this.m_game.m_game_data.m_view.IndexOf("Bathroom") == 0)  {
				m_game.m_game_data.SetState("Music", "0");
			} else{
				m_game.m_game_data.SetState("Music", "2");
			}
		}

		public override void Clear() {
			m_ambient = null;
			// The instance is disposed and set to null here, while the sound effect reference is
			// only dropped.
			if(m_ambient_inst != null)  {
				m_ambient_inst.Dispose();
				m_ambient_inst = null;
			}

			base.Clear();
		}

		public override void Init() {
			if(this.m_game.m_game_data.m_view.IndexOf("Bathroom") == 0)  {
				m_ambient_inst.Play();
			}

			base.Init();
		}

		public override void HandleEvent(string s_event) {
			switch(s_event) {
				case "onEnterBathroom": {
					if(m_game.m_game_data.GetState("Music") != "0")  {
						m_game.m_game_data.SetState("Music", "0");
						m_game.FadeOutMusic();

						this.m_fade_out_ambient = false;
						m_ambient_inst.Play();
						m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
						m_ambient_volume = m_ambient_inst.Volume;
					}

					break;
				}
				case "onLeaveBathroom": {
					if(m_game.m_game_data.GetState("Music") != "2")  {
						// The ambient is not stopped here; Update lowers it over the following
						// frames.
						this.m_fade_out_ambient = true;

						m_game.m_game_data.SetState("Music", "2");
						m_game.PlayMusic(m_game.m_music2);

						m_game.FadeInMusic();
					}

					break;
				}
				case "VolumeChanged": {
					m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
					m_ambient_volume = m_ambient_inst.Volume;

					break;
				}
			}

			base.HandleEvent(s_event);
		}

		public override void Update(TimeSpan elapsed) {
			base.Update(elapsed);

			try {
				if(this.m_fade_out_ambient)  {
					// Volume falls by one unit per second, so a starting level of 0.08 reaches
					// zero after about 0.08 seconds; then the loop is stopped and the flag is
					// cleared.
					this.m_ambient_volume -= (float) elapsed.TotalSeconds;
					if(this.m_ambient_volume <= 0)  {
						this.m_ambient_volume = 0;
						this.m_ambient_inst.Stop();

						this.m_fade_out_ambient = false;
					}
					this.m_ambient_inst.Volume = this.m_ambient_volume;
				}
			} catch(Exception e) {
				Console.WriteLine(e.Message);
			}
		}
	}
}
