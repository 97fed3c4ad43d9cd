/*
 * Area for the first-floor hallway that preloads animations chosen by saved game states, builds
 * its views, and switches between a looping ambient sound and the second music track. The saved
 * "Music" state tracks which one is active: "0" for ambient and "2" for music. Load picks the
 * first value by whether the saved view name starts with "Closet", and Init plays the ambient in
 * that case. HandleEvent switches on request, and Update fades the ambient out after a switch to
 * music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;
using System;
using Game.World.Floor1.Hallway.Closet;
using Game.World.Floor1.Hallway.LeftRoom;

namespace Game.World.Floor1.Hallway
{       
    public class Hallway : Area
    {
        SoundEffect m_ambient;
        SoundEffectInstance m_ambient_inst;
        /// <summary>
        /// Current ambient level during a fade; copied from the instance volume whenever that
        /// volume is reset, and lowered in Update while m_fade_out_ambient is true.
        /// </summary>
        float m_ambient_volume;
        bool m_fade_out_ambient;

        public Hallway()
        {
            m_content_path = "World/Floor1/Hallway/";
            m_name = "Floor1.Hallway";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            TextureAnimation l_anim = null;
            // This animation is always added; the three below are added only if their saved state
            // matches at the time Load runs.
            l_anim = new TextureAnimation(game, m_CL, m_content_path + "Animations/View3/", 3, false);
            l_anim.SetFPS(3.75f);
            l_anim.m_frame_smoothing = true;
            l_anim.UseCombinedFrames(640, 360, 31);
            m_CL.AddContent(l_anim);

            if(m_game.m_game_data.GetState("Floor1.Hallway.FrontView_1.DollState") != "")
            {
                l_anim = new TextureAnimation(game, m_CL, m_content_path + "Animations/View3_broken_bars/", 3, false);
                l_anim.SetFPS(3.75f);
                l_anim.m_frame_smoothing = true;
                l_anim.UseCombinedFrames(640, 360, 31);
                m_CL.AddContent(l_anim);
            }

            if (m_game.m_game_data.GetState("Floor1.Hallway.Spirit") == "1")
            {
                l_anim = new TextureAnimation(game, m_CL, m_content_path + "Animations/Spirit/", 2, false);
                // Half the rate of the view animations: 3.75 / 2 = 1.875 frames per second.
                l_anim.SetFPS(3.75f / 2);
                l_anim.m_frame_smoothing = true;
                l_anim.UseCombinedFrames(640, 360, 20);
                m_CL.AddContent(l_anim);
            }

            if (m_game.m_game_data.GetState("Floor2.Hallway.Blood") == "1")
            {
                l_anim = new TextureAnimation(game, m_CL, m_content_path + "Closet/Animations/Blood/", 2, false);
                l_anim.SetFPS(3.75f / 2);
                l_anim.m_frame_smoothing = true;
                l_anim.UseCombinedFrames(640, 360, 20);
                m_CL.AddContent(l_anim);
            }

            // The views are built with this area and not kept in locals; SetupViews runs only
            // after all of them exist.
            new FrontView_1(m_game, this);
            new FrontView_1_1(m_game, this);
            new FrontView_1_2(m_game, this);
            new FrontView_1_Doll(m_game, this);
            new LeftView_1(m_game, this);
            new BackView_1(m_game, this);
            new RightView_1(m_game, this);
            new RightView_1_Door(m_game, this);

            new global::Game.World.Floor1.Hallway.Closet.Closet_1(m_game, this);
            new global::Game.World.Floor1.Hallway.Closet.Closet_1_1(m_game, this);
            new global::Game.World.Floor1.Hallway.Closet.Closet_2(m_game, this);

            new global::Game.World.Floor1.Hallway.LeftRoom.LeftRoom_1(m_game, this);
            new global::Game.World.Floor1.Hallway.LeftRoom.LeftRoom_1_1(m_game, this);
            new global::Game.World.Floor1.Hallway.LeftRoom.LeftRoom_2(m_game, this);

            SetupViews();

            m_game.m_game_menu_enabled = true;

            m_ambient = m_CL.LoadSound("World/Floor1/Intro/Room1/Sound/ambient");
            m_ambient_inst = m_ambient.CreateInstance();
            m_ambient_inst.IsLooped = true;
            // The ambient level is a tenth of the sound setting; a setting of 5 gives 0.5, which
            // m_ambient_volume copies as the start level for a fade.
            m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
            m_ambient_volume = m_ambient_inst.Volume;

            // IndexOf == 0 means the saved view name starts with "Closet", for example "Closet_1",
            // which selects ambient state "0"; any other view selects music state "2".
            if (m_game.m_game_data.m_view.IndexOf("Closet") == 0 )
            {
                m_game.m_game_data.SetState("Music", "0");
            }
            else
            {
                m_game.m_game_data.SetState("Music", "2");
            }
        }

        public override void Clear()
        {
            m_ambient = null;
            if (m_ambient_inst != null)
            {
                m_ambient_inst.Dispose();
                m_ambient_inst = null;
            }

            base.Clear();
        }

        public override void Init()
        {
            // Uses the same prefix test as Load, matching the choice Load made for the Music
            // state.
            if (m_game.m_game_data.m_view.IndexOf("Closet") == 0)
            {
                m_ambient_inst.Play();
            }

            base.Init();

            if (m_game.m_game_data.GetState("Floor1.Hallway.Spirit") == "1")
            {
                m_game.m_show_cursor = false;
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "onPlayAmbient":
                    // Guarded by the current state, so repeating the event while the ambient is
                    // active does nothing. Clearing m_fade_out_ambient stops a fade still running
                    // from an earlier switch to music.
                    if (m_game.m_game_data.GetState("Music") != "0")
                    {
                        m_game.m_game_data.SetState("Music", "0");
                        m_game.FadeOutMusic();
                        m_fade_out_ambient = false;
                        m_ambient_inst.Play();
                        m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
                        m_ambient_volume = m_ambient_inst.Volume;
                    }
                    break;

                case "onPlayMusic":
                    if (m_game.m_game_data.GetState("Music") != "2")
                    {
                        // The ambient is not stopped here; Update fades it out over the following
                        // frames.
                        m_fade_out_ambient = true;
                        m_game.m_game_data.SetState("Music", "2");
                        m_game.PlayMusic(m_game.m_music2);
                        m_game.FadeInMusic();
                    }
                    break;

                case "VolumeChanged":
                    // Also resets m_ambient_volume, so a fade in progress continues downward from
                    // the new level.
                    m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
                    m_ambient_volume = m_ambient_inst.Volume;
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Any exception from the fade is written to the console, and the update carries on.
            try
            {
                if (m_fade_out_ambient)
                {
                    // Drops by one unit per second: starting from 0.5, the ambient reaches 0 after
                    // half a second, and then it is stopped and the fade flag is cleared.
                    m_ambient_volume -= (float)elapsed.TotalSeconds;
                    if (m_ambient_volume <= 0)
                    {
                        m_ambient_volume = 0;
                        m_ambient_inst.Stop();
                        m_fade_out_ambient = false;
                    }
                    m_ambient_inst.Volume = m_ambient_volume;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
