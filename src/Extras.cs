/*
 * Shows a gallery of four bonus images with a caption for each: the left and right inputs cycle
 * through the images, and B hands control back to the game. The constructor loads every texture
 * and font through the content loader. Each frame, Update polls the keyboard and the player's
 * gamepad, and Draw renders the current image, its caption and the button hints. The "already
 * pressed" flags are kept on the Game object rather than here, so holding a direction moves only
 * one step. Clear drops every reference and empties the image list.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using SGSCore;

    public class Extras
    {

        /// <summary>
        /// Icon drawn at the bottom-left, beside the "CHANGE IMAGE" label.
        /// </summary>
        Texture2D               m_LS;
        /// <summary>
        /// Icon drawn just left of the "BACK" label.
        /// </summary>
        Texture2D               m_b_button;
        /// <summary>
        /// Font for the caption under the image.
        /// </summary>
        SpriteFont              m_font;
        /// <summary>
        /// Font for the button hint labels.
        /// </summary>
        SpriteFont              m_font2;
        /// <summary>
        /// Gallery images in display order; each index must match the caption case in Draw.
        /// </summary>
        List<Texture2D>         m_images;
        /// <summary>
        /// Index into m_images, kept within 0..Count-1 by the wrap-around in Update; it starts at 0
        /// by default.
        /// </summary>
        int                     m_current_image;
        Game                    m_game;

        const string            IMAGE_PATH = "Extras/";

        public Extras( Game game, SGSCore.SGSContentLoader CL)
        {
            m_game = game;
            m_LS = CL.LoadTexture("HUD/LS");
            m_b_button = CL.LoadTexture("HUD/b_button");

            m_font = CL.LoadFont("Fonts/SpriteFont2");
            m_font2 = CL.LoadFont("Fonts/SpriteFont1");

            m_images = new List<Texture2D>();
            // The order of these Adds fixes indices 0 to 3, which the caption switch in Draw
            // relies on.
            m_images.Add(CL.LoadTexture(IMAGE_PATH + "spirit"));
            m_images.Add(CL.LoadTexture(IMAGE_PATH + "doll"));
            m_images.Add(CL.LoadTexture(IMAGE_PATH + "MW"));
            m_images.Add(CL.LoadTexture(IMAGE_PATH + "OW"));
        }
        
        public virtual void Clear()
        {
            m_game = null;

            m_LS = null;
            m_b_button = null;

            m_font = null;
            m_font2 = null;
            
            // Each slot is nulled before the list is emptied and the list reference itself is
            // dropped.
            for(int i = 0; i < m_images.Count; i++)
            {
                m_images[i] = null;
            }
            m_images.Clear();
            m_images = null;
        }

        /// <summary>
        /// Does nothing, so m_current_image is not rewound here.
        /// </summary>
        public virtual void Reset()
        {

        }

        /// <summary>
        /// Each action is edge-triggered: its flag on Game is set on the first frame the input is
        /// down and cleared only once the input is released, so one press gives one step. The stick
        /// counts only beyond 0.2 either way, which leaves a small dead zone.
        /// </summary>
        public virtual void Update(TimeSpan elapsed)
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(Game.PLAYER_INDEX);

            //----------------------------------------
            // LEFT key etc. 
            //----------------------------------------
            if( pad.DPad.Left == ButtonState.Pressed || 
                GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X < -0.2f ||
                keys.IsKeyDown(Keys.Left) == true)
            {
                if(m_game.m_left_pressed == false )
                {
                    m_game.m_left_pressed = true;

                    // Wraps backwards, for example 0 → -1 → Count-1, which is 3 with the four
                    // loaded images.
                    --m_current_image;
                    if( m_current_image < 0 )
                        m_current_image = m_images.Count - 1;
                }
            }
            else
            {
                m_game.m_left_pressed = false;
            }

            //----------------------------------------
            // RIGHT key etc. 
            //----------------------------------------
            if( GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed || 
                GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X > 0.2f ||
                keys.IsKeyDown(Keys.Right) == true)
            {
                if(m_game.m_right_pressed == false )
                {
                    m_game.m_right_pressed = true;

                    // Wraps forwards, for example 3 → 4, which equals Count, → 0.
                    ++m_current_image;
                    if( m_current_image >= m_images.Count )
                        m_current_image = 0;

                }
            }
            else
            {
                m_game.m_right_pressed = false;
            }


            if( GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || 
                keys.IsKeyDown(Keys.B) == true)
            {
                if(m_game.m_b_pressed == false)
                {
                    m_game.m_b_pressed = true;
                    // Because of the flag, this is called once per B press, not once per frame
                    // while B is held.
                    m_game.onExtrasClosed();
                }
            }
            else
            {
                m_game.m_b_pressed = false;
            }
        }

        public virtual void Draw(SpriteBatch SB)
        {
            if(SB == null)
                return;

            // The image is drawn in its own additive batch; the text below uses a separate default
            // batch.
            SB.Begin(SpriteBlendMode.Additive);
            // A fixed 427x240 rectangle, centred horizontally with integer division and raised 60
            // px above the vertical centre of the view.
            SB.Draw( m_images[m_current_image], new Rectangle(  (Game.VIEW_RECT.Width-427)/2, 
			                                                    (Game.VIEW_RECT.Height-240)/2 - 60, 
			                                                                            427, 
			                                                                            240), 
			                                                                            Color.White);
            SB.End();


            Vector2 pos = Vector2.Zero;
            Vector2 size = Vector2.Zero;

            string text = "";
            // An index outside 0..3 would leave the caption empty.
            switch(m_current_image)
            {
                case 0:
                    text = "The ghost in the bathtub is actually Anne Soderlund from\n\rDecay - Part 2. In Part 2 Jim uses Anne's access card to enter\n\rthe third floor.";
                    break;
                
                case 1:
                    text = "The doll was a gift to Lisey from her grandfather, Martin Wallace.\n\rWhen Lisey is trying to help, she uses the doll to interact from the\n\rother side.";
                    break;
                case 2:
                    text = "Martin Wallace sacrificed his body by committing suicide.\n\rThis made it possible for Jim to enter the body and bring it\n\rto the other side.";
                    break;
                case 3:
                    text = "Oswald White has created his own world of death, where he\n\rkeeps is victims and call them his slaves.\n\r ";
                    break;
            }

            size = m_font.MeasureString(text);
            // The caption is centred horizontally, and its bottom sits 60 px above the bottom of
            // TS_AREA.
            pos.X = (Game.VIEW_RECT.Width-size.X)/2;
            pos.Y = Game.TS_AREA.Bottom-60-size.Y;

            SB.Begin();
            // A black copy offset by (1,2) is drawn first so the white text on top gets a drop
            // shadow.
            SB.DrawString(m_font,   text, new Vector2(pos.X+1, pos.Y+2),
                                    Color.Black);
            SB.DrawString(m_font,   text, pos,
                                    Color.White);

            size = m_font2.MeasureString("CHANGE IMAGE");
            pos = Vector2.Zero;
            pos.X = Game.TS_AREA.Left;
            // The icon's left edge is at TS_AREA.Left, and its bottom reaches 7 px below
            // TS_AREA.Bottom.
            pos.Y = Game.TS_AREA.Bottom-m_LS.Height+7;

            SB.Draw(m_LS, pos, Color.White);

            
            pos.X = pos.X + m_LS.Width + 10;
            // The label starts 10 px right of the icon, with its bottom aligned to TS_AREA.Bottom.
            pos.Y = Game.TS_AREA.Bottom - size.Y;

            SB.DrawString(m_font2, "CHANGE IMAGE", pos, Color.White);

            size = m_font2.MeasureString("BACK");
            // "BACK" is right-aligned to TS_AREA, and its bottom sits on TS_AREA.Bottom.
            pos.X = Game.TS_AREA.Right - size.X;
		    pos.Y = Game.TS_AREA.Bottom - size.Y;
		    SB.DrawString(m_font2, "BACK", pos, Color.White);
		    
		    // The button is placed its own width plus 10 px left of the label, sharing the label's
		    // top Y.
		    pos.X = pos.X - (m_b_button.Width + 10);
            SB.Draw(m_b_button, pos, Color.White);
            SB.End();
        }
    }
}
