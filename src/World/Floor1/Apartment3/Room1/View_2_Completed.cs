/*
 * Non-interactive view that plays a water animation once while three copies of a pouring sound
 * fade out, then fades to black into View_2_Completed_2. Reset starts the sounds, fades the music
 * and switches to the animation scene. Each Update lowers a shared volume factor and checks
 * whether the animation has stopped, and Clear disposes the three sound instances.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;
using System;

namespace Game.World.Floor1.Apartment3.Room1
{
    class View_2_Completed : View
    {
        SoundEffect m_water_sound;
        SoundEffectInstance m_water_sound_inst1;
        SoundEffectInstance m_water_sound_inst2;
        SoundEffectInstance m_water_sound_inst3;

        TextureAnimation m_water_anim;
        /// <summary>
        /// Multiplier shared by all three instances, starting at 1 and lowered by Update; each
        /// instance's volume is m_sound_volume × 0.1 × this factor.
        /// </summary>
        float m_water_volume = 1.0f;

        public View_2_Completed(Game game, Area room) : base(game, room)
        {
            m_name = "View_2_Completed";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "view2")));
            m_water_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Animations/Water/");
            // Scene 1 plays the water animation once (NO_LOOP), and Update waits for its stopped
            // state.
            m_scenes.Add(new SceneAnimation(m_water_anim, Animation2D.LOOP_TYPE.NO_LOOP));

            m_water_sound = m_room.m_CL.LoadSound("World/Floor2/Hallway/Sound/pouring_water");
            // Three instances of one sound, panned left, right and centre with different downward
            // pitch shifts, are layered into a single pouring effect.
            m_water_sound_inst1 = m_water_sound.CreateInstance();
            m_water_sound_inst1.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_water_volume;
            m_water_sound_inst1.Pan = -0.5f;
            m_water_sound_inst1.Pitch = -0.9f;

            m_water_sound_inst2 = m_water_sound.CreateInstance();
            m_water_sound_inst2.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_water_volume;
            m_water_sound_inst2.Pan = 0.5f;
            m_water_sound_inst2.Pitch = -0.8f;

            m_water_sound_inst3 = m_water_sound.CreateInstance();
            m_water_sound_inst3.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_water_volume;
            m_water_sound_inst3.Pan = 0;
            m_water_sound_inst3.Pitch = -1;

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.NONE;
        }

        public override void Clear()
        {
            m_water_sound = null;

            // Each instance is disposed only if it is still present and is nulled afterwards, so a
            // repeated Clear skips it.
            if(m_water_sound_inst1 != null)
            {
                m_water_sound_inst1.Dispose();
                m_water_sound_inst1 = null;
            }

            if(m_water_sound_inst2 != null)
            {
                m_water_sound_inst2.Dispose();
                m_water_sound_inst2 = null;
            }

            if(m_water_sound_inst3 != null)
            {
                m_water_sound_inst3.Dispose();
                m_water_sound_inst3 = null;
            }

            m_water_anim = null;
            base.Clear();
        }

        public override void Reset()
        {
            base.Reset();

            m_game.m_game_data.m_view = "View_1";
            m_game.m_show_cursor = false;
            m_game.m_input_enabled = false;
            m_game.m_inventory_enabled = false;

            m_water_sound_inst1.Play();
            m_water_sound_inst2.Play();
            m_water_sound_inst3.Play();
            m_game.FadeOutMusic();

            // Switching to scene 1 starts the view on the water animation instead of the still
            // image in scene 0.
            ChangeScene(1);
        }

        public override void Setup()
        {
            m_proceed_trigger = new ViewTrigger(m_game, this, m_room.GetView("View_2_Completed_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
        }

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Falls by 0.08 per second, so the sound goes from full to silent in 12.5 seconds; at
            // 60 updates a second the factor drops by about 0.0013 each frame.
            m_water_volume -= (float)elapsed.TotalSeconds * 0.08f;
            if (m_water_volume < 0)
                m_water_volume = 0;

            // Volumes are recomputed every frame from the current setting, so a change to
            // m_sound_volume also takes effect during the fade.
            m_water_sound_inst1.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_water_volume;
            m_water_sound_inst2.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_water_volume;
            m_water_sound_inst3.Volume = m_game.m_game_settings.m_sound_volume * 0.1f * m_water_volume;

            // Checked on every update, so once the non-looping animation has stopped,
            // ActivateTrigger is called on each update while it stays stopped.
            if (m_current_scene == 1 && m_water_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
            {
                m_game.ActivateTrigger(m_proceed_trigger);
            }
        }
    }
}
