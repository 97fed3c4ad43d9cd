/*
 * Enters Floor 2 views directly and solves their puzzles with key sequences computed in the tests.
 * State adds "Floor2." to each id. The number lock and the letter box are solved by counting wheel
 * steps, and the cryptogram by walking a 4x4 grid cursor and two pickers. The ball game is solved
 * with timed tilts at 60 frames per second. Hotspots that would need cursor moves are fired
 * through HandleEvent, and a confirming A press follows.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary> Floor2 entered directly; some hotspots are fired through their events. </summary>
    public class Floor2Tests
    {
        static Game Enter(string view, params string[] items)
        {
            Game game = GameDriver.Start();
            foreach (string item in items)
                game.m_inventory.AddItem(item);
            game.ChangeArea("Floor2", view);
            game.Step();
            return game;
        }

        static string View(Game game) { return game.m_area.m_current_view.m_name; }
        /// <summary>
        /// Reads with the floor prefix, so ids from other floors are read with GetState directly.
        /// </summary>
        static string State(Game game, string id) { return game.m_game_data.GetState("Floor2." + id); }

        static void Press(Game game, Keys key, int times)
        {
            for (int i = 0; i < times; i++)
                game.Press(key);
        }

        /// <summary> Opens the inventory and uses its only item on the view. </summary>
        static void UseItem(Game game)
        {
            game.Press(Keys.X);
            game.Press(Keys.A);
            game.Press(Keys.A);
        }

        [Fact]
        public void EscapeOpensTheGameMenu()
        {
            using (Game game = Enter("Hallway_2"))
            {
                game.Press(Keys.Escape);
                Assert.True(game.m_show_game_menu);
            }
        }

        [Fact]
        public void NumberLockOpensTheLockerOnItsCodeOnly()
        {
            using (Game game = Enter("Room2_2_Lock"))
            {
                // Two A presses open the lock close-up, and 1.2 s lets the view change finish.
                Press(game, Keys.A, 2);
                game.Step(0.1, 12);
                Assert.Equal("Room2_2_LockPuzzle", View(game));
                // 6 9 2 -> 1 4 8
                Press(game, Keys.NumPad4, 5);
                game.Press(Keys.NumPad2);
                Press(game, Keys.NumPad4, 5);
                game.Press(Keys.NumPad2);
                Press(game, Keys.NumPad4, 4);
                game.Step(0.1, 12);
                Assert.Equal("", State(game, "Room2_2.LockerUnlocked"));
                Assert.Equal("Room2_2_LockPuzzle", View(game));
                // Lowering the last wheel to 7 sets the unlocked state on that same press, before
                // any further frames.
                game.Press(Keys.NumPad4); // 7
                Assert.Equal("1", State(game, "Room2_2.LockerUnlocked"));
                game.Step(0.1, 12);
                Assert.Equal("Room2_2", View(game));
                Assert.Equal(1, game.m_area.m_current_view.m_current_scene);
            }
        }

        [Fact]
        public void LetterBoxOpensOnItsCode()
        {
            using (Game game = Enter("Room2_2_Box"))
            {
                Press(game, Keys.A, 2);
                string code = "NOWYOUAREMYSLAVE";
                // The assert at the top of each pass shows the box stays locked until all 16
                // letters are set.
                for (int i = 0; i < 16; i++)
                {
                    Assert.Equal("", State(game, "Room2_2_Box.Unlocked"));
                    // Column i starts on the letter i places after A. For example, i = 2 with
                    // target W gives (22 − 2) mod 26 = 20 steps down. That is more than 13, so 6
                    // Up presses are used instead.
                    int steps = (code[i] - 'A' - i + 26) % 26;
                    if (steps <= 13)
                        Press(game, Keys.Down, steps);
                    else
                        Press(game, Keys.Up, 26 - steps);
                    // Right moves to the next column.
                    game.Press(Keys.Right);
                }
                Assert.Equal("1", State(game, "Room2_2_Box.Unlocked"));
                game.Step(0.1, 12);
                Assert.Equal("Room2_2_BoxOpen", View(game));
            }
        }

        [Fact]
        public void CryptogramTableCompletes()
        {
            using (Game game = Enter("Room2_2_Table", "TranslationSymbols"))
            {
                // The symbols item is used first and sets the note state. Coal is then added and
                // used to start the table.
                UseItem(game);
                Assert.Equal("1", State(game, "Room2_2_Table.Note"));
                game.m_inventory.AddItem("Coal");
                game.Step(0.1, 12);
                UseItem(game);

                // the symbols of the table into the squares in order, then their letters
                int[] letters = { 5, 3, 2, 9, 3, 8, 0, 6, 1, 6, 10, 11, 10, 4, 7, 2 };
                int square = 0, symbol = 0, letter = 0;
                // The first 16 passes put each symbol into its square, and the last 16 put in each
                // square's letter.
                for (int i = 0; i < 32; i++)
                {
                    int to = i % 16;
                    // The grid is 4x4 and the cursor wraps, so moves always go forward. For
                    // example, going from square 3 to square 4 takes (1 − 0 + 4) % 4 = 1 Down and
                    // (0 − 3 + 4) % 4 = 1 Right.
                    Press(game, Keys.Down, (to / 4 - square / 4 + 4) % 4);
                    Press(game, Keys.Right, (to % 4 - square % 4 + 4) % 4);
                    square = to;
                    game.Press(Keys.A);
                    if (i < 16)
                    {
                        // Symbols go in the same order as the squares, so to − symbol is never
                        // negative.
                        Press(game, Keys.Right, to - symbol);
                        symbol = to;
                    }
                    else
                    {
                        // The letter picker has 6 rows of 2. Going from letter 5 (row 2, column 1)
                        // to letter 3 (row 1, column 1) takes (1 − 2 + 6) % 6 = 5 Downs and no
                        // Right.
                        Press(game, Keys.Down, (letters[to] / 2 - letter / 2 + 6) % 6);
                        Press(game, Keys.Right, letters[to] % 2 == letter % 2 ? 0 : 1);
                        letter = letters[to];
                    }
                    game.Press(Keys.A);
                    game.Step(0.1, 12);
                    // One extra A press after the sixteenth symbol, before the letters begin.
                    if (i == 15)
                        game.Press(Keys.A);
                }
                Assert.Equal("1", State(game, "Room2_2_Table.PuzzleCompleted"));
            }
        }

        [Fact]
        public void BallGameGivesTheKey()
        {
            using (Game game = Enter("Room1_2_1_1"))
            {
                // tilt right, let it roll, tilt back left and down into the last hole
                game.Hold(Keys.Right, 1.0 / 60, 50);
                // 50 frames of Right (about 0.8 s) tilt the board, and 440 frames (about 7.3 s)
                // let the ball roll.
                game.Step(1.0 / 60, 440);
                game.Hold(Keys.Left, 1.0 / 60, 62);
                game.Hold(Keys.Down, 1.0 / 60, 60);
                game.Step(1.0 / 60, 600);
                game.Step(0.1, 30);
                // Landing the ball sets state 1 and moves to Room1_2_2. Two A presses there give
                // the Key and set state 2.
                Assert.Equal("1", State(game, "Room1_2.State"));
                Assert.Equal("Room1_2_2", View(game));
                Press(game, Keys.A, 2);
                game.Step(0.1, 12);
                Assert.True(game.m_inventory.FindItem("Key"));
                Assert.Equal("2", State(game, "Room1_2.State"));
                Assert.Equal("Room1_2", View(game));
            }
        }

        [Fact]
        public void FireplaceBurnsWithTheLighterAndGivesHandleAndCoal()
        {
            using (Game game = Enter("Room1_1_Fireplace", "Lighter"))
            {
                // The Lighter is used on the fireplace, and six seconds let it burn.
                UseItem(game);
                game.Step(0.1, 60);
                Assert.Equal("1", State(game, "Room1_1_Fireplace.Burned"));
                // The first A pair takes one item. After 1 s, the second pair takes the other.
                Press(game, Keys.A, 2);
                game.Step(0.1, 10);
                Press(game, Keys.A, 2);
                Assert.True(game.m_inventory.FindItem("Handle"));
                Assert.True(game.m_inventory.FindItem("Coal"));
                Assert.Equal("1", State(game, "Room1_1_FirePlace.NoCoal"));
            }
        }

        [Fact]
        public void RopeClimbsBackUpToTheCloset()
        {
            using (Game game = Enter("Hallway_1"))
            {
                // A one-frame hold of A answers the rope prompt, and 0.5 s lets the change of area
                // finish.
                game.HandleEvent("Hallway_1.onAskRope");
                game.Hold(Keys.A, 1.0 / 60, 1);
                game.Step(0.1, 5);
                Assert.Equal("Floor1.Hallway", game.m_game_data.m_area);
                Assert.Equal("Closet_1", game.m_area.m_current_view.m_name);
            }
        }

        [Fact]
        public void HookPoursTheBloodAndTheHoleLeadsUpToTheCloset()
        {
            using (Game game = GameDriver.Start())
            {
                // The hook state is set before entering, so the hallway loads with the hook
                // offered.
                game.m_game_data.SetState("Floor2.Hallway.Hook", "1");
                game.ChangeArea("Floor2", "Hallway_1");
                game.Step();
                game.HandleEvent("Hallway_1.onAskHook");
                game.Press(Keys.A);
                // Fourteen seconds let the blood pour. This sets a Floor 2 state and also the
                // bedroom doll state on Floor 1.
                game.Step(0.1, 140);
                Assert.Equal("1", State(game, "Hallway.Blood"));
                Assert.Equal("2", game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_1.DollState"));
                // The hole then leads up to the Floor 1 closet.
                game.HandleEvent("Hallway_1.onAskHole");
                game.Press(Keys.A);
                game.Step(0.1, 20);
                Assert.Equal("Floor1.Hallway", game.m_game_data.m_area);
                Assert.Equal("Closet_1", game.m_area.m_current_view.m_name);
            }
        }
    }
}
