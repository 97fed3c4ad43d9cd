/*
 * Builds and runs the second floor area: Load registers its texture animations, constructs the
 * hallway and room views against this area, wires them with SetupViews and prepares two looping
 * sounds, ambient and rope. A shared "Music" game-state key records which track owns the audio,
 * "1" for music and "0" for ambient, and the onPlayAmbient and onPlayMusic events switch only when
 * the key differs. Switching to music sets a flag that Update uses to ramp the ambient down. Init
 * re-applies cursor and rope-sound state from game data.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game.World.Floor2.Hallway;
using Game.World.Floor2.Room1;
using Game.World.Floor2.Room2;

namespace Game.World.Floor2
{
    public class Floor2 : Area
    {
        public Floor2()
        {
            m_content_path = "World/Floor2/";
            m_name = "Floor2";
        }

        public override void Load(Game game)
        {
            base.Load(game);

            TextureAnimation temp = null;
            // Each animation reads a combined frame sheet; the FPS values are halvings of 15 (7.5,
            // 3.75, 1.875), so the slow hallway loops advance at a fraction of the room
            // animations' rate.
            temp = new TextureAnimation(game, m_CL, m_content_path + "Hallway/Animations/View1/", 2, false);
            temp.SetFPS(3.75);
            temp.m_frame_smoothing = true;
            temp.UseCombinedFrames(640, 360, 26);
            m_CL.AddContent(temp);

            temp = new TextureAnimation(game, m_CL, m_content_path + "Hallway/Animations/Rope/", 4, false);
            temp.SetFPS(7.5);
            temp.m_frame_smoothing = true;
            temp.UseCombinedFrames(640, 360, 50);
            m_CL.AddContent(temp);

            temp = new TextureAnimation(game, m_CL, m_content_path + "Hallway/Animations/Blood/", 2, false);
            temp.SetFPS(1.875);
            temp.m_frame_smoothing = true;
            temp.UseCombinedFrames(640, 170, 40);
            m_CL.AddContent(temp);

            temp = new TextureAnimation(game, m_CL, m_content_path + "Room1/Animations/Fan/", 1, false);
            temp.SetFPS(15.0);
            temp.m_frame_smoothing = true;
            temp.UseCombinedFrames(343, 78, 39);
            m_CL.AddContent(temp);

            temp = new TextureAnimation(game, m_CL, m_content_path + "Room1/Animations/Ball/", 1, false);
            temp.SetFPS(15.0);
            temp.m_frame_smoothing = true;
            temp.UseCombinedFrames(640, 360, 12);
            m_CL.AddContent(temp);

            temp = new TextureAnimation(game, m_CL, m_content_path + "Room1/Animations/Key/", 1, false);
            temp.SetFPS(15.0);
            temp.m_frame_smoothing = true;
            temp.UseCombinedFrames(640, 360, 12);
            m_CL.AddContent(temp);

            temp = new TextureAnimation(game, m_CL, m_content_path + "Room2/Animations/EmilyLisey/", 2, false);
            temp.SetFPS(15.0);
            temp.m_frame_smoothing = true;
            temp.UseCombinedFrames(320, 180, 100);
            m_CL.AddContent(temp);

            temp = new TextureAnimation(game, m_CL, m_content_path + "Room2/Animations/Hangman/", 2, false);
            temp.SetFPS(7.5);
            temp.m_frame_smoothing = true;
            temp.UseCombinedFrames(640, 360, 25);
            m_CL.AddContent(temp);

            // construct hallway views
            new Hallway_1(m_game, this);
            new Hallway_2(m_game, this);
            new Hallway_2_1(m_game, this);
            new Hallway_2_1_1(m_game, this);

            // construct room1 views
            new Room1_1(m_game, this);
            new Room1_1_Fireplace(m_game, this);
            new Room1_2(m_game, this);
            new Room1_2_1(m_game, this);
            new Room1_2_1_1(m_game, this);
            new Room1_2_2(m_game, this);
            new Room1_3(m_game, this);

            // construct room2 views
            new Room2_1(m_game, this);
            new Room2_1_1(m_game, this);
            new Room2_2(m_game, this);
            new Room2_2_Lock(m_game, this);
            new Room2_2_LockPuzzle(m_game, this);
            new Room2_2_Box(m_game, this);
            new Room2_2_BoxOpen(m_game, this);
            new Room2_2_Table(m_game, this);
            new Room2_3(m_game, this);

            SetupViews();

            m_game.m_game_menu_enabled = true;

            // construct ambient
            m_ambient = m_CL.LoadSound("World/Floor1/Intro/Room1/Sound/ambient");
            m_ambient_inst = m_ambient.CreateInstance();
            m_ambient_inst.IsLooped = true;
            m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
            m_ambient_volume = m_ambient_inst.Volume;

            // contruct rope sound
            m_rope_sound = m_CL.LoadSound(m_content_path + "Room2/Sound/repljud");
            m_rope_sound_inst = m_rope_sound.CreateInstance();
            m_rope_sound_inst.IsLooped = true;
            // The rope loop is further scaled by m_rope_sound_volume: with setting 1.0 it plays at
            // 1.0 * 0.1 * 0.2 = 0.02.
            m_rope_sound_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_rope_sound_volume;

            // Marking music as active means the first onPlayAmbient in this area goes through its
            // switch.
            m_game.m_game_data.SetState("Music", "1");
        }

        public override void Clear()
        {
            m_ambient = null;
            if (m_ambient_inst != null)
            {
                m_ambient_inst.Dispose();
                m_ambient_inst = null;
            }
            m_rope_sound = null;
            m_rope_sound_inst.Dispose();
            m_rope_sound_inst = null;

            base.Clear();
        }

        public override void Init()
        {
            base.Init();

            // A substring match on the view name held in game data, so any view whose name
            // contains Room2, such as Room2_2_Lock, starts the rope loop.
            if (m_game.m_game_data.m_view.IndexOf("Room2") != -1)
            { 
                HandleEvent("onPlayRopeSound");
            }

            // With the rope state at "1" and the note held, the cursor stays hidden.
            if (m_game.m_game_data.GetState("Floor2.Hallway.RopeState") == "1" &&
                m_game.m_inventory.FindItem("Note"))
            {
                m_game.m_show_cursor = false;
            }

            // This check runs after the rope sound may have been started above, so when the
            // EmilyLisey state is "1" in Room2_1 the stop wins and the cursor is hidden.
            if (m_game.m_game_data.GetState("Floor2.Room2_1.EmilyLisey") == "1" &&
                m_current_view.m_name == "Room2_1")
            {
                m_game.m_show_cursor = false;
                HandleEvent("onStopRopeSound");
            }
        }

        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "onPlayAmbient":
                    // Only acts when the key is not already "0", so repeated events don't restart
                    // the loop; it also cancels any ambient fade still running from an earlier
                    // switch.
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
                    if (m_game.m_game_data.GetState("Music") != "1")
                    {
                        // The ambient is not stopped here; Update lowers it to zero and then stops
                        // it.
                        m_fade_out_ambient = true;
                        m_game.m_game_data.SetState("Music", "1");
                        m_game.PlayMusic(m_game.m_music2);
                        m_game.FadeInMusic();
                    }
                    break;

                case "onPlayRopeSound":
                    if (m_rope_sound_inst.State == SoundState.Playing)
                        break;
                    m_rope_sound_inst.Play();
                    m_rope_sound_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_rope_sound_volume;
                    break;

                case "onStopRopeSound":
                    m_rope_sound_inst.Stop();
                    break;

                case "VolumeChanged":
                    // Recomputes both volumes from the new setting; resetting m_ambient_volume
                    // also makes a fade in progress continue from the new level.
                    m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
                    m_ambient_volume = m_ambient_inst.Volume;
                    m_rope_sound_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_rope_sound_volume;
                    break;
            }

            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            try
            {
                if (m_fade_out_ambient)
                {
                    // Lowers volume by one unit per second of elapsed time, e.g. from 0.08 it
                    // reaches zero in about 0.08 seconds, when the instance is stopped and the
                    // flag cleared.
                    m_ambient_volume -= (float)elapsed.TotalSeconds;
                    if (m_ambient_volume <= 0)
                    {
                        // Clamped to 0 before assigning, since SoundEffectInstance.Volume rejects
                        // values outside 0 to 1.
                        m_ambient_volume = 0;
                        m_ambient_inst.Stop();
                        m_fade_out_ambient = false;
                    }
                    m_ambient_inst.Volume = m_ambient_volume;
                }
            }
            catch (Exception e)
            {
                // Any exception from the sound calls is only written to the console, so the frame
                // goes on.
                Console.WriteLine(e.Message);
            }
        }

        private SoundEffect m_ambient;
        private SoundEffectInstance m_ambient_inst;
        private float m_ambient_volume;
        private bool m_fade_out_ambient;

        private SoundEffect m_rope_sound;
        private SoundEffectInstance m_rope_sound_inst;
        private float m_rope_sound_volume = 0.2f;
    }
}
