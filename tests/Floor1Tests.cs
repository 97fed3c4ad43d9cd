/*
 * Each test starts a fresh Game and drives it with keys, then asserts on game-data states. These
 * states are strings such as "0", "1" and "2", keyed by dotted ids that can belong to another area
 * or floor. Enter adds items before ChangeArea, so the view loads with them already in the
 * inventory. Some tests set states directly to reach a scene. One test writes several keys into
 * Keyboard's private key list at once to send a chord. Another turns off Guide.SimulateTrialMode
 * and restores it in a finally block.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary> Floor 1: Apartment 1 and the hallway, played through the real Game. </summary>
    public class Floor1Tests
    {
        /// <summary>
        /// The prefix ends with a dot, so a state name can be appended straight after it.
        /// </summary>
        const string DOLL = "Floor1.Apartment1.Bedroom_1_1.";

        static Game Enter(string area, string view, params string[] items)
        {
            Game game = GameDriver.Start();
            foreach (string item in items)
                game.m_inventory.AddItem(item);
            game.ChangeArea(area, view);
            // One frame lets the new view load before the test starts pressing keys.
            game.Step();
            return game;
        }

        static string View(Game game) => game.m_area.m_current_view.m_name;
        static string State(Game game, string id) => game.m_game_data.GetState(id);

        /// <summary> Opens the inventory and uses the first item on the view. </summary>
        static void UseFirstItem(Game game)
        {
            // X opens the inventory, the first A selects the item the cursor starts on, and the
            // second A uses it on the view.
            foreach (Keys key in new[] { Keys.X, Keys.A, Keys.A })
                game.Press(key);
        }

        /// <summary> Moves the cursor 60 px left and 60 px up. </summary>
        static void UpLeft(Game game)
        {
            game.Hold(Keys.Left, 0.1, 1);
            game.Hold(Keys.Up, 0.1, 1);
        }

        [Fact]
        public void TitleCardContinuesToBedroomAndAsksTheTutorial()
        {
            using (Game game = Enter("Intro", "Room2_2_1"))
            {
                // Eleven seconds let the title card pass and hand over to the bedroom.
                game.Step(0.1, 110);
                Assert.Equal("Floor1.Apartment1", game.m_game_data.m_area);
                Assert.Equal("Bedroom_1", View(game));
                Assert.True(game.m_hud.IsShowingText());
                Assert.False(game.m_input_enabled);
                // Two A presses get through the shown text; afterwards AskTutorial reads "0" and
                // input is enabled again.
                game.Press(Keys.A);
                game.Press(Keys.A);
                Assert.Equal("0", State(game, "AskTutorial"));
                Assert.True(game.m_input_enabled);
            }
        }

        [Fact]
        public void RefillAndRopePickupsSetTheirStatesAndItems()
        {
            using (Game game = Enter("Floor1.Apartment1", "Bedroom_1_2", "Photo"))
            {
                // The Photo is used on the view, and 1.2 s lets the result play before the cursor
                // moves onto the refill.
                UseFirstItem(game);
                game.Step(0.1, 12);
                UpLeft(game);
                game.Press(Keys.A);
                game.Step(0.1, 12);
                Assert.Equal("Bedroom_1_2", View(game));
                // Picking the refill only marks it 1 and keeps the view. The two following A
                // presses add the item, move the state to 2 and also set a rope state on Floor 2.
                Assert.Equal("1", State(game, "Floor1.Apartment1.Bedroom_1_2.Refill"));
                game.Press(Keys.A);
                game.Press(Keys.A);
                Assert.True(game.m_inventory.FindItem("Refill"));
                Assert.Equal("2", State(game, "Floor1.Apartment1.Bedroom_1_2.Refill"));
                Assert.Equal("1", State(game, "Floor2.Hallway.RopeState"));
            }
            // A second, fresh Game, so the first test's states don't carry over.
            using (Game game = Enter("Floor1.Apartment1", "Bathroom_1_1", "Shard"))
            {
                UseFirstItem(game);
                game.Press(Keys.A);
                Assert.True(game.m_inventory.FindItem("Rope"));
                Assert.Equal("1", State(game, "Floor1.Apartment1.Bathroom_1_1.NoRope"));
            }
        }

        [Fact]
        public void AttachingAllFourDollPartsCompletesTheDoll()
        {
            string[] parts = { "DollArmLeft", "DollArmRight", "DollLegLeft", "DollLegRight" };
            using (Game game = GameDriver.Start())
            {
                // This is the same private static list GameDriver fills. Hold and Press each add a
                // single key, so a two-key chord has to be written here directly.
                List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // DollState 2 is set before entering, so the bedroom offers the doll parts.
                game.m_game_data.SetState(DOLL + "DollState", "2");
                foreach (string part in parts)
                    game.m_inventory.AddItem(part);
                game.ChangeArea("Floor1.Apartment1", "Bedroom_1_1");
                game.Step();
                // UseFirstItem always uses the first item, so each pass uses up the next part in
                // the order they were added; the FindItem assert checks exactly that part.
                foreach (string part in parts)
                {
                    UseFirstItem(game);
                    game.Step(0.1, 12);
                    Assert.Equal("Bedroom_1_1_DollParts", View(game));
                    // Left Shift with Left attaches the part without the sticks
                    keys.AddRange(new[] { Keys.LeftShift, Keys.Left });
                    // The chord is down for one frame only, then cleared so it is not still held
                    // in the next frame.
                    game.Step();
                    keys.Clear();
                    Assert.False(game.m_inventory.FindItem(part));
                    // 4.5 s let the parts view return to the bedroom.
                    game.Step(0.1, 45);
                    Assert.Equal("Bedroom_1_1", View(game));
                }
                foreach (string limb in new[] { "LeftArm", "RightArm", "LeftLeg", "RightLeg" })
                    Assert.Equal("1", State(game, DOLL + limb + "Attached"));
                Assert.Equal("4", State(game, DOLL + "DollState"));
                // Completing the doll also sets a state read by the hallway.
                Assert.Equal("1", State(game, "Floor1.Hallway.FrontView_1.DollState"));

                // the repaired doll is still on the table when the bedroom is entered again
                game.ChangeArea("Floor1.Apartment1", "Bedroom_1_1");
                game.Step();
                // Scene 3 on re-entry shows the finished state is what the bedroom loads with.
                Assert.Equal(3, game.m_area.m_current_view.m_current_scene);
            }
        }

        [Fact]
        public void ClosetBoxesMoveAndTheRopeTiesToTheHole()
        {
            using (Game game = Enter("Floor1.Hallway", "Closet_1", "Rope"))
            {
                // One 0.1 s frame to the left puts the cursor on the boxes. Two A presses then
                // move them, setting the closet state to 1.
                game.Hold(Keys.Left, 0.1, 1);
                game.Press(Keys.A);
                game.Press(Keys.A);
                Assert.Equal("1", State(game, "Floor1.Hallway.Closet_1.State"));
                game.Step(0.1, 6);
                // The rope is used on the hole, which moves the state to 2 and uses up the item.
                UseFirstItem(game);
                Assert.Equal("2", State(game, "Floor1.Hallway.Closet_1.State"));
                Assert.False(game.m_inventory.FindItem("Rope"));
            }
        }

        [Fact]
        public void TheClosetSpiritPlaysOverTheBloodAndFadesBackToIt()
        {
            using (Game game = GameDriver.Start())
            {
                // All three states are set before ChangeArea, so the closet loads with the spirit
                // scene (4) playing and input off.
                game.m_game_data.SetState("Floor1.Hallway.Closet_1.State", "2");
                game.m_game_data.SetState("Floor2.Hallway.Blood", "1");
                game.m_game_data.SetState("Floor1.Hallway.Spirit", "1");
                game.ChangeArea("Floor1.Hallway", "Closet_1");
                game.Step();
                Assert.Equal(4, game.m_area.m_current_view.m_current_scene);
                Assert.False(game.m_input_enabled);
                // Thirteen seconds play the spirit through; afterwards Spirit reads "0" and the
                // view is back on scene 3.
                game.Step(0.1, 130);
                Assert.Equal("0", State(game, "Floor1.Hallway.Spirit"));
                Assert.True(game.m_input_enabled);
                Assert.Equal(3, game.m_area.m_current_view.m_current_scene);
            }
        }

        [Fact]
        public void ClimbDownIsTheFullVersionsOnly()
        {
            using (Game game = Enter("Floor1.Hallway", "Closet_1"))
            {
                // HandleEvent fires the rope hotspot's event without moving the cursor onto it.
                game.HandleEvent("Closet_1.onRope");
                game.Press(Keys.A);
                game.Step(0.1, 5);
                Assert.Equal("Closet_1", View(game));
                // The driven Game starts in simulated trial mode, and there the A press does not
                // leave the closet.
                Assert.True(Guide.IsTrialMode);

                // SimulateTrialMode is static and shared by every test in the process. The finally
                // block puts it back, and GameDriver's assembly attribute keeps tests from running
                // in parallel while it is off.
                Guide.SimulateTrialMode = false;
                try
                {
                    game.HandleEvent("Closet_1.onRope");
                    // A single 1/60 s frame with A down answers the prompt, with no release frame.
                    game.Hold(Keys.A, 1.0 / 60, 1);
                    game.Step(0.1, 5);
                    Assert.Equal("Floor2", game.m_game_data.m_area);
                    Assert.Equal("Hallway_1", View(game));
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }

        [Fact]
        public void BedroomDoorLeadsToTheHallwayToLookAroundAndTheClosetDoorBringsMusic()
        {
            using (Game game = Enter("Floor1.Apartment1", "Bedroom_2"))
            {
                // UpLeft and A take the bedroom door, which leads to the hallway's front view and
                // sets the doll state to 1.
                UpLeft(game);
                game.Press(Keys.A);
                game.Step(0.1, 12);
                Assert.Equal("FrontView_1", View(game));
                Assert.Equal("1", State(game, DOLL + "DollState"));
                // A whole second of Left moves the cursor far to the left. Each A there then turns
                // the view once, and four turns come back to the front.
                game.Hold(Keys.Left, 0.1, 10);
                foreach (string view in new[] { "LeftView_1", "BackView_1", "RightView_1", "FrontView_1" })
                {
                    game.Press(Keys.A);
                    game.Step(0.1, 12);
                    Assert.Equal(view, View(game));
                }

                // Music reads "0" in Closet_2 and "2" after its door is taken.
                game.ChangeArea("Floor1.Hallway", "Closet_2");
                game.Step();
                Assert.Equal("0", State(game, "Music"));
                game.Hold(Keys.Right, 0.1, 10);
                game.Press(Keys.A);
                game.Step(0.1, 12);
                Assert.Equal("FrontView_1", View(game));
                Assert.Equal("2", State(game, "Music"));
            }
        }
    }
}
