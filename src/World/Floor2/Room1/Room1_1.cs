/*
 * Shows one view of a room: a base scene, a second scene for after the fireplace has burned, and a
 * looping fan animation drawn over them. Setup wires navigation to two neighbouring views and a
 * zoom into the fireplace, then replays saved game state through the same handlers that live
 * events use. The handle and coal flags together decide when the fireplace zoom is switched off.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Game.World.Floor2.Room1
{
    class Room1_1 : View
    {
        TextureAnimation m_fan_anim;
        /// <summary>
        /// Both flags start true and only ever go false; the fireplace zoom is disabled once both
        /// are false.
        /// </summary>
        bool m_handle = true;
        bool m_coal = true;

        public Room1_1(Game game, Area room)
            : base(game, room)
        {
            m_name = "Room1_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/vinkel1_ved")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/vinkel1_ember")));

            // The fan animation is fetched as already-loaded content and set to cycle from
            // construction on.
            m_fan_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Room1/Animations/Fan/");
            m_fan_anim.Play(Animation2D.LOOP_TYPE.CYCLE);

            m_enable_navigator = true;
            m_hud_state = HUD.HUD_STATE.NAVIGATOR;
        }
        public override void Clear()
        {
            // Update and Draw dereference m_fan_anim, so they must not run after Clear.
            m_fan_anim = null;
            base.Clear();
        }
        public override void Setup()
        {
            // set up the map and the triggers
            
            Area a = m_room;
            m_right_trigger = new ViewTrigger(m_game, this, a.GetView("Room1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);     // to 1_2
            m_down_trigger = new ViewTrigger(m_game, this, a.GetView("Room1_3"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);     // to 1_3

            // zoom into fireplace
            ViewTrigger v = new ViewTrigger(m_game, this, a.GetView("Room1_1_Fireplace"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            // The hot spot covers x 195 to 505 and y 150 to 390.
            CursorTrigger c = new CursorTrigger(m_game, new Rectangle(195, 150, 310, 240) , v, Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(c);

            // check for burned state
            if (m_game.m_game_data.GetState("Floor2.Room1_1_Fireplace.Burned") == "1")
            {
                HandleBurned();
            }

            // Saved state is replayed here so the view matches what the player already did,
            // whatever the order of pickups.
            if (m_game.m_game_data.GetState("Floor2.Room1_1_FirePlace.NoHandle") == "1")
            {
                HandleNoHandle();
            }

            if (m_game.m_game_data.GetState("Floor2.Room1_1_FirePlace.NoCoal") == "1")
            {
                HandleNoCoal();
            }
        }
        /// <summary>
        /// Scene index 1 is the second texture added in the constructor.
        /// </summary>
        protected void HandleBurned()
        {
            ChangeScene(1);
        }
        protected void HandleNoHandle()
        {
            m_handle = false;
            // The fireplace zoom stays active while either item remains. For example, picking up
            // the coal first leaves it enabled, and picking up the handle afterwards disables it.
            if ( m_handle == false && m_coal == false)
            {
                // This index points at the fireplace zoom only if m_triggers was empty before
                // Setup added it.
                m_triggers[0].m_enabled = false;
            }
        }
        protected void HandleNoCoal()
        {
            m_coal = false;
            if (m_handle == false && m_coal == false)
            {
                m_triggers[0].m_enabled = false;
            }
        }
        public override void HandleEvent(string s_event)
        {
            // custom event
            switch (s_event)
            {
                case "PickupCoal":
                    HandleNoCoal();
                    break;
                case "PickupHandle":
                    HandleNoHandle();
                    break;
                case "Room1_1_Fireplace.onBurned":
                    HandleBurned();
                    break;
            }

            // The base handler runs for every event, including ones matched above.
            base.HandleEvent(s_event);
        }
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            m_fan_anim.Update(elapsed);
        }
        public override void UpdateLayerAnimations(TimeSpan elapsed)
        {
            base.UpdateLayerAnimations(elapsed);
            m_fan_anim.Update(elapsed);
        }
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);
            // The 343 by 78 source frame is drawn at double size, as 686 by 156 at x 380, and
            // tinted with the current scene's colour.
            m_fan_anim.Draw(SB, new Rectangle(380, 0, 343 * 2, 78 * 2), new Rectangle(0, 0, 343, 78), m_scenes[m_current_scene].m_color);
        }
    }
}
