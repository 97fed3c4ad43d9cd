/*
 * Runs the zoomed bathtub-drapery view: moving the drapes leads to one of two follow-up views, and
 * a spirit animation may play here. The drapery scene is index 0, and the idle, other and
 * wall-bash spirit animations follow as scenes 1, 2 and 3. Those indices are what
 * SetSpiritAnimation, Update and the back handler switch on. Once shown, the spirit is kept going
 * by Update: each time the current animation stops, the next one is chosen, with a countdown
 * deciding when to bash the wall. On leaving, the current scene and frame are handed to Bathroom_1
 * so it can carry on the same animation.
 */
using Game;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using System;

namespace Game.World.Floor1.Apartment2.Bathroom
{
    class Bathroom_1_1 : View
    {
        Bathroom_1 m_bathroom_1      = null;
        /// <summary>
        /// Number of finished idle/other loops left before the next wall bash; it starts at 2, so
        /// the first bash comes on the second stop.
        /// </summary>
        int m_wallbash_counter = 2;
        
        bool m_show_spirit = false;
        TextureAnimation m_spirit_idle  = null;
        TextureAnimation m_spirit1      = null;
        TextureAnimation m_spirit_wallbash = null;
        TextureAnimation m_current_spirit_anim = null;

        SoundEffect m_drapery_sound = null;

        public Bathroom_1_1(Game game, Area room) : base(game, room)
        {
	        m_name = "Bathroom_1_1";

            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Bathroom/bathtub_zoom_drapperi")));

            // An empty state and "1" both load the three spirit scenes, so they exist before
            // HandleSpirit can switch to scenes 1 to 3.
            if(   m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == ""
               || m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "1" )
            {
                m_spirit_idle      = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Bathroom/Animations/Spirit_idle_zoom/");
                m_scenes.Add(new SceneAnimation(m_spirit_idle, Animation2D.LOOP_TYPE.NO_LOOP));

                m_spirit1          = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Bathroom/Animations/Spirit1_zoom/");
                m_scenes.Add(new SceneAnimation(m_spirit1, Animation2D.LOOP_TYPE.NO_LOOP));

                m_spirit_wallbash  = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Bathroom/Animations/Spirit_wallbash_zoom/");     
                m_scenes.Add(new SceneAnimation(m_spirit_wallbash, Animation2D.LOOP_TYPE.NO_LOOP));
            }
            
            m_drapery_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Bathroom/Sound/sheet");

	        m_enable_navigator = false;
	        m_hud_state        = HUD.HUD_STATE.BACK;
        }

        public override void Clear()
        {
            m_bathroom_1   = null;
            m_spirit_idle  = null;
            m_spirit1      = null;
            m_spirit_wallbash = null;
            m_current_spirit_anim = null;

            m_drapery_sound = null;

            base.Clear();
        }

        public override void Setup()
        {
	        // Raising the onBack event through the back trigger lets HandleEvent pass the spirit's
	        // progress to Bathroom_1.
	        m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_OUT);
            m_back_trigger.m_event = "Bathroom_1_1.onBack";

	        // The trigger order matters: HandleEvent activates m_triggers[1] and m_triggers[2] by
	        // index, so this cursor trigger must stay at index 0.
	        CursorTrigger c_trigger = new CursorTrigger(m_game, m_room.m_CL, m_room.m_content_path + "Bathroom/Collision/collision_bathtub_zoom_drapperi", "Bathroom_1_1.onDrapery", Trigger.TRIGGER_TYPE.USE);
	        m_triggers.Add(c_trigger);

	        ViewTrigger v_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
	        m_triggers.Add(v_trigger);

	        v_trigger = new ViewTrigger(m_game, this, m_room.GetView("Bathroom_1_1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
	        m_triggers.Add(v_trigger);

            // Only state "1" starts the spirit at once; with an empty state it starts when the
            // PickupShard event arrives.
            if (m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom.Spirit") == "1")
            {
                HandleSpirit();
            }

            m_bathroom_1 = (Bathroom_1)m_room.GetView("Bathroom_1");
        }

        public override void Reset()
        {
            base.Reset();
            if (m_show_spirit)
            {
                // The spirit sound is requested again on every reset, but only while the spirit is
                // showing.
                m_room.HandleEvent("onPlaySpiritSound");
            }
        }

        protected void HandleSpirit()
        {
            m_show_spirit = true;
            // Starts the idle scene at frame 0 and keeps the current bash countdown.
            SetSpiritAnimation(1, 0, m_wallbash_counter);
        }

        public override void HandleEvent(string s_event)
        {
            switch(s_event)
            {
                case "Bathroom_1_1.onDrapery":
		            m_game.m_hud.ShowAsk("", "MOVE DRAPES", "CANCEL", "Bathroom_1.onMoveDrapery", "Bathroom_1.onCancel", m_use_text_fade);
		            break;

                case "Bathroom_1.onMoveDrapery":
		            // Until the drain event has stored "1", moving the drapes leads to
		            // Bathroom_1_1_1; after that it leads to Bathroom_1_1_2.
		            if( m_game.m_game_data.GetState("Floor1.Apartment2.Bathroom_1_1.State") != "1")
		            {
			            m_game.PlaySound( m_drapery_sound, 0.1f, 0.0f, 0.5f);
			            m_game.ActivateTrigger(m_triggers[1]);
		            }
		            else
		            {
			            m_game.PlaySound( m_drapery_sound, 0.1f, 0.0f, 0.5f);
			            m_game.ActivateTrigger(m_triggers[2]);
		            }
		            break;

                case "Bathroom_1.PlayDraperySound":
                    m_game.PlaySound(m_drapery_sound, 0.1f, 0.0f, 0.5f);
                    break;

                case "Bathroom_1.onCancel":
                    m_game.PlaySound(m_drapery_sound, 0.1f, 0.0f, 0.5f);

                    if( m_show_spirit )
                    {
                        // Closing the dialog restarts the spirit from the idle scene at frame 0.
                        SetSpiritAnimation(1, 0, m_wallbash_counter);
                    }

			        break;

                case "Bathroom_1_1_1.onDrain":
			        m_game.m_game_data.SetState("Floor1.Apartment2.Bathroom_1_1.State", "1");
                    break;

                case "PickupShard":
			        HandleSpirit();
			        break;

                case "Bathroom_1_1.onBack":
                    if(m_show_spirit && m_bathroom_1 != null)
                    {
                        // m_current_scene is 1, 2 or 3 here, so its number and frame map directly
                        // onto the scenes of Bathroom_1's own SetSpiritAnimation.
                        SceneAnimation anim = (SceneAnimation)(m_scenes[m_current_scene]);
                        if(anim != null)
                        {
                            m_bathroom_1.SetSpiritAnimation(m_current_scene, anim.m_animation.m_current_frame, m_wallbash_counter);
                        }
                    }
                    break;

                case "Bathroom_1_1_2.onBack":
			        m_game.PlaySound(m_drapery_sound, 0.1f, 0.0f, 0.5f);

                    if (m_show_spirit)
                    {
                        SetSpiritAnimation(1, 0, m_wallbash_counter);
                    }
                    break;
            }
            // The base handler runs for every event, including the ones handled above.
            base.HandleEvent(s_event);
        }

        /// <summary>
        /// Switches to the given spirit scene and points m_current_spirit_anim at its animation. It
        /// does not start playback; Update plays the animation once it reports stopped. Scene 3,
        /// the wall bash, cannot be resumed part way: it falls back to idle without setting a
        /// frame.
        /// </summary>
        public void SetSpiritAnimation(  int scene,
                                         int current_frame,
                                         int wallbash_counter)
        {
	        m_wallbash_counter         = wallbash_counter;

            ChangeScene(scene);
            switch ( scene ) 
            {
		        case 1:
			        m_current_spirit_anim = m_spirit_idle;
			        m_current_spirit_anim.SetFrame(current_frame);
			        break;

		        case 2:
			        m_current_spirit_anim = m_spirit1;
			        m_current_spirit_anim.SetFrame(current_frame);
			        break;

		        case 3:
			        ChangeScene(1);
			        m_current_spirit_anim = m_spirit_idle;
			        break;
		        }
        }

        public override void Update(TimeSpan elapsed)
        {
	        base.Update(elapsed);
    
	        if( m_show_spirit && m_current_spirit_anim != null )
	        {
		        if( m_current_spirit_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED )
		        {
			        // While a trigger transition is running, the same animation is replayed and no
			        // countdown or scene change takes place.
			        if(m_game.m_state == Game.GAME_STATE.ACTIVE_TRIGGER )
			        {
				        m_current_spirit_anim.Play();
				        return;
			        }

			        switch ( m_current_scene )
                    {
				        case 1:
				        case 2:
					        // Example: with the counter at 2, the first stop leaves 1 and picks
					        // idle or the other animation; the next stop reaches 0 and plays the
					        // bash.
					        m_wallbash_counter--;
					        if( m_wallbash_counter <= 0 )
					        {
						        // After a bash, the countdown is reloaded with a random value, so
						        // the loops between bashes vary.
						        m_wallbash_counter = m_game.GetRandom(4, 10);
						        ChangeScene(3);
						        m_current_spirit_anim = m_spirit_wallbash;

                                m_room.HandleEvent( "onPlayBashSound");
					        }
					        else
					        {
						        int random = m_game.GetRandom(1, 2);
						        if( random == 1 )
						        {
							        ChangeScene(2);
							        m_current_spirit_anim = m_spirit1;
						        }
						        else
                                if( random == 2 )
						        {
							        ChangeScene(1);
							        m_current_spirit_anim = m_spirit_idle;
						        }
					        }
					        break;

				        case 3:
					        // A finished bash always returns to the idle scene.
					        ChangeScene(1);
					        m_current_spirit_anim = m_spirit_idle;
					        break;
				        }

			        m_current_spirit_anim.Play();
		        }
	        }
        }
    }
}
