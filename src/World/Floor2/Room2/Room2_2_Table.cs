/*
 * Runs a zoomed table view that holds a two-stage cryptogram puzzle. First the player copies
 * symbols into a 4x4 grid of squares. Once the symbol order matches the answer, each square is
 * translated into a letter. Using the coal on the translated scene starts a session: Update then
 * overrides the game's input, cursor and inventory flags and drives a PUZZLE_STATE machine, whose
 * selection states read pad and keyboard input and whose fade states wait for one Square to finish
 * its own alpha animation. Progress is saved as the "Note" and "PuzzleCompleted" game-data states,
 * which Setup reads back to restore the scene and the solved grid.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Game.World
{
    namespace Floor2.Room2
    {
        //--------------------------------------------------------------
        class Room2_2_Table : View
        {
            //..............................................................
            private class Symbol
            {
                /// <summary>
                /// One entry of the symbol palette. m_pos is where the cursor jumps while the
                /// player chooses, and m_index is the symbol's identity, which the answer check
                /// compares. Several palette entries share an identity and a texture; identity 8,
                /// for example, appears twice.
                /// </summary>
                public Texture2D m_texture;
                public Vector2 m_pos = Vector2.Zero;
                public int m_index = -1;
                //..............................................................
                public Symbol(Texture2D texture, Vector2 pos, int index)
                {
                    this.m_texture = texture;
                    // Positions are authored at half scale and doubled here, as in Letter and
                    // Square, so (118, 88) becomes (236, 176).
                    this.m_pos = pos * 2.0f;
                    this.m_index = index;
                }
                //..............................................................
                public void Clear()
                {
                    // Only the texture reference is dropped; position and index stay, and the
                    // owning view's Clear sets the list slot to null right after.
                    m_texture = null;
                }
            }
            //..............................................................
            private class Letter
            {
                /// <summary>
                /// One entry of the translation palette, laid out in two columns of six. The
                /// constructor gives each entry the identity list position + 1, and that identity
                /// is what a Square stores as its letter index and what the letter check compares.
                /// </summary>
                public Texture2D m_texture;
                public Vector2 m_pos = Vector2.Zero;
                public int m_index = -1;
                //..............................................................
                public Letter(Texture2D texture, Vector2 pos, int index)
                {
                    this.m_texture = texture;
                    // Doubled like the other palette and grid positions; the result is the cursor
                    // target while this letter is selected.
                    this.m_pos = pos * 2.0f;
                    this.m_index = index;
                }
                //..............................................................
                public void Clear()
                {
                    m_texture = null;
                }
            }
            //..............................................................
            private class Square
            {
                //..............................................................
                public enum SQUARE_STATE
                {
                    /// <summary>
                    /// EMPTY draws nothing, and SYMBOL and LETTER are resting states. Each FADE_ or
                    /// REDRAW_ state moves the alphas toward 255 or 0 at 255 per second in Update
                    /// and then settles in a resting state, so every transition takes about one
                    /// second.
                    /// </summary>
                    EMPTY, 
                    FADE_IN_SYMBOL, 
                    SYMBOL,
                    FADE_IN_LETTER, 
                    LETTER,
                    FADE_OUT_SYMBOL,
                    FADE_OUT_LETTER,
                    REDRAW_SYMBOL
                }
                //..............................................................
                public SQUARE_STATE m_state;
                /// <summary>
                /// The textures are set by SetSymbol or SetLetter and survive Erase and every state
                /// change. Draw relies on m_state and the alphas, not on nulling these fields, to
                /// hide a texture.
                /// </summary>
                private Texture2D m_symbol_texture;
                private Texture2D m_letter_texture;
                
                public Vector2 m_pos = Vector2.Zero;
                /// <summary>
                /// Identities copied from Symbol.m_index and Letter.m_index. -1 means none, which
                /// makes an unfilled square fail the view's answer checks. Erase resets both, but
                /// RedrawSymbol leaves the letter index in place.
                /// </summary>
                public int m_symbol_index = -1;
                public int m_letter_index = -1;
                /// <summary>
                /// Alphas run from 0 to 255 rather than 0 to 1 because Draw casts them straight
                /// into the alpha byte of a Color.
                /// </summary>
                public float m_symbol_alpha;
                public float m_letter_alpha;

                //..............................................................
                public Square(Vector2 pos)
                {                    
                    // Doubled like the palette positions. This point is the center that Draw uses
                    // and the cursor target during square selection.
                    this.m_pos = pos * 2.0f;
                }
                //..............................................................
                public void Clear()
                {
                    // Drops the texture references only; state, indices and alphas are untouched.
                    m_symbol_texture = null;
                    m_letter_texture = null;
                }
                //..............................................................
                private void FadeInSymbol()
                {
                    // Both alphas start at 0, so a newly drawn symbol fades in over a blank square
                    // and any letter texture left from an earlier pass stays invisible.
                    m_symbol_alpha = 0.0f;
                    m_letter_alpha = 0.0f;
                    this.m_state = SQUARE_STATE.FADE_IN_SYMBOL;
                }
                //..............................................................
                private void FadeInLetter()
                {
                    // Begins a cross-fade. The symbol starts fully visible and the letter
                    // invisible, and Update moves both by the same step each frame until the
                    // letter reaches 255.
                    m_symbol_alpha = 255.0f;
                    m_letter_alpha = 0.0f;
                    this.m_state = SQUARE_STATE.FADE_IN_LETTER;
                }
                //..............................................................
                private void FadeOutSymbol()
                {
                    // Only the alpha being faded is reset. The other texture is already at 0 in
                    // the resting state this is called from, so nothing else shows during the
                    // fade-out; the same holds in FadeOutLetter.
                    m_symbol_alpha = 255.0f;
                    this.m_state = SQUARE_STATE.FADE_OUT_SYMBOL;
                }
                //..............................................................
                private void FadeOutLetter()
                {
                    m_letter_alpha = 255.0f;
                    this.m_state = SQUARE_STATE.FADE_OUT_LETTER;
                }
                //..............................................................
                public void SetSymbol(Texture2D texture, int symbol_index)
                {
                    // Drawing is accepted only on an EMPTY square, including one whose earlier
                    // fade-out has finished. A call on a filled or fading square is ignored and
                    // keeps the old texture and index.
                    if(this.m_state != SQUARE_STATE.EMPTY)
                    {
                        return;
                    }

                    this.m_symbol_texture = texture;
                    this.m_symbol_index = symbol_index;
                    FadeInSymbol();
                }
                //..............................................................
                public void SetLetter(Texture2D texture, int letter_index)
                {                    
                    // Unlike SetSymbol there is no state guard. The view calls this from
                    // SELECT_LETTER only after checking that the square rests in SYMBOL, and from
                    // HandlePuzzleCompleted, which overwrites the state afterwards.
                    this.m_letter_texture = texture;
                    this.m_letter_index = letter_index;
                    FadeInLetter();
                }
                //..............................................................
                public void Erase()
                {
                    // The indices are cleared at once, so the answer checks stop matching
                    // immediately while the picture fades out. In any state other than SYMBOL or
                    // LETTER only the indices change and no fade starts.
                    this.m_symbol_index = -1;
                    this.m_letter_index = -1;

                    switch(this.m_state)
                    {
                        case SQUARE_STATE.SYMBOL: 
                            FadeOutSymbol(); 
                            break;
                        case SQUARE_STATE.LETTER: 
                            FadeOutLetter(); 
                            break;
                    }
                }
                //..............................................................
                public void RedrawSymbol()
                {
                    // Reverses a translation. The letter starts fully visible and the symbol
                    // invisible, and Update cross-fades back to SYMBOL. SetLetter never cleared
                    // the symbol texture or index, so the original symbol returns.
                    m_symbol_alpha = 0.0f;
                    m_letter_alpha = 255.0f;
                    this.m_state = SQUARE_STATE.REDRAW_SYMBOL;
                }
                //..............................................................
                public void Update(TimeSpan elapsed)
                {
                    // Advances the current fade by elapsed time. With 1/60 s frames each step is
                    // 255 / 60 = 4.25, so a fade lasts about 60 frames. EMPTY and the resting
                    // states pass through the switch unchanged.
                    switch(this.m_state)
                    {
                        case SQUARE_STATE.FADE_IN_SYMBOL: 
                        {
                            this.m_symbol_alpha += (float)(elapsed.TotalSeconds * 255.0f);
                            // Clamping at 255 also marks the end of the fade, which the view's
                            // FADE_IN_SYMBOL puzzle state polls for.
                            if(m_symbol_alpha >= 255.0f)
                            {
                                m_symbol_alpha = 255.0f;
                                this.m_state = SQUARE_STATE.SYMBOL;
                            }
                        }
                        break;

                        case SQUARE_STATE.FADE_IN_LETTER: 
                        {
                            this.m_letter_alpha += (float)(elapsed.TotalSeconds * 255.0f);
                            // Both alphas move by the same step, so they keep summing to 255
                            // during the cross-fade. When the letter reaches 255, the symbol is
                            // forced to 0 in case the last step took it below.
                            this.m_symbol_alpha -= (float)(elapsed.TotalSeconds * 255.0f);
                            if(m_letter_alpha >= 255.0f)
                            {
                                m_letter_alpha = 255.0f;
                                m_symbol_alpha = 0.0f;
                                this.m_state = SQUARE_STATE.LETTER;
                            }
                        }
                        break;

                        case SQUARE_STATE.REDRAW_SYMBOL:
                        {
                            this.m_symbol_alpha += (float)(elapsed.TotalSeconds * 255.0f);
                            this.m_letter_alpha -= (float)(elapsed.TotalSeconds * 255.0f);
                            // Here the symbol alpha decides completion, the mirror of
                            // FADE_IN_LETTER. The view's REDRAW_SYMBOL puzzle state waits for the
                            // resulting SYMBOL state.
                            if(m_symbol_alpha >= 255.0f)
                            {
                                m_letter_alpha = 0.0f;
                                m_symbol_alpha = 255.0f;
                                this.m_state = SQUARE_STATE.SYMBOL;
                            }
                        }
                        break;

                        case SQUARE_STATE.FADE_OUT_SYMBOL:
                        {
                            m_symbol_alpha -= (float)(elapsed.TotalSeconds * 255.0f);
                            // Reaching EMPTY lets SetSymbol draw on this square again and ends the
                            // view's ERASE_SQUARE wait or counts toward its ERASE_CANCEL wait.
                            if(m_symbol_alpha <= 0.0f)
                            {
                                m_symbol_alpha = 0.0f;
                                this.m_state = SQUARE_STATE.EMPTY;
                            }
                        }
                        break;

                        case SQUARE_STATE.FADE_OUT_LETTER:
                        {
                            m_letter_alpha -= (float)(elapsed.TotalSeconds * 255.0f);
                            if(m_letter_alpha <= 0.0f)
                            {
                                m_letter_alpha = 0.0f;
                                this.m_state = SQUARE_STATE.EMPTY;
                            }
                        }
                        break;
                    }
                }
                //..............................................................
                public void Draw(SpriteBatch SB)
                {
                    // EMPTY skips drawing even though the textures may still be set; this is how
                    // an erased square disappears.
                    if(m_state == SQUARE_STATE.EMPTY)
                    {
                        return;
                    }

                    if(this.m_symbol_texture != null)
                    {
                        // The rectangle is twice the texture size and offset by one texture size,
                        // so it is centered on m_pos. For example, a 20x20 texture at m_pos (724,
                        // 288) fills (704, 268, 40, 40). Only the alpha of the white tint varies,
                        // so the texture keeps its colors while fading.
                        SB.Draw(this.m_symbol_texture, new Rectangle((int)this.m_pos.X - m_symbol_texture.Width, (int)this.m_pos.Y - m_symbol_texture.Height, this.m_symbol_texture.Width * 2, this.m_symbol_texture.Height * 2), new Color(255, 255, 255, (int)(byte)m_symbol_alpha));
                    }

                    // The letter is drawn after the symbol, so it lies on top during cross-fades.
                    // A null texture is skipped, such as the symbol of a square that
                    // HandlePuzzleCompleted filled without a symbol ever being drawn.
                    if(this.m_letter_texture != null)
                    {
                        SB.Draw(this.m_letter_texture, new Rectangle((int)this.m_pos.X - m_letter_texture.Width, (int)this.m_pos.Y - m_letter_texture.Height, this.m_letter_texture.Width * 2, this.m_letter_texture.Height * 2), new Color(255, 255, 255, (int)(byte)m_letter_alpha));
                    }
                }
            }
            //..............................................................
            private enum PUZZLE_STATE
            {
                /// <summary>
                /// The SELECT_ states read input each frame. FADE_IN_SYMBOL, FADE_IN_LETTER,
                /// ERASE_SQUARE and REDRAW_SYMBOL wait for the square at m_square_index to settle
                /// and then return to SELECT_SQUARE. ERASE_CANCEL waits for all squares to empty
                /// and moves to CANCEL, which ends the session.
                /// </summary>
                SELECT_SQUARE,
                SELECT_SYMBOL,
                FADE_IN_SYMBOL,
                SELECT_LETTER,
                FADE_IN_LETTER,
                ERASE_SQUARE,
                REDRAW_SYMBOL,
                ERASE_CANCEL,
                CANCEL
            }
            //..............................................................
            private SoundEffect m_draw1_sound;
            /// <summary>
            /// Together with m_draw1_sound, these are the three drawing sounds. PlayDrawSound picks
            /// one at random, while both erase helpers reuse the third.
            /// </summary>
            private SoundEffect m_draw2_sound;
            private SoundEffect m_draw3_sound;
            /// <summary>
            /// This initial value is never acted on, because using the coal sets SELECT_SQUARE
            /// before m_update_puzzle turns on.
            /// </summary>
            private PUZZLE_STATE m_puzzle_state = PUZZLE_STATE.SELECT_SYMBOL;
            /// <summary>
            /// Gates the whole puzzle. While false, Update returns after the base update, the
            /// squares' fades stop advancing and Draw shows no button hints. It goes false while
            /// the erase question is open, after a solve and after a cancel.
            /// </summary>
            private bool m_update_puzzle;
            /// <summary>
            /// Palettes and grid. m_symbol_index, m_letter_index and m_square_index address
            /// positions in these lists, not Symbol or Letter identities.
            /// </summary>
            private List<Symbol> m_symbols = new List<Symbol>(16);
            private List<Letter> m_letters = new List<Letter>(12);
            private List<Square> m_squares = new List<Square>(16);
            /// <summary>
            /// Cursor positions in the three lists. Only the CANCEL step resets them to 0;
            /// otherwise a new session starts where the previous one left the cursor, or at 0 the
            /// first time.
            /// </summary>
            private int m_symbol_index;
            private int m_letter_index;
            private int m_square_index;
            /// <summary>
            /// Set whenever a symbol is drawn in the current session and not cleared by single
            /// erases, so B asks before leaving even if the grid was emptied by hand. It is cleared
            /// by the erase-all answer and by CANCEL.
            /// </summary>
            private bool m_erase_all_enabled;
            /// <summary>
            /// Cached result of the symbol check, run each time a symbol finishes fading in. While
            /// true, A on a symbol square opens the letter palette and X can no longer erase
            /// symbols.
            /// </summary>
            private bool m_symbols_completed;
            /// <summary>
            /// Set by HandlePuzzleCompleted, whether reached by solving or by Setup restoring saved
            /// state. It switches the coal, note and zoom texts to their solved variants.
            /// </summary>
            private bool m_puzzle_completed;

            //..............................................................
            public Room2_2_Table(Game game, Area room)
                : base(game, room)
            {
                this.m_name = "Room2_2_Table";

                //scenes
                this.m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/table_cryptogram_zoom")));
                // Scene 0 is loaded from table_cryptogram_zoom and scene 1 from its translation
                // variant. HandleNote switches to scene 1, and the coal starts the puzzle only
                // there.
                this.m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/table_cryptogram_zoom_translation")));

                //symbols
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_09"),                new Vector2(118, 88), 9));
                // The palette order matters. Read in list order, the identities are 9, 8, 2, 11,
                // 8, 5, 1, 4, 7, 4, 6, 12, 6, 3, 10, 2, exactly the answer Update checks for
                // squares 0 to 15. Copying the palette left to right into the grid row by row
                // therefore fills it correctly.
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_08"),                new Vector2(142, 84), 8));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_02"),                new Vector2(165, 84), 2));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_11"),                new Vector2(189, 85), 11));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_08"),                new Vector2(217, 84), 8));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_05"),                new Vector2(239, 84), 5));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_01"),                new Vector2(268, 86), 1));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_04"),                new Vector2(294, 86), 4));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_07"),                new Vector2(326, 90), 7));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_04"),                new Vector2(357, 87), 4));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_06"),                new Vector2(389, 86), 6));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_12"),                new Vector2(423, 86), 12));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_06"),                new Vector2(460, 86), 6));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_03"),                new Vector2(495, 86), 3));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_10"),                new Vector2(530, 86), 10));
                this.m_symbols.Add(new Symbol(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Symbols/symbol_02"),                new Vector2(565, 84), 2));

                //letters
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/m"), new Vector2(165, 141), 1));
                // Even list positions form the left column (x about 165) and odd positions the
                // right column (x about 250), in six rows from top to bottom. UpdateSelectLetter's
                // navigation depends on this interleaved order.
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/w"), new Vector2(246, 137), 2));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/e"), new Vector2(165, 165), 3));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/o"), new Vector2(246, 164), 4));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/r"), new Vector2(166, 189), 5));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/n"), new Vector2(249, 188), 6));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/a"), new Vector2(167, 214), 7));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/s"), new Vector2(249, 212), 8));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/u"), new Vector2(167, 237), 9));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/l"), new Vector2(252, 236), 10));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/y"), new Vector2(166, 261), 11));
                this.m_letters.Add(new Letter(m_room.m_CL.LoadTexture(m_room.m_content_path + @"Room2/Cryptogram/Letters/v"), new Vector2(252, 258), 12));

                //squares
                this.m_squares.Add(new Square(new Vector2(362, 144)));
                // Sixteen squares in four rows of four, added row by row, so index = row * 4 +
                // column. The wrap rules in UpdateSelectSquare and both answer checks assume this
                // order.
                this.m_squares.Add(new Square(new Vector2(400, 144)));
                this.m_squares.Add(new Square(new Vector2(437, 144)));
                this.m_squares.Add(new Square(new Vector2(475, 144)));

                this.m_squares.Add(new Square(new Vector2(363, 180)));
                this.m_squares.Add(new Square(new Vector2(399, 180)));
                this.m_squares.Add(new Square(new Vector2(437, 180)));
                this.m_squares.Add(new Square(new Vector2(475, 180)));

                this.m_squares.Add(new Square(new Vector2(362, 217)));
                this.m_squares.Add(new Square(new Vector2(399, 217)));
                this.m_squares.Add(new Square(new Vector2(437, 217)));
                this.m_squares.Add(new Square(new Vector2(474, 217)));

                this.m_squares.Add(new Square(new Vector2(362, 251)));
                this.m_squares.Add(new Square(new Vector2(399, 251)));
                this.m_squares.Add(new Square(new Vector2(437, 251)));
                this.m_squares.Add(new Square(new Vector2(474, 251)));

                //sounds
                this.m_draw1_sound = this.m_room.m_CL.LoadSound(m_room.m_content_path + @"Room2/Sound/kol1");
                this.m_draw2_sound = this.m_room.m_CL.LoadSound(m_room.m_content_path + @"Room2/Sound/kol2");
                this.m_draw3_sound = this.m_room.m_CL.LoadSound(m_room.m_content_path + @"Room2/Sound/kol3");

                //settings
                this.m_enable_navigator = false;
                // The view starts with only the back HUD and no navigator. A puzzle session
                // switches the HUD to CANCEL while a square is being chosen.
                this.m_hud_state = HUD.HUD_STATE.BACK;
                this.m_use_text_fade = true;
            }
            //..............................................................
            public override void Clear()
            {
                // Releases the sounds and each palette entry's and square's textures, then drops
                // the lists. After this the lists are null, so Update and Draw must not run on
                // this view again.
                m_draw1_sound = null;
                m_draw2_sound = null;
                m_draw3_sound = null;

                if(this.m_symbols != null)
                {
                    for(int i = 0; i < m_symbols.Count; i++)
                    {
                        m_symbols[i].Clear();
                        m_symbols[i] = null;
                    }

                    m_symbols.Clear();
                    m_symbols = null;
                }

                if(this.m_letters != null)
                {
                    for(int i = 0; i < m_letters.Count; i++)
                    {
                        m_letters[i].Clear();
                        m_letters[i] = null;
                    }

                    m_letters.Clear();
                    m_letters = null;
                }

                if(this.m_squares != null)
                {
                    for(int i = 0; i < m_squares.Count; i++)
                    {
                        m_squares[i].Clear();
                        m_squares[i] = null;
                    }

                    m_squares.Clear();
                    m_squares = null;
                }

                base.Clear();
            }
            //..............................................................
            public override void Reset()
            {
                base.Reset();
                // Records Room2_2 rather than this view's own m_name as the game's current view,
                // and resets this view's and the HUD's state to BACK.
                this.m_game.m_game_data.m_view = "Room2_2";
                this.m_hud_state = HUD.HUD_STATE.BACK;
                this.m_game.m_hud.m_state = HUD.HUD_STATE.BACK;
            }
            //..............................................................
            public override void Setup()
            {
                //setup back trigger
                this.m_back_trigger = new ViewTrigger(this.m_game, this, this.m_room.GetView("Room2_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);

                //setup triggers
                CursorTrigger trigger = new CursorTrigger(this.m_game, Game.VIEW_RECT, "Room2_2_Table.onZoom", Trigger.TRIGGER_TYPE.ZOOM);
                // One cursor trigger over all of Game.VIEW_RECT raises Room2_2_Table.onZoom, which
                // HandleEvent answers with text that depends on the scene and on whether the
                // puzzle is solved. The back trigger created above fades to black into Room2_2;
                // CANCEL also activates it.
                this.m_triggers.Add(trigger);

                //handle clues
                if(this.m_game.m_game_data.GetState("Floor2.Room2_2_Table.Note") == "1")
                {
                    // Saved flags are replayed here, so a reload shows the translated scene and,
                    // if the puzzle was solved, the finished letters without replaying any fade.
                    HandleNote();
                }

                if(this.m_game.m_game_data.GetState("Floor2.Room2_2_Table.PuzzleCompleted") == "1")
                {
                    HandlePuzzleCompleted();
                }
            }
            //..............................................................
            protected void HandleNote()
            {
                // Switches the scene directly. The item path in HandleUseEvent also calls
                // FadeFromScene(0) after this.
                ChangeScene(1);
            }
            //..............................................................
            protected void HandlePuzzleCompleted()
            {
                // Writes each square's answer letter. Square k gets m_letters[j] with identity j +
                // 1, giving 6, 4, 3, 10, 4, 9, 1, 7, 2, 7, 11, 12, 11, 5, 8, 3, the same
                // identities Update's letter check requires. Squares that share a symbol in the
                // symbol answer share a letter here, such as squares 2 and 15.
                this.m_squares[00].SetLetter(this.m_letters[5].m_texture, 6);
                this.m_squares[01].SetLetter(this.m_letters[3].m_texture, 4);
                this.m_squares[02].SetLetter(this.m_letters[2].m_texture, 3);
                this.m_squares[03].SetLetter(this.m_letters[9].m_texture, 10);
                this.m_squares[04].SetLetter(this.m_letters[3].m_texture, 4);
                this.m_squares[05].SetLetter(this.m_letters[8].m_texture, 9);
                this.m_squares[06].SetLetter(this.m_letters[0].m_texture, 1);
                this.m_squares[07].SetLetter(this.m_letters[6].m_texture, 7);
                this.m_squares[08].SetLetter(this.m_letters[1].m_texture, 2);
                this.m_squares[09].SetLetter(this.m_letters[6].m_texture, 7);
                this.m_squares[10].SetLetter(this.m_letters[10].m_texture, 11);
                this.m_squares[11].SetLetter(this.m_letters[11].m_texture, 12);
                this.m_squares[12].SetLetter(this.m_letters[10].m_texture, 11);
                this.m_squares[13].SetLetter(this.m_letters[4].m_texture, 5);
                this.m_squares[14].SetLetter(this.m_letters[7].m_texture, 8);
                this.m_squares[15].SetLetter(this.m_letters[2].m_texture, 3);

                // SetLetter starts a cross-fade, so states and alphas are forced to their resting
                // LETTER values here. This is what lets a restored grid appear complete even
                // though Square.Update does not run outside a session.
                for(int i = 0; i < this.m_squares.Count; i++)
                {
                    this.m_squares[i].m_letter_alpha  = 255.0f;
                    this.m_squares[i].m_symbol_alpha = 0.0f;
                    this.m_squares[i].m_state = Square.SQUARE_STATE.LETTER;
                }

                m_puzzle_completed = true;
            }
            //..............................................................
            public override bool HandleUseEvent(string s_event)
            {
                // Returns true when the used item was handled here. Other items, and the cases
                // that break out of the switch, go to the base view.
                switch(s_event)
                {
                    //Clues
                    case "Note": 
                    {                                   
                        if(!m_puzzle_completed)
                        {
                            // The unsolved text chains to the Room2_2_Table.Clue2 event, which
                            // HandleEvent answers with a second line of text.
                            m_game.m_hud.ShowText("If I draw the symbols according to this note ...", "Room2_2_Table.Clue2", m_use_text_fade); ResetCursorTriggers();
                        }
                        else
                        {
                            m_game.m_hud.ShowText("Using the note, I could read this message ...", m_use_text_fade);
                            ResetCursorTriggers();
                        }
                    }
                    return(true);

                    case "Coal":
                    {
                        // Using the coal while a session is already running is swallowed without
                        // effect.
                        if(m_update_puzzle)
                        {
                            return(true);
                        }   

                        if(m_current_scene == 1)
                        {
                            if(m_puzzle_completed == false)
                            {
                                // Starts a session. Update reasserts these same flags every frame;
                                // they are set here as well so they already hold before the first
                                // puzzle update. The indices are not reset, so the cursor resumes
                                // where the last session ended.
                                this.m_update_puzzle = true;
                                this.m_puzzle_state = PUZZLE_STATE.SELECT_SQUARE;
                                this.m_game.m_input_enabled = false;
                                this.m_game.m_inventory_enabled = true;
                                this.m_game.m_show_cursor = true;
                                this.m_game.m_update_cursor = false;
                                this.m_game.m_cursor.m_state = Cursor.CURSOR_STATE.IDLE;
                                this.m_hud_state = HUD.HUD_STATE.CANCEL;
                                this.m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;                        
                                this.m_game.m_hud.FadeIn();       
                            }
                            else
                            {
                                m_game.m_hud.ShowText("It's already solved.", m_use_text_fade); ResetCursorTriggers();
                            }
                        }
                        else if(m_current_scene == 0)
                        {
                            // On scene 0 the coal only gives a hint. On any other scene index
                            // nothing happens, yet the item still counts as handled.
                            m_game.m_hud.ShowText("I need to know what these symbols mean before I draw anything ...", m_use_text_fade); ResetCursorTriggers();
                        }                        
                    }
                    return(true);

                    case "TranslationSymbols":
                    {
                        // While a session runs the translation item is not consumed; it falls
                        // through to the base handler.
                        if(m_update_puzzle)
                        {
                            break;
                        }

                        if(m_current_scene == 0)
                        {
                            // Consumes the item, saves the note flag that Setup reads back, raises
                            // Room2_2_Table.onNote for the game, and shows scene 1 with a fade
                            // from scene 0. On scene 1 the item is left to the base handler.
                            m_game.m_inventory.RemoveItem("TranslationSymbols");
                            m_game.m_game_data.SetState("Floor2.Room2_2_Table.Note", "1");
                            m_game.HandleEvent("Room2_2_Table.onNote");
                            HandleNote();
                            FadeFromScene(0);
                            ResetCursorTriggers();
                            return(true);
                        }
                    }
                    break;
                }

                return(base.HandleUseEvent(s_event));
            }
            //..............................................................
            public override void HandleEvent(string s_event)
            {
                // Every case breaks out of the switch, so the base view also sees each event.
                switch(s_event)
                {
                    //Correct symbols
                    case "Room2_2_Table.onSymbolsCompleted":
                    {
                        m_game.m_hud.ShowText("This must be correct. Now I need to translate the symbols ...", m_use_text_fade);
                    }
                    break;

                    //Erase confirmation
                    case "Room2_2_Table.onLeaveYes":
                    {
                        // Answer YES to the erase question. Only squares resting in SYMBOL or
                        // LETTER are passed to Erase; for other states Erase would clear the
                        // indices without starting a fade.
                        m_erase_all_enabled = false;

                        for(int i = 0; i < m_squares.Count; i++)
                        {
                            if(m_squares[i].m_state == Square.SQUARE_STATE.SYMBOL || m_squares[i].m_state == Square.SQUARE_STATE.LETTER)
                            {
                                m_squares[i].Erase();
                            }
                        }

                        PlayEraseAllSound();

                        // The HUD is hidden and the puzzle resumes in ERASE_CANCEL, which waits
                        // for every square to reach EMPTY and then runs CANCEL to leave the view.
                        m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                        m_puzzle_state = PUZZLE_STATE.ERASE_CANCEL;
                        m_update_puzzle = true;
                    }
                    break;

                    case "Room2_2_Table.onLeaveNo":
                    {
                        // Answer NO. Restores the HUD state saved in m_hud_state and resumes
                        // updates. m_puzzle_state was never changed, so input returns to square
                        // selection.
                        m_game.m_hud.m_state = this.m_hud_state;
                        m_game.m_hud.FadeIn();
                        m_update_puzzle = true;
                    }
                    break;

                    //Handle clues
                    case "Room2_2_Table.Clue2":
                    {
                        m_game.m_hud.ShowText("... and then translate them, I should be able to read the message.", m_use_text_fade); ResetCursorTriggers();
                    }
                    break;

                    //Zoom
                    case "Room2_2_Table.onZoom":
                    {
                        // On scene 0 a second line follows through onZoom2. On scene 1 the text
                        // says either that something to draw with is needed or that the puzzle is
                        // solved.
                        if(m_current_scene == 0)
                        {
                            m_game.m_hud.ShowText("The symbols seem to be carved into the table.", "Room2_2_Table.onZoom2", true);
                        }
                        else if(m_current_scene == 1)
                        {
                            if(m_puzzle_completed == false)
                            {
                                m_game.m_hud.ShowText("I need something to draw with ...", true);
                            }
                            else
                            {
                                m_game.m_hud.ShowText("It's solved. Now I only have to read the message correctly ...", true);
                            }
                        }
                    }
                    break;

                    case "Room2_2_Table.onZoom2":
                    {
                        if(m_current_scene == 0)
                        {
                            m_game.m_hud.ShowText("I wonder what these symbols mean ...", true);
                        }
                    }
                    break;
                }

                base.HandleEvent(s_event);
            }
            //..............................................................
            protected void UpdateSelectSymbol()
            {
                // Every button follows the same pattern. An action runs only while the shared
                // m_game flag for that button is still false; the flag is set while the button is
                // held and cleared on release, so holding acts once. Because the flags are
                // game-wide, the A press that opened this palette is not repeated here.
                KeyboardState kb_state = Keyboard.GetState();

                //handle B-button
                if(GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || 
                    kb_state.IsKeyDown(Keys.B))
                {
                    // B returns to square selection without drawing, and the square stays EMPTY.
                    if(m_game.m_b_pressed == false)
                    {
                        m_game.m_b_pressed = true;
                        m_puzzle_state = PUZZLE_STATE.SELECT_SQUARE;
                        this.m_hud_state = HUD.HUD_STATE.CANCEL;
                        this.m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.FadeIn();
                    }
                }
                else
                {
                    m_game.m_b_pressed = false;
                }

                //handle D-pad left
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed || 
                   GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f || 
                   kb_state.IsKeyDown(Keys.Left))
                {
                    if(m_game.m_d_left_pressed == false)
                    {
                        m_game.m_d_left_pressed = true;

                        //handle index
                        m_symbol_index--;

                        // Left and right step through all sixteen palette entries in list order
                        // and wrap around: left from 0 goes to 15, and right from 15 goes to 0.
                        if(m_symbol_index < 0)
                        {
                            m_symbol_index = m_symbols.Count - 1;
                        }
                    }
                }
                else
                {
                    m_game.m_d_left_pressed = false;
                }

                //handle D-pad right
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed || 
                   GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f ||  
                   kb_state.IsKeyDown(Keys.Right))
                {
                    if(m_game.m_d_right_pressed == false)
                    {
                        m_game.m_d_right_pressed = true;

                        //handle index
                        m_symbol_index++;

                        if(m_symbol_index > (m_symbols.Count - 1))
                        {
                            m_symbol_index = 0;
                        }
                    }
                }
                else
                {
                    m_game.m_d_right_pressed = false;
                }

                //handle cursor                
                m_game.m_cursor.m_pos = m_symbols[m_symbol_index].m_pos;

                //handle A-button
                if( GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || 
                    kb_state.IsKeyDown(Keys.A))
                {
                    // The cursor has just been moved to the selected palette entry, because
                    // m_update_cursor is off during a session. A draws that entry's texture and
                    // identity into the square chosen in SELECT_SQUARE, which is EMPTY since
                    // SELECT_SYMBOL is entered only from an EMPTY square.
                    if(m_game.m_a_pressed == false)
                    {
                        m_game.m_a_pressed = true;
                        // Any drawn symbol arms the erase question for leaving.
                        m_erase_all_enabled = true;
                        // FADE_IN_SYMBOL keeps selection paused until the square finishes its
                        // one-second fade, then runs the symbol check.
                        m_puzzle_state = PUZZLE_STATE.FADE_IN_SYMBOL;
                        m_squares[m_square_index].SetSymbol(m_symbols[m_symbol_index].m_texture, m_symbols[m_symbol_index].m_index);
                        PlayDrawSound();
                        m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                        m_game.m_hud.FadeOut();
                        return;
                    }
                }
                else
                {
                    m_game.m_a_pressed = false;
                }
            }
            //..............................................................
            protected void UpdateSelectLetter()
            {
                // Uses the same press-once pattern as UpdateSelectSymbol, but navigates the
                // palette as two columns of six to match the interleaved list order.
                KeyboardState kb_state = Keyboard.GetState();

                //handle B-button
                if(GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || 
                    kb_state.IsKeyDown(Keys.B))
                {
                    if(m_game.m_b_pressed == false)
                    {
                        m_game.m_b_pressed = true;
                        m_puzzle_state = PUZZLE_STATE.SELECT_SQUARE;
                        this.m_hud_state = HUD.HUD_STATE.CANCEL;
                        this.m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                        m_game.m_hud.FadeIn();
                    }
                }
                else
                {
                    m_game.m_b_pressed = false;
                }

                //handle D-pad left
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed || 
                   GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f || 
                   kb_state.IsKeyDown(Keys.Left))
                {
                    // Left and right both swap columns within a row. An even position moves to the
                    // odd one after it and an odd position to the even one before it, so from 4
                    // either direction gives 5, and from 5 either gives 4.
                    if(m_game.m_d_left_pressed == false)
                    {
                        m_game.m_d_left_pressed = true;

                        //handle index
                        if(m_letter_index == 0)
                        {
                            m_letter_index = 1;
                        }
                        else if(m_letter_index == 2)
                        {
                            m_letter_index = 3;
                        }
                        else if(m_letter_index == 4)
                        {
                            m_letter_index = 5;
                        }
                        else if(m_letter_index == 6)
                        {
                            m_letter_index = 7;
                        }
                        else if(m_letter_index == 8)
                        {
                            m_letter_index = 9;
                        }
                        else if(m_letter_index == 10)
                        {
                            m_letter_index = 11;
                        }
                        else
                        {
                            m_letter_index--;
                        }
                    }
                }
                else
                {
                    m_game.m_d_left_pressed = false;
                }

                //handle D-pad right
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed || 
                   GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f ||  
                   kb_state.IsKeyDown(Keys.Right))
                {
                    if(m_game.m_d_right_pressed == false)
                    {
                        m_game.m_d_right_pressed = true;

                        //handle index
                        if(m_letter_index == 1)
                        {
                            m_letter_index = 0;
                        }
                        else if(m_letter_index == 3)
                        {
                            m_letter_index = 2;
                        }
                        else if(m_letter_index == 5)
                        {
                            m_letter_index = 4;
                        }
                        else if(m_letter_index == 7)
                        {
                            m_letter_index = 6;
                        }
                        else if(m_letter_index == 9)
                        {
                            m_letter_index = 8;
                        }
                        else if(m_letter_index == 11)
                        {
                            m_letter_index = 10;
                        }
                        else
                        {
                            m_letter_index++;
                        }
                    }
                }
                else
                {
                    m_game.m_d_right_pressed = false;
                }

                //handle D-pad up
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Up == ButtonState.Pressed || 
                   GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y >= 0.2f || 
                   kb_state.IsKeyDown(Keys.Up))
                {
                    // Up and down move one row (two positions) and wrap within the column: up from
                    // 0 gives 10, up from 1 gives 11, down from 10 gives 0 and down from 11 gives
                    // 1.
                    if(m_game.m_d_up_pressed == false)
                    {
                        m_game.m_d_up_pressed = true;

                        //handle index
                        if(m_letter_index == 0)
                        {
                            m_letter_index = 10;
                        }
                        else if(m_letter_index == 1)
                        {
                            m_letter_index = 11;
                        }
                        else
                        {
                            m_letter_index -= 2;
                        }
                    }
                }
                else
                {
                    m_game.m_d_up_pressed = false;
                }

                //handle D-pad down
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Down == ButtonState.Pressed || 
                   GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y <= -0.2f ||  
                   kb_state.IsKeyDown(Keys.Down))
                {
                    if(m_game.m_d_down_pressed == false)
                    {
                        m_game.m_d_down_pressed = true;

                        //handle index
                        if(m_letter_index == 10)
                        {
                            m_letter_index = 0;
                        }
                        else if(m_letter_index == 11)
                        {
                            m_letter_index = 1;
                        }
                        else
                        {
                            m_letter_index += 2;
                        }
                    }
                }
                else
                {
                    m_game.m_d_down_pressed = false;
                }

                //handle cursor   
                m_game.m_cursor.m_pos = m_letters[m_letter_index].m_pos;

                //handle A-button
                if( GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || 
                    kb_state.IsKeyDown(Keys.A))
                {
                    if(m_game.m_a_pressed == false)
                    {
                        m_game.m_a_pressed = true;
                        // Stores the letter's identity (list position + 1) in the square, not
                        // m_letter_index, and starts the cross-fade from symbol to letter. The
                        // cursor has just been moved onto the chosen letter.
                        m_squares[m_square_index].SetLetter(m_letters[m_letter_index].m_texture, m_letters[m_letter_index].m_index);
                        PlayDrawSound();
                        m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                        m_game.m_hud.FadeOut();
                        // FADE_IN_LETTER waits for the square to settle and then checks all
                        // sixteen letters.
                        m_puzzle_state = PUZZLE_STATE.FADE_IN_LETTER;
                        return;
                    }
                }
                else
                {
                    m_game.m_a_pressed = false;
                }
            }
            //..............................................................
            protected void UpdateSelectSquare()
            {                
                // Square selection is the hub of a session: every other selection or animation
                // state returns here, and B from here leads out, either directly or through the
                // erase question.
                KeyboardState kb_state = Keyboard.GetState();

                //handle B-button
                if(GamePad.GetState(Game.PLAYER_INDEX).Buttons.B == ButtonState.Pressed || 
                    kb_state.IsKeyDown(Keys.B))
                {
                    if(m_game.m_b_pressed == false)
                    {
                        m_game.m_b_pressed = true;

                        // If a symbol has been drawn this session, leaving asks for confirmation
                        // first. m_update_puzzle goes false, so no puzzle input is read until
                        // onLeaveYes or onLeaveNo resumes it. Otherwise CANCEL ends the session on
                        // the next update.
                        if(m_erase_all_enabled)
                        {
                            m_game.m_hud.ShowAsk("Erase and leave?", "YES", "NO", "Room2_2_Table.onLeaveYes", "Room2_2_Table.onLeaveNo", m_use_text_fade);
                            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                            m_update_puzzle = false;
                        }
                        else
                        {
                            m_puzzle_state = PUZZLE_STATE.CANCEL;
                        }
                    }
                }
                else
                {
                    m_game.m_b_pressed = false;
                }

                //handle D-pad left
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Left == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.2f || kb_state.IsKeyDown(Keys.Left))
                {
                    // Arrows wrap within the 4x4 grid. Left from a row's first square goes to its
                    // last (4 to 7) and right from its last to its first. Up from the top row goes
                    // to the bottom (1 to 13) and down from the bottom row to the top (14 to 2).
                    // Otherwise left and right step by 1, and up and down by 4.
                    if(m_game.m_d_left_pressed == false)
                    {
                        m_game.m_d_left_pressed = true;

                        //handle index
                        if(m_square_index == 0)
                        {
                            m_square_index = 3;
                        }
                        else if(m_square_index == 4)
                        {
                            m_square_index = 7;
                        }
                        else if(m_square_index == 8)
                        {
                            m_square_index = 11;
                        }
                        else if(m_square_index == 12)
                        {
                            m_square_index = 15;
                        }
                        else
                        {
                            m_square_index--;
                        }
                    }
                }
                else
                {
                    m_game.m_d_left_pressed = false;
                }

                //handle D-pad right
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Right == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.2f || kb_state.IsKeyDown(Keys.Right))
                {
                    if(m_game.m_d_right_pressed == false)
                    {
                        m_game.m_d_right_pressed = true;

                        //handle index
                        if(m_square_index == 3)
                        {
                            m_square_index = 0;
                        }
                        else if(m_square_index == 7)
                        {
                            m_square_index = 4;
                        }
                        else if(m_square_index == 11)
                        {
                            m_square_index = 8;
                        }
                        else if(m_square_index == 15)
                        {
                            m_square_index = 12;
                        }
                        else
                        {
                            m_square_index++;
                        }
                    }
                }
                else
                {
                    m_game.m_d_right_pressed = false;
                }

                //handle D-pad up
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Up == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y >= 0.2f || kb_state.IsKeyDown(Keys.Up))
                {
                    if(m_game.m_d_up_pressed == false)
                    {
                        m_game.m_d_up_pressed = true;

                        //handle index
                        if(m_square_index == 0)
                        {
                            m_square_index = 12;
                        }
                        else if(m_square_index == 1)
                        {
                            m_square_index = 13;
                        }
                        else if(m_square_index == 2)
                        {
                            m_square_index = 14;
                        }
                        else if(m_square_index == 3)
                        {
                            m_square_index = 15;
                        }
                        else
                        {
                            m_square_index-=4;
                        }
                    }
                }
                else
                {
                    m_game.m_d_up_pressed = false;
                }

                //handle D-pad bottom
                if(GamePad.GetState(Game.PLAYER_INDEX).DPad.Down == ButtonState.Pressed || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.Y <= -0.2f || kb_state.IsKeyDown(Keys.Down))
                {
                    if(m_game.m_d_down_pressed == false)
                    {
                        m_game.m_d_down_pressed = true;

                        //handle index
                        if(m_square_index == 12)
                        {
                            m_square_index = 0;
                        }
                        else if(m_square_index == 13)
                        {
                            m_square_index = 1;
                        }
                        else if(m_square_index == 14)
                        {
                            m_square_index = 2;
                        }
                        else if(m_square_index == 15)
                        {
                            m_square_index = 3;
                        }
                        else
                        {
                            m_square_index += 4;
                        }
                    }
                }
                else
                {
                    m_game.m_d_down_pressed = false;
                }

                //handle cursor                
                m_game.m_cursor.m_pos = m_squares[m_square_index].m_pos;

                //handle A-button
                if( GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || 
                    kb_state.IsKeyDown(Keys.A))
                {
                    if(m_game.m_a_pressed == false)
                    {
                        m_game.m_a_pressed = true;                        

                        // A acts only on an EMPTY square, opening the symbol palette, or on a
                        // SYMBOL square once the symbol check has passed, opening the letter
                        // palette. On a LETTER square, or before the check passes, it does
                        // nothing. The HUD switches to BACK because B in either palette returns
                        // here.
                        if(m_squares[m_square_index].m_state == Square.SQUARE_STATE.EMPTY)
                        {
                            m_puzzle_state = PUZZLE_STATE.SELECT_SYMBOL;
                            this.m_hud_state = HUD.HUD_STATE.BACK;
                            this.m_game.m_hud.m_state = HUD.HUD_STATE.BACK;
                            m_game.m_hud.FadeIn();
                        }
                        else if(m_squares[m_square_index].m_state == Square.SQUARE_STATE.SYMBOL && m_symbols_completed)
                        {
                            m_puzzle_state = PUZZLE_STATE.SELECT_LETTER;
                            this.m_hud_state = HUD.HUD_STATE.BACK;
                            this.m_game.m_hud.m_state = HUD.HUD_STATE.BACK;
                            m_game.m_hud.FadeIn();
                        }
                    }
                }
                else
                {
                    m_game.m_a_pressed = false;
                }

                //handle X-button
                if( GamePad.GetState(Game.PLAYER_INDEX).Buttons.X == ButtonState.Pressed || 
                    kb_state.IsKeyDown(Keys.X))
                {
                    if(m_game.m_x_pressed == false)
                    {
                        m_game.m_x_pressed = true;

                        // X erases a symbol only before the symbol check has passed. It turns a
                        // letter back into its symbol at any time.
                        if(m_squares[m_square_index].m_state == Square.SQUARE_STATE.SYMBOL && !m_symbols_completed)
                        {
                            m_puzzle_state = PUZZLE_STATE.ERASE_SQUARE;
                            m_squares[m_square_index].Erase();
                            // Inventory is disabled for the animation. Update turns it back on at
                            // the top of every frame, and the waiting states turn it off again.
                            m_game.m_inventory_enabled = false;
                            PlayEraseSound();
                            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                            m_game.m_hud.FadeOut();
                            return;
                        }
                        else if(m_squares[m_square_index].m_state == Square.SQUARE_STATE.LETTER)
                        {
                            m_puzzle_state = PUZZLE_STATE.REDRAW_SYMBOL;
                            m_squares[m_square_index].RedrawSymbol();
                            m_game.m_inventory_enabled = false;
                            PlayEraseSound();
                            m_game.m_hud.m_state = HUD.HUD_STATE.NONE;
                            m_game.m_hud.FadeOut();
                            return;
                        }
                    }
                }
                else
                {
                    m_game.m_x_pressed = false;
                }
            }
            //..............................................................
            public override void Update(TimeSpan elapsed)
            {
                // The base view always updates first; the puzzle part runs only during a session.
                base.Update(elapsed);


                //not updating puzzle properties
                if(!m_update_puzzle)
                {
                    // Outside a session the squares do not tick, so any fade in progress holds its
                    // alpha until updates resume.
                    return;
                }

                //set properties
                m_game.m_input_enabled = false;
                // Reasserting these flags every frame undoes changes from the previous frame, such
                // as FADE_IN_SYMBOL turning m_input_enabled on. With input and cursor updating
                // off, the puzzle places the cursor itself and Draw's hint condition can hold.
                m_game.m_inventory_enabled = true;
                m_game.m_show_cursor = true;
                m_game.m_update_cursor = false;

                //update squares
                for(int i = 0; i < m_squares.Count; i++)
                {
                    // Squares advance their fades before the state switch, so a waiting state sees
                    // a square that settled in this same frame.
                    if(m_squares[i] != null)
                    {
                        m_squares[i].Update(elapsed);
                    }
                }

                //update puzzle state
                switch(m_puzzle_state)
                {
                    case PUZZLE_STATE.CANCEL:
                    {
                        // Ends the session. Resets the cursor indices and session flags, leaves
                        // the puzzle state at SELECT_SQUARE for the next session, and fires the
                        // back trigger into Room2_2. The squares themselves are not reset here.
                        m_update_puzzle = false;
                        m_symbol_index = 0;
                        m_letter_index = 0;
                        m_square_index = 0;
                        m_erase_all_enabled = false;
                        m_puzzle_state = PUZZLE_STATE.SELECT_SQUARE;
                        m_symbols_completed = false;
                        m_puzzle_completed = false;
                        m_game.ActivateTrigger(m_back_trigger);
                    }
                    break;

                    case PUZZLE_STATE.SELECT_SQUARE:
                    {
                        UpdateSelectSquare();
                    }
                    break;

                    case PUZZLE_STATE.SELECT_SYMBOL:
                    {
                        UpdateSelectSymbol();
                    }
                    break;

                    case PUZZLE_STATE.SELECT_LETTER:
                    {
                        UpdateSelectLetter();
                    }
                    break;

                    case PUZZLE_STATE.FADE_IN_SYMBOL:
                    {
                        // While the new symbol fades, the cursor is hidden and the inventory
                        // blocked. Once the square reports SYMBOL, square selection resumes with
                        // the cursor on that square.
                        m_game.m_show_cursor = false;
                        m_game.m_inventory_enabled = false;

                        if(m_squares[m_square_index].m_state == Square.SQUARE_STATE.SYMBOL)
                        {
                            m_game.m_show_cursor = true;
                            m_game.m_input_enabled = true;
                            m_game.m_cursor.m_pos = m_squares[m_square_index].m_pos;
                            m_puzzle_state = PUZZLE_STATE.SELECT_SQUARE;
                            this.m_hud_state = HUD.HUD_STATE.CANCEL;
                            this.m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                            m_game.m_hud.FadeIn();

                            //check if symbols are correct
                            bool symbols_completed = false;

                            // Empty squares hold -1 and fail this check, so it can pass only once
                            // all sixteen are filled. The expected identities are the symbol
                            // palette's identities in list order. The result replaces
                            // m_symbols_completed each time a symbol settles.
                            if( m_squares[00].m_symbol_index == 09 && 
                                m_squares[01].m_symbol_index == 08 &&
                                m_squares[02].m_symbol_index == 02 &&
                                m_squares[03].m_symbol_index == 11 &&
                                m_squares[04].m_symbol_index == 08 &&
                                m_squares[05].m_symbol_index == 05 &&
                                m_squares[06].m_symbol_index == 01 &&
                                m_squares[07].m_symbol_index == 04 &&
                                m_squares[08].m_symbol_index == 07 &&
                                m_squares[09].m_symbol_index == 04 &&
                                m_squares[10].m_symbol_index == 06 &&
                                m_squares[11].m_symbol_index == 12 &&
                                m_squares[12].m_symbol_index == 06 &&
                                m_squares[13].m_symbol_index == 03 &&
                                m_squares[14].m_symbol_index == 10 &&
                                m_squares[15].m_symbol_index == 02)
                            {
                                symbols_completed = true;
                            }

                            m_symbols_completed = symbols_completed;

                            //handle completed symobls
                            if(m_symbols_completed)
                            {
                                // Called on this view directly rather than through m_game, and
                                // shows the hint that translation comes next.
                                HandleEvent("Room2_2_Table.onSymbolsCompleted");
                            }
                        }
                    }
                    break;

                    case PUZZLE_STATE.FADE_IN_LETTER:
                    {
                        m_game.m_show_cursor = false;
                        m_game.m_inventory_enabled = false;

                        // Waits for the cross-fade. The answer is tested only when all sixteen
                        // squares rest in LETTER, which also keeps a stale letter index left by
                        // RedrawSymbol from counting.
                        if(m_squares[m_square_index].m_state == Square.SQUARE_STATE.LETTER)
                        {
                            m_game.m_show_cursor = true;
                            m_game.m_cursor.m_pos = m_squares[m_square_index].m_pos;
                            m_puzzle_state = PUZZLE_STATE.SELECT_SQUARE;
                            this.m_hud_state = HUD.HUD_STATE.CANCEL;
                            this.m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                            m_game.m_hud.FadeIn();

                            //check if letters are correct
                            bool letters_completed = true;

                            for(int i = 0; i < this.m_squares.Count; i++)
                            {
                                if(this.m_squares[i].m_state != Square.SQUARE_STATE.LETTER)
                                {
                                    letters_completed = false;
                                }
                            }

                            if(letters_completed)
                            {
                                // The expected identities match those HandlePuzzleCompleted
                                // writes, so calling it after a solve re-sets the same letters
                                // while snapping every square to its resting LETTER values.
                                if(m_squares[00].m_letter_index == 6 &&
                                   m_squares[01].m_letter_index == 4 &&
                                   m_squares[02].m_letter_index == 3 &&
                                   m_squares[03].m_letter_index == 10 &&
                                   m_squares[04].m_letter_index == 4 &&
                                   m_squares[05].m_letter_index == 9 &&
                                   m_squares[06].m_letter_index == 1 &&
                                   m_squares[07].m_letter_index == 7 &&
                                   m_squares[08].m_letter_index == 2 &&
                                   m_squares[09].m_letter_index == 7 &&
                                   m_squares[10].m_letter_index == 11 &&
                                   m_squares[11].m_letter_index == 12 &&
                                   m_squares[12].m_letter_index == 11 &&
                                   m_squares[13].m_letter_index == 5 &&
                                   m_squares[14].m_letter_index == 8 &&
                                   m_squares[15].m_letter_index == 3)
                                {
                                    // On success the session ends without CANCEL. The flag is
                                    // saved for Setup, normal input and cursor updating return,
                                    // and the game-level onZoom event is raised; this view's
                                    // handler for that name gives the solved text on scene 1.
                                    m_update_puzzle = false;
                                    this.m_game.m_game_data.SetState("Floor2.Room2_2_Table.PuzzleCompleted", "1");
                                    HandlePuzzleCompleted();
                                    m_game.m_input_enabled = true;
                                    m_game.m_inventory_enabled = true;
                                    m_game.m_show_cursor = true;
                                    this.m_game.m_update_cursor = true;
                                    ResetCursorTriggers();
                                    this.m_hud_state = HUD.HUD_STATE.BACK;
                                    this.m_game.m_hud.m_state = HUD.HUD_STATE.BACK;
                                    m_game.m_hud.FadeIn();
                                    m_game.HandleEvent("Room2_2_Table.onZoom");
                                }
                            }                            
                        }
                    }
                    break;

                    case PUZZLE_STATE.ERASE_SQUARE:
                    {
                        m_game.m_show_cursor = false;
                        m_game.m_inventory_enabled = false;

                        // Waits for the erased symbol to finish fading; after that the square can
                        // be drawn on again.
                        if(m_squares[m_square_index].m_state == Square.SQUARE_STATE.EMPTY)
                        {
                            m_game.m_show_cursor = true;
                            m_game.m_cursor.m_pos = m_squares[m_square_index].m_pos;
                            m_puzzle_state = PUZZLE_STATE.SELECT_SQUARE;
                            this.m_hud_state = HUD.HUD_STATE.CANCEL;
                            this.m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                            m_game.m_hud.FadeIn();
                        }
                    }
                    break;

                    case PUZZLE_STATE.REDRAW_SYMBOL:
                    {
                        m_game.m_show_cursor = false;
                        m_game.m_inventory_enabled = false;

                        // Waits for the letter to cross-fade back to its symbol; after that the
                        // square can be translated again.
                        if(m_squares[m_square_index].m_state == Square.SQUARE_STATE.SYMBOL)
                        {
                            m_game.m_show_cursor = true;
                            m_game.m_cursor.m_pos = m_squares[m_square_index].m_pos;
                            m_puzzle_state = PUZZLE_STATE.SELECT_SQUARE;
                            this.m_hud_state = HUD.HUD_STATE.CANCEL;
                            this.m_game.m_hud.m_state = HUD.HUD_STATE.CANCEL;
                            m_game.m_hud.FadeIn();
                        }
                    }
                    break;

                    case PUZZLE_STATE.ERASE_CANCEL:
                    {
                        m_game.m_show_cursor = false;
                        m_game.m_inventory_enabled = false;

                        // The session is cancelled only after every square has faded to EMPTY, so
                        // the erase-all animation plays in full before the back trigger fires.
                        bool canceled = true;
                        for(int i = 0; i < m_squares.Count; i++)
                        {
                            if(m_squares[i].m_state != Square.SQUARE_STATE.EMPTY)
                            {
                                canceled = false;
                            }
                        }

                        if(canceled)
                        {
                            m_puzzle_state = PUZZLE_STATE.CANCEL;
                        }
                    }
                    break;
                }
            }
            //..............................................................
            public override void Draw(SpriteBatch SB)
            {
                // Squares are drawn in their own sprite batch after the base scene, so they lie
                // over the table.
                base.Draw(SB);

                SB.Begin(SpriteBlendMode.AlphaBlend);
                for(int i = 0; i < m_squares.Count; i++)
                {
                    if(m_squares[i] != null)
                    {
                        m_squares[i].Draw(SB);
                    }
                }
                SB.End();

                //back button text
                if(!m_update_puzzle || m_game.m_hud.m_state == HUD.HUD_STATE.NONE || m_game.m_input_enabled)
                {
                    // Hints are drawn only during a session with a visible HUD and input off. They
                    // vanish during fades (HUD NONE), while the erase question is open, and after
                    // a solve.
                    return;
                }

                switch(m_puzzle_state)
                {
                    case PUZZLE_STATE.SELECT_SQUARE:
                    {
                        // In square selection the hint names the action A or X would take on the
                        // square under the cursor, following the same checks as
                        // UpdateSelectSquare.
                        switch(m_squares[m_square_index].m_state)
                        {
                            case Square.SQUARE_STATE.EMPTY:
                            {
                                string s_text = "DRAW SYMBOL";
                                Vector2 size = m_game.m_hud.m_font.MeasureString(s_text);
                                Vector2 pos = Vector2.Zero;
                                // Hints sit at the bottom-left of Game.TS_AREA: the button icon's
                                // bottom edge lies on the area's bottom, and the text starts 10
                                // pixels right of the icon.
                                pos.X = Game.TS_AREA.Left;
                                pos.Y = Game.TS_AREA.Bottom - m_game.m_inventory.m_a_button.Height;
                                SB.Begin(SpriteBlendMode.AlphaBlend);
                                SB.Draw(m_game.m_inventory.m_a_button, pos, m_game.m_hud.m_color);
                                SB.End();
                                pos.X += (m_game.m_inventory.m_a_button.Width + 10);
                                m_game.m_hud.DrawText(SB, s_text, pos, m_game.m_hud.m_color);
                            }
                            break;

                            case Square.SQUARE_STATE.SYMBOL:
                            {
                                string s_text = "";
                                Vector2 size = Vector2.Zero;
                                Vector2 pos = Vector2.Zero;

                                // After the symbol check A translates the square; before it, X
                                // erases it, matching UpdateSelectSquare.
                                if(m_symbols_completed)
                                {
                                    s_text = "TRANSLATE SYMBOL";
                                    size = m_game.m_hud.m_font.MeasureString(s_text);
                                    pos = Vector2.Zero;
                                    pos.X = Game.TS_AREA.Left;
                                    pos.Y = Game.TS_AREA.Bottom - m_game.m_inventory.m_a_button.Height;
                                    SB.Begin(SpriteBlendMode.AlphaBlend);
                                    SB.Draw(m_game.m_inventory.m_a_button, pos, m_game.m_hud.m_color);
                                    SB.End();
                                    pos.X += (m_game.m_inventory.m_a_button.Width + 10);
                                    m_game.m_hud.DrawText(SB, s_text, pos, m_game.m_hud.m_color);
                                }
                                else
                                {
                                    pos.X = Game.TS_AREA.Left;
                                    pos.Y = Game.TS_AREA.Bottom - m_game.m_inventory.m_x_button.Height;
                                    s_text = "ERASE";
                                    size = m_game.m_hud.m_font.MeasureString(s_text);
                                    SB.Begin(SpriteBlendMode.AlphaBlend);
                                    SB.Draw(m_game.m_inventory.m_x_button, pos, m_game.m_hud.m_color);
                                    SB.End();
                                    pos.X += (m_game.m_inventory.m_x_button.Width + 10);
                                    m_game.m_hud.DrawText(SB, s_text, pos, m_game.m_hud.m_color);
                                }
                            }    
                            break;

                            // A translated square offers only X, which cross-fades it back to its
                            // symbol.
                            case Square.SQUARE_STATE.LETTER:
                            {
                                string s_text = "REDRAW SYMBOL";
                                Vector2 size = m_game.m_hud.m_font.MeasureString(s_text);
                                Vector2 pos = Vector2.Zero;
                                pos.X = Game.TS_AREA.Left;
                                pos.Y = Game.TS_AREA.Bottom - m_game.m_inventory.m_x_button.Height;
                                SB.Begin(SpriteBlendMode.AlphaBlend);
                                SB.Draw(m_game.m_inventory.m_x_button, pos, m_game.m_hud.m_color);
                                SB.End();
                                pos.X += (m_game.m_inventory.m_x_button.Width + 10);
                                m_game.m_hud.DrawText(SB, s_text, pos, m_game.m_hud.m_color);
                            }
                            break;
                        }
                    }
                    break;

                    // In both palettes only the A action is hinted; the HUD state was set to BACK
                    // on entry, since B returns to square selection.
                    case PUZZLE_STATE.SELECT_SYMBOL:
                    {
                        string s_text = "SELECT SYMBOL";
                        Vector2 size = m_game.m_hud.m_font.MeasureString(s_text);
                        Vector2 pos = Vector2.Zero;
                        pos.X = Game.TS_AREA.Left;
                        pos.Y = Game.TS_AREA.Bottom - m_game.m_inventory.m_a_button.Height;
                        SB.Begin(SpriteBlendMode.AlphaBlend);
                        SB.Draw(m_game.m_inventory.m_a_button, pos, m_game.m_hud.m_color);
                        SB.End();
                        pos.X += (m_game.m_inventory.m_a_button.Width + 10);
                        m_game.m_hud.DrawText(SB, s_text, pos, m_game.m_hud.m_color);
                    }
                    break;

                    case PUZZLE_STATE.SELECT_LETTER:
                    {
                        string s_text = "SELECT TRANSLATION";
                        Vector2 size = m_game.m_hud.m_font.MeasureString(s_text);
                        Vector2 pos = Vector2.Zero;
                        pos.X = Game.TS_AREA.Left;
                        pos.Y = Game.TS_AREA.Bottom - m_game.m_inventory.m_a_button.Height;
                        SB.Begin(SpriteBlendMode.AlphaBlend);
                        SB.Draw(m_game.m_inventory.m_a_button, pos, m_game.m_hud.m_color);
                        SB.End();
                        pos.X += (m_game.m_inventory.m_a_button.Width + 10);
                        m_game.m_hud.DrawText(SB, s_text, pos, m_game.m_hud.m_color);
                    }
                    break;
                }
            }
            //..............................................................
            protected void PlayDrawSound()
            {
                // Picks one of the three drawing sounds through m_game.GetRandom(1, 3). The switch
                // covers the values 1 to 3, and any other value plays nothing.
                int i = this.m_game.GetRandom(1, 3);

                switch(i)
                {
                    case 1: m_game.PlaySound(this.m_draw1_sound, 0.5f); break;
                    case 2: m_game.PlaySound(this.m_draw2_sound, 0.5f); break;
                    case 3: m_game.PlaySound(this.m_draw3_sound, 0.5f); break;
                }
            }
            //..............................................................
            protected void PlayEraseSound()
            {
                // Used both for erasing a single symbol and for turning a letter back into its
                // symbol; it reuses the third drawing sound with two extra arguments to PlaySound.
                m_game.PlaySound(this.m_draw3_sound, 0.5f, 0.0f, -1.0f);
            }
            //..............................................................
            protected void PlayEraseAllSound()
            {
                // Plays the third drawing sound three times in one call, each with a different
                // last argument, when the erase-all answer is YES.
                m_game.PlaySound(this.m_draw3_sound, 0.5f, 0.0f,  0.5f);
                m_game.PlaySound(this.m_draw3_sound, 0.5f, 0.0f,  0.0f);
                m_game.PlaySound(this.m_draw3_sound, 0.5f, 0.0f, -1.0f);
            }
        }
    }
}
