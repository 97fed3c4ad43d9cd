/*
 * Runs a tilt-maze mini-game view: the player tilts a board with the left stick's X axis or the
 * Left/Right keys and the right stick's Y axis or the Up/Down keys, and a ball rolls over it,
 * stopped by walls read from a collision texture's alpha and lost in any of a list of holes.
 * Update moves the ball one axis at a time through BoardCollision, then asks HoleCollision whether
 * it reached a hole; once it has, the ball slides to the hole centre and fades. The last hole in
 * the list wins the game and plays the key animation before the forward trigger; any other hole
 * plays the ball animation and leaves through the back trigger. Reset starts the looping roll
 * sound that Update drives each frame, and Clear disposes that sound instance.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game.World.Floor2.Room1
{
    internal class Room1_2_1_1 : View
    {
        /// <summary>
        /// States that Update and Draw switch on; PLAYING is the default branch in both, while
        /// FAILED and COMPLETED only play out their animation and then activate a trigger.
        /// </summary>
        private enum GAME_STATE
        {
            PLAYING,
            FAILED,
            COMPLETED
        }

        /// <summary>
        /// Which part of the ball mask touched a wall; Update reads it after a blocked move to
        /// nudge the ball off the wall along the other axis.
        /// </summary>
        private enum BALL_COLLISION_AREA
        {
            NONE,
            TOP_LEFT,
            TOP_RIGHT,
            BOTTOM_LEFT,
            BOTTOM_RIGHT,
            LEFT,
            RIGHT,
            TOP,
            BOTTOM
        }

        /// <summary>
        /// Whether Draw shows the control hints; Reset sets it and the ResetGame event clears it.
        /// </summary>
        private bool m_show_hud = false;

        /// <summary>
        /// Ball centre in screen pixels; the sprite is drawn at this point minus m_ball_center at
        /// twice its texture size, and the collision code halves coordinates to reach texture
        /// space.
        /// </summary>
        private Vector2 m_ball_pos = new Vector2(370, 120);
        private Vector2 m_ball_center = new Vector2(16, 16);
        /// <summary>
        /// Pixels per second at full tilt; both axes step by m_ball_speed.X times the tilt, so an X
        /// tilt of 1 moves the ball 100 px/s.
        /// </summary>
        private Vector2 m_ball_speed = new Vector2(100f, 100f);
        /// <summary>
        /// Current tilt per axis, kept in [-1, 1] by the input code; with no input each axis is
        /// held at magnitude 0.2 or more, so the ball keeps creeping.
        /// </summary>
        private Vector2 m_ball_accel = new Vector2(0f, 0f);
        /// <summary>
        /// Tilt gained per second while a direction is held: at 1, going from 0 to full tilt takes
        /// one second.
        /// </summary>
        private float m_ball_accel_delta = 1f;

        private Texture2D m_LS = null;
        private Texture2D m_RS = null;

        private SoundEffect m_ball_fall_sound = null;
        private SoundEffect m_ball_hole_sound = null;
        private SoundEffect m_ball_wall_sound = null;

        private SoundEffect m_ball_roll_sound = null;
        /// <summary>
        /// Looping roll instance; Reset starts it silent and each PLAYING frame sets its volume.
        /// </summary>
        private SoundEffectInstance m_ball_roll_sound_inst = null;

        /// <summary>
        /// Cool-down that lets a wall click play at most once per 0.5 s, shared by both axes.
        /// </summary>
        private float m_wall_sound_timer = 0f;
        /// <summary>
        /// Delay between the fall sound and the hole sound once the game has ended.
        /// </summary>
        private float m_fall_sound_timer = 0f;

        private Texture2D m_shadow = null;
        private Texture2D m_ball = null;
        private Texture2D m_board = null;

        private Texture2D m_board_collision = null;
        /// <summary>
        /// CPU copies of the collision textures' pixels, read once in the constructor so
        /// BoardCollision can test alpha per pixel.
        /// </summary>
        private Color[] m_board_pixel_data = null;

        private Texture2D m_ball_collision = null;
        private Color[] m_ball_pixel_data = null;

        /// <summary>
        /// Hole centres in collision-texture (half-scale) coordinates; the last entry is the goal
        /// hole.
        /// </summary>
        private List<Vector2> m_holes = new List<Vector2>();
        /// <summary>
        /// Hole the ball fell into, in screen coordinates (twice the list value).
        /// </summary>
        private Vector2 m_current_hole = Vector2.Zero;

        /// <summary>
        /// Per-second pull of an idle tilt back toward ±0.2; at its initial 0 the idle tilt does
        /// not change.
        /// </summary>
        private float m_ball_brake_delta = 0f;

        /// <summary>
        /// Set when the ball reaches a hole; from then input and collision are skipped while the
        /// ball slides into the hole and fades.
        /// </summary>
        private bool m_fall_down = false;
        /// <summary>
        /// Fade from 0 to 255 over the ball during the fall; at 255 the ball is no longer drawn and
        /// the outcome is chosen.
        /// </summary>
        private float m_ball_fade_alpha = 0f;

        private GAME_STATE m_game_state = GAME_STATE.PLAYING;

        private BALL_COLLISION_AREA m_ball_collision_area = BALL_COLLISION_AREA.NONE;

        private Animation2D m_ball_anim = null;
        private Animation2D m_key_anim = null;

        public Room1_2_1_1(Game game, Area room) : base(game, room)
        {
            m_name = "Room1_2_1_1";

            // The plain board art is the view's scene drawn by base.Draw; the darker copy loaded
            // next is drawn over it by Draw.
            m_scenes.Add(new Scene(m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/spel_zoom")));

            m_board = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/spel_zoom_darker");

            m_ball_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Room1/Animations/Ball/");
            m_key_anim = (TextureAnimation)m_room.m_CL.GetContent(m_room.m_content_path + "Room1/Animations/Key/");

            m_shadow = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/spel_zoom_shadow");
            m_ball = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/kula");

            m_board_collision = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/Collision/board_collision");
            // The arrays are indexed x + y * width, with the ball texture's width for the ball
            // mask and the board collision texture's width for the board.
            m_board_pixel_data = new Color[m_board_collision.Width * m_board_collision.Height];
            m_board_collision.GetData<Color>(m_board_pixel_data);

            m_ball_collision = m_room.m_CL.LoadTexture(m_room.m_content_path + "Room1/Collision/ball_collision");
            m_ball_pixel_data = new Color[m_ball.Width * m_ball.Height];
            m_ball_collision.GetData<Color>(m_ball_pixel_data);

            // Half-scale hole centres; order matters because HoleCollision takes the first hole in
            // range and Update treats the last one as the goal.
            m_holes.Add(new Vector2(238, 58));
            m_holes.Add(new Vector2(348, 64));
            m_holes.Add(new Vector2(389, 86));
            m_holes.Add(new Vector2(296, 97));
            m_holes.Add(new Vector2(183, 97));
            m_holes.Add(new Vector2(274, 119));
            m_holes.Add(new Vector2(312, 140));
            m_holes.Add(new Vector2(425, 158));
            m_holes.Add(new Vector2(219, 175));
            m_holes.Add(new Vector2(288, 169));
            m_holes.Add(new Vector2(334, 178));
            m_holes.Add(new Vector2(427, 195));
            m_holes.Add(new Vector2(376, 200));
            m_holes.Add(new Vector2(334, 229));
            m_holes.Add(new Vector2(282, 264));
            m_holes.Add(new Vector2(235, 224));
            m_holes.Add(new Vector2(183, 293));
            m_holes.Add(new Vector2(220, 299));
            m_holes.Add(new Vector2(429, 302));

            m_LS = m_room.m_CL.LoadTexture("HUD/LS");
            m_RS = m_room.m_CL.LoadTexture("HUD/RS");

            m_ball_fall_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Room1/Sound/ball_fall");
            m_ball_hole_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Room1/Sound/ball_hole");
            m_ball_wall_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Room1/Sound/ball_wall");
            m_ball_roll_sound = m_room.m_CL.LoadSound(m_room.m_content_path + "Room1/Sound/kula_rullar");
            // Pitch -1 is the lowest XNA pitch, one octave down; Reset sets it again each time the
            // view starts.
            m_ball_roll_sound_inst = m_ball_roll_sound.CreateInstance();
            m_ball_roll_sound_inst.IsLooped = true;
            m_ball_roll_sound_inst.Pitch = -1f;

            m_enable_navigator = false;
            m_hud_state = HUD.HUD_STATE.CANCEL;
        }

        /// <summary>
        /// Drops the loaded content references and disposes the roll sound instance before clearing
        /// the base; the instance is dereferenced without a null check, so it must still exist when
        /// Clear runs.
        /// </summary>
        public override void Clear()
        {
            m_LS = null;
            m_RS = null;

            m_board = null;

            m_ball_fall_sound = null;
            m_ball_hole_sound = null;
            m_ball_wall_sound = null;
            m_ball_roll_sound = null;
            m_ball_roll_sound_inst.Dispose();
            m_ball_roll_sound_inst = null;

            m_shadow = null;
            m_ball = null;

            m_board_collision = null;
            m_board_pixel_data = null;

            m_ball_collision = null;
            m_ball_pixel_data = null;

            if (m_holes != null)
            {
                m_holes.Clear();
                m_holes = null;
            }

            m_ball_anim = null;
            m_key_anim = null;

            // Call base clear.
            base.Clear();
        }

        /// <summary>
        /// Builds the two exits, both fading to black: back to Room1_2, carrying the event name
        /// HandleEvent matches to stop the roll loop, and forward to Room1_2_2, which Update
        /// activates as m_triggers[0] on completion.
        /// </summary>
        public override void Setup()
        {
            m_back_trigger = new ViewTrigger(m_game, this, m_room.GetView("Room1_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_back_trigger.m_event = "Room1_2_1_1.onBack";

            ViewTrigger next_view = new ViewTrigger(m_game, this, m_room.GetView("Room1_2_2"), ViewTrigger.VIEWTRIGGER_ANIM_TYPE.FADE_TO_BLACK);
            m_triggers.Add(next_view);
        }

        /// <summary>
        /// Prepares the view each time it is entered: records Room1_2 as the current view in game
        /// data, hides inventory and cursor, and starts the looped roll sound at volume 0 so Update
        /// can raise it from the ball's tilt.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            m_game.m_game_data.m_view = "Room1_2";

            m_game.m_inventory_enabled = false;
            m_game.m_show_cursor = false;

            m_ball_roll_sound_inst.Play();
            m_ball_roll_sound_inst.Volume = 0f;
            m_ball_roll_sound_inst.Pitch = -1f;

            m_show_hud = true;
        }

        /// <summary>
        /// onBack stops the roll loop as the view is left; Game.Pause only mutes it, and the next
        /// PLAYING Update sets the volume again; ResetGame puts the ball back at its start
        /// (370,120) with no tilt in PLAYING state and hides the hints. Every event is then passed
        /// to the base.
        /// </summary>
        public override void HandleEvent(string s_event)
        {
            switch (s_event)
            {
                case "Room1_2_1_1.onBack":
                    m_ball_roll_sound_inst.Stop();
                    break;
                case "Game.Pause":
                    m_ball_roll_sound_inst.Volume = 0f;
                    break;
                case "Room1_2_1_1.ResetGame":
                    m_ball_accel = Vector2.Zero;
                    m_ball_collision_area = BALL_COLLISION_AREA.NONE;
                    m_ball_pos = new Vector2(370, 120);
                    m_current_hole = Vector2.Zero;
                    m_fall_down = false;
                    m_ball_fade_alpha = 0f;
                    m_game_state = GAME_STATE.PLAYING;
                    m_game.m_show_cursor = false;
                    m_show_hud = false;
                    break;
            }

            // Call base
            base.HandleEvent(s_event);
        }

        /// <summary>
        /// Tests the ball mask at a candidate centre against the board mask: the centre minus
        /// m_ball_center gives the sprite's top-left in screen pixels, and halving maps it to
        /// collision pixels. Example: (370,120) gives (354,104), then (177,52). It scans the mask
        /// row by row and returns at the first pixel opaque in both masks.
        /// </summary>
        private bool BoardCollision(Vector2 pos)
        {
            pos -= m_ball_center;
            pos *= 0.5f;

            for (int y = 0; y < m_ball.Height; y++)
            {
                for (int x = 0; x < m_ball.Width; x++)
                {
                    if (m_ball_pixel_data[x + (y * m_ball.Width)].A != 0 && m_board_pixel_data[(int)Math.Floor(pos.X + x) + (int)Math.Floor(pos.Y + y) * m_board_collision.Width].A != 0)
                    {
                        // The hit pixel's place in the mask picks the area: columns 0–6 are left,
                        // 7–8 middle and 9–16 right, and rows likewise top, middle and bottom. A
                        // hit in the middle block on both axes, or outside 0–16, leaves the area
                        // as it was. Only the first hit found is classified.
                        if (x >= 0 && x <= 6 && y >= 0 && y <= 6)
                            m_ball_collision_area = BALL_COLLISION_AREA.TOP_LEFT;

                        if (x >= 9 && x <= 16 && y >= 0 && y <= 6)
                            m_ball_collision_area = BALL_COLLISION_AREA.TOP_RIGHT;

                        if (x >= 0 && x <= 6 && y >= 9 && y <= 16)
                            m_ball_collision_area = BALL_COLLISION_AREA.BOTTOM_LEFT;

                        if (x >= 9 && x <= 16 && y >= 9 && y <= 16)
                            m_ball_collision_area = BALL_COLLISION_AREA.BOTTOM_RIGHT;

                        if (x >= 7 && x <= 8 && y >= 0 && y <= 6)
                            m_ball_collision_area = BALL_COLLISION_AREA.TOP;

                        if (x >= 7 && x <= 8 && y >= 9 && y <= 16)
                            m_ball_collision_area = BALL_COLLISION_AREA.BOTTOM;

                        if (x >= 0 && x <= 6 && y >= 7 && y <= 8)
                            m_ball_collision_area = BALL_COLLISION_AREA.LEFT;

                        if (x >= 9 && x <= 16 && y >= 7 && y <= 8)
                            m_ball_collision_area = BALL_COLLISION_AREA.RIGHT;

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Halves the ball centre to hole coordinates and returns true for the first hole within 10
        /// of it, which is 20 screen pixels. That hole is stored doubled for the slide. Example:
        /// centre (476,116) halves to (238,58), matching the first hole, and m_current_hole becomes
        /// (476,116).
        /// </summary>
        private bool HoleCollision(Vector2 pos)
        {
            pos *= 0.5f;
            
            for (int i = 0; i < m_holes.Count; i++)
            {
                if (Vector2.Distance(pos, m_holes[i]) <= 10f)
                {
                    m_current_hole = m_holes[i] * 2;
                    return true;
                }
            }

            return false;
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            switch (m_game_state)
            {
                // After a non-goal hole, the hole sound follows the fall sound by 0.5 s; once the
                // ball animation stops, the back trigger, disabled at the hole, is enabled again
                // and fired.
                case GAME_STATE.FAILED:
                    if (m_fall_sound_timer > 0)
                    {
                        m_fall_sound_timer -= (float)elapsed.TotalSeconds;

                        if (m_fall_sound_timer <= 0f)
                            m_game.PlaySound(m_ball_hole_sound);
                    }

                    m_ball_anim.Update(elapsed);

                    if (m_ball_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                    {
                        m_back_trigger.m_enabled = true;
                        m_game.ActivateTrigger(m_back_trigger);
                    }
                    break;
                // After the goal hole, the same pair of sounds plays with a 0.7 s gap, and the
                // forward trigger fires once the key animation stops.
                case GAME_STATE.COMPLETED:
                    if (m_fall_sound_timer > 0)
                    {
                        m_fall_sound_timer -= (float)elapsed.TotalSeconds;

                        if (m_fall_sound_timer <= 0f)
                            m_game.PlaySound(m_ball_hole_sound, 1f, 0f, 1f);
                    }

                    m_key_anim.Update(elapsed);

                    if (m_key_anim.m_state == Animation2D.ANIM_STATE.ANIM_STATE_STOPPED)
                        m_game.ActivateTrigger(m_triggers[0]);
                    break;
                default:
                    // Roll volume follows the tilt length: half of it, capped at 0.5, times the
                    // settings volume and 0.1. Example: tilt (1,0) gives 0.5 × volume × 0.1; tilt
                    // (1,1) has length 1.41 and is capped at the same 0.5.
                    m_ball_roll_sound_inst.Volume = (Math.Min((Math.Abs(m_ball_accel.Length() * .5f)), 0.5f)) * m_game.m_game_settings.m_sound_volume * 0.1f;

                    if (m_fall_down)
                    {
                        m_ball_roll_sound_inst.Volume = 0f;

                        // Slides the ball toward the hole centre by a share of the remaining gap,
                        // 10 × elapsed seconds per frame on each axis (speed 100 × 0.1), so at 60
                        // fps about a sixth of the gap closes each frame; it stops within 2
                        // pixels.
                        if (Vector2.Distance(m_ball_pos, m_current_hole) > 2)
                        {
                            Vector2 delta_pos = m_current_hole - m_ball_pos;
                            m_ball_pos += delta_pos * (float)elapsed.TotalSeconds * m_ball_speed * 0.1f;
                        }

                        // At 512 per second the fade reaches 255 in about half a second, and only
                        // then is the outcome decided.
                        m_ball_fade_alpha += (float)elapsed.TotalSeconds * 512;

                        if (m_ball_fade_alpha >= 255)
                        {
                            m_ball_fade_alpha = 255;

                            // The comparison is made in screen coordinates because HoleCollision
                            // stored m_current_hole doubled.
                            if (m_current_hole != m_holes[m_holes.Count - 1] * 2)
                            {
                                m_fall_sound_timer = 0.5f;

                                // Play fall sound.
                                m_game.PlaySound(m_ball_fall_sound);

                                m_ball_anim.Play();
                                m_game_state = GAME_STATE.FAILED;
                            }
                            else
                            {
                                // The completion event goes out through the game as soon as the
                                // fade ends, before the key animation plays.
                                m_game.HandleEvent("Room1_2_1.onGameCompleted");

                                m_fall_sound_timer = 0.7f;

                                // Play key fall sound.
                                m_game.PlaySound(m_ball_fall_sound, 1f, 0f, 1f);

                                m_key_anim.Play();
                                m_game_state = GAME_STATE.COMPLETED;
                            }
                        }

                        return;
                    }

                    // Horizontal tilt: the left stick's X past ±0.5 or the Left/Right keys change
                    // the X tilt by m_ball_accel_delta per second, clamped to [-1, 1]; opposite
                    // inputs held together cancel.
                    KeyboardState key_state = Keyboard.GetState();

                    if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.5f || key_state.IsKeyDown(Keys.Left)
                        || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.5f || key_state.IsKeyDown(Keys.Right))
                    {
                        if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X <= -0.5f || key_state.IsKeyDown(Keys.Left))
                        {
                            m_ball_accel.X -= (float)elapsed.TotalSeconds * m_ball_accel_delta;

                            if (m_ball_accel.X < -1f)
                                m_ball_accel.X = -1f;
                        }

                        if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Left.X >= 0.5f || key_state.IsKeyDown(Keys.Right))
                        {
                            m_ball_accel.X += (float)elapsed.TotalSeconds * m_ball_accel_delta;

                            if (m_ball_accel.X > 1f)
                                m_ball_accel.X = 1;
                        }
                    }
                    else
                    {
                        // With no horizontal input, a tilt within 0.2 of zero is snapped to ±0.2
                        // (negative when it is exactly zero), so after a wall stop the ball drifts
                        // left at 20 px/s. Larger tilts then move toward ±0.2 at the brake delta.
                        if (m_ball_accel.X > -0.2f && m_ball_accel.X < 0.2f)
                        {
                            if (m_ball_accel.X <= 0f)
                                m_ball_accel.X = -0.2f;
                            else
                                m_ball_accel.X = 0.2f;
                        }

                        if (m_ball_accel.X > 0.2f)
                            m_ball_accel.X -= (float)elapsed.TotalSeconds * m_ball_brake_delta;

                        if (m_ball_accel.X < -0.2f)
                            m_ball_accel.X += (float)elapsed.TotalSeconds * m_ball_brake_delta;
                    }

                    // Vertical tilt: pushing up (Y ≥ 0.5) or pressing Up decreases the Y tilt,
                    // because screen Y grows downward; the same clamp applies.
                    if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Right.Y <= -0.5f || key_state.IsKeyDown(Keys.Up)
                        || GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Right.Y >= 0.5f || key_state.IsKeyDown(Keys.Down))
                    {
                        if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Right.Y >= 0.5f || key_state.IsKeyDown(Keys.Up))
                        {
                            m_ball_accel.Y -= (float)elapsed.TotalSeconds * m_ball_accel_delta;

                            if (m_ball_accel.Y < -1f)
                                m_ball_accel.Y = -1f;
                        }

                        if (GamePad.GetState(Game.PLAYER_INDEX).ThumbSticks.Right.Y <= -0.5f || key_state.IsKeyDown(Keys.Down))
                        {
                            m_ball_accel.Y += (float)elapsed.TotalSeconds * m_ball_accel_delta;

                            if (m_ball_accel.Y > 1f)
                                m_ball_accel.Y = 1;
                        }
                    }
                    else
                    {
                        // Same idle rule as for X: a zero Y tilt becomes -0.2, so the ball drifts
                        // up.
                        if (m_ball_accel.Y > -0.2f && m_ball_accel.Y < 0.2f)
                        {
                            if (m_ball_accel.Y <= 0f)
                                m_ball_accel.Y = -0.2f;
                            else
                                m_ball_accel.Y = 0.2f;
                        }

                        if (m_ball_accel.Y > 0.2f)
                            m_ball_accel.Y -= (float)elapsed.TotalSeconds * m_ball_brake_delta;

                        if (m_ball_accel.Y < -0.2f)
                            m_ball_accel.Y += (float)elapsed.TotalSeconds * m_ball_brake_delta;
                    }

                    if (m_wall_sound_timer > 0)
                        m_wall_sound_timer -= (float)elapsed.TotalSeconds;

                    // Cleared once per frame before both probes; the Y probe replaces it only when
                    // its hit falls in a classified block.
                    m_ball_collision_area = BALL_COLLISION_AREA.NONE;

                    // X and Y move separately, so a wall on one axis stops only that axis and the
                    // ball can slide along it.
                    Vector2 new_pos = m_ball_pos;
                    new_pos.X += (float)elapsed.TotalSeconds * (m_ball_speed.X * m_ball_accel.X);

                    if (!BoardCollision(new_pos))
                    {
                        m_ball_pos.X = new_pos.X;
                    }
                    else
                    {
                        if (m_wall_sound_timer <= 0)
                        {
                            // The threshold sits just above 0.2 so the idle drift never clicks
                            // against a wall; the volume is a quarter of the tilt, capped at 0.25.
                            if (m_ball_accel.X > 0.21f || m_ball_accel.X < -0.21f)
                            {
                                m_game.PlaySound(m_ball_wall_sound, Math.Min(Math.Abs(m_ball_accel.X * 0.25f), 0.25f), 0, 0.5f);
                                m_wall_sound_timer = 0.5f;
                            }
                        }

                        // The blocked axis stops; if the Y tilt is also zero, the side that
                        // touched decides a 0.2 push away from the wall: a top hit pushes down, a
                        // bottom hit pushes up.
                        m_ball_accel.X = 0f;

                        if (m_ball_accel.Y == 0f)
                        {
                            if (m_ball_collision_area == BALL_COLLISION_AREA.TOP_LEFT
                                || m_ball_collision_area == BALL_COLLISION_AREA.TOP_RIGHT
                                || m_ball_collision_area == BALL_COLLISION_AREA.TOP)
                            {
                                m_ball_accel.Y = 0.2f;
                            }

                            if (m_ball_collision_area == BALL_COLLISION_AREA.BOTTOM_LEFT
                                || m_ball_collision_area == BALL_COLLISION_AREA.BOTTOM_RIGHT
                                || m_ball_collision_area == BALL_COLLISION_AREA.BOTTOM)
                            {
                                m_ball_accel.Y = -0.2f;
                            }
                        }
                    }

                    new_pos = m_ball_pos;
                    // The Y step also scales by m_ball_speed.X; both components are 100.
                    new_pos.Y += (float)elapsed.TotalSeconds * (m_ball_speed.X * m_ball_accel.Y);

                    if (!BoardCollision(new_pos))
                    {
                        m_ball_pos.Y = new_pos.Y;
                    }
                    else
                    {
                        if (m_wall_sound_timer <= 0)
                        {
                            if (m_ball_accel.Y > 0.21f || m_ball_accel.Y < -0.21f)
                            {
                                m_game.PlaySound(m_ball_wall_sound, Math.Min(Math.Abs(m_ball_accel.Y * 0.25f), 0.25f), 0, 0.5f);
                                m_wall_sound_timer = 0.5f;
                            }
                        }

                        // Mirrors the X case: if the X tilt is also zero, a hit on the left side
                        // pushes right and a hit on the right side pushes left.
                        m_ball_accel.Y = 0f;

                        if (m_ball_accel.X == 0f)
                        {
                            if (m_ball_collision_area == BALL_COLLISION_AREA.TOP_LEFT
                                || m_ball_collision_area == BALL_COLLISION_AREA.BOTTOM_LEFT
                                || m_ball_collision_area == BALL_COLLISION_AREA.LEFT)
                            {
                                m_ball_accel.X = 0.2f;
                            }

                            if (m_ball_collision_area == BALL_COLLISION_AREA.TOP_RIGHT
                                || m_ball_collision_area == BALL_COLLISION_AREA.BOTTOM_RIGHT
                                || m_ball_collision_area == BALL_COLLISION_AREA.RIGHT)
                            {
                                m_ball_accel.X = -0.2f;
                            }
                        }
                    }

                    // The hole test uses the position after both moves; a hit disables the back
                    // trigger so the view cannot be left mid-fall, and fades the HUD out.
                    if (HoleCollision(m_ball_pos))
                    {
                        m_fall_down = true;
                        m_back_trigger.m_enabled = false;
                        m_game.m_hud.FadeOut();
                    }
                    break;
            }
        }

        /// <summary>
        /// Shades only the ball. The first pass writes stencil 1 wherever the ball sprite draws,
        /// with colour writes off, using a rectangle offset by 2 and 6 pixels smaller than the
        /// visible ball so the shading stays inside its edge. The second pass draws the full-view
        /// shadow texture at half grey, plus the game's fade texture at the fade alpha while
        /// falling, only where the stencil equals 1.
        /// </summary>
        private void DrawShadow(SpriteBatch SB)
        {
            // write the ball's shape into the stencil buffer
            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.GraphicsDevice.RenderState.AlphaTestEnable = true;
            SB.GraphicsDevice.RenderState.ReferenceAlpha = 0;
            SB.GraphicsDevice.RenderState.ColorWriteChannels = ColorWriteChannels.None;
            SB.GraphicsDevice.RenderState.StencilEnable = true;
            SB.GraphicsDevice.RenderState.StencilFunction = CompareFunction.Always;
            SB.GraphicsDevice.RenderState.StencilPass = StencilOperation.Replace;
            SB.GraphicsDevice.RenderState.ReferenceStencil = 1;
            SB.Draw(m_ball,
               new Rectangle((int)(m_ball_pos.X - m_ball_center.X) + 2,
                   (int)(m_ball_pos.Y - m_ball_center.Y) + 2, m_ball.Width * 2 - 6, m_ball.Height * 2 - 6),
                   null, // no source-rectangle
                   Color.White,
                   0f, // no rotation
                   Vector2.Zero, // no origin
                   SpriteEffects.None, // no effects
                   0f); // no depth sorting needed
            SB.End();

            // start a new spritebatch to draw only where the stencil values were written
            SB.GraphicsDevice.RenderState.ColorWriteChannels = ColorWriteChannels.All;
            SB.GraphicsDevice.RenderState.StencilEnable = true;
            SB.GraphicsDevice.RenderState.StencilFunction = CompareFunction.Equal;
            SB.GraphicsDevice.RenderState.StencilPass = StencilOperation.Keep;
            SB.GraphicsDevice.RenderState.ReferenceStencil = 1;

            SB.Begin(SpriteBlendMode.AlphaBlend);
            SB.Draw(m_shadow, Game.VIEW_RECT, new Color(128, 128, 128, 128));
            // The fade alpha is capped at 255 in Update, so the byte cast keeps its value.
            if (m_fall_down)
                SB.Draw(m_game.m_fade_texture, Game.VIEW_RECT, new Color(255, 255, 255, (int)(byte)m_ball_fade_alpha));
            SB.End();
            // Switches the stencil test off again so later drawing is not masked.
            SB.GraphicsDevice.RenderState.ColorWriteChannels = ColorWriteChannels.All;
            SB.GraphicsDevice.RenderState.StencilEnable = false;
        }

        /// <summary>
        /// Draws the base scene, then the state's layers: in FAILED and COMPLETED the animation
        /// comes first with the darker board over it; in PLAYING the board, then the ball at twice
        /// its texture size with its shading until the fade reaches 255, then the control hints.
        /// </summary>
        public override void Draw(SpriteBatch SB)
        {
            base.Draw(SB);

            switch (m_game_state)
            {
                case GAME_STATE.FAILED:
                    m_ball_anim.Draw(SB);
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_board, Game.VIEW_RECT, Color.White);
                    SB.End();
                    break;
                case GAME_STATE.COMPLETED:
                    m_key_anim.Draw(SB);
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_board, Game.VIEW_RECT, Color.White);
                    SB.End();
                    break;
                default:
                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_board, Game.VIEW_RECT, Color.White);
                    SB.End();

                    if (m_ball_fade_alpha < 255)
                    {
                        SB.Begin(SpriteBlendMode.AlphaBlend);
                        SB.Draw(m_ball,
                           new Rectangle((int)(m_ball_pos.X - m_ball_center.X),
                               (int)(m_ball_pos.Y - m_ball_center.Y), m_ball.Width * 2, m_ball.Height * 2), Color.White);

                        SB.End();

                        DrawShadow(SB);
                    }

                    // The hints stay hidden after ResetGame until Reset runs again.
                    if (!m_show_hud)
                        return;

                    // Hints sit at the bottom-left of TS_AREA in two rows: the LS icon with
                    // LEFT/RIGHT above, the RS icon with UP/DOWN below, each label 10 pixels right
                    // of its icon; both rows are spaced by the LS icon height.
                    Vector2 pos = Vector2.Zero;
                    pos.X = Game.TS_AREA.X;
                    // Example with a 40-pixel LS icon: the upper icon starts at Bottom − 76 and
                    // the lower one at Bottom − 33.
                    pos.Y = Game.TS_AREA.Bottom - m_LS.Height + 7 - m_LS.Height + 7 - 10;

                    String s = "LEFT/RIGHT";
                    Vector2 dims = m_game.m_hud.m_font.MeasureString(s);

                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_LS, pos, m_game.m_hud.m_color);
                    SB.End();

                    pos.X = pos.X + (m_LS.Width + 10);
                    // The LEFT/RIGHT label ends 10 pixels above the lower icon row, while the
                    // UP/DOWN label ends at the area's bottom edge.
                    pos.Y = Game.TS_AREA.Bottom - m_LS.Height + 7 - dims.Y - 10;

                    m_game.m_hud.DrawText(SB, s, pos, m_game.m_hud.m_color);

                    pos.X = Game.TS_AREA.X;
                    pos.Y = Game.TS_AREA.Bottom - m_LS.Height + 7;

                    SB.Begin(SpriteBlendMode.AlphaBlend);
                    SB.Draw(m_RS, pos, m_game.m_hud.m_color);
                    SB.End();

                    s = "UP/DOWN";
                    dims = m_game.m_hud.m_font.MeasureString(s);

                    pos.X = pos.X + (m_RS.Width + 10);
                    pos.Y = Game.TS_AREA.Bottom - dims.Y;

                    m_game.m_hud.DrawText(SB, s, pos, m_game.m_hud.m_color);
                    break;
            }
        }
    }
}
