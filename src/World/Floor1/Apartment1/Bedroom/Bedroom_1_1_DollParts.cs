/*
 * Runs a doll-repair minigame in which the player tilts both thumbsticks toward hidden random
 * directions to fit the selected limb. Part events pick the limb and the Reset event rolls new
 * goals. Update turns stick closeness into a DollParts animation frame. Past a threshold it
 * removes the limb from inventory, stores its attached flag and returns to Bedroom_1_1 after a
 * timer. If all four limbs are then attached, the eye animation and sound play and onDollRepaired
 * is raised first. Draw layers the incomplete doll, attached legs, the stencil-masked moving limb,
 * attached arms and a stick prompt.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Apartment1.Bedroom
{
    class Bedroom_1_1_DollParts : View
    {
        public Bedroom_1_1_DollParts( Game game, Area room )
            : base( game, room )
        {
            m_name = "Bedroom_1_1_DollParts";
            // The background zoom animation stays stopped on frame 0 until Update plays it once
            // all four limbs are attached. NO_LOOP keeps it from repeating.
            m_bkg_anim = (TextureAnimation)m_room.m_CL.GetContent( m_room.m_content_path + "Bedroom/Animations/DollEyesZoom/" );
            m_scenes.Add( new SceneAnimation( m_bkg_anim, Animation2D.LOOP_TYPE.NO_LOOP ) );
            m_bkg_anim.m_state = Animation2D.ANIM_STATE.ANIM_STATE_STOPPED;
            m_bkg_anim.SetFrame( 0 );
            // The eye animation is drawn on every call, but Update only advances it during the
            // eyes phase, after the doll is repaired.
            m_doll_eyes_anim = (TextureAnimation)m_room.m_CL.GetContent( m_room.m_content_path + "Bedroom/Animations/DollEyes/" );
            m_doll_parts = (TextureAnimation)m_room.m_CL.GetContent( m_room.m_content_path + "Bedroom/Animations/DollParts/" );
            // Update sets this animation's frame directly from stick input on every tick after
            // base.Update, so the cycle setting does not decide the shown frame.
            m_doll_parts.Play( Animation2D.LOOP_TYPE.CYCLE );
            // The mask textures below are stencil shapes. Draw picks one per part and frame so
            // that the moving limb shows only inside it.
            m_doll_incomplete = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/doll_incomplete" );
            m_mask_right_arm = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_right_arm" );
            m_mask_right_arm2 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_right_arm2" );
            m_mask_right_leg = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_right_leg" );
            m_mask_right_leg2 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_right_leg2" );
            m_mask_left_arm = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_arm" );
            m_mask_left_arm2 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_arm2" );
            m_mask_left_arm3 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_arm3" );
            m_mask_left_arm4 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_arm4" );
            m_mask_left_arm5 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_arm5" );
            m_mask_left_leg = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_leg" );
            m_mask_left_leg2 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_leg2" );
            m_mask_left_leg3 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_leg3" );
            m_mask_left_leg4 = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/mask_left_leg4" );
            // The left arm texture is drawn into a fixed 58 by 142 rectangle, while the other
            // attached parts cover the whole view.
            m_left_arm = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/left_arm_attached344x140" );
            m_right_arm = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/right_arm_attached" );
            m_left_leg = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/left_leg_attached" );
            m_right_leg = m_room.m_CL.LoadTexture( m_room.m_content_path + "Bedroom/right_leg_attached" );
            // Stick icons for the LS + RS ATTACH prompt drawn along the bottom of Game.TS_AREA.
            m_LS = m_room.m_CL.LoadTexture( "HUD/LS" );
            m_RS = m_room.m_CL.LoadTexture( "HUD/RS" );
            m_attach_sound = m_room.m_CL.LoadSound( m_room.m_content_path + "Bedroom/Sound/dockljud" );
            // The eyes sound is loaded from the Apartment2 bedroom folder rather than from this
            // room's content path.
            m_doll_eyes_sound = m_room.m_CL.LoadSound( "World/Floor1/Apartment2/Bedroom/Sound/spirit_appear" );
            // Input here comes from the thumbsticks, so the navigator is off and the HUD offers
            // only cancel.
            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.CANCEL;
        }

        public override void Clear()
        {
            // Drops every content reference, the current mask included, so none is held after the
            // view is cleared. base.Clear runs last.
            m_doll_eyes_anim = null;
            m_LS = null;
            m_RS = null;
            m_attach_sound = null;
            m_doll_eyes_sound = null;
            m_bkg_anim = null;
            m_doll_parts = null;
            m_doll_incomplete = null;
            m_mask_right_arm = null;
            m_mask_right_arm2 = null;
            m_mask_right_leg = null;
            m_mask_right_leg2 = null;
            m_mask_left_arm = null;
            m_mask_left_arm2 = null;
            m_mask_left_arm3 = null;
            m_mask_left_arm4 = null;
            m_mask_left_arm5 = null;
            m_mask_left_leg = null;
            m_mask_left_leg2 = null;
            m_mask_left_leg3 = null;
            m_mask_left_leg4 = null;
            m_mask = null;
            m_right_arm = null;
            m_right_leg = null;
            m_left_arm = null;
            m_left_leg = null;
            base.Clear();
        }

        public override void Setup()
        {
            // Return path to Bedroom_1_1 with a fade to black. Update uses it after a plain
            // attachment and again at the end of the eyes sequence.
            m_back_trigger = new ViewTrigger( m_game,
                this,
                m_room.GetView( "Bedroom_1_1" ),
                ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );

            // Loads the limb flags so that limbs attached earlier are drawn from the start.
            UpdateAttachedParts();
        }

        // reset to default state
        public override void Reset()
        {
            base.Reset();

            // Stores the parent view Bedroom_1_1 as the current view in game data, not this
            // minigame.
            m_game.m_game_data.m_view = "Bedroom_1_1";

            m_game.m_inventory_enabled = false;

            // The cursor is hidden and frozen because only the thumbsticks and the key shortcut
            // drive this view.
            m_game.m_show_cursor = false;
            m_game.m_update_cursor = false;
        }

        /// <summary>
        /// Copies the four limb states from game data into the draw flags. Only a value of exactly
        /// 1 sets a flag, and flags are never cleared here. A missing or different value leaves the
        /// previous flag unchanged.
        /// </summary>
        protected void UpdateAttachedParts()
        {
            if( m_game.m_game_data.GetState( "Floor1.Apartment1.Bedroom_1_1.LeftArmAttached" ) == "1" )
            {
                m_left_arm_attached = true;
            }

            if( m_game.m_game_data.GetState( "Floor1.Apartment1.Bedroom_1_1.RightArmAttached" ) == "1" )
            {
                m_right_arm_attached = true;
            }

            if( m_game.m_game_data.GetState( "Floor1.Apartment1.Bedroom_1_1.LeftLegAttached" ) == "1" )
            {
                m_left_leg_attached = true;
            }

            if( m_game.m_game_data.GetState( "Floor1.Apartment1.Bedroom_1_1.RightLegAttached" ) == "1" )
            {
                m_right_leg_attached = true;
            }
        }

        public override void HandleEvent( string s_event )
        {
            // Case labels join this prefix to each suffix as written. The reset label matches
            // Bedroom_1_1_DollParts.Reset, while the part labels match strings such as
            // Bedroom_1_1_DollPartsDollArmLeft.
            const string PREFIX_EVENT = "Bedroom_1_1_DollParts";
            switch( s_event )
            {
                case PREFIX_EVENT + ".Reset":
                    {
                        // Each goal component is a random integer scaled to tenths.
                        m_ls_goal = new Vector2( m_game.GetRandom( -10, 10 ) * 0.1f, m_game.GetRandom( -10, 10 ) * 0.1f );
                        // A zero component is replaced by 0.5, so the goal is never the zero
                        // vector, which cannot be normalized to unit length, and never lies on an
                        // axis. For example, (0, -0.3) becomes (0.5, -0.3) and normalizes to about
                        // (0.857, -0.514).
                        if( m_ls_goal.X == 0 )
                        {
                            m_ls_goal.X = 0.5f;
                        }
                        if( m_ls_goal.Y == 0 )
                        {
                            m_ls_goal.Y = 0.5f;
                        }

                        // Normalizing turns the goal into a unit direction, comparable to a fully
                        // tilted stick.
                        m_ls_goal.Normalize();

                        // The right stick goal is rolled the same way, independently of the left.
                        m_rs_goal = new Vector2( m_game.GetRandom( -10, 10 ) * 0.1f, m_game.GetRandom( -10, 10 ) * 0.1f );
                        if( m_rs_goal.X == 0 )
                        {
                            m_rs_goal.X = 0.5f;
                        }
                        if( m_rs_goal.Y == 0 )
                        {
                            m_rs_goal.Y = 0.5f;
                        }

                        m_rs_goal.Normalize();

                        // Clearing both phase flags starts a fresh attempt. m_part keeps the last
                        // selected limb, and the limb flags are refreshed from game data.
                        m_part_attached = false;
                        m_show_eyes = false;
                        UpdateAttachedParts();
                    }
                    break;

                // Part events only choose which limb the next attachment fits and which mask set
                // Draw uses.
                case PREFIX_EVENT + "DollArmLeft":
                    {
                        m_part = PART.LEFT_ARM;
                    }
                    break;

                case PREFIX_EVENT + "DollArmRight":
                    {
                        m_part = PART.RIGHT_ARM;
                    }
                    break;

                case PREFIX_EVENT + "DollLegLeft":
                    {
                        m_part = PART.LEFT_LEG;
                    }
                    break;

                case PREFIX_EVENT + "DollLegRight":
                    {
                        m_part = PART.RIGHT_LEG;
                    }
                    break;
            }

            // Every event, handled here or not, is also passed to the base view.
            base.HandleEvent( s_event );
        }

        public override void Update( TimeSpan elapsed )
        {
            // Update runs one of three phases by priority: eyes shown, part just attached, or
            // fitting with the sticks. The first two return early.
            base.Update( elapsed );

            // Eyes phase: only the eye animation advances. Once the two-second timer set at repair
            // runs out, input is re-enabled and the view returns to Bedroom_1_1.
            if( m_show_eyes )
            {
                m_doll_eyes_anim.Update( elapsed );

                m_back_timer -= (float)elapsed.TotalSeconds;
                if( m_back_timer <= 0 )
                {
                    m_game.m_input_enabled = true;
                    m_game.ActivateTrigger( m_back_trigger );
                }
                return;
            }

            if( m_part_attached )
            {
                // Attached phase: the limb animation is held on frame 49, the same frame set at
                // the moment of attachment.
                m_doll_parts.SetFrame( 49 );

                // The gamepad rumbles at full strength on both motors for the 0.1 seconds set at
                // attachment. The timer is then clamped to 0 and the motors are kept off.
                if( m_vibration_timer > 0 )
                {
                    GamePad.SetVibration( Game.PLAYER_INDEX, 1, 1 );
                    m_vibration_timer -= (float)elapsed.TotalSeconds;
                    if( m_vibration_timer <= 0 )
                    {
                        GamePad.SetVibration( Game.PLAYER_INDEX, 0, 0 );
                        m_vibration_timer = 0;
                    }
                }
                else
                {
                    GamePad.SetVibration( Game.PLAYER_INDEX, 0, 0 );
                }

                // m_back_timer starts at 1 second on attach. When it runs out, the limb states in
                // game data decide between the repair sequence and a plain return.
                m_back_timer -= (float)elapsed.TotalSeconds;
                if( m_back_timer <= 0 )
                {
                    // Reads game data rather than the draw flags, so the limb just stored by this
                    // attachment counts.
                    if( (m_game.m_game_data.GetState( "Floor1.Apartment1.Bedroom_1_1.LeftArmAttached" ) == "1") &&
                        (m_game.m_game_data.GetState( "Floor1.Apartment1.Bedroom_1_1.LeftLegAttached" ) == "1") &&
                        (m_game.m_game_data.GetState( "Floor1.Apartment1.Bedroom_1_1.RightArmAttached" ) == "1") &&
                        (m_game.m_game_data.GetState( "Floor1.Apartment1.Bedroom_1_1.RightLegAttached" ) == "1") )
                    {
                        // All four limbs are attached: play the background and eye animations and
                        // the eye sound, raise onDollRepaired, and switch to the eyes phase with a
                        // new 2-second timer. Input stays disabled until that phase ends.
                        m_bkg_anim.Play();
                        m_doll_eyes_anim.Play();
                        m_game.PlaySound( m_doll_eyes_sound, 0.5f, -0.5f );
                        m_show_eyes = true;
                        m_game.HandleEvent( "Bedroom_1_1.onDollRepaired" );
                        m_back_timer = 2;
                    }
                    else
                    {
                        // Otherwise input is re-enabled and the view returns to Bedroom_1_1 at
                        // once.
                        m_game.m_input_enabled = true;
                        m_game.ActivateTrigger( m_back_trigger );
                    }
                }

                return;
            }

            // The keyboard is read only for the LeftShift plus Left shortcut that forces
            // attachment.
            KeyboardState k = Keyboard.GetState();

            Vector2 ls = GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left;
            Vector2 rs = GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Right;

            // Each stick scores from 0 to 0.5, and only while tilted more than 0.5. Its distance
            // to the goal is scaled by 0.25, capped at 0.5 and subtracted from 0.5. A stick on its
            // goal scores 0.5, and one 2 or more away scores 0.
            float ls_dist = 0;
            float rs_dist = 0;
            if( ls.Length() > 0.5f )
            {
                Vector2 ls_diff = ls - m_ls_goal;
                ls_dist = Math.Min( 0.5f, Math.Abs( ls_diff.Length() ) * 0.25f );
                ls_dist = 0.5f - ls_dist;
            }
            if( rs.Length() > 0.5f )
            {
                Vector2 rs_diff = rs - m_rs_goal;
                rs_dist = Math.Min( 0.5f, Math.Abs( rs_diff.Length() ) * 0.25f );
                rs_dist = 0.5f - rs_dist;
            }
            // The summed score of 0 to 1 becomes an index from 0 to 50. For example, both sticks
            // 0.1 from their goals score 0.475 each, 0.95 in total, giving index 47. That passes
            // the threshold of 46, which needs a total of at least 0.92.
            int index = (int)Math.Floor( ( ls_dist + rs_dist ) * 50 );
            if( index >= 46 || ( k.IsKeyDown( Keys.LeftShift ) && k.IsKeyDown( Keys.Left ) ) )
            {
                // Attachment starts the attached phase: 0.1 seconds of rumble, input disabled, a
                // 1-second timer before leaving, frame 49, the attach sound and the HUD fading
                // out.
                m_part_attached = true;
                m_vibration_timer = 0.1f;
                m_game.m_input_enabled = false;
                m_back_timer = 1;
                m_doll_parts.SetFrame( 49 );
                m_game.PlaySound( m_attach_sound );
                m_game.m_hud.FadeOut();
                // The chosen limb is taken from inventory, marked attached in game data and
                // announced by its own event. m_part is LEFT_ARM, the first enum member, if no
                // part event has arrived.
                switch( m_part )
                {
                    case PART.RIGHT_ARM:
                        {
                            m_game.m_inventory.RemoveItem( "DollArmRight" );
                            m_game.m_game_data.SetState( "Floor1.Apartment1.Bedroom_1_1.RightArmAttached", "1" );
                            m_game.HandleEvent( "Bedroom_1_1.onRightArmAttached" );
                        }
                        break;

                    case PART.LEFT_ARM:
                        {
                            m_game.m_inventory.RemoveItem( "DollArmLeft" );
                            m_game.m_game_data.SetState( "Floor1.Apartment1.Bedroom_1_1.LeftArmAttached", "1" );
                            m_game.HandleEvent( "Bedroom_1_1.onLeftArmAttached" );
                        }
                        break;

                    case PART.RIGHT_LEG:
                        {
                            m_game.m_inventory.RemoveItem( "DollLegRight" );
                            m_game.m_game_data.SetState( "Floor1.Apartment1.Bedroom_1_1.RightLegAttached", "1" );
                            m_game.HandleEvent( "Bedroom_1_1.onRightLegAttached" );
                        }
                        break;

                    case PART.LEFT_LEG:
                        {
                            m_game.m_inventory.RemoveItem( "DollLegLeft" );
                            m_game.m_game_data.SetState( "Floor1.Apartment1.Bedroom_1_1.LeftLegAttached", "1" );
                            m_game.HandleEvent( "Bedroom_1_1.onLeftLegAttached" );
                        }
                        break;
                }
            }
            // Maps the index onto frames 0 to 49, one lower and clamped at zero. For example,
            // index 47 shows frame 46 and index 50 shows frame 49.
            m_doll_parts.SetFrame( Math.Max( 0, index - 1 ) );
        }

        public override void Draw( SpriteBatch SB )
        {
            // Draw order sets the layering: base scenes, incomplete doll, eyes, attached legs,
            // masked moving limb, attached arms, then the prompt. Attached arms therefore cover
            // the moving limb, while attached legs lie beneath it.
            base.Draw( SB );

            SB.Begin( SpriteBlendMode.AlphaBlend );
            SB.Draw( m_doll_incomplete, Game.VIEW_RECT, Color.White );
            SB.End();

            m_doll_eyes_anim.Draw( SB,
                new Rectangle( 590, 184, 380, 48 ),
                new Rectangle( 295, 92, 190, 24 ),
                Color.White );

            SB.Begin( SpriteBlendMode.AlphaBlend );

            if( m_right_leg_attached )
            {
                SB.Draw( m_right_leg, Game.VIEW_RECT, Color.White );
            }

            if( m_left_leg_attached )
            {
                SB.Draw( m_left_leg, Game.VIEW_RECT, Color.White );
            }

            SB.End();
            // Picks the stencil mask from the current part and the animation's current frame, so
            // the visible area follows the limb as it moves. For example, a left arm on frame 30
            // uses mask_left_arm3, and a right arm below frame 25 uses mask_right_arm2.
            switch( m_part )
            {
                case PART.RIGHT_ARM:
                    {
                        if( m_doll_parts.m_current_frame < 25 )
                        {
                            m_mask = m_mask_right_arm2;
                        }
                        else
                        {
                            m_mask = m_mask_right_arm;
                        }
                    }
                    break;

                case PART.RIGHT_LEG:
                    {
                        if( m_doll_parts.m_current_frame < 25 )
                        {
                            m_mask = m_mask_right_leg;
                        }
                        else
                        {
                            m_mask = m_mask_right_leg2;
                        }
                    }
                    break;

                case PART.LEFT_ARM:
                    {
                        if( m_doll_parts.m_current_frame < 15 )
                        {
                            m_mask = m_mask_left_arm;
                        }
                        else if( m_doll_parts.m_current_frame >= 15 && m_doll_parts.m_current_frame < 24 )
                        {
                            m_mask = m_mask_left_arm2;
                        }
                        else if( m_doll_parts.m_current_frame >= 24 && m_doll_parts.m_current_frame < 33 )
                        {
                            m_mask = m_mask_left_arm3;
                        }
                        else if( m_doll_parts.m_current_frame >= 33 && m_doll_parts.m_current_frame < 43 )
                        {
                            m_mask = m_mask_left_arm4;
                        }
                        else
                        {
                            m_mask = m_mask_left_arm5;
                        }
                    }
                    break;

                case PART.LEFT_LEG:
                    {
                        if( m_doll_parts.m_current_frame < 20 )
                        {
                            m_mask = m_mask_left_leg;
                        }
                        else if( m_doll_parts.m_current_frame >= 20 && m_doll_parts.m_current_frame < 35 )
                        {
                            m_mask = m_mask_left_leg2;
                        }
                        else if( m_doll_parts.m_current_frame >= 35 && m_doll_parts.m_current_frame < 45 )
                        {
                            m_mask = m_mask_left_leg3;
                        }
                        else
                        {
                            m_mask = m_mask_left_leg4;
                        }
                    }
                    break;
            }

            SB.Begin( SpriteBlendMode.AlphaBlend );
            // Mask pass: color writes are off, and every mask pixel that passes the alpha test
            // against reference 0 writes 1 into the stencil buffer, leaving the screen unchanged.
            SB.GraphicsDevice.RenderState.AlphaTestEnable = true;
            SB.GraphicsDevice.RenderState.ReferenceAlpha = 0;
            SB.GraphicsDevice.RenderState.ColorWriteChannels = ColorWriteChannels.None;
            SB.GraphicsDevice.RenderState.StencilEnable = true;
            SB.GraphicsDevice.RenderState.StencilFunction = CompareFunction.Always;
            SB.GraphicsDevice.RenderState.StencilPass = StencilOperation.Replace;
            SB.GraphicsDevice.RenderState.ReferenceStencil = 1;
            SB.Draw( m_mask, Game.VIEW_RECT, Color.White );
            SB.End();
            // Limb pass: color writes return, and only pixels whose stencil value equals 1 are
            // kept, so the part animation shows only inside the mask.
            SB.GraphicsDevice.RenderState.ColorWriteChannels = ColorWriteChannels.All;
            SB.GraphicsDevice.RenderState.StencilEnable = true;
            SB.GraphicsDevice.RenderState.StencilFunction = CompareFunction.Equal;
            SB.GraphicsDevice.RenderState.StencilPass = StencilOperation.Keep;
            SB.GraphicsDevice.RenderState.ReferenceStencil = 1;

            m_doll_parts.Draw( SB, m_scenes[ m_current_scene ].m_color );

            // Stencil testing is turned off so that the attached arms and the prompt drawn next
            // are not clipped.
            SB.GraphicsDevice.RenderState.ColorWriteChannels = ColorWriteChannels.All;
            SB.GraphicsDevice.RenderState.StencilEnable = false;

            SB.Begin( SpriteBlendMode.AlphaBlend );

            if( m_left_arm_attached )
            {
                SB.Draw( m_left_arm, new Rectangle( 688, 280, 58, 142 ), Color.White );
            }

            if( m_right_arm_attached )
            {
                SB.Draw( m_right_arm, Game.VIEW_RECT, Color.White );
            }

            SB.End();

            // The prompt items are laid out left to right, each 10 pixels after the previous one.
            // Icons are placed so their lower 7 pixels extend past the bottom edge, and text is
            // raised by its measured height so it ends on that edge.
            Vector2 pos = Vector2.Zero;
            pos.X = Game.TS_AREA.X;
            pos.Y = Game.TS_AREA.Bottom - m_LS.Height + 7;
            string text = "+";
            Vector2 sz = m_game.m_hud.m_font.MeasureString( text );
            SB.Begin( SpriteBlendMode.AlphaBlend );
            SB.Draw( m_LS, pos, m_game.m_hud.m_color );
            SB.End();
            pos.X += m_LS.Width + 10;
            pos.Y = Game.TS_AREA.Bottom - sz.Y;
            m_game.m_hud.DrawText( SB, text, pos, m_game.m_hud.m_color );
            pos.X += sz.X + 10;
            // The right icon's vertical position is computed from the left icon's height.
            pos.Y = Game.TS_AREA.Bottom - m_LS.Height + 7;
            SB.Begin( SpriteBlendMode.AlphaBlend );
            SB.Draw( m_RS, pos, m_game.m_hud.m_color );
            SB.End();
            text = "ATTACH";
            sz = m_game.m_hud.m_font.MeasureString( text );
            pos.X += m_RS.Width + 10;
            pos.Y = Game.TS_AREA.Bottom - sz.Y;
            m_game.m_hud.DrawText( SB, text, pos, m_game.m_hud.m_color );
        }

        /// <summary>
        /// Limb selected by part events. It decides the inventory item, the state key, the raised
        /// event and the mask set.
        /// </summary>
        private enum PART
        {
            LEFT_ARM,
            RIGHT_ARM,
            LEFT_LEG,
            RIGHT_LEG
        };

        private Texture2D m_LS = null;
        private Texture2D m_RS = null;

        private SoundEffect m_attach_sound;
        private SoundEffect m_doll_eyes_sound;

        TextureAnimation m_bkg_anim;
        TextureAnimation m_doll_eyes_anim;
        TextureAnimation m_doll_parts;

        Texture2D m_doll_incomplete;

        Texture2D m_mask_right_arm;
        Texture2D m_mask_right_arm2;
        Texture2D m_mask_right_leg;
        Texture2D m_mask_right_leg2;
        Texture2D m_mask_left_arm;
        Texture2D m_mask_left_arm2;
        Texture2D m_mask_left_arm3;
        Texture2D m_mask_left_arm4;
        Texture2D m_mask_left_arm5;
        Texture2D m_mask_left_leg;
        Texture2D m_mask_left_leg2;
        Texture2D m_mask_left_leg3;
        Texture2D m_mask_left_leg4;
        /// <summary>
        /// Mask chosen in the latest Draw call for the stencil pass.
        /// </summary>
        Texture2D m_mask;

        private PART m_part;
        /// <summary>
        /// Draw flags for limbs already attached, filled from game data by UpdateAttachedParts.
        /// </summary>
        bool m_right_arm_attached;
        bool m_right_leg_attached;
        bool m_left_arm_attached;
        bool m_left_leg_attached;

        Texture2D m_right_arm;
        Texture2D m_right_leg;
        Texture2D m_left_arm;
        Texture2D m_left_leg;

        /// <summary>
        /// True from a successful fit until the next Reset event. It switches Update into the
        /// attached phase.
        /// </summary>
        bool m_part_attached;

        /// <summary>
        /// m_vibration_timer is the remaining rumble time. m_back_timer is the countdown before
        /// leaving, shared by the attached phase (1 second) and the eyes phase (2 seconds).
        /// </summary>
        float m_vibration_timer;
        float m_back_timer;

        /// <summary>
        /// Unit goal directions for each stick, rolled by the Reset event. They stay zero until
        /// that event arrives.
        /// </summary>
        Vector2 m_ls_goal = Vector2.Zero;
        Vector2 m_rs_goal = Vector2.Zero;

        /// <summary>
        /// True during the eyes sequence after the doll is complete. It takes priority over every
        /// other Update phase.
        /// </summary>
        bool m_show_eyes;
    }
}
