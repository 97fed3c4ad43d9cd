/*
 * Sets up one view of a room: the constructor loads a single background scene and turns on the
 * navigator HUD, and Setup links left and down navigation to sibling views Room2_2 and Room2_1.
 * Setup also adds a door hotspot that fades to black into Hallway_2 with a sound. Targets are
 * found by name through m_room.GetView, so those names must match views in the same room.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Linq;

// Third Scene from main hallway
// Located on the second floor

namespace Game.World.Floor2.Room2
{
    class Room2_3 : View
    {

        #region Constructor
        public Room2_3(Game game, Area room) : base(game, room)
        {
            m_name = "Room2_3";

            // Scenes
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room2/view3")));
            m_enable_navigator = true;
            m_hud_state = World.HUD.HUD_STATE.NAVIGATOR;


        }
        #endregion

        #region Clear

        public override void Clear()
        {
            base.Clear();
        }

        #endregion

        #region Setup

        public override void Setup()
        {
            // Left Trigger
            m_left_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // Down Trigger
            m_down_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // Triggers
            ViewTrigger view2_1_trigger = new ViewTrigger(m_game, this, m_room.GetView("Hallway_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // The door sound plays at one fifth volume.
            view2_1_trigger.m_sound = m_game.m_door_open;
            view2_1_trigger.m_sound_vol = 0.2f;

            // HandleEvent here only forwards to the base, so this override does nothing with
            // onStopRopeSound.
            view2_1_trigger.m_event = "onStopRopeSound";

            // A USE on the region from the collision asset fires the view trigger above.
            CursorTrigger cursor2_3_trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Room2/Collision/view3_door", view2_1_trigger, Trigger.TRIGGER_TYPE.USE);
            m_triggers.Add(cursor2_3_trigger);
        }

        #endregion

        #region HandleEvent

        public override void HandleEvent(string s_event)
        {
            base.HandleEvent(s_event);
        }

        #endregion

        #region Update

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }

        #endregion

        #region UpdateLayerAnimations

        public override void UpdateLayerAnimations(TimeSpan elapsed)
        {
            base.UpdateLayerAnimations(elapsed);
        }

        #endregion

        #region Draw

        /// <summary>
        /// All drawing comes from the base View.
        /// </summary>
        public override void Draw(SpriteBatch SB)
		{

            base.Draw(SB);

		}

        #endregion

    }
}
