/*
 * Runs the opening sequence as its own area. Load registers the walk and turn animations with the
 * content loader, builds the twelve intro views and sets them up. It then fades out the current
 * music, may start looping ambience, and prepares a silent piano loop. The Intro.PianoVolume,
 * FadeOutSound and StopPiano events control the sounds, and the fades are stepped in Update.
 * Pressing Start or Escape raises a yes/no skip prompt, and choosing yes fades the sounds and
 * jumps to Room2_2_1 through a one-off view trigger.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SGSCore;

namespace Game.World.Floor1.Intro
{
    public class Intro : Area
    {
        // sound
        protected SoundEffect m_ambient = null;
        protected SoundEffectInstance m_ambient_instance = null;
        /// <summary>
        /// Tracked apart from the instance so the fade-out in Update counts down from the volume
        /// set at start.
        /// </summary>
        protected float m_ambient_volume = 0;
        protected bool m_fade_out_sound = false;

        protected SoundEffect m_piano = null;
        protected SoundEffectInstance m_piano_instance = null;
        /// <summary>
        /// Starts at zero, so the piano loop stays silent until an Intro.PianoVolume event sets a
        /// level.
        /// </summary>
        protected float m_piano_volume = 0;
        protected bool m_fade_out_piano = false;

        // private
        protected bool m_start_pressed = false;
        /// <summary>
        /// Non-null once the player has chosen to skip, after which Update no longer offers the
        /// skip prompt.
        /// </summary>
        protected ViewTrigger m_skip_intro_trigger = null;
        /// <summary>
        /// While this is true, Update returns early, which pauses the area behind the skip prompt.
        /// </summary>
        protected bool m_ask_skip = false;

        public Intro()
        {
            m_content_path = "World/Floor1/Intro/";
            m_name = "Intro";
        }
        public override void Load(Game game)
        {
            base.Load(game);

            // create anims
            TextureAnimation anim = null;
            
            anim = new TextureAnimation(game, m_CL, m_content_path + "Room1/Animations/View1/", 7, false);
            anim.SetFPS(7.5);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(640, 360, 100);
            m_CL.AddContent(anim);

            anim = new TextureAnimation(game, m_CL, m_content_path + "Room1/Animations/View1to2/", 4, false);
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(640, 360, 50);
            anim.m_start_frame = 1; // exclude first frame
            m_CL.AddContent(anim);

            anim = new TextureAnimation(game, m_CL, m_content_path + "Hallway1/Animations/Walk/", 5, false);
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(320, 180, 311);
            m_CL.AddContent(anim);

            anim = new TextureAnimation(game, m_CL, m_content_path + "Hallway2/Animations/Walk1/", 5, false);
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(320, 180, 300);
            m_CL.AddContent(anim);

            anim = new TextureAnimation(game, m_CL, m_content_path + "Hallway2/Animations/Walk2/", 5, false);
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(320, 180, 300);
            m_CL.AddContent(anim);

            anim = new TextureAnimation(game, m_CL, m_content_path + "Room2/Animations/Walk/", 3, false);
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(320, 180, 150);
            m_CL.AddContent(anim);

            anim = new TextureAnimation(game, m_CL, m_content_path + "Room2/Animations/TurnMW/", 1, false);
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(320, 180, 31);
            m_CL.AddContent(anim);

            anim = new TextureAnimation(game, m_CL, m_content_path + "Room2/Animations/MW/", 3, false);
            anim.SetFPS(15);
            anim.m_frame_smoothing = true;
            anim.UseCombinedFrames(320, 180, 151);
            m_CL.AddContent(anim);

            // create views
            new Room1.Room1_1(m_game, this);
            // Every view is built before SetupViews runs, because each view's Setup looks up its
            // neighbours by name with GetView.
            new Room1.Room1_1_1(m_game, this);
            new Room1.Room1_2(m_game, this);
            new Hallway1.Hallway1_1(m_game, this);
            new Hallway1.Hallway1_1_1(m_game, this);
            new Hallway2.Hallway2_1(m_game, this);
            new Hallway2.Hallway2_1_1(m_game, this);
            new Room2.Room2_1(m_game, this);
            new Room2.Room2_1_1(m_game, this);
            new Room2.Room2_1_2(m_game, this);
            new Room2.Room2_2(m_game, this);
            new Room2.Room2_2_1(m_game, this);

            // setup
            SetupViews();

            // fade music
            m_game.FadeOutMusic();

            // play ambience
            if(m_game.m_game_data.m_view.IndexOf("Room2")==-1)
            {
                // Ambience starts only when the saved view name contains no Room2 and IndexOf
                // returns -1. For example, a saved view of Room1_2 plays it and Room2_1 does not.
                m_ambient = m_CL.LoadSound(m_content_path + "Room1/Sound/ambient");
                m_ambient_instance = m_ambient.CreateInstance();
                m_ambient_instance.IsLooped = true;
                // Plays at a tenth of the sound setting, so a setting of 0.8 gives 0.08; the piano
                // uses the same factor.
                m_ambient_instance.Volume = m_game.m_game_settings.m_sound_volume * 0.1f;
                m_ambient_instance.Play();
                m_ambient_volume = m_ambient_instance.Volume;
            }

            // piano
            m_piano = m_CL.LoadSound(m_content_path + "Sound/pianoslinga");
            m_piano_instance = m_piano.CreateInstance();
            m_piano_instance.IsLooped = true;
            // Created but not played, so the first Intro.PianoVolume event starts it.
            m_piano_instance.Volume = m_piano_volume;
        }
        public override void Clear()
        {
            // destroy skip trigger
            if (m_skip_intro_trigger != null)
            {
                // The skip trigger is created in HandleEvent, so it is cleared here together with
                // the area.
                m_skip_intro_trigger.Clear();
                m_skip_intro_trigger = null;
            }
            // ambience
            m_ambient = null;
            if (m_ambient_instance != null)
            {
                m_ambient_instance.Dispose();
                m_ambient_instance = null;
            }
            // piano
            m_piano = null;
            if (m_piano_instance != null)
            {
                m_piano_instance.Dispose();
                m_piano_instance = null;
            }

            base.Clear();
        }
        public override void Init()
        {
            // Runs base.Init first, then hides the cursor and locks the inventory for the
            // cutscene.
            base.Init();

            // disable cursor
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;
        }
        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);

            // check if start pressed
            switch (s_event)
            {
                case "Intro.onStartPressed":

                    m_ask_skip = true;
                    // The two event names given for yes and no match the cases below.
                    m_game.m_hud.ShowAsk("Skip intro?", "YES", "NO", "Intro.onSkipIntro", "Intro.onNoSkip", true);
                    break;

                case "Intro.onSkipIntro":

                    m_ask_skip = false;
                    // Both sounds fade out over the next frames in Update instead of stopping at
                    // once.
                    HandleEvent("Intro.FadeOutSound");
                    HandleEvent("Intro.StopPiano");
                    // Leads from whatever view is current to Room2_2_1. Keeping it in a field also
                    // blocks any further skip prompt in Update.
                    m_skip_intro_trigger = new ViewTrigger(m_game, m_current_view, GetView("Room2_2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
                    m_game.ActivateTrigger(m_skip_intro_trigger);
                    break;

                case "Intro.onNoSkip":

                    m_ask_skip = false;

                    break;

                case "Intro.FadeOutSound":

                    m_fade_out_sound = true;

                    break;

                case "Intro.StopPiano":

                    m_fade_out_piano = true;

                    break;
            }

            // Matches events that begin with Intro.PianoVolume. The 17 characters of that prefix
            // are cut off and the rest is parsed as a factor, so Intro.PianoVolume0.5 with a sound
            // setting of 1 gives 1 x 0.1 x 0.5 = 0.05.
            if (s_event.IndexOf("Intro.PianoVolume") == 0)
            {
                string number = s_event.Substring(17);
                float vol = float.Parse(number);
                m_piano_instance.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * vol;
                // Starts the loop only if it is not already playing, so repeated volume events
                // just change the level.
                if (m_piano_instance.State != SoundState.Playing)
                    m_piano_instance.Play();
            }
        }
        public override void Update(TimeSpan elapsed)
        {
            // While the prompt is open the area is frozen: base.Update is skipped and vibration is
            // zeroed so the controller stops shaking.
            if (m_ask_skip)
            {
                // reset gamepad vibration
                GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);
                return;
            }
            
            // With no prompt open the frame runs normally, and the cursor and inventory are forced
            // off on every frame, not only in Init.
            base.Update(elapsed);

            // reset inventory and cursor always
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            // check skip
            try
            {
                // Any exception in the input or sound handling below is printed to the console and
                // the frame carries on.
                KeyboardState KB = Keyboard.GetState();

                // Room2_2_1 handles Start and Escape itself, so the prompt is not offered there.
                if (m_current_view.m_name != "Room2_2_1")
                {
                    if (GamePad.GetState(Game.PLAYER_INDEX).Buttons.Start == ButtonState.Pressed || KB.IsKeyDown(Keys.Escape))
                    {
                        // Edge detection makes the prompt fire once per press, because
                        // m_start_pressed clears only in a frame where both keys are up.
                        if (!m_start_pressed)
                        {
                            m_start_pressed = true;

                            // Once a skip is under way the trigger is set, so pressing again
                            // raises no new prompt.
                            if (m_skip_intro_trigger == null)
                                m_game.HandleEvent("Intro.onStartPressed");
                        }
                    }
                    else
                    {
                        m_start_pressed = false;
                    }
                }

                // fade out piano?
                if (m_fade_out_piano)
                {
                    float volume = m_piano_instance.Volume;

                    // Volume drops by one per second. For example, from 0.05 at about 60 frames
                    // per second it reaches zero after three frames, and then the loop is stopped.
                    volume -= (float)elapsed.TotalSeconds;

                    if (volume <= 0)
                    {
                        volume = 0;
                        m_piano_instance.Stop();
                        m_fade_out_piano = false;
                    }
                    m_piano_instance.Volume = volume;
                }

                // fade out ambient?
                if (m_fade_out_sound)
                {
                    m_ambient_volume -= (float)elapsed.TotalSeconds;

                    if (m_ambient_volume <= 0)
                    {
                        m_ambient_volume = 0;
                        m_ambient_instance.Stop();
                        m_fade_out_sound = false;
                    }
                    m_ambient_instance.Volume = m_ambient_volume;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
