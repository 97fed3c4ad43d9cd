/*
 * A close-up of a three-dial combination lock that starts at 6-9-2. Update reads the gamepad and
 * keyboard each frame. Left and right step the selected dial and up and down change which dial is
 * selected, all wrapping around. Every change goes through UpdateLockNumbers, which refreshes the
 * digit textures; when the dials read 1-4-7 it stores the unlocked state, raises an event, plays
 * sounds and returns to Room2_2. m_update_puzzle gates both input and arrow drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace Game.World.Floor2.Room2
{
    class Room2_2_LockPuzzle : View
    {
        #region MEMBERS

        private SoundEffect m_tick_sound;
        private SoundEffect m_unlock_sound;
        private SoundEffect m_locker_open;
        /// <summary>
        /// m_left_arrow and m_right_arrow each point at either m_arrow or m_arrow_green. Update
        /// swaps one to green while its direction is held.
        /// </summary>
        private Texture2D m_arrow, m_arrow_green, m_left_arrow, m_right_arrow;

        /// <summary>
        /// Indexed by digit value, so entry n shows the number n. It needs all ten entries because
        /// UpdateLockNumbers indexes it with each dial's m_number, which stays in 0 to 9.
        /// </summary>
        private List<Texture2D> m_lock_textures = new List<Texture2D>(10);
        /// <summary>
        /// Three dials, top to bottom: index 0 at y 215, 1 at y 314, 2 at y 414.
        /// </summary>
        private LockNumber[] m_lock_numbers;
        /// <summary>
        /// The selected dial, kept within 0 to 2 by the wraparound in Update.
        /// </summary>
        private int m_current_lock_index;
        /// <summary>
        /// Set by Reset and cleared by B or by the unlock. While false, Update ignores input and
        /// Draw hides the arrows.
        /// </summary>
        private bool m_update_puzzle;

        #endregion

        #region CONSTRUCTORS

        public Room2_2_LockPuzzle( Game game, Area room )
            : base( game, room )
        {
            m_name = "Room2_2_LockPuzzle";
            m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "Room2/Lock/lock_zoom" ) ) );

            m_tick_sound = m_room.m_CL.LoadSound( m_room.m_content_path + @"Room2/Sound/lock_sound" );
            m_unlock_sound = m_room.m_CL.LoadSound( m_room.m_content_path + @"Room2/Sound/lock_opens" );            
            m_locker_open = m_room.m_CL.LoadSound( m_room.m_content_path + @"Room2/Sound/locker_open" );
            m_arrow = m_room.m_CL.LoadTexture( @"Inventory/arrow" );
            m_arrow_green = m_room.m_CL.LoadTexture( @"Inventory/arrow_green" );
            m_left_arrow = m_arrow;
            m_right_arrow = m_arrow;

            for ( int i = 0; i < 10; i++ )
            {
                m_lock_textures.Add( m_room.m_CL.LoadTexture( m_room.m_content_path + "Room2/Lock/Numbers/" + i.ToString() ) );
            }            
            // LockNumber is a struct, so each array element already exists and its fields can be
            // set in place without new.
            m_lock_numbers = new LockNumber[3];
            m_lock_numbers[0].m_number = 6;            
            m_lock_numbers[0].m_pos.X = 630;
            m_lock_numbers[0].m_pos.Y = 215;
            m_lock_numbers[1].m_number = 9;
            m_lock_numbers[1].m_pos.X = 630;
            m_lock_numbers[1].m_pos.Y = 314;
            m_lock_numbers[2].m_number = 2;
            m_lock_numbers[2].m_pos.X = 630;
            m_lock_numbers[2].m_pos.Y = 414;

            // This fills every m_texture before the first Draw. The starting 6-9-2 does not match
            // the code, so no unlock happens here.
            UpdateLockNumbers();            

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.CANCEL;
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// After Clear, m_lock_textures is null, so UpdateLockNumbers or Draw would throw unless
        /// the view is constructed again.
        /// </summary>
        public override void Clear()
        {
            m_tick_sound = null;
            m_unlock_sound = null;
            m_locker_open = null;
            
            for ( int i = 0; i < m_lock_textures.Count; i++ )
            {
                m_lock_textures[i] = null;
            }
            m_lock_textures.Clear();
            m_lock_textures = null;

            m_left_arrow = null;
            m_right_arrow = null;
            m_arrow = null;
            m_arrow_green = null;
            base.Clear();
        }

        public override void Reset()
        {            
            base.Reset();
            // Global input is turned off while this view polls the devices itself in Update.
            m_game.m_input_enabled = false;
            m_game.m_inventory_enabled = false;
            m_game.m_show_cursor = false;
            m_game.m_game_data.m_view = "Room2_2";
            // This re-enables the puzzle on each entry, but the dial values are kept. Only the
            // "Room2_2_Lock.onReset" event restores 6-9-2.
            m_update_puzzle = true;
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger( m_game, this, m_room.GetView( "Room2_2" ), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK );
        }

        private void UpdateLockNumbers()
        {
            for ( int i = 0; i < m_lock_numbers.Length; i++ )
            {
                // The digit texture is picked by value. For example, a dial at 4 shows
                // m_lock_textures[4].
                m_lock_numbers[i].m_texture = m_lock_textures[m_lock_numbers[i].m_number];
            }

            // Input stops once the code matches, so the unlock runs only once.
            if ( m_lock_numbers[0].m_number == 1 && m_lock_numbers[1].m_number == 4 && m_lock_numbers[2].m_number == 7 )
            {
                //Unlock locker
                m_game.m_game_data.SetState( "Floor2.Room2_2.LockerUnlocked", "1" );
                // The event is raised through m_game, not through this view's own HandleEvent.
                m_game.HandleEvent( "Room2_2.onLockerUnlocked" );
                m_game.PlaySound( m_unlock_sound, 0.3f ); 
                // No volume is given here, unlike the unlock sound at 0.3.
                m_game.PlaySound( m_locker_open );
                m_update_puzzle = false;
                m_game.ActivateTrigger( m_back_trigger );
            }
        }

        public override void HandleEvent( string s_event )
        {
            switch ( s_event )
            {
                // Restores the starting combination and selects the top dial. 6-9-2 never matches,
                // so the following UpdateLockNumbers only refreshes textures.
                case "Room2_2_Lock.onReset":
                    m_lock_numbers[0].m_number = 6;
                    m_lock_numbers[1].m_number = 9;
                    m_lock_numbers[2].m_number = 2;
                    m_current_lock_index = 0;
                    UpdateLockNumbers();
                    break;
            }
            base.HandleEvent( s_event );
        }

        public override void Update( TimeSpan elapsed )
        {
            // Base update runs even when the puzzle is stopped, so the back trigger's transition
            // can still proceed.
            base.Update( elapsed );
            // Cleared when B is pressed or the lock opens, so input stops during the fade out. Reset sets it again
            // when the view is re-entered.
            if ( !m_update_puzzle ) return;
            
            m_game.m_show_cursor = false;
            // The cursor is hidden and frozen on every frame while the puzzle is live.
            m_game.m_update_cursor = false;

            KeyboardState kbs = Keyboard.GetState();

            if ( GamePad.GetState( Game.PLAYER_INDEX ).Buttons.B == ButtonState.Pressed || kbs.IsKeyDown( Keys.B ) )
            {
                // m_b_pressed lives on m_game and is only cleared on a frame with B released, so a
                // held B triggers the return once.
                if ( !m_game.m_b_pressed )
                {
                    m_game.m_b_pressed = true;
                    m_update_puzzle = false;
                    m_game.ActivateTrigger( m_back_trigger );
                }
            }
            else
            {
                m_game.m_b_pressed = false;
            }

            //RIGHT CONTROLS
            if ( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Right == ButtonState.Pressed ||
                 GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.X >= 0.75f || 
                 kbs.IsKeyDown( Keys.NumPad6 ) )
            {
                // The arrow is green on every frame the direction is held, but the dial steps only
                // on the frame the press starts. For example, holding the stick at 0.8 for 30
                // frames advances the dial once.
                m_right_arrow = m_arrow_green;
                if ( !m_game.m_d_right_pressed )
                {
                    m_game.PlaySound(m_tick_sound, 0.2f);
                    m_game.m_d_right_pressed = true;
                    m_lock_numbers[m_current_lock_index].m_number++;
                    if ( m_lock_numbers[m_current_lock_index].m_number > 9 )
                    {
                        // Wraps 9 + 1 to 0.
                        m_lock_numbers[m_current_lock_index].m_number = 0;
                    }                    
                    UpdateLockNumbers();
                }
            }
            else
            {
                m_right_arrow = m_arrow;
                m_game.m_d_right_pressed = false;
            }

            //LEFT CONTROLS
            if ( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Left == ButtonState.Pressed ||
                 GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.X <= -0.75f ||
                 kbs.IsKeyDown( Keys.NumPad4 ) )
            {
                m_left_arrow = m_arrow_green;
                if ( !m_game.m_d_left_pressed )
                {
                    m_game.PlaySound( m_tick_sound, 0.2f );
                    m_game.m_d_left_pressed = true;
                    m_lock_numbers[m_current_lock_index].m_number--;
                    if ( m_lock_numbers[m_current_lock_index].m_number < 0 )
                    {
                        // Wraps 0 - 1 to 9.
                        m_lock_numbers[m_current_lock_index].m_number = 9;
                    }                    
                    UpdateLockNumbers();
                }
            }
            else
            {
                m_left_arrow = m_arrow;
                m_game.m_d_left_pressed = false;
            }

            //UP AND DOWN CONTROLS
            if ( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Up == ButtonState.Pressed ||
                 GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.Y >= 0.75f ||
                 kbs.IsKeyDown( Keys.NumPad8 ) )
            {                
                if ( !m_game.m_d_up_pressed )
                {
                    m_game.m_d_up_pressed = true;
                    // Up selects the dial above, and from the top dial (0) it wraps to the bottom
                    // one (2).
                    m_current_lock_index--;
                    if ( m_current_lock_index < 0 )
                    {
                        m_current_lock_index = 2;
                    }
                    UpdateLockNumbers();
                }
            }
            else
            {
                m_game.m_d_up_pressed = false;
            }

            if ( GamePad.GetState( Game.PLAYER_INDEX ).DPad.Down == ButtonState.Pressed ||
                 GamePad.GetState( Game.PLAYER_INDEX ).ThumbSticks.Left.Y <= -0.75f ||
                 kbs.IsKeyDown( Keys.NumPad2 ) )
            {
                if ( !m_game.m_d_down_pressed )
                {
                    m_game.m_d_down_pressed = true;
                    // Down selects the dial below, and from the bottom dial (2) it wraps to the
                    // top one (0).
                    m_current_lock_index++;
                    if ( m_current_lock_index > 2 )
                    {
                        m_current_lock_index = 0;
                    }
                    UpdateLockNumbers();
                }
            }
            else
            {
                m_game.m_d_down_pressed = false;
            }
        }

        public override void Draw( SpriteBatch SB )
        {
            base.Draw( SB );

            // Digits and arrows are drawn in their own Begin/End pair, on top of what base.Draw
            // produced.
            SB.Begin( SpriteBlendMode.AlphaBlend );

            for ( int i = 0; i < m_lock_numbers.Length; i++ )
            {
                // Each digit is stretched to 155 by 60 at its dial position.
                SB.Draw( m_lock_numbers[i].m_texture, new Rectangle( (int)m_lock_numbers[i].m_pos.X, (int)m_lock_numbers[i].m_pos.Y, 155, 60 ), Color.White );
            }

            // The arrows appear only while input is live, so they disappear once B is pressed or
            // the lock opens.
            if ( m_update_puzzle )
            {
                switch ( m_current_lock_index )
                {
                    case 0:
                        // The left arrow is the shared arrow texture flipped horizontally at x
                        // 630. The right arrow sits at x 786, which is 630 + 155 + 1, just past
                        // the digit's right edge. The y values of 223, 323 and 425 sit 8 to 11
                        // pixels below the dial tops.
                        SB.Draw( m_left_arrow, new Rectangle( 630, 223, m_arrow.Width, m_arrow.Height ), null, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0 );
                        SB.Draw( m_right_arrow, new Vector2( 786, 223 ), Color.White );
                        break;

                    case 1:
                        SB.Draw( m_left_arrow, new Rectangle( 630, 323, m_arrow.Width, m_arrow.Height ), null, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0 );
                        SB.Draw( m_right_arrow, new Vector2( 786, 323 ), Color.White );
                        break;

                    case 2:
                        SB.Draw( m_left_arrow, new Rectangle( 630, 425, m_arrow.Width, m_arrow.Height ), null, Color.White, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0 );
                        SB.Draw( m_right_arrow, new Vector2( 786, 425 ), Color.White );
                        break;
                }
            }
            SB.End();            
        }

        #endregion

        #region HELPER CLASSES

        /// <summary>
        /// As a value type, m_lock_numbers[i].m_number++ changes the array element itself. Copying
        /// an element into a local and changing that would leave the dial unchanged.
        /// </summary>
        struct LockNumber
        {
            public Texture2D m_texture;
            public int m_number;
            public Vector2 m_pos;
        }

        #endregion
    }
}
