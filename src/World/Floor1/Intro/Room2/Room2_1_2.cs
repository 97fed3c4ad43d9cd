/*
 * Plays a scripted moment of the intro with no player control. Reset locks input, switches to the
 * dark picture while fading in from the doll picture, starts music track 3 and stops the piano.
 * Each finished fade drives the next step in onFadeFromSceneFinished: first a flash into the lit
 * picture with its sound, then the left trigger into Room2_2. Update makes the gamepad rumble in
 * step with the first fade.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SGSCore;

namespace Game.World.Floor1.Intro.Room2
{
    class Room2_1_2 : View
    {
        // sound
        protected SoundEffect m_sound_flash = null;

        public Room2_1_2(Game game, Area room)
            : base(game, room)
        {
            m_name = "Room2_1_2";
            // Scene order matters: 0 is faded from at Reset, 1 is dark and 2 is lit, and
            // onFadeFromSceneFinished switches on these indices.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/doll")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view_doll_dark")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view_doll_dark_martin")));
            // Fetched by the path the area registered it under in Load, and the cast assumes that
            // content is a TextureAnimation.
            m_left_animation = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Room2/Animations/TurnMW/");
            m_sound_flash = m_room.m_CL.LoadSound(m_room.m_content_path + "Room2/Sound/wallace_flash");

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }
        public override void Clear()
        {
            // sound
            m_sound_flash = null;
            base.Clear();
        }
        public override void Setup()
        {
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.LEFT);
        }
        public override void Reset()
        {
            base.Reset();
            m_game.m_input_enabled = false;
            m_game.m_show_cursor = false;
            m_game.m_inventory_enabled = false;

            // start in darkness this time
            ChangeScene(1);
            FadeFromScene(0, 64);

            // play music
            m_game.m_game_data.SetState("Music", "3");
            m_game.PlayMusic(m_game.m_music3);
            m_game.FadeInMusic();

            // stop piano
            m_room.HandleEvent("Intro.StopPiano");
        }
        protected override void onFadeFromSceneFinished()
        {
            base.onFadeFromSceneFinished();
            // Input is locked again after the base handler, which keeps the player out for the
            // whole sequence.
            m_game.m_input_enabled = false;

            // reset gamepad vibration
            GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);
            // When scene 1 finishes, the dark fade-in is done and the flash to scene 2 follows;
            // when scene 2 finishes, the view ends by moving left.
            switch (m_current_scene)
            {
                case 1:

                    // change to illuminated version
                    ChangeScene(2);
                    FadeFromScene(1);
                    // play sound
                    m_game.PlaySound(m_sound_flash, 1f, -1f);
                    break;
                case 2:

                    // go left
                    m_game.ActivateTrigger(m_left_trigger);

                    break;
            }
        }
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (m_current_scene == 1)
            {
                if (m_fade_scene)
                {
                    // calculate gamepad vibration
                    float vib = (255f - m_fade_from_scene.GetAlpha()) / 255f;
                    GamePad.SetVibration(Game.PLAYER_INDEX, vib, vib);
                }
            }
            else
            {
                // reset gamepad vibration
                GamePad.SetVibration(Game.PLAYER_INDEX, 0f, 0f);
            }
        }
    }
}
