/*
 * Runs the Floor1.Apartment2 area. Load preloads spirit animations chosen by saved game-state
 * flags, builds the bedroom and bathroom rooms, and loads the ambient loop plus the spirit and
 * bash sounds. The saved "Music" state switches between the looping ambient ("0") and the game
 * music ("3"); HandleEvent flips it, and Update fades the ambient out after a switch to music.
 * While m_spirit_sounds is set, Update also plays random spirit sounds one after another, plus a
 * delayed bash sound. Load must run before Init, HandleEvent and Update, which use the instances
 * it creates, and Clear releases them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using SGSCore;

namespace Game.World.Floor1.Apartment2
{
    public class Apartment2 : Area
    {
        private SoundEffect m_ambient;
        private SoundEffectInstance m_ambient_inst;
        /// <summary>
        /// Current ambient volume during a fade. It is set equal to the instance volume whenever
        /// that volume is assigned, so a fade starts from the current level.
        /// </summary>
        private float m_ambient_volume;
        /// <summary>
        /// Set by onPlayMusic, after which Update lowers the ambient until it stops; onPlayAmbient
        /// clears it.
        /// </summary>
        private bool m_fade_out_ambient;

        public Apartment2()
        {
            m_content_path = "World/Floor1/Apartment2/";
            m_name = "Floor1.Apartment2";
        }

        public override void Load(Game game)
        {
            // base.Load runs first because the code below reads m_game and m_CL, which this class
            // never assigns.
            base.Load(game);

            // Animations
            TextureAnimation anim;

            // The bathroom spirit animations load when the spirit state is empty or "1", and the
            // bedroom ghost loads when it is "2" or the bathroom note state is "1". With spirit
            // "1" and note "1", both sets load.
            if ( m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "" ||
                m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "1" )
            {
                // Spirit
                anim = new TextureAnimation( game, m_CL, m_content_path+"Bathroom/Animations/Spirit_idle/", 2, false );
                anim.SetFPS(15);
                anim.m_frame_smoothing = true;
                anim.UseCombinedFrames(640, 360, 20);
                m_CL.AddContent(anim);

                // Spirit
                anim = new TextureAnimation(game, m_CL, m_content_path + "Bathroom/Animations/Spirit_idle_zoom/", 2, false);
                anim.SetFPS(15);
                anim.m_frame_smoothing = true;
                anim.UseCombinedFrames(640, 360, 20);
                m_CL.AddContent(anim);


                // Spirit1
                anim = new TextureAnimation(game, m_CL, m_content_path + "Bathroom/Animations/Spirit1/", 2, false);
                anim.SetFPS(15);
                anim.m_frame_smoothing = true;
                anim.UseCombinedFrames(640, 360, 30);
                m_CL.AddContent(anim);
                // Spirit1 Zoom
                anim = new TextureAnimation(game, m_CL, m_content_path + "Bathroom/Animations/Spirit1_zoom/", 2, false);
                anim.SetFPS(15);
                anim.m_frame_smoothing = true;
                anim.UseCombinedFrames(640, 360, 30);
                m_CL.AddContent(anim);


                // Spirit bash absorb
                anim = new TextureAnimation(game, m_CL, m_content_path + "Bathroom/Animations/Spirit_wallbash/", 2, false);
                anim.SetFPS(15);
                anim.m_frame_smoothing = true;
                anim.UseCombinedFrames(640, 360, 20);
                m_CL.AddContent(anim);
                // Spirit bash absorb ZOOM
                anim = new TextureAnimation(game, m_CL, m_content_path + "Bathroom/Animations/Spirit_wallbash_zoom/", 2, false);
                anim.SetFPS(15);
                anim.m_frame_smoothing = true;
                anim.UseCombinedFrames(640, 360, 20);
                m_CL.AddContent(anim);
            }
            if( m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "2" ||
                m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom_1.Note") == "1" )
            {
                // Child ghost
                anim = new TextureAnimation(game, m_CL, m_content_path + "Bedroom/Animations/Spirit/", 2, false);
                anim.SetFPS(30);
                anim.m_frame_smoothing = true;
                anim.UseCombinedFrames(640, 360, 16);
                m_CL.AddContent(anim);
            }

            global::Game.World.Floor1.Apartment2.Bedroom.Bedroom_1 bedroom_room = new global::Game.World.Floor1.Apartment2.Bedroom.Bedroom_1(m_game, this);
            global::Game.World.Floor1.Apartment2.Bedroom.Bedroom_1_1 bedroom_room1 = new global::Game.World.Floor1.Apartment2.Bedroom.Bedroom_1_1(m_game, this);
            // Bedroom_1_2 is created only when this Floor1.Apartment1 key is non-empty; it reads
            // Apartment1's state, not this area's.
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1.BedState") != "")
                    {
                global::Game.World.Floor1.Apartment2.Bedroom.Bedroom_1_2 bedroom_room2 = new global::Game.World.Floor1.Apartment2.Bedroom.Bedroom_1_2(m_game, this);
            }
            global::Game.World.Floor1.Apartment2.Bedroom.Bedroom_2 bedroom_room3 = new global::Game.World.Floor1.Apartment2.Bedroom.Bedroom_2(m_game, this);
            global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1 bathroom_room1 = new global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1(m_game, this);
            global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_1 bathroom_room2 = new global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_1(m_game, this);
            global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_1_1 bathroom_room3 = new global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_1_1(m_game, this);
            global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_1_2 bathroom_room4 = new global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_1_2(m_game, this);
            global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_1_2_1 bathroom_room5 = new global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_1_2_1(m_game, this);
            global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_2 bathroom_room6 = new global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_1_2(m_game, this);
            global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_2 bathroom_room7 = new global::Game.World.Floor1.Apartment2.Bathroom.Bathroom_2(m_game, this);


            SetupViews();
            // enable the inventory system
            m_game.m_game_menu_enabled = true;

            // Ambient
            m_ambient = m_CL.LoadSound("World/Floor1/Intro/Room1/Sound/ambient");
            // The ambient instance loops, with the settings volume times 0.1 as its volume (a
            // setting of 5 gives 0.5). It is not played here; Init starts it.
            m_ambient_inst = m_ambient.CreateInstance();
            m_ambient_inst.IsLooped = true;
            m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
            m_ambient_volume = m_ambient_inst.Volume;

            // IndexOf(...) == 0 means the saved view name starts with "Bathroom". For example,
            // "Bathroom_1_1" gives 0 and sets Music to "0" for the ambient, while "Bedroom_1"
            // gives -1 and sets "3" for music. Init uses the same test.
            if (m_game.m_game_data.m_view.IndexOf("Bathroom")==0)
            {
                m_game.m_game_data.SetState("Music", "0");
            }
            else
            {
                m_game.m_game_data.SetState("Music", "3");
            }
            // Bathroom sounds
            m_spirit1 = m_CL.LoadSound("World/Floor1/Apartment2/Bathroom/Sound/spirit1");
            m_spirit2 = m_CL.LoadSound("World/Floor1/Apartment2/Bathroom/Sound/spirit2");
            m_spirit3 = m_CL.LoadSound("World/Floor1/Apartment2/Bathroom/Sound/spirit3");
            m_spirit4 = m_CL.LoadSound("World/Floor1/Apartment2/Bathroom/Sound/spirit4");

            m_bash = m_CL.LoadSound("World/Floor1/Apartment2/Bathroom/Sound/bash");
        }
        public override void Clear()
        {
            // The instances are disposed and every sound reference is dropped before base.Clear,
            // which runs last.
            m_ambient = null;
            if (m_ambient_inst != null)
            {
                m_ambient_inst.Dispose();
                m_ambient_inst = null;
            }

            // Bathroom sounds
            m_spirit1 = null;
            m_spirit2 = null;
            m_spirit3 = null;
            m_spirit4 = null;

            m_bash = null;

            if (m_spirit_sound_inst != null)
            {
                m_spirit_sound_inst.Dispose();
                m_spirit_sound_inst = null;
            }


            base.Clear();
        }
        public override void Init()
        {
            // The ambient starts only when the area is entered in a bathroom view, matching the
            // Music state that Load set.
            if (m_game.m_game_data.m_view.IndexOf("Bathroom") == 0)
            {
                m_ambient_inst.Play();
            }
            base.Init();
        }
        // Handle area events
        public override void HandleEvent(string s_event)
        {
            switch( s_event)
            {
                case "onPlayAmbient":
                    // Guarded by the Music state so a repeated event does not restart the loop. It
                    // also cancels any fade that onPlayMusic began and resets the volume, which a
                    // fade may have lowered.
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
                    // Spirit sounds are switched off on every onPlayMusic, even when the music is
                    // already on.
                    m_spirit_sounds = false;
                    if (m_game.m_game_data.GetState("Music") != "3")
                    {
                        // Starts the ambient fade in Update and plays m_game.m_music2, the same
                        // field the Trailer constructor fills.
                        m_fade_out_ambient = true;
                        m_game.m_game_data.SetState("Music", "3");
                        m_game.PlayMusic(m_game.m_music2);
                        m_game.FadeInMusic();
                    }
                    break;
                case "VolumeChanged":
                    // Also resets m_ambient_volume, so a running fade continues from the new
                    // level.
                    m_ambient_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
                    m_ambient_volume = m_ambient_inst.Volume;
                    break;
                case "onPlaySpiritSound":
                    // This only raises the flag; Update picks and plays the sounds.
                    if (m_spirit_sounds) break;
                    m_spirit_sounds = true;
                    break;
                case "onPlayBashSound":
                    // Update counts this down only while m_spirit_sounds is set, so with spirit
                    // sounds off the bash waits until they start.
                    m_bash_sound_timer = 0.3f;
                    break;
                case "onStopSpiritSound":
                    m_spirit_sounds = false;
                    break;
            }
            // base.HandleEvent runs for every event, after this area's own handling.
            base.HandleEvent(s_event);
        }
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            try
            {
                // fade out ambient sound
                if (m_fade_out_ambient == true)
                {
                    // The volume drops 1.0 per second, so an ambient at 0.5 is silent and stopped
                    // after 0.5 s.
                    m_ambient_volume -= (float)elapsed.TotalSeconds;
                    if (m_ambient_volume <= 0)
                    {
                        m_ambient_volume = 0;
                        m_ambient_inst.Stop();
                        m_fade_out_ambient = false;
                    }
                    m_ambient_inst.Volume = m_ambient_volume;
                }
               
                if (m_spirit_sounds == true)
                {
                    if (m_bash_sound_timer > 0)
                    {
                        m_bash_sound_timer -= (float)elapsed.TotalSeconds;
                        if (m_bash_sound_timer <= 0)
                        {
                            m_bash_sound_timer = 0;
                            // The bash plays without a second argument in Bathroom_1_1 and with an
                            // extra 0.5 argument in other views, matching the halved spirit volume
                            // below.
                            if (m_current_view.m_name == "Bathroom_1_1")
                            {
                                m_game.PlaySound(m_bash);
                            }
                            else
                            {
                                m_game.PlaySound(m_bash, 0.5f);
                            }
                        }
                    }
                    // A new spirit sound starts only when none exists or the last one has stopped,
                    // so the sounds play back to back rather than overlapping.
                    if (m_spirit_sound_inst == null || m_spirit_sound_inst.State == SoundState.Stopped)
                    {
                        int rand_sound = m_game.GetRandom(1, 4);

                        // avoid same sequence
                        if (rand_sound == m_prev_spirit_sound)
                        {
                            rand_sound++;
                            if (rand_sound > 4) rand_sound = 1;
                        }

                        m_prev_spirit_sound = rand_sound;

                        SoundEffect _sound = null;

                        switch (rand_sound)
                        {
                            case 1: _sound = m_spirit1; break;
                            case 2: _sound = m_spirit2; break;
                            case 3: _sound = m_spirit3; break;
                            case 4: _sound = m_spirit4; break;
                        }

                        // The finished instance is disposed before the next one is created.
                        if (m_spirit_sound_inst != null)
                        {
                            m_spirit_sound_inst.Dispose();
                            m_spirit_sound_inst = null;
                        }

                        // A number outside 1..4 leaves _sound null; nothing plays, and the next
                        // frame tries again.
                        if (_sound != null)
                        {
                            m_spirit_sound_inst = _sound.CreateInstance();
                            // The volume is the settings volume times 0.1 in Bathroom_1_1 and half
                            // that elsewhere: a setting of 10 gives 1.0 there and 0.5 in other
                            // views.
                            if (m_current_view.m_name == "Bathroom_1_1")
                            {
                                m_spirit_sound_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
                            }
                            else
                            {
                                m_spirit_sound_inst.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * 0.5f;
                            }
                            m_spirit_sound_inst.Play();
                        }
                    }
                }

            } catch ( Exception e )
            {
                Console.WriteLine( e.Message );
            }
        }
        #region Bathroom
        private SoundEffect m_spirit1;
        private SoundEffect m_spirit2;
        private SoundEffect m_spirit3;
        private SoundEffect m_spirit4;
        private SoundEffect m_bash;
        private SoundEffectInstance m_spirit_sound_inst;
        /// <summary>
        /// Number of the last spirit sound, 1 to 4, used to avoid picking the same one twice in a
        /// row.
        /// </summary>
        private int m_prev_spirit_sound;
        /// <summary>
        /// True from onPlaySpiritSound until onStopSpiritSound or onPlayMusic.
        /// </summary>
        private bool m_spirit_sounds;
        /// <summary>
        /// Seconds left until the bash sound plays; 0 means none is pending.
        /// </summary>
        private float m_bash_sound_timer;
        #endregion
    }
}
