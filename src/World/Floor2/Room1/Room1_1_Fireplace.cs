/*
 * Shows a close-up of a fireplace that the player lights and then empties. Using the Lighter on
 * the unburned scene starts a burn sequence in Update. A fade overlay covers the screen, the
 * picture switches and the fire sound plays. Two seconds later the overlay fades away and input
 * returns. The handle and then the coal can then be picked up in turn, each pickup saved in game
 * data, and Setup replays those saved states so the view matches progress when it is rebuilt.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SGSCore;

namespace Game.World.Floor2.Room1
{
    class Room1_1_Fireplace : View
    {
        // sound
        protected SoundEffect m_fire_sound = null;

        // private
        protected AlphaAnimation m_fade_anim = null;
        /// <summary>
        /// True only during the burn sequence; while it is false, Update and Draw do nothing extra.
        /// </summary>
        protected bool m_show_burn = false;
        /// <summary>
        /// Seconds left in the WAIT step between the two fades.
        /// </summary>
        protected float m_timer = 0;

        protected enum BURN_STATE
        {
            FADE_OUT,
            WAIT,
            FADE_IN
        }
        /// <summary>
        /// Not initialised, so it starts at FADE_OUT, the first value of the enum.
        /// </summary>
        protected BURN_STATE m_burn_state;

        public Room1_1_Fireplace(Game game, Area room)
            : base(game, room)
        {
            m_name = "Room1_1_Fireplace";
            // add scenes
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/spis_ved")));
            // Scene 0 is before burning, 1 is after burning while the handle remains, and 2 is
            // after the handle is taken; the Lighter check and the Handle methods rely on these
            // indices.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/spis_ember_handtag")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/spis_ember")));
            // anims
            m_fade_anim = new AlphaAnimation(m_game, 50, true, m_game.m_fade_texture);
            // sound
            m_fire_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Room1/Sound/eld");

            // properties
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }
        public override void Clear()
        {
            // anims
            if (m_fade_anim != null)
            {
                m_fade_anim.Clear();
                m_fade_anim = null;
            }
            // sound
            m_fire_sound = null;

            base.Clear();
        }
        public override void Setup()
        {
            // view triggers
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // cursor triggers
            CursorTrigger trigger = null;

            // Handle and Coal share one rectangle. Only the enabled one responds, and both start
            // disabled until the saved state or the burn enables one.
            trigger = new CursorTrigger(m_game, new Rectangle(250, 220, 400, 270), "Handle", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            trigger = new CursorTrigger(m_game, new Rectangle(250, 220, 400, 270), "Coal", Trigger.TRIGGER_TYPE.USE);
            trigger.m_enabled = false;
            m_triggers.Add(trigger);

            // Saved states are applied in order, so a save with both Burned and NoHandle ends on
            // scene 2 with the coal trigger enabled.
            if (m_game.m_game_data.GetState("Floor2.Room1_1_Fireplace.Burned") == "1")
                HandleBurned();

            if (m_game.m_game_data.GetState("Floor2.Room1_1_FirePlace.NoHandle") == "1")
                HandleNoHandle();

            if (m_game.m_game_data.GetState("Floor2.Room1_1_FirePlace.NoCoal") == "1")
                HandleNoCoal();
        }
        protected void HandleBurned()
        {
            // Called after burning, so the handle becomes pickable and the picture shows it.
            m_triggers[0].m_enabled = true;
            ChangeScene(1);
        }
        protected void HandleNoHandle()
        {
            m_triggers[0].m_enabled = false;
            m_triggers[1].m_enabled = true;
            ChangeScene(2);
        }
        protected void HandleNoCoal()
        {
            m_triggers[1].m_enabled = false;
            m_triggers[1].m_enabled = false;
            ChangeScene(2);
        }
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Coal":

                    m_game.m_inventory.AskPickup(s_event);

                    break;
                case "PickupCoal":

                    m_game.m_inventory.AddItem("Coal");
                    m_game.m_game_data.SetState("Floor2.Room1_1_FirePlace.NoCoal", "1");
                    HandleNoCoal();
                    m_game.onCursorOut();

                    break;
                case "Handle":

                    m_game.m_inventory.AskPickup(s_event);

                    break;
                case "PickupHandle":

                    m_game.m_inventory.AddItem("Handle");
                    m_game.m_game_data.SetState("Floor2.Room1_1_FirePlace.NoHandle", "1");
                    // Switches to scene 2, then fades from scene 1 so the handle disappears
                    // gradually.
                    HandleNoHandle();

                    FadeFromScene(1);
                    m_game.onCursorOut();

                    break;
            }

            base.HandleEvent(s_event);
        }
        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Lighter":

                    // Only the scene before burning can be lit, and any later scene shows a
                    // message instead.
                    if (m_current_scene == 0)
                    {
                        m_show_burn = true;

                        // Input, inventory and cursor are locked and the HUD is hidden for the
                        // whole sequence, and the FADE_IN step restores them.
                        m_game.m_input_enabled = false;
                        m_game.m_inventory_enabled = false;
                        m_game.m_show_cursor = false;

                        m_game.m_hud.FadeOut();
                        m_fade_anim.Play();
                    }
                    else
                    {
                        m_game.m_hud.ShowText("It's already burned out ...", m_use_text_fade);
                        ResetCursorTriggers();
                    }
                    // Returning true marks the use event as handled here, while other items fall
                    // through to the base.
                    return true;
                case "LighterEmpty":

                    m_game.m_hud.ShowText("It's not working. Seems to be out of fluid ...", m_use_text_fade);
                    ResetCursorTriggers();
                    return true;
            }
            return base.HandleUseEvent(s_event);
        }
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (!m_show_burn)
                return;

            switch (m_burn_state)
            {
                case BURN_STATE.FADE_OUT:

                    m_fade_anim.Update(elapsed);

                    // Once the screen is covered, the picture swaps to scene 1 behind the overlay,
                    // the fire sound starts, and a 2-second wait begins.
                    if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_burn_state = BURN_STATE.WAIT;
                        m_timer = 2;
                        ChangeScene(1);
                        m_game.PlaySound(m_fire_sound);
                    }

                    break;
                case BURN_STATE.WAIT:

                    m_timer -= (float)elapsed.TotalSeconds;

                    if (m_timer <= 0)
                    {
                        m_burn_state = BURN_STATE.FADE_IN;
                        // Plays the same overlay animation again, with m_reverse cleared, for the
                        // second fade.
                        m_fade_anim.m_reverse = false;
                        m_fade_anim.Play();
                    }

                    break;
                case BURN_STATE.FADE_IN:

                    m_fade_anim.Update(elapsed);

                    if (m_fade_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_show_burn = false;

                        // Saved before HandleBurned, so the Setup of a rebuilt view restores the
                        // burned state.
                        m_game.m_game_data.SetState("Floor2.Room1_1_Fireplace.Burned", "1");
                        m_game.HandleEvent("Room1_1_Fireplace.onBurned");

                        m_game.m_input_enabled = true;
                        m_game.m_inventory_enabled = true;
                        m_game.m_show_cursor = true;
                        HandleBurned();

                        // Restores this view's HUD layout before fading the HUD back in.
                        m_game.m_hud.m_state = m_hud_state;
                        m_game.m_hud.FadeIn();
                    }

                    break;
            }
        }
        public override void UpdateLayerAnimations(TimeSpan elapsed)
        {
            base.UpdateLayerAnimations(elapsed);
        }
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
            // The overlay is drawn after the base view so that it sits on top of the scene.
            if (!m_show_burn)
                return;

            switch (m_burn_state)
            {
                case BURN_STATE.FADE_OUT:
                case BURN_STATE.WAIT:
                case BURN_STATE.FADE_IN:

                    m_fade_anim.Draw(SB);
                    break;
            }
        }
    }
}
