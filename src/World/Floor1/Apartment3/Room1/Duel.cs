/*
 * Runs a steering puzzle on a 15 by 10 grid of 50-pixel wall tiles. A pen dot moves at constant
 * speed from the top-left tile, corner tiles turn it, and the one live arrow cell sends it the way
 * the player last set with A. Reset calls CreateContent to lay out the tiles and arrows. Update
 * then waits, fades the walls in, and each frame calls UpdateDot to apply turns before moving the
 * dot. Draw stamps the dot into a pixel canvas so it leaves a trail. Reaching the stop tile at
 * m_goal_pos fires trigger 1; any other stop tile plays a red flash, then trigger 0.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor1.Apartment3.Room1
{
    /// <summary>
    /// Textures and sounds are loaded once in the constructor, while the grid, arrows and dot
    /// position are rebuilt on every Reset through CreateContent.
    /// </summary>
    class Duel : View
    {
        /// <summary>
        /// One 50-pixel grid cell. Its type chooses both its texture and, in UpdateDot, whether the
        /// dot turns, stops or passes straight through.
        /// </summary>
        private class Tile
        {
            /// <summary>
            /// In UpdateDot only the four two-sided *_STOP corners turn the dot, and only the four
            /// one-sided *_STOP types end the run. LEFT_RIGHT, UP_DOWN, the *_WALL types, CORNERS
            /// and UNKNOWN have no case there, so the dot keeps going straight across them.
            /// </summary>
            public enum TILE_TYPE
            {
                UNKNOWN = 0,
                LEFT_RIGHT,
                UP_DOWN,
                LEFT_STOP,
                RIGHT_STOP,
                TOP_STOP,
                BOTTOM_STOP,
                TOP_LEFT_STOP,
                TOP_RIGHT_STOP,
                BOTTOM_LEFT_STOP,
                BOTTOM_RIGHT_STOP,
                LEFT_WALL,
                RIGHT_WALL,
                TOP_WALL,
                BOTTOM_WALL,
                CORNERS
            }

            public TILE_TYPE m_type = TILE_TYPE.UNKNOWN;
            public Texture2D m_texture = null;
            public Vector2 m_pos = Vector2.Zero;

            /// <summary>
            /// Takes its texture from the owning Duel's fields, so those textures must already be
            /// loaded when a Tile is made. UNKNOWN matches no case and keeps a null texture.
            /// </summary>
            public Tile(Duel duel, TILE_TYPE type, Vector2 pos)
            {
                m_type = type;
                m_pos = pos;

                switch (type)
                {
                    case TILE_TYPE.LEFT_RIGHT:
                        this.m_texture = duel.m_left_right;
                        break;

                    case TILE_TYPE.UP_DOWN:
                        this.m_texture = duel.m_up_down;
                        break;

                    case TILE_TYPE.LEFT_STOP:
                        this.m_texture = duel.m_left_stop;
                        break;

                    case TILE_TYPE.RIGHT_STOP:
                        this.m_texture = duel.m_right_stop;
                        break;

                    case TILE_TYPE.TOP_STOP:
                        this.m_texture = duel.m_top_stop;
                        break;

                    case TILE_TYPE.BOTTOM_STOP:
                        this.m_texture = duel.m_bottom_stop;
                        break;

                    case TILE_TYPE.TOP_LEFT_STOP:
                        this.m_texture = duel.m_top_left_stop;
                        break;

                    case TILE_TYPE.TOP_RIGHT_STOP:
                        this.m_texture = duel.m_top_right_stop;
                        break;

                    case TILE_TYPE.BOTTOM_LEFT_STOP:
                        this.m_texture = duel.m_bottom_left_stop;
                        break;

                    case TILE_TYPE.BOTTOM_RIGHT_STOP:
                        this.m_texture = duel.m_bottom_right_stop;
                        break;

                    case TILE_TYPE.LEFT_WALL:
                        this.m_texture = duel.m_left;
                        break;

                    case TILE_TYPE.RIGHT_WALL:
                        this.m_texture = duel.m_right;
                        break;

                    case TILE_TYPE.TOP_WALL:
                        this.m_texture = duel.m_top;
                        break;

                    case TILE_TYPE.BOTTOM_WALL:
                        this.m_texture = duel.m_bottom;
                        break;

                    case TILE_TYPE.CORNERS:
                        this.m_texture = duel.m_corners;
                        break;
                }
            }

            /// <summary>
            /// Drops only this tile's reference; the texture object itself stays with the Duel
            /// fields it came from.
            /// </summary>
            public void
            Clear()
            {
                this.m_texture = null;
            }
        }

        /// <summary>
        /// A switchable junction cell. m_state is the direction the dot will be sent when it
        /// reaches the cell centre, and the m_next_* field for that direction picks which m_arrows
        /// entry becomes live afterwards.
        /// </summary>
        private class Arrow
        {
            public enum ARROW_STATE
            {
                LEFT = 0,
                RIGHT,
                UP,
                DOWN
            }

            public ARROW_STATE m_state = ARROW_STATE.RIGHT;
            public Vector2 m_pos = Vector2.Zero;

            /// <summary>
            /// After construction, -1 means the direction is never offered by the A toggle. -2
            /// means it is offered but leads to the trailing empty slot of m_arrows. Any other
            /// value is the index of the next arrow.
            /// </summary>
            public int     m_next_up = -1;
            public int     m_next_down = -1;
            public int     m_next_left = -1;
            public int     m_next_right = -1;

            /// <summary>
            /// Each next_* argument is reduced by one, so the layout in CreateContent writes 0 for
            /// a blocked direction, -1 for an exit with no following arrow, and n to reach
            /// m_arrows[n - 1]. For example, next_down 8 stores 7.
            /// </summary>
            public Arrow(ARROW_STATE state, Vector2 pos, int next_up, int next_down, int next_left, int next_right)
            {
                this.m_state = state;
                this.m_pos = pos;

                this.m_next_up = next_up - 1;
                this.m_next_down = next_down - 1;
                this.m_next_left = next_left - 1;
                this.m_next_right = next_right - 1;
            }
        }

        /// <summary>
        /// Update returns early on STOPPED and handles FADE_IN_WALLS separately; any other value
        /// runs the play loop of turning, moving and toggling.
        /// </summary>
        private enum GAME_STATE
        {
            STOPPED = 0,
            FADE_IN_WALLS,
            PLAY,
            FAILED,
            COMPLETED
        }

        /// <summary>
        /// Filled row by row, 15 tiles per row over 10 rows, so the tile at row r and column c sits
        /// at index r * 15 + c. UpdateDot scans it linearly to find the tile under the dot.
        /// </summary>
        private List<Tile>  m_tiles = new List<Tile>();

        /// <summary>
        /// Replaced in CreateContent by 16 indexed slots plus one trailing null slot.
        /// m_current_arrow and m_prev_arrow are indices into this list.
        /// </summary>
        private List<Arrow> m_arrows = new List<Arrow>(13);
        /// <summary>
        /// The state of the arrow being faded out, drawn at m_prev_arrow while m_fade_arrows is
        /// set. It is kept separately because the toggle changes the live arrow's m_state in place.
        /// </summary>
        private Arrow.ARROW_STATE m_prev_arrow_state = Arrow.ARROW_STATE.RIGHT;
        /// <summary>
        /// Opacity of the live arrow, 0 to 255. Starting at 255 makes it fully shown, though Draw
        /// also caps it by the wall alpha m_alpha.
        /// </summary>
        private float m_arrow2_alpha = 255.0f;

        private SoundEffect m_completed_sound = null;

        private SoundEffect m_pen_sound = null;
        /// <summary>
        /// Looped instance started by Update during play. It is stopped whenever the dot reaches a
        /// one-sided stop tile and on the Game.Pause event.
        /// </summary>
        private SoundEffectInstance m_pen_sound_inst = null;

        private SoundEffect m_effect_sound = null;

        private Texture2D m_o_white = null;
        private Animation2D m_effect_anim = null;
        /// <summary>
        /// Gates both UpdateEffect and DrawEffect; it is set only when the dot stops on a tile
        /// other than the goal.
        /// </summary>
        private bool m_show_effect = false;

        /// <summary>
        /// The pen tip in view pixels, placed by CreateContent at the centre of tiles[0].
        /// </summary>
        private Vector2 m_dot_pos = Vector2.Zero;
        /// <summary>
        /// Only ever assigned one of the four axis unit vectors, which the exact == comparisons in
        /// UpdateDot rely on.
        /// </summary>
        private Vector2 m_dot_dir = Vector2.UnitX;
        /// <summary>
        /// Seconds of pause that Update counts down before fading the walls in; Draw also hides the
        /// trail and pen until it reaches zero.
        /// </summary>
        private float m_wait_start = 0.5f;

        /// <summary>
        /// True once the current tile's centre has been handled, and for the start tile. While it
        /// is true, UpdateDot ignores the dot until it enters a different tile.
        /// </summary>
        private bool m_next_tile = true;

        /// <summary>
        /// One texture per tile type except UNKNOWN. These are protected so the nested Tile
        /// constructor can read them through its Duel reference.
        /// </summary>
        protected Texture2D m_left_stop = null;
        protected Texture2D m_right_stop = null;
        protected Texture2D m_top_stop = null;
        protected Texture2D m_bottom_stop = null;
        protected Texture2D m_left_right = null;
        protected Texture2D m_up_down = null;
        protected Texture2D m_top_left_stop = null;
        protected Texture2D m_top_right_stop = null;
        protected Texture2D m_bottom_left_stop = null;
        protected Texture2D m_bottom_right_stop = null;
        protected Texture2D m_left = null;
        protected Texture2D m_right = null;
        protected Texture2D m_top = null;
        protected Texture2D m_bottom = null;
        protected Texture2D m_corners = null;

        private Texture2D m_arrow_left = null;
        private Texture2D m_arrow_right = null;
        private Texture2D m_arrow_up = null;
        private Texture2D m_arrow_down = null;

        /// <summary>
        /// Index of the only arrow that is drawn at full fade, toggled by A and obeyed by
        /// UpdateDot.
        /// </summary>
        private int m_current_arrow = 0;
        private int m_prev_arrow = 0;
        /// <summary>
        /// True during the roughly half-second cross-fade between two arrow images; no A toggle is
        /// accepted while it is set.
        /// </summary>
        private bool m_fade_arrows = false;
        private float m_arrow1_alpha = 0.0f;

        /// <summary>
        /// Brush image stamped into the canvas. Only its pixel data in m_dot_pixels is used after
        /// the constructor.
        /// </summary>
        private Texture2D m_dot = null;
        /// <summary>
        /// View-sized canvas holding the pen trail. m_pixels is its CPU-side copy, uploaded in full
        /// by RenderDot.
        /// </summary>
        private Texture2D m_draw_texture = null;
        private Color[] m_pixels = null;
        private Color[] m_dot_pixels = null;

        /// <summary>
        /// Pixels per second. Reset sets 50, which is one tile per second, and UpdateDot sets 0
        /// once a failed run has overshot its stop tile.
        /// </summary>
        private float m_dot_speed = 0.0f;

        /// <summary>
        /// The tile whose centre UpdateDot is heading for, or last handled when m_next_tile is
        /// true.
        /// </summary>
        private Tile m_current_tile = null;
        private bool m_fail = false;
        /// <summary>
        /// Set when the dot turns at the live arrow and consumed by the next UpdateDot call, which
        /// moves m_current_arrow on. While it is set, A toggles are ignored.
        /// </summary>
        private bool m_next_arrow = false;

        private Texture2D m_pen = null;

        private GAME_STATE m_game_state = GAME_STATE.STOPPED;
        /// <summary>
        /// Wall fade level from 0 to 255. It scales the tiles, the goal mark and both arrow images,
        /// and the tiles are further capped at 196.
        /// </summary>
        private float m_alpha = 0.0f;

        private bool m_fade_in_hud = false;
        /// <summary>
        /// Opacity of the "TOGGLE DIRECTION" hint, raised to 255 after the walls finish fading in.
        /// </summary>
        private float m_hud_alpha = 0.0f;

        private Texture2D m_goal = null;
        /// <summary>
        /// Column 13, row 8 of the grid that starts at (265, 110): (915 − 265) / 50 = 13 and (510 −
        /// 110) / 50 = 8. CreateContent places a TOP_STOP tile at that spot.
        /// </summary>
        private Vector2 m_goal_pos = new Vector2(915, 510);

        public Duel(Game game, Area room)
            : base(game, room)
        {
            this.m_name = "Duel";

            // The blackboard image becomes the view's only scene.
            this.m_scenes.Add(new Scene(this.m_room.m_CL.LoadTexture(this.m_room.m_content_path +  "Duel/blackboard")));

            this.m_left_stop = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_left_stop");
            this.m_right_stop = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_right_stop");
            this.m_top_stop = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_top_stop");
            this.m_bottom_stop = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_bottom_stop");
            this.m_left_right = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_up_down");
            this.m_up_down = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_left_right");
            this.m_top_left_stop = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_top_left_stop");
            this.m_top_right_stop = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_top_right_stop");
            this.m_bottom_left_stop = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_bottom_left_stop");
            this.m_bottom_right_stop = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_bottom_right_stop");
            this.m_left = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_left");
            this.m_right = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_right");
            this.m_top = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_top");
            this.m_bottom = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/walls_bottom");
            this.m_corners = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/corners");

            this.m_arrow_left = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/arrow_left");
            this.m_arrow_right = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/arrow_right");
            this.m_arrow_up = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/arrow_up");
            this.m_arrow_down = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/arrow_down");

            this.m_pen = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/krita");

            this.m_goal = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/x");

            this.m_dot = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Duel/dot");

            // Sized to VIEW_RECT, so a dot position in view pixels maps straight to index x + y *
            // Width in m_pixels.
            this.m_draw_texture = new Texture2D(this.m_game.GraphicsDevice, Game.VIEW_RECT.Width, Game.VIEW_RECT.Height);

            // Every canvas pixel starts as white with alpha 0. The canvas is invisible until
            // RenderDot raises the alpha, and the trail then shows white.
            this.m_pixels = new Color[this.m_draw_texture.Width * this.m_draw_texture.Height];
            for (int i = 0; i < this.m_pixels.Length; i++)
            {
                this.m_pixels[i] = new Color(255, 255, 255, 0);
            }

            // Copies the brush pixels once, so RenderDot can read them every frame without going
            // back to the texture.
            this.m_dot_pixels = new Color[this.m_dot.Width * this.m_dot.Height];
            this.m_dot.GetData<Color>(this.m_dot_pixels);

            // Turns exact opaque magenta into transparent black. With alpha 0, those pixels add
            // nothing to RenderDot's alpha sum and never mark the canvas.
            Color magenta = new Color(255, 0, 255, 255);
            for (int i = 0; i < this.m_dot_pixels.Length; i++)
            {
                if (this.m_dot_pixels[i] == magenta)
                {
                    this.m_dot_pixels[i] = Color.TransparentBlack;
                }
            }

            this.m_o_white = this.m_room.m_CL.LoadTexture(this.m_room.m_content_path + "Effect/o_white_effect3");
            this.m_effect_anim = new AlphaAnimation(this.m_game, 25, false, this.m_o_white);

            this.m_effect_sound = this.m_room.m_CL.LoadSound("World/Floor1/Apartment2/Bedroom/Sound/spirit_appear");

            this.m_completed_sound = this.m_room.m_CL.LoadSound("World/Floor2/Hallway/Sound/hook_appear");

            this.m_pen_sound = this.m_room.m_CL.LoadSound(this.m_room.m_content_path + "Duel/Sound/krita");
            // A looped instance is used so the scratch sound can be stopped and restarted as the
            // run pauses and ends.
            this.m_pen_sound_inst = this.m_pen_sound.CreateInstance();
            this.m_pen_sound_inst.IsLooped = true;
            // XNA pitch runs from -1 to 1, so -1 plays the sound one octave down.
            this.m_pen_sound_inst.Pitch = -1.0f;
            // Volume is the sound setting times 0.005, so a setting of 10 gives 0.05. The same
            // formula is reapplied on the VolumeChanged event.
            this.m_pen_sound_inst.Volume = this.m_game.m_game_settings.m_sound_volume * 0.1f * 0.05f;

            this.m_enable_navigator = false;

            this.m_hud_state = HUD.HUD_STATE.NONE;
        }

        /// <summary>
        /// Rebuilds the whole layout and is called from Reset. The old lists are emptied and
        /// dropped first, so repeated Resets never stack a second grid on top of the first.
        /// </summary>
        protected void
        CreateContent()
        {
            int i = 0;

            if (this.m_tiles != null)
            {
                for (i = 0; i < this.m_tiles.Count; i++)
                {
                    if (this.m_tiles[i] != null)
                    {
                        this.m_tiles[i].Clear();
                        this.m_tiles[i] = null;
                    }
                }

                this.m_tiles.Clear();
                this.m_tiles = null;
            }

            if (this.m_arrows != null)
            {
                for (i = 0; i < this.m_arrows.Count; i++)
                {
                    if (this.m_arrows[i] != null)
                    {
                        this.m_arrows[i] = null;
                    }
                }

                this.m_arrows.Clear();
                this.m_arrows = null;
            }

            // Sixteen null slots are added first so that arrows can be stored by index in whatever
            // order their cells come up in the layout below.
            this.m_arrows = new List<Arrow>(16);
            for (i = 0; i < 16; i++)
            {
                this.m_arrows.Add(null);
            }

            this.m_tiles = new List<Tile>();

            // Grid origin. Each MoveTilePos(pos, 1, 0) steps one 50-pixel column, and
            // MoveTilePos(pos, -14, 1) after column 14 returns to column 0 of the next row. The
            // grid therefore spans x 265 to 1015 and y 110 to 610.
            Vector2 pos = new Vector2(265, 110);

            // tiles[0] is a one-sided stop tile, but the dot starts on it already handled (see the
            // end of this method), so it does not end the run.
            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_WALL, pos));
            // arrows[0] sits at (765, 110). Its arguments (0, 6, 0, -1) block up and left, send
            // down to arrows[5], and send right to the trailing slot, so A switches it between
            // RIGHT and DOWN.
            this.m_arrows[0] = new Arrow(Arrow.ARROW_STATE.RIGHT, pos, 0, 6, 0, -1);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.CORNERS, pos));
            // Two arrows share this CORNERS cell at (515, 160). Which one acts depends on
            // m_current_arrow, so the cell can route the dot differently on different visits.
            // arrows[1] offers down or left to the trailing slot, or right to arrows[0].
            this.m_arrows[1] = new Arrow(Arrow.ARROW_STATE.LEFT, pos, 0, -1, -1, 1);
            // arrows[15] offers up to arrows[7], left to the trailing slot, or right to arrows[0];
            // down is blocked.
            this.m_arrows[15] = new Arrow(Arrow.ARROW_STATE.LEFT, pos, 8, 0, -1, 1);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.CORNERS, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.CORNERS, pos));
            // arrows[2] at (365, 210), where the Duel.onResetGame event starts the arrow sequence.
            // It offers up to arrows[1], down to arrows[7] and right to arrows[15]; left is
            // blocked.
            this.m_arrows[2] = new Arrow(Arrow.ARROW_STATE.DOWN, pos, 2, 8, 0, 16);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.RIGHT_WALL, pos));
            // arrows[3] at (815, 260) offers up or down to the trailing slot and blocks left and
            // right.
            this.m_arrows[3] = new Arrow(Arrow.ARROW_STATE.DOWN, pos, -1, -1, 0, 0);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.RIGHT_WALL, pos));
            this.m_arrows[4] = new Arrow(Arrow.ARROW_STATE.DOWN, pos, 0, -1, -1, 0);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_WALL, pos));
            // Another shared cell at (515, 360). arrows[10] and arrows[12] both offer left to
            // arrows[4], but arrows[10] offers right to arrows[6] while arrows[12] offers down to
            // arrows[13].
            this.m_arrows[10] = new Arrow(Arrow.ARROW_STATE.LEFT, pos, 0, 0, 5, 7);
            this.m_arrows[12] = new Arrow(Arrow.ARROW_STATE.LEFT, pos, 0, 14, 5, 0);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_WALL, pos));
            this.m_arrows[5] = new Arrow(Arrow.ARROW_STATE.RIGHT, pos, 0, 0, 5, 7);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.CORNERS, pos));
            // arrows[9] at (665, 360) offers up to arrows[3], left to arrows[12] and right to
            // arrows[6].
            this.m_arrows[9] = new Arrow(Arrow.ARROW_STATE.UP, pos, 4, 0, 13, 7);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.CORNERS, pos));
            this.m_arrows[6] = new Arrow(Arrow.ARROW_STATE.RIGHT, pos, -1, 9, 0, -1);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_WALL, pos));
            this.m_arrows[7] = new Arrow(Arrow.ARROW_STATE.DOWN, pos, 0, -1, 0, -1);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_WALL, pos));
            // Shared cell at (565, 460). arrows[11] offers right to arrows[10], arrows[13] offers
            // down to arrows[14], and both offer left to the trailing slot.
            this.m_arrows[11] = new Arrow(Arrow.ARROW_STATE.LEFT, pos, 0, 0, -1, 11);
            this.m_arrows[13] = new Arrow(Arrow.ARROW_STATE.LEFT, pos, 0, 15, -1, 0);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_WALL, pos));
            this.m_arrows[14] = new Arrow(Arrow.ARROW_STATE.RIGHT, pos, 0, -1, 0, -1);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_WALL, pos));
            // arrows[8] at (665, 510) offers up to arrows[9] or left to arrows[11].
            this.m_arrows[8] = new Arrow(Arrow.ARROW_STATE.UP, pos, 10, 0, 12, 0);
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.TOP_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.UP_DOWN, pos));
            pos = this.MoveTilePos(pos, -14, 1);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.LEFT_RIGHT, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_LEFT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_RIGHT_STOP, pos));
            pos = this.MoveTilePos(pos, 1, 0);

            this.m_tiles.Add(new Tile(this, Tile.TILE_TYPE.BOTTOM_STOP, pos));
            // Adds a 17th slot at index 16, which is Count − 1 and so the target of every -2 exit.
            // It stays null, so after such an exit no arrow is drawn, toggled or obeyed.
            this.m_arrows.Add(null);

            // The dot starts at (265, 110) + (25, 25) = (290, 135), heading right. m_next_tile is
            // true initially and after every handled centre, so UpdateDot returns early until the
            // dot reaches tiles[1]. From there it turns down at (315, 110), left at (315, 160),
            // down at (265, 160), passes (265, 210), turns right at (265, 260), up at (315, 260),
            // and right at (315, 210), entering the arrows[2] cell at (365, 210).
            this.m_dot_pos = this.m_tiles[0].m_pos + new Vector2(25, 25);
            this.m_current_tile = this.m_tiles[0];
        }

        /// <summary>
        /// Vector2 is a struct, so pos arrives as a copy and the shifted copy is returned. For
        /// example, (965, 110) with x = -14 and y = 1 gives (265, 160).
        /// </summary>
        protected Vector2
        MoveTilePos(Vector2 pos, int x, int y)
        {
            pos.X += x  * 50;
            pos.Y += y  * 50;

            return pos;
        }

        /// <summary>
        /// Only the pen sound instance, m_o_white and the canvas texture are disposed, and the
        /// animation gets its own Clear. The other textures and sounds are just dereferenced before
        /// base.Clear runs last.
        /// </summary>
        public override void
        Clear()
        {
            this.m_completed_sound = null;

            this.m_pen_sound = null;
            if (this.m_pen_sound_inst != null)
            {
                this.m_pen_sound_inst.Dispose();
                this.m_pen_sound_inst = null;
            }

            this.m_goal = null;
            this.m_effect_sound = null;

            if (this.m_o_white != null)
            {
                this.m_o_white.Dispose();
                this.m_o_white = null;
            }

            if (this.m_effect_anim != null)
            {
                this.m_effect_anim.Clear();
                this.m_effect_anim = null;
            }

            this.m_pen = null;

            if (this.m_tiles != null)
            {
                for (int i = 0; i < this.m_tiles.Count; i++)
                {
                    if (this.m_tiles[i] != null)
                    {
                        this.m_tiles[i].Clear();
                        this.m_tiles[i] = null;
                    }
                }

                this.m_tiles.Clear();
                this.m_tiles = null;
            }

            if (this.m_arrows != null)
            {
                for (int i = 0; i < this.m_arrows.Count; i++)
                {
                    if (this.m_arrows[i] != null)
                    {
                        this.m_arrows[i] = null;
                    }
                }

                this.m_arrows.Clear();
                this.m_arrows = null;
            }

            this.m_left_stop = null;
            this.m_right_stop = null;
            this.m_top_stop = null;
            this.m_bottom_stop = null;
            this.m_left_right = null;
            this.m_up_down = null;
            this.m_top_left_stop = null;
            this.m_top_right_stop = null;
            this.m_bottom_left_stop = null;
            this.m_bottom_right_stop = null;
            this.m_left = null;
            this.m_right = null;
            this.m_top = null;
            this.m_bottom = null;

            this.m_arrow_left = null;
            this.m_arrow_right = null;
            this.m_arrow_up = null;
            this.m_arrow_down = null;

            this.m_dot = null;

            this.m_pixels = null;
            this.m_dot_pixels = null;
            if (this.m_draw_texture != null)
            {
                this.m_draw_texture.Dispose();
                this.m_draw_texture = null;
            }

            base.Clear();
        }

        /// <summary>
        /// The order of the triggers matters. Index 0, the fade back to View_1, is fired by
        /// UpdateEffect after a failure. Index 1, the fade to Duel_Completed carrying the completed
        /// sound, is fired by UpdateDot on success.
        /// </summary>
        public override void
        Setup()
        {
            ViewTrigger trigger = new ViewTrigger(this.m_game, this, this.m_room.GetView("View_1"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            this.m_triggers.Add(trigger);

            trigger = new ViewTrigger(this.m_game, this, this.m_room.GetView("Duel_Completed"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            trigger.m_sound = this.m_completed_sound;
            this.m_triggers.Add(trigger);
        }

        /// <summary>
        /// Sets up a new run: input, inventory and cursor are switched off, the dot speed and wall
        /// fade restart, and the grid is rebuilt. The dot direction, failure flag and arrow index
        /// are reset by the Duel.onResetGame event rather than here.
        /// </summary>
        public override void
        Reset()
        {
            base.Reset();

            // Records View_1 as the game's current view while the puzzle runs.
            this.m_game.m_game_data.m_view = "View_1";
            this.m_game.m_input_enabled = false;
            this.m_game.m_inventory_enabled = false;
            this.m_game.m_show_cursor = false;

            this.m_dot_speed = 50.0f;
            this.m_game_state = GAME_STATE.FADE_IN_WALLS;
            this.m_alpha = 0.0f;

            this.m_wait_start = 0.5f;

            this.CreateContent();

            this.m_game.m_hud.FadeOut();
        }

        public override void
        HandleEvent(string s_event)
        {
            switch (s_event)
            {
                // Wipes the trail canvas back to transparent, rewinds the run state and makes
                // arrows[2] live. STOPPED makes Update and Draw skip the puzzle until Reset sets
                // FADE_IN_WALLS again.
                case "Duel.onResetGame":
                    this.m_alpha = 0.0f;

                    this.m_fade_in_hud = false;
                    this.m_hud_alpha = 0.0f;

                    for (int i = 0; i < this.m_pixels.Length; i++)
                    {
                        this.m_pixels[i] = new Color(255, 255, 255, 0);
                    }

                    this.m_game_state = GAME_STATE.STOPPED;
                    this.m_prev_arrow = 0;
                    this.m_current_arrow = 2;
                    this.m_dot_dir = Vector2.UnitX;
                    this.m_fail = false;
                    this.m_wait_start = 0.5f;

                    this.m_game.m_inventory_enabled = false;
                    break;

                case "VolumeChanged":
                    this.m_pen_sound_inst.Volume = this.m_game.m_game_settings.m_sound_volume * 0.1f * 0.05f;
                    break;

                // Only the sound is stopped here; Update starts it again on its next play frame
                // unless the run has failed.
                case "Game.Pause":
                    this.m_pen_sound_inst.Stop();
                    break;
            }

            // Every event, including the three above, is passed on to View afterwards.
            base.HandleEvent(s_event);
        }

        /// <summary>
        /// Called once per play frame before the dot moves. It finds the tile under the dot,
        /// advances the live arrow after an arrow turn, applies the tile's turn or stop at its
        /// centre, and then lets the live arrow redirect the dot at its own centre.
        /// </summary>
        protected void
        UpdateDot()
        {
            // After a failure, the dot keeps going past the stop tile's centre and halts once it
            // is 12 pixels away. At 50 pixels per second that is about 0.24 seconds.
            if (this.m_fail)
            {
                if (Math.Abs(Vector2.Distance(this.m_current_tile.m_pos + new Vector2(25, 25), this.m_dot_pos)) >= 12.0f)
                {
                    this.m_dot_speed = 0.0f;
                }

                return;
            }

            Tile tile = null;
            int i;
            
            // Bounds are inclusive, so a point on a shared edge matches two tiles. The loop does
            // not break, so the later one in row-major order wins, which is the right or lower
            // tile; for example, x = 315 picks tiles[1] rather than tiles[0]. If the dot is
            // outside the grid, tile stays null and only the arrow check below runs.
            for (i = 0; i < this.m_tiles.Count; i++)
            {
                if (this.m_dot_pos.X >= this.m_tiles[i].m_pos.X && this.m_dot_pos.X <= this.m_tiles[i].m_pos.X + 50 &&
                    this.m_dot_pos.Y >= this.m_tiles[i].m_pos.Y && this.m_dot_pos.Y <= this.m_tiles[i].m_pos.Y + 50)
                {
                    tile = this.m_tiles[i];
                }
            }

            if (tile != null)
            {
                // The dot turned at the live arrow on an earlier call, so this moves
                // m_current_arrow to the exit it took and starts the cross-fade from that arrow to
                // the next.
                if (this.m_next_arrow == true)
                {
                    if (this.m_arrows[this.m_current_arrow] != null)
                    {
                        this.m_next_arrow = false;

                        this.m_prev_arrow_state = this.m_arrows[this.m_current_arrow].m_state;
                        this.m_prev_arrow = this.m_current_arrow;
                        this.m_fade_arrows = true;
                        this.m_arrow1_alpha = 255.0f;
                        this.m_arrow2_alpha = 0.0f;

                        // The exit follows the arrow's current state, and -2 maps to the trailing
                        // null slot. For example, arrows[2] set to DOWN stores m_next_down 7, so
                        // arrows[7] becomes live.
                        switch (this.m_arrows[this.m_current_arrow].m_state)
                        {
                            case Arrow.ARROW_STATE.DOWN:
                                if (this.m_arrows[this.m_current_arrow].m_next_down != -2)
                                {
                                    this.m_current_arrow = this.m_arrows[this.m_current_arrow].m_next_down;
                                }
                                else
                                {
                                    this.m_current_arrow = this.m_arrows.Count - 1;
                                }
                                break;

                            case Arrow.ARROW_STATE.LEFT:
                                if (this.m_arrows[this.m_current_arrow].m_next_left != -2)
                                {
                                    this.m_current_arrow = this.m_arrows[this.m_current_arrow].m_next_left;
                                }
                                else
                                {
                                    this.m_current_arrow = this.m_arrows.Count - 1;
                                }
                                break;

                            case Arrow.ARROW_STATE.RIGHT:
                                if (this.m_arrows[this.m_current_arrow].m_next_right != -2)
                                {
                                    this.m_current_arrow = this.m_arrows[this.m_current_arrow].m_next_right;
                                }
                                else
                                {
                                    this.m_current_arrow = this.m_arrows.Count - 1;
                                }
                                break;

                            case Arrow.ARROW_STATE.UP:
                                if (this.m_arrows[this.m_current_arrow].m_next_up != -2)
                                {
                                    this.m_current_arrow = this.m_arrows[this.m_current_arrow].m_next_up;
                                }
                                else
                                {
                                    this.m_current_arrow = this.m_arrows.Count - 1;
                                }
                                break;
                        }
                    }
                }

                // Each tile is handled only once. While the dot remains in the tile whose centre
                // was already handled, the call returns here, which also skips the arrow check
                // below.
                if (this.m_next_tile)
                {
                    if (this.m_current_tile == tile)
                    {
                        return;
                    }

                    this.m_next_tile = false;
                    this.m_current_tile = tile;
                }

                // The dot counts as having reached the centre once it crosses it, and it is then
                // snapped exactly onto the centre line so no error builds up. For a tile at x 315,
                // a rightward dot triggers at x ≥ 340 and a leftward one at x ≤ 341, and both snap
                // to 340.
                bool turn = false;
                if (this.m_dot_dir == Vector2.UnitX)
                {
                    if (this.m_dot_pos.X >= this.m_current_tile.m_pos.X + 25)
                    {
                        this.m_dot_pos.X = this.m_current_tile.m_pos.X + 25;
                        turn = true;
                    }
                }
                else if (this.m_dot_dir == -Vector2.UnitX)
                {
                    if (this.m_dot_pos.X <= this.m_current_tile.m_pos.X + 26)
                    {
                        this.m_dot_pos.X = this.m_current_tile.m_pos.X + 25;
                        turn = true;
                    }
                }
                else if (this.m_dot_dir == Vector2.UnitY)
                {
                    if (this.m_dot_pos.Y >= this.m_current_tile.m_pos.Y + 25)
                    {
                        this.m_dot_pos.Y = this.m_current_tile.m_pos.Y + 25;
                        turn = true;
                    }
                }
                else if (this.m_dot_dir == -Vector2.UnitY)
                {
                    if (this.m_dot_pos.Y <= this.m_current_tile.m_pos.Y + 26)
                    {
                        this.m_dot_pos.Y = this.m_current_tile.m_pos.Y + 25;
                        turn = true;
                    }
                }

                // Setting m_next_tile here makes the tile's rule fire only once, until the dot
                // enters another tile.
                if (turn)
                {
                    this.m_next_tile = true;

                    // Each two-sided corner turns the dot away from its two closed sides. For
                    // example, TOP_LEFT_STOP turns a leftward dot down and an upward dot right,
                    // and any other heading passes straight.
                    switch (this.m_current_tile.m_type)
                    {
                        case Tile.TILE_TYPE.TOP_LEFT_STOP:
                            if (this.m_dot_dir == -Vector2.UnitX)
                            {
                                this.m_dot_dir = Vector2.UnitY;
                            }
                            else if (this.m_dot_dir == -Vector2.UnitY)
                            {
                                this.m_dot_dir = Vector2.UnitX;
                            }
                            break;

                        case Tile.TILE_TYPE.TOP_RIGHT_STOP:
                            if (this.m_dot_dir == Vector2.UnitX)
                            {
                                this.m_dot_dir = Vector2.UnitY;
                            }
                            else if (this.m_dot_dir == -Vector2.UnitY)
                            {
                                this.m_dot_dir = -Vector2.UnitX;
                            }
                            break;

                        case Tile.TILE_TYPE.BOTTOM_LEFT_STOP:
                            if (this.m_dot_dir == -Vector2.UnitX)
                            {
                                this.m_dot_dir = -Vector2.UnitY;
                            }
                            else if (this.m_dot_dir == Vector2.UnitY)
                            {
                                this.m_dot_dir = Vector2.UnitX;
                            }
                            break;

                        case Tile.TILE_TYPE.BOTTOM_RIGHT_STOP:
                            if (this.m_dot_dir == Vector2.UnitX)
                            {
                                this.m_dot_dir = -Vector2.UnitY;
                            }
                            else if (this.m_dot_dir == Vector2.UnitY)
                            {
                                this.m_dot_dir = -Vector2.UnitX;
                            }
                            break;

                        // A one-sided stop tile always ends the run: with success if it is the
                        // tile at m_goal_pos, and with failure otherwise.
                        case Tile.TILE_TYPE.LEFT_STOP:
                        case Tile.TILE_TYPE.RIGHT_STOP:
                        case Tile.TILE_TYPE.TOP_STOP:
                        case Tile.TILE_TYPE.BOTTOM_STOP:
                            {
                                this.m_pen_sound_inst.Stop();

                                // Tile positions are whole multiples of 50 added to (265, 110), so
                                // exact vector equality with m_goal_pos is reliable.
                                if (this.m_current_tile.m_pos != this.m_goal_pos)
                                {
                                    this.m_fail = true;

                                    this.m_show_effect = true;
                                    this.m_effect_anim.Play();

                                    this.m_game.m_input_enabled = false;
                                    this.m_game.m_inventory_enabled = false;

                                    // Full-strength rumble that runs until UpdateEffect sees the
                                    // flash animation stop.
                                    GamePad.SetVibration(Game.PLAYER_INDEX, 1.0f, 1.0f);

                                    this.m_game.PlaySound(this.m_effect_sound, 0.5f);
                                }
                                else
                                {
                                    // The room is told first, then the fade to Duel_Completed
                                    // starts.
                                    this.m_room.HandleEvent("Duel.onCompleted");
                                    this.m_game.ActivateTrigger(this.m_triggers[1]);
                                }
                            }
                            break;
                    }
                }
            }

            // Only the live arrow is tested, and only when the dot is inside its 50-pixel cell.
            // Arrow cells are wall or CORNERS tiles with no turn rule, so the arrow alone decides
            // the direction there.
            Arrow arrow = null;
            if (this.m_arrows[this.m_current_arrow] != null)
            {
                if (this.m_dot_pos.X >= this.m_arrows[this.m_current_arrow].m_pos.X && this.m_dot_pos.X <= this.m_arrows[this.m_current_arrow].m_pos.X + 50 &&
                this.m_dot_pos.Y >= this.m_arrows[this.m_current_arrow].m_pos.Y && this.m_dot_pos.Y <= this.m_arrows[this.m_current_arrow].m_pos.Y + 50)
                {
                    arrow = this.m_arrows[this.m_current_arrow];
                }
            }

            if (arrow != null)
            {
                // m_next_arrow stays set from the turn until the next UpdateDot call advances the
                // index, so the same arrow cannot act twice.
                if (this.m_next_arrow == false)
                {
                    bool turn = false;
                    if (this.m_dot_dir == Vector2.UnitX)
                    {
                        if (this.m_dot_pos.X >= arrow.m_pos.X + 25)
                        {
                            this.m_dot_pos.X = arrow.m_pos.X + 25;
                            turn = true;
                        }
                    }
                    else if (this.m_dot_dir == -Vector2.UnitX)
                    {
                        if (this.m_dot_pos.X <= arrow.m_pos.X + 26)
                        {
                            this.m_dot_pos.X = arrow.m_pos.X + 25;
                            turn = true;
                        }
                    }
                    else if (this.m_dot_dir == Vector2.UnitY)
                    {
                        if (this.m_dot_pos.Y >= arrow.m_pos.Y + 25)
                        {
                            this.m_dot_pos.Y = arrow.m_pos.Y + 25;
                            turn = true;
                        }
                    }
                    else if (this.m_dot_dir == -Vector2.UnitY)
                    {
                        if (this.m_dot_pos.Y <= arrow.m_pos.Y + 26)
                        {
                            this.m_dot_pos.Y = arrow.m_pos.Y + 25;
                            turn = true;
                        }
                    }

                    // The dot takes the arrow's direction unconditionally, even if that reverses
                    // it.
                    if (turn)
                    {
                        this.m_next_arrow = true;

                        switch (arrow.m_state)
                        {
                            case Arrow.ARROW_STATE.LEFT:
                                this.m_dot_dir = -Vector2.UnitX;
                                break;

                            case Arrow.ARROW_STATE.RIGHT:
                                this.m_dot_dir = Vector2.UnitX;
                                break;

                            case Arrow.ARROW_STATE.UP:
                                this.m_dot_dir = -Vector2.UnitY;
                                break;

                            case Arrow.ARROW_STATE.DOWN:
                                this.m_dot_dir = Vector2.UnitY;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drives the failure flash only. m_alpha drops by one unit per second of elapsed time, and
        /// when the animation reports it has stopped, the rumble ends and trigger 0 fades back to
        /// View_1.
        /// </summary>
        public override void
        UpdateEffect(TimeSpan elapsed)
        {
            base.UpdateEffect(elapsed);

            if (this.m_show_effect == true)
            {
                if (this.m_effect_anim != null)
                {
                    this.m_effect_anim.Update(elapsed);

                    this.m_alpha -= (float)elapsed.TotalSeconds;
                    if (this.m_alpha < 0.0f)
                    {
                        this.m_alpha = 0.0f;
                    }

                    if (this.m_effect_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        this.m_show_effect = false;
                        this.m_game.ActivateTrigger(this.m_triggers[0]);

                        GamePad.SetVibration(Game.PLAYER_INDEX, 0.0f, 0.0f);
                    }
                }
            }
        }

        /// <summary>
        /// Runs in phases. STOPPED does nothing, then m_wait_start counts down, then FADE_IN_WALLS
        /// raises m_alpha, and any other state moves the dot and reads the A toggle.
        /// </summary>
        public override void
        Update(TimeSpan elapsed)
        {
            try
            {
                base.Update(elapsed);

                if(this.m_game_state == GAME_STATE.STOPPED)
                {
                    return;
                }

                if(this.m_fade_in_hud == true)
                {
                    // Rises at 255 per second, so the hint takes one second to appear fully.
                    this.m_hud_alpha += (float)elapsed.TotalSeconds * 255.0f;
                    if(this.m_hud_alpha >= 255.0f)
                    {
                        this.m_hud_alpha = 255.0f;
                        this.m_fade_in_hud = false;
                    }
                }

                // The early return holds the wall fade and all dot movement back until the pause
                // has run out.
                if(this.m_wait_start > 0.0f)
                {
                    this.m_wait_start -= (float)elapsed.TotalSeconds;
                    if(this.m_wait_start <= 0.0f)
                    {
                        this.m_wait_start = 0.0f;
                    }

                    return;
                }

                if(this.m_game_state == GAME_STATE.FADE_IN_WALLS)
                {
                    // Rises at 64 per second, so the walls take 255 / 64 ≈ 3.98 seconds to reach
                    // full opacity before play begins.
                    this.m_alpha += (float)elapsed.TotalSeconds * 64.0f;
                    if(this.m_alpha >= 255.0f)
                    {
                        this.m_alpha = 255.0f;

                        this.m_game_state = GAME_STATE.PLAY;

                        this.m_fade_in_hud = true;
                    }

                    return;
                }
                else
                {
                    // Restarts the scratch sound on any frame where it is not playing, such as
                    // after Game.Pause, but not after a failure.
                    if(this.m_pen_sound_inst.State != SoundState.Playing && this.m_fail == false)
                    {
                        this.m_pen_sound_inst.Play();
                    }

                    // Turns are decided on last frame's position before moving, so the new heading
                    // applies to this frame's step.
                    this.UpdateDot();

                    // At 50 pixels per second and a frame of 1/60 s, the dot moves about 0.83
                    // pixels.
                    this.m_dot_pos += (this.m_dot_dir * this.m_dot_speed) * (float)elapsed.TotalSeconds;

                    KeyboardState key = Keyboard.GetState();
                    // Either the pad's A button or the keyboard A key toggles. The shared
                    // m_game.m_a_pressed flag makes a held press count once until it is released.
                    if(GamePad.GetState(Game.PLAYER_INDEX).Buttons.A == ButtonState.Pressed || key.IsKeyDown(Keys.A))
                    {
                        if(this.m_game.m_a_pressed == false)
                        {
                            this.m_game.m_a_pressed = true;

                            if(this.m_arrows[this.m_current_arrow] != null)
                            {
                                // Toggles are refused during a cross-fade and between an arrow
                                // turn and the following index advance.
                                if(this.m_fade_arrows == false && this.m_next_arrow == false)
                                {
                                    this.m_prev_arrow_state = this.m_arrows[this.m_current_arrow].m_state;
                                    this.m_prev_arrow = this.m_current_arrow;
                                    this.m_fade_arrows = true;
                                    this.m_arrow1_alpha = 255.0f;
                                    this.m_arrow2_alpha = 0.0f;

                                    // Each press rotates the live arrow clockwise (LEFT, UP,
                                    // RIGHT, DOWN) and skips blocked directions, whose stored
                                    // value is -1. For example, arrows[2] cycles DOWN, UP, RIGHT
                                    // because left is blocked. If no other direction is open, the
                                    // state stays the same but the fade still plays.
                                    switch(this.m_arrows[this.m_current_arrow].m_state)
                                    {
                                        case Arrow.ARROW_STATE.LEFT:
                                            if(this.m_arrows[this.m_current_arrow].m_next_up != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.UP;
                                            }
                                            else if(this.m_arrows[this.m_current_arrow].m_next_right != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.RIGHT;
                                            }
                                            else if(this.m_arrows[this.m_current_arrow].m_next_down != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.DOWN;
                                            }
                                            break;

                                        case Arrow.ARROW_STATE.UP:
                                            if(this.m_arrows[this.m_current_arrow].m_next_right != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.RIGHT;
                                            }
                                            else if(this.m_arrows[this.m_current_arrow].m_next_down != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.DOWN;
                                            }
                                            else if(this.m_arrows[this.m_current_arrow].m_next_left != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.LEFT;
                                            }
                                            break;

                                        case Arrow.ARROW_STATE.RIGHT:
                                            if(this.m_arrows[this.m_current_arrow].m_next_down != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.DOWN;
                                            }
                                            else if(this.m_arrows[this.m_current_arrow].m_next_left != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.LEFT;
                                            }
                                            else if(this.m_arrows[this.m_current_arrow].m_next_up != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.UP;
                                            }
                                            break;

                                        case Arrow.ARROW_STATE.DOWN:
                                            if(this.m_arrows[this.m_current_arrow].m_next_left != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.LEFT;
                                            }
                                            else if(this.m_arrows[this.m_current_arrow].m_next_up != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.UP;
                                            }
                                            else if(this.m_arrows[this.m_current_arrow].m_next_right != -1)
                                            {
                                                this.m_arrows[this.m_current_arrow].m_state = Arrow.ARROW_STATE.RIGHT;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        this.m_game.m_a_pressed = false;
                    }

                    // The cross-fade runs at 512 per second, so it takes about half a second. It
                    // ends pinned at 0 and 255, which re-enables toggling.
                    if(this.m_fade_arrows == true)
                    {
                        this.m_arrow1_alpha -= (float)elapsed.TotalSeconds * 512.0f;
                        this.m_arrow2_alpha += (float)elapsed.TotalSeconds * 512.0f;
                        if(this.m_arrow1_alpha <= 0.0f)
                        {
                            this.m_arrow1_alpha = 0.0f;
                            this.m_arrow2_alpha = 255.0f;

                            this.m_fade_arrows = false;
                        }
                    }
                }
            }
            catch(Exception error)
            {
                // Any exception is written to the console and skips the rest of this frame's
                // update.
                Console.WriteLine("Duel.Update: " + error.Message);
            }
        }

        /// <summary>
        /// Stamps the brush at the dot into m_pixels and uploads the whole array to the canvas
        /// texture.
        /// </summary>
        private void
        RenderDot(SpriteBatch SB)
        {
            try
            {
                // A 5-pixel margin keeps the stamp inside the view; any out-of-range index that
                // still occurs is swallowed by the empty catch.
                if(this.m_dot_pos.X > 5 && this.m_dot_pos.Y > 5 && this.m_dot_pos.X < Game.VIEW_RECT.Width - 5 && this.m_dot_pos.Y < Game.VIEW_RECT.Height - 5)
                {
                    // The brush is centred on the dot, with integer halving of its size. For a
                    // 9-pixel brush, 9 / 2 is 4, so a dot at (290.6, 135.2) starts at (286, 131).
                    Point start = new Point((int)Math.Floor(this.m_dot_pos.X - this.m_dot.Width / 2), (int)Math.Floor(this.m_dot_pos.Y - this.m_dot.Height / 2));
                    for(int y = 0; y < this.m_dot.Height; y++)
                    {
                        for(int x = 0; x < this.m_dot.Width; x++)
                        {
                            int alpha1 = this.m_pixels[((start.X + x) + ((start.Y + y) * this.m_draw_texture.Width))].A;
                            int alpha2 = this.m_dot_pixels[(x + (y * this.m_dot.Width))].A;
                           
                            // A canvas pixel is marked only when its alpha plus the brush alpha
                            // exceeds 196, and it is then set to exactly 196. Starting from 0, a
                            // brush alpha of 255 marks the pixel but 150 does not, so canvas alpha
                            // is only ever 0 or 196.
                            if(alpha1 + alpha2 > 196)
                            {
                                this.m_pixels[((start.X + x) + ((start.Y + y) * this.m_draw_texture.Width))].A = (byte)196;
                            }
                        }
                    }

                    this.m_draw_texture.SetData<Color>(this.m_pixels);
                }
            }
            catch
            {
                //Do nowt
            }
        }

        /// <summary>
        /// Renders the puzzle over View's own drawing: the trail stamp, tiles, goal, arrows, trail
        /// canvas and pen, and the A-button hint.
        /// </summary>
        public override void
        Draw(SpriteBatch SB)
        {
            // While the game menu or system guide is open, or the puzzle is stopped, only View's
            // own drawing runs, and the canvas is not stamped.
            if(this.m_game.m_show_game_menu || Guide.IsVisible || this.m_game_state == GAME_STATE.STOPPED)
            {
                base.Draw(SB);

                return;
            }

            // Stamping also runs during the wait and wall-fade phases, but the canvas is only
            // shown once both are over.
            this.RenderDot(SB);

            base.Draw(SB);

            SB.Begin(SpriteBlendMode.AlphaBlend);

            if(this.m_tiles != null)
            {
                // Walls and the goal mark share this alpha, capped at 196 to match the trail's
                // alpha.
                float alpha = this.m_alpha;
                if(alpha > 196.0f)
                {
                    alpha = 196.0f;
                }

                for(int i = 0; i < this.m_tiles.Count; i++)
                {
                    if(this.m_tiles[i] != null)
                    {
                        // Tiles are drawn at twice their texture size from their top-left
                        // position.
                        SB.Draw(this.m_tiles[i].m_texture, this.m_tiles[i].m_pos, null, new Color(255, 255, 255, (int)(byte)alpha), 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
                    }
                }

                SB.Draw(this.m_goal, this.m_goal_pos, null, new Color(255, 255, 255, (int)(byte)alpha), 0.0f, Vector2.Zero, 2.0f, SpriteEffects.None, 0.0f);
            }

            if(this.m_arrows != null)
            {
                float scale = 1.5f;

                float alpha = 0.0f;
                // During a cross-fade, the outgoing arrow image is drawn at m_prev_arrow with its
                // old state, fading out, and it never shows brighter than the walls.
                if(this.m_fade_arrows == true)
                {
                    alpha = this.m_arrow1_alpha;
                    if(alpha > this.m_alpha)
                    {
                        alpha = this.m_alpha;
                    }

                    Color draw_color = new Color(255, 255, 255, (int)(byte)alpha);
                    switch(this.m_prev_arrow_state)
                    {
                        case Arrow.ARROW_STATE.LEFT:
                            {
                                // At scale 1.5, a 25-pixel side becomes 37.5, and (50 − 37.5) / 2
                                // = 6.25 centres it in the 50-pixel cell.
                                SB.Draw(this.m_arrow_left, this.m_arrows[this.m_prev_arrow].m_pos + new Vector2(((50.0f - (25.0f * scale)) / 2.0f), ((50.0f - (25.0f * scale)) / 2.0f)), null, draw_color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                            }
                            break;

                        case Arrow.ARROW_STATE.RIGHT:
                            {
                                SB.Draw(this.m_arrow_right, this.m_arrows[this.m_prev_arrow].m_pos + new Vector2(((50.0f - (25.0f * scale)) / 2.0f), ((50.0f - (25.0f * scale)) / 2.0f)), null, draw_color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                            }
                            break;

                        case Arrow.ARROW_STATE.UP:
                            {
                                SB.Draw(this.m_arrow_up, this.m_arrows[this.m_prev_arrow].m_pos + new Vector2(((50.0f - (25.0f * scale)) / 2.0f), ((50.0f - (25.0f * scale)) / 2.0f)), null, draw_color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                            }
                            break;

                        case Arrow.ARROW_STATE.DOWN:
                            {
                                SB.Draw(this.m_arrow_down, this.m_arrows[this.m_prev_arrow].m_pos + new Vector2(((50.0f - (25.0f * scale)) / 2.0f), ((50.0f - (25.0f * scale)) / 2.0f)), null, draw_color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                            }
                            break;
                    }
                }

                // The live arrow fades in with m_arrow2_alpha and is also capped by the wall
                // alpha, so it appears along with the walls.
                alpha = this.m_arrow2_alpha;
                if(alpha > this.m_alpha)
                {
                    alpha = this.m_alpha;
                }

                Color color = new Color(255, 255, 255, (int)(byte)alpha);
                if(this.m_arrows[this.m_current_arrow] != null)
                {
                    switch(this.m_arrows[this.m_current_arrow].m_state)
                    {
                        case Arrow.ARROW_STATE.LEFT:
                            {
                                SB.Draw(this.m_arrow_left, this.m_arrows[this.m_current_arrow].m_pos + new Vector2(((50.0f - (25.0f * scale)) / 2.0f), ((50.0f - (25.0f * scale)) / 2.0f)), null, color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                            }
                            break;

                        case Arrow.ARROW_STATE.RIGHT:
                            {
                                SB.Draw(this.m_arrow_right, this.m_arrows[this.m_current_arrow].m_pos + new Vector2(((50.0f - (25.0f * scale)) / 2.0f), ((50.0f - (25.0f * scale)) / 2.0f)), null, color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                            }
                            break;

                        case Arrow.ARROW_STATE.UP:
                            {
                                SB.Draw(this.m_arrow_up, this.m_arrows[this.m_current_arrow].m_pos + new Vector2(((50.0f - (25.0f * scale)) / 2.0f), ((50.0f - (25.0f * scale)) / 2.0f)), null, color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                            }
                            break;

                        case Arrow.ARROW_STATE.DOWN:
                            {
                                SB.Draw(this.m_arrow_down, this.m_arrows[this.m_current_arrow].m_pos + new Vector2(((50.0f - (25.0f * scale)) / 2.0f), ((50.0f - (25.0f * scale)) / 2.0f)), null, color, 0.0f, Vector2.Zero, scale, SpriteEffects.None, 0.0f);
                            }
                            break;
                    }
                }
            }

            // The canvas covers VIEW_RECT, matching how RenderDot indexes it.
            if(this.m_wait_start <= 0.0f && this.m_game_state != GAME_STATE.FADE_IN_WALLS)
            {
                SB.Draw(this.m_draw_texture, Game.VIEW_RECT, Color.White);

                // Positions the pen image relative to the dot, rounded to whole pixels. The extra
                // −2 gives a total offset of (−5, −18), so a dot at (290, 135) draws the pen at
                // (285, 117).
                Vector2 draw_pos = this.m_dot_pos - new Vector2(3, 18);

                draw_pos.X = (float)Math.Round(draw_pos.X);
                draw_pos.Y = (float)Math.Round(draw_pos.Y);

                SB.Draw(this.m_pen, draw_pos + new Vector2(-2, 0), Color.White);
            }

            SB.End();

            // The A icon and label are centred horizontally as one unit, with a 10-pixel gap, and
            // aligned with the bottom of TS_AREA.
            string button_text = "TOGGLE DIRECTION";
            float button_width = this.m_game.m_inventory.m_a_button.Width + 10 + this.m_game.m_hud.m_font.MeasureString(button_text).X;
            Vector2 button_pos = new Vector2((Game.VIEW_RECT.Width - button_width) / 2.0f, Game.TS_AREA.Bottom - this.m_game.m_inventory.m_a_button.Height);

            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(this.m_game.m_inventory.m_a_button, button_pos, new Color(255, 255, 255, (int)(byte)this.m_hud_alpha));
            SB.End();

            // The label starts after the icon width plus the 10-pixel gap and fades with the same
            // m_hud_alpha.
            button_pos.X += this.m_game.m_inventory.m_a_button.Width + 10;
            this.m_game.m_hud.DrawText(SB, button_text, button_pos, new Color(255, 255, 255, (int)(byte)this.m_hud_alpha));
        }

        /// <summary>
        /// While the failure flash runs, its animation is drawn twice over the whole view in red,
        /// so the two layers stack into a stronger overlay.
        /// </summary>
        public override void
        DrawEffect(SpriteBatch SB)
        {
            base.DrawEffect(SB);

            if(this.m_show_effect == true)
            {
                if(this.m_effect_anim != null)
                {
                    this.m_effect_anim.Draw(SB, Game.VIEW_RECT, new Rectangle(0, 0, this.m_o_white.Width, this.m_o_white.Height), new Color(255, 0, 0, 255));
                    this.m_effect_anim.Draw(SB, Game.VIEW_RECT, new Rectangle(0, 0, this.m_o_white.Width, this.m_o_white.Height), new Color(255, 0, 0, 255));
                }
            }
        }
    }
}
