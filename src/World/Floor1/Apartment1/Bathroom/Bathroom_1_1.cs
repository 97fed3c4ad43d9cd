/*
 * Shows a close-up of a rope with one cursor trigger over it, and switches to a rope-less picture
 * once the rope has been taken. Game data keeps the taken state under the NoRope key as "1":
 * HandleEvent sets it when PickupRope arrives, and Setup reads it to restore the picture whenever
 * the view is set up. HandleUseEvent lets a Shard used here offer the rope for pickup while the
 * rope is still present; other events go on to the base View.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Game.World.Floor1.Apartment1.Bathroom
{
    class Bathroom_1_1 : View
    {
        //--------------------------------------------------------//
        /// <summary> Constructor. </summary>
        public Bathroom_1_1(Game game, Area room) : base(game,room)
        {
            m_name = "Bathroom_1_1";

            // load scenes.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/rope_zoom")));
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/rope_zoom_norope")));

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.BACK;
        }
        //--------------------------------------------------------//
        /// <summary> Clears the component, deallocates all reasourses. </summary>
        public override void Clear()
        {
            base.Clear();
        }
        //--------------------------------------------------------//
        /// <summary> Add and set up it's triggers. </summary>
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game,this, m_room.GetView("Bathroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);

            // cursor trigger.
            CursorTrigger ctrigger = new CursorTrigger(m_game, new Rectangle(285, 0, 320, 235), "Bathroom_1_1.onRope",Trigger.TRIGGER_TYPE.ZOOM);
            m_triggers.Add(ctrigger);

            // have we picked the rope up already?
            if (m_game.m_game_data.GetState("Floor1.Apartment1.Bathroom_1_1.NoRope") == "1")
            {
                // Restores the taken state without replaying the pickup fade or touching the
                // inventory.
                HandleNoRope();
            }
        }
        //--------------------------------------------------------//
        /// <summary> Handles no rope event</summary>
        protected void HandleNoRope()
        {
            // Index 0 is the rope cursor trigger because it is the first one Setup adds, so
            // turning it off stops the ceiling text over the empty spot; adding a trigger before
            // it would break this index.
            m_triggers[0].m_enabled = false;
            ChangeScene(1);
        }
        //--------------------------------------------------------//
        /// <summary> Resets the component. </summary>
        public override void Reset()
        {
            // base version;
            base.Reset();

        }
        //--------------------------------------------------------//
        /// <summary> Handle events.</summary>
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "PickupRope":
                    {
                        m_game.m_inventory.AddItem("Rope");
                        // Saved before the scene change so the rope stays gone when this view is
                        // set up again.
                        m_game.m_game_data.SetState("Floor1.Apartment1.Bathroom_1_1.NoRope", "1");
                        HandleNoRope();
                        // Fades out from the rope scene 0 after HandleNoRope has switched to scene
                        // 1.
                        FadeFromScene(0);
                        m_game.onCursorOut();
                    }
                    break;
                case "Bathroom_1_1.onRope":
                    {
                        m_game.m_hud.ShowText("It's attached to the ceiling ...", m_use_text_fade);
                    }
                    break;

            }
            // base version;
            base.HandleEvent(s_event);
        }
        //--------------------------------------------------------//
        /// <summary> Handle use events. </summary>
        public override bool HandleUseEvent(string s_event)
        {
            switch (s_event)
            {
                case "Shard":
                    {
                        // don't have rope yet.
                        if (m_game.m_game_data.GetState("Floor1.Apartment1.Bathroom_1_1.NoRope") != "1")
                        {
                            // Returning true marks the use as handled here; once the rope is gone
                            // the break lets the base View handle Shard instead.
                            m_game.m_inventory.AskPickup("Rope");
                            return true;
                        }
                    }
                    break;
            }

            // base version;
            return base.HandleUseEvent(s_event);
        }
    }
}
