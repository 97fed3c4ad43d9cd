/*
 * Runs a letter-code lock on a box: sixteen letter wheels are drawn over the box picture and
 * changed with keyboard or gamepad. Using the box opens a dialog, and choosing to enter the code
 * switches the view into puzzle mode: normal input, inventory and the cursor are turned off, and
 * Update starts reading the controls. Up and down cycle the selected letter with a hold-to-repeat
 * timer, and left and right move the selection. The code is checked after the letter changes and
 * after moving right. A match stores the unlocked state, raises an event and moves to the open-box
 * view. Draw renders the letters with a soft shadow and, only in puzzle mode, arrows above and
 * below the selected letter.
 */
using Game;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Game.World.Floor2.Room2
{
    class Room2_2_Box : View
    {
        SpriteFont m_font = null;

        Texture2D  m_arrow         = null;
        Texture2D  m_arrow_green   = null;
        /// <summary>
        /// The up and down arrows each point at either the plain or the green texture; Update swaps
        /// them while their direction is held.
        /// </summary>
        Texture2D  m_up_arrow      = null;
        Texture2D  m_down_arrow    = null;
        /// <summary>
        /// Index of the selected letter wheel, kept in 0..15 by Update's wrap-around.
        /// </summary>
        int        m_current_letter = 0;
        /// <summary>
        /// Gates both Update's input handling and the drawing of the arrows.
        /// </summary>
        bool       m_update_puzzle = false;
        SoundEffect  m_tick_sound    = null;
        SoundEffect  m_locker_open   = null;

        /// <summary>
        /// A has value 0 and Z has value 25, so letter indices and enum values convert directly,
        /// and wrapping uses Z as the upper bound.
        /// </summary>
        enum LETTER_INDEX
        {
            A,
            B,
            C,
            D,
            E,
            F,
            G,
            H,
            I,
            J,
            K,
            L,
            M,
            N,
            O,
            P,
            Q,
            R,
            S,
            T,
            U,
            V,
            W,
            X,
            Y,
	        Z
        }

        class CodeLetter
        {
            public int     m_letter_index = 0;
            public string  m_letter       = "";
            public Vector2 m_pos          = Vector2.Zero;

            public CodeLetter(int index, Vector2 pos)
            {
                m_letter_index = index; 
                m_letter       = GetLetter((LETTER_INDEX)m_letter_index);
                // Positions are given at half scale and doubled here, so the first wheel at (77,
                // 154) is drawn at (154, 308).
                m_pos          = pos * 2.0f;
            }

            private string GetLetter(LETTER_INDEX index)
            {
                switch (index)
                {
                    case LETTER_INDEX.A: return "A";
                    case LETTER_INDEX.B: return "B"; 
                    case LETTER_INDEX.C: return "C"; 
                    case LETTER_INDEX.D: return "D"; 
                    case LETTER_INDEX.E: return "E"; 
                    case LETTER_INDEX.F: return "F"; 
                    case LETTER_INDEX.G: return "G"; 
                    case LETTER_INDEX.H: return "H"; 
                    case LETTER_INDEX.I: return "I"; 
                    case LETTER_INDEX.J: return "J"; 
                    case LETTER_INDEX.K: return "K"; 
                    case LETTER_INDEX.L: return "L"; 
                    case LETTER_INDEX.M: return "M"; 
                    case LETTER_INDEX.N: return "N"; 
                    case LETTER_INDEX.O: return "O"; 
                    case LETTER_INDEX.P: return "P"; 
                    case LETTER_INDEX.Q: return "Q"; 
                    case LETTER_INDEX.R: return "R"; 
                    case LETTER_INDEX.S: return "S"; 
                    case LETTER_INDEX.T: return "T"; 
                    case LETTER_INDEX.U: return "U"; 
                    case LETTER_INDEX.V: return "V"; 
                    case LETTER_INDEX.W: return "W"; 
                    case LETTER_INDEX.X: return "X"; 
                    case LETTER_INDEX.Y: return "Y"; 
                    case LETTER_INDEX.Z: return "Z";
                    // Indices outside 0..25 give an empty string; NextLetter and PrevLetter never
                    // produce them.
                    default:             return "";
                }
            }

            /// <summary>
            /// Steps forward through the alphabet and wraps from Z back to A.
            /// </summary>
            public void NextLetter()
            {
                m_letter_index++;
                if (m_letter_index > (int)LETTER_INDEX.Z)
                {
                    m_letter_index = 0;
                }

                m_letter = GetLetter((LETTER_INDEX)m_letter_index);
            }

            /// <summary>
            /// Steps backward and wraps from A to Z.
            /// </summary>
            public void PrevLetter()
            {
                m_letter_index--;
                if (m_letter_index < 0)
                {
                    m_letter_index = (int)LETTER_INDEX.Z;
                }

                m_letter = GetLetter((LETTER_INDEX)m_letter_index);    
            }
        }
        List<CodeLetter>m_code_letters = new List<CodeLetter>(16);

        /// <summary>
        /// Hold-to-repeat timers for up and down. Zero means the next press acts on the first
        /// frame.
        /// </summary>
        float m_prev_letter_timer = 0.0f;
        float m_next_letter_timer = 0.0f;

        public Room2_2_Box(Game game, Area room) : base(game, room)
        {
	        m_name                    = "Room2_2_Box";

			m_scenes.Add( new Scene( m_room.m_CL.LoadTexture( m_room.m_content_path + "Room2/box") ) ) ;

            // Wheel i starts on the i-th letter, A through P, and the x offsets add 31 or 32 per
            // wheel. For example, wheel 3 sits at 77 + 94 = 171 before doubling.
            Vector2 pos = new Vector2(77.0f, 154.0f);
            m_code_letters.Add(new CodeLetter(0, new Vector2(pos.X, pos.Y)));
            m_code_letters.Add(new CodeLetter(1, new Vector2(pos.X + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(2, new Vector2(pos.X + 31f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(3, new Vector2(pos.X + 62f + 32, pos.Y)));
            m_code_letters.Add(new CodeLetter(4, new Vector2(pos.X + 94f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(5, new Vector2(pos.X + 126f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(6, new Vector2(pos.X + 157f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(7, new Vector2(pos.X + 189f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(8, new Vector2(pos.X + 220f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(9, new Vector2(pos.X + 251f + 32f, pos.Y)));
            m_code_letters.Add(new CodeLetter(10, new Vector2(pos.X + 283f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(11, new Vector2(pos.X + 314f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(12, new Vector2(pos.X + 345f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(13, new Vector2(pos.X + 376f + 32f, pos.Y)));
            m_code_letters.Add(new CodeLetter(14, new Vector2(pos.X + 408f + 31f, pos.Y)));
            m_code_letters.Add(new CodeLetter(15, new Vector2(pos.X + 439f + 31f, pos.Y)));

            // The font and arrow textures come from shared content paths, not from this room's
            // content path.
            m_font       = m_room.m_CL.LoadFont("Fonts/SpriteFont3");
            
            m_arrow       = m_room.m_CL.LoadTexture("Inventory/arrow");
            m_arrow_green = m_room.m_CL.LoadTexture("Inventory/arrow_green");
            m_up_arrow    = m_arrow;
            m_down_arrow  = m_arrow;

            m_tick_sound  = m_room.m_CL.LoadSound( m_room.m_content_path + "Room2/Sound/lock_sound");
            m_locker_open = m_room.m_CL.LoadSound( m_room.m_content_path + "Room2/Sound/locker_open");

	        m_enable_navigator = false;
	        m_hud_state        = HUD.HUD_STATE.BACK;
        }

        public override void Clear()
        {
            m_tick_sound  = null;
            m_locker_open = null;
            if (m_code_letters != null)
            {
                for (int i = 0; i < m_code_letters.Count;i++ )
                {
                    m_code_letters[i] = null;
                }
                m_code_letters.Clear();
                m_code_letters = null;
            }
            m_font        = null;
            m_arrow       = null;
            m_arrow_green = null;
            base.Clear();
        }

        public override void Reset()
        {
	        base.Reset();
	        // The stored view is set to "Room2_2" rather than this view's own name.
	        m_game.m_game_data.m_view = "Room2_2";
        }

        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room2_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

	        // The use trigger covers the whole view rectangle, so clicking anywhere asks about the
	        // code.
	        CursorTrigger t_trigger = new CursorTrigger(m_game, Game.VIEW_RECT, "Room2_2_Box.onUse", Trigger.TRIGGER_TYPE.USE);
	        m_triggers.Add(t_trigger);

            // CheckCode activates this trigger as m_triggers[1], so it must stay second.
            ViewTrigger c_trigger = new ViewTrigger( m_game, this, m_room.GetView("Room2_2_BoxOpen"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(c_trigger);
        }

        public override void HandleEvent(string s_event)
        {
            switch(s_event)
            {
		        case "Room2_2_Box.onUse":
			        m_game.m_hud.ShowAsk("", "ENTER CODE", "CANCEL", "Room2_2_Box.onEnterCode", "Room2_2_Box.onCancel", m_use_text_fade);
			        break;

		        case "Room2_2_Box.onEnterCode":
			        // Entering puzzle mode turns off the game's normal input, inventory and
			        // cursor, and switches the HUD to its cancel state.
			        m_update_puzzle              = true;
			        m_game.m_input_enabled       = false;
			        m_game.m_inventory_enabled   = false;
			        m_game.m_show_cursor         = false;
			        m_game.m_hud.m_state         = HUD.HUD_STATE.CANCEL;
			        break;

		        case "Room2_2_Box.onReset":
			        // Leaves puzzle mode and selects the first wheel again, but keeps the letters
			        // already set.
			        m_update_puzzle   = false;
			        m_current_letter  = 0;
			        break;
            }

            base.HandleEvent(s_event);
        }

        protected void CheckCode()
        {
	        // Every one of the sixteen wheels must match its fixed letter. One wrong wheel leaves
	        // the lock shut without any feedback.
	        if(  m_code_letters[0].m_letter == "N"
	          && m_code_letters[1].m_letter == "O"
	          && m_code_letters[2].m_letter == "W"
	          && m_code_letters[3].m_letter == "Y"
	          && m_code_letters[4].m_letter == "O"
	          && m_code_letters[5].m_letter == "U"
	          && m_code_letters[6].m_letter == "A"
	          && m_code_letters[7].m_letter == "R"
	          && m_code_letters[8].m_letter == "E"
	          && m_code_letters[9].m_letter == "M"
	          && m_code_letters[10].m_letter == "Y"
	          && m_code_letters[11].m_letter == "S"
	          && m_code_letters[12].m_letter == "L"
	          && m_code_letters[13].m_letter == "A"
	          && m_code_letters[14].m_letter == "V"
	          && m_code_letters[15].m_letter == "E" )
	        {
		        // Turning puzzle mode off first stops any further input from being processed once
		        // the lock has opened.
		        m_update_puzzle = false;

                m_game.PlaySound(m_locker_open);

                // The unlocked state is saved before the event is raised, so handlers of the event
                // can already see it.
                m_game.m_game_data.SetState("Floor2.Room2_2_Box.Unlocked", "1");
                m_game.HandleEvent("Room2_2_Box.onUnlocked");
                m_game.ActivateTrigger(m_triggers[1]);
	        }
        }

        public override void Update(TimeSpan elapsed)
        {
	        base.Update(elapsed);

	        if( !m_update_puzzle )
	        {
		        return;
	        }

            KeyboardState      kb = Keyboard.GetState();
            GamePadState gamepad1 = GamePad.GetState(Game.PLAYER_INDEX);

            if(   gamepad1.Buttons.B == ButtonState.Pressed
	           || kb.IsKeyDown(Keys.B) )
	        {
		        // m_b_pressed is a flag shared with the game, so holding B acts once instead of
		        // every frame. Releasing B clears it again.
		        if( !m_game.m_b_pressed )
		        {
			        m_game.m_b_pressed    = true;
			        m_update_puzzle   = false;

                    // Leaving through B turns puzzle mode off and goes back to Room2_2.
                    m_game.ActivateTrigger(m_back_trigger);
                }
	        }
	        else
	        {
                m_game.m_b_pressed = false;
            }

	        // The stick counts as pressed at 0.75 or more of full tilt; the D-pad and the arrow
	        // key work the same way.
	        if(   GamePad.GetState(Game.PLAYER_INDEX).DPad.Up == ButtonState.Pressed
	           || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y >= 0.75f
	           || kb.IsKeyDown(Keys.Up) )
	        {
		        m_up_arrow = m_arrow_green;
		        // Example of hold-to-repeat: the timer starts at 0, so the first frame acts and
		        // reloads 0.5. Holding for 1.2 seconds therefore changes the letter at about 0,
		        // 0.5 and 1.0 seconds, three ticks in all.
		        m_prev_letter_timer -= (float)elapsed.TotalSeconds;
		        if( m_prev_letter_timer <= 0.0f )
		        {
			        m_prev_letter_timer = 0.5f;

                    m_game.PlaySound(m_tick_sound, 0.2f);

                    // Up steps backward through the alphabet, for example B to A, and A to Z.
                    m_code_letters[m_current_letter].PrevLetter();
			        CheckCode();
		        }
	        }
	        else
	        {
		        m_up_arrow          = m_arrow;
		        // Releasing the direction resets the timer so the next press acts at once.
		        m_prev_letter_timer = 0.0f;
	        }

	        if(   GamePad.GetState(Game.PLAYER_INDEX).DPad.Down == ButtonState.Pressed
	           || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y <= -0.75f
	           || kb.IsKeyDown(Keys.Down) )
	        {
		        m_down_arrow = m_arrow_green;
		        m_next_letter_timer -= (float)elapsed.TotalSeconds;
		        if( m_next_letter_timer <= 0.0f )
		        {
			        m_next_letter_timer = 0.5f;

                    m_game.PlaySound(m_tick_sound, 0.2f);

                    // Down steps forward, for example Z to A.
                    m_code_letters[m_current_letter].NextLetter();
			        CheckCode();
		        }
	        }
	        else
	        {
		        m_down_arrow        = m_arrow;
		        m_next_letter_timer = 0.0f;
	        }

	        if(   GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed
	           || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.75f
	           || kb.IsKeyDown(Keys.Right) )
	        {
		        // Moving the selection is edge-triggered through a flag shared with the game, so
		        // one press moves one wheel, and 15 wraps to 0.
		        if ( !m_game.m_d_right_pressed )
		        {
			        m_game.m_d_right_pressed = true;
			        m_current_letter++;
			        if( m_current_letter > 15 )
			        {
				        m_current_letter = 0;
			        }

			        CheckCode();
		        }
	        }
	        else
	        {
		        m_game.m_d_right_pressed = false;
	        }

	        if(   GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed
	           || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.75f
	           || kb.IsKeyDown(Keys.Left) )
	        {
		        if ( !m_game.m_d_left_pressed )
		        {
			        m_game.m_d_left_pressed = true;
			        m_current_letter--;
			        // Moving left from the first wheel wraps to the last one, 15.
			        if( m_current_letter < 0 )
			        {
				        m_current_letter = 15;
			        }
		        }
	        }
	        else
	        {
                m_game.m_d_left_pressed = false;
            }
        }

	    public override void Draw(SpriteBatch SB)
        {
	        base.Draw(SB);

	        SB.Begin(SpriteBlendMode.AlphaBlend);
	        for ( int k = 0; k < m_code_letters.Count;k++ )
	        {
		        // Each letter is drawn three times in black: two copies offset by (-2, -1) and
		        // (+2, +1) at alpha 64, then the main one at alpha 128. The result is a soft
		        // shadow.
		        SB.DrawString( m_font, m_code_letters[k].m_letter, new Vector2(m_code_letters[k].m_pos.X-2f, m_code_letters[k].m_pos.Y-1f), new Color((byte)0, (byte)0, (byte)0, (byte)64));
		        SB.DrawString( m_font, m_code_letters[k].m_letter, new Vector2(m_code_letters[k].m_pos.X+2f, m_code_letters[k].m_pos.Y+1f), new Color((byte)0, (byte)0, (byte)0, (byte)64));
		        SB.DrawString( m_font, m_code_letters[k].m_letter, m_code_letters[k].m_pos, new Color((byte)0, (byte)0, (byte)0, (byte)128));
	        }
	        SB.End();

	        // The letters are always drawn; the arrows only appear in puzzle mode.
	        if( !m_update_puzzle )
	        {
		        return;
	        }

	        Vector2 pos = new Vector2(-4.0f, -15.0f);

	        SB.Begin(SpriteBlendMode.AlphaBlend);
	        // The arrow texture is rotated by minus a quarter turn for the up arrow and by a
	        // quarter turn for the down one. The two different offsets position each arrow
	        // relative to the rotation origin at the texture's corner.
	        SB.Draw( m_up_arrow, m_code_letters[m_current_letter].m_pos + pos, null, Color.White, -(float)Math.PI/2.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f  );
	        pos = new Vector2(40.0f, 65.0f);
	        SB.Draw( m_down_arrow, m_code_letters[m_current_letter].m_pos + pos, null, Color.White, (float)Math.PI/2.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f  );
	        SB.End();
        }

    }
}
