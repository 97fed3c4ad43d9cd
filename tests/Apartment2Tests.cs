/*
 * Plays through the second apartment's puzzles by driving a started Game. Each test seeds
 * game-data states, enters the area at a view, clicks at screen points, answers questions with A
 * and goes back with B, stepping time so transitions finish. The assertions read the current view,
 * the scene index, the inventory and the state strings shared with other areas.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    /// <summary> Floor1.Apartment2: the bedroom, the bathroom spirit, the doll arms and the note. </summary>
    public class Apartment2Tests
    {
        /// <summary>
        /// States come as key, value pairs and are set before ChangeArea, so the area sees them
        /// when it loads; a lone trailing key would read past the array.
        /// </summary>
        static Game Enter(string view, params string[] states)
        {
            Game game = GameDriver.Start();
            for (int i = 0; i < states.Length; i += 2)
                game.m_game_data.SetState(states[i], states[i + 1]);
            game.ChangeArea("Floor1.Apartment2", view);
            // One frame lets the area and view change take effect before anything is read.
            game.Step();
            return game;
        }

        static string View(Game game) => game.m_area.m_current_view.m_name;
        static string State(Game game, string key) => game.m_game_data.GetState(key);

        /// <summary> Points the cursor at (x, y), presses A and lets the transition run. </summary>
        static void Click(Game game, int x, int y)
        {
            game.m_cursor.m_pos = new Vector2(x, y);
            game.Press(Keys.A);
            // Fifteen frames of 0.1 s give 1.5 s of game time; the assertions after each Click
            // rely on the transitions having finished by then.
            game.Step(0.1, 15);
        }

        /// <summary> Answers the open question with its first choice. </summary>
        static void Yes(Game game)
        {
            // Fails unless the preceding click opened text.
            Assert.True(game.m_hud.IsShowingText());
            game.Press(Keys.A);
            game.Step(0.1, 15);
        }

        [Fact]
        public void TakingTheNoteKeepsItAndOpensApartment3()
        {
            // Floor2 has left the note in the bathroom (chapter 2)
            using Game game = Enter("Bathroom_1", "Floor1.Apartment2.Bathroom_1.Note", "1", "Floor1.Apartment2.Bathroom.Spirit", "0");
            Click(game, 400, 500);
            Assert.Equal("Bathroom_1_2", View(game));
            Click(game, 640, 360);
            Yes(game);
            Assert.IsType<Inventory.Items.SecretCryptogram>(game.m_inventory.GetItem("Note"));
            // Taking the note clears its state, moves the spirit state to 2 and sets the
            // Apartment3 door state to 1.
            Assert.Equal("0", State(game, "Floor1.Apartment2.Bathroom_1.Note"));
            Assert.Equal("2", State(game, "Floor1.Apartment2.Bathroom.Spirit"));
            Assert.Equal("1", State(game, "Floor1.Hallway.Apartment3Door"));
            // A second click on the same spot shows no text, so the note cannot be taken twice.
            Click(game, 640, 360);
            Assert.False(game.m_hud.IsShowingText());
        }

        [Fact]
        public void TheShardWakesTheSpiritAndTheNoteSendsItToTheBedroom()
        {
            using Game game = Enter("Bathroom_1");
            Assert.Equal("0", State(game, "Music"));
            Click(game, 300, 150);
            Assert.Equal("Bathroom_1_1", View(game));
            Click(game, 240, 90);
            Yes(game);
            Assert.Equal("Bathroom_1_1_1", View(game));
            Click(game, 80, 90);
            Yes(game);
            // The second answer starts a sequence with input off; 80 frames of 0.1 s (8 s) let it
            // reach Bathroom_1_1_2.
            Assert.False(game.m_input_enabled);
            game.Step(0.1, 80);
            Assert.Equal("Bathroom_1_1_2", View(game));
            Click(game, 500, 400);
            Click(game, 400, 150);
            Yes(game);
            // This answer leaves the view where it is, adds the shard and sets the spirit state to
            // 1.
            Assert.Equal("Bathroom_1_1_2", View(game));
            Assert.True(game.m_inventory.FindItem("Shard"));
            Assert.Equal("1", State(game, "Floor1.Apartment2.Bathroom.Spirit"));

            // the spirit in the tub: idle and kill clips, then the bash against the wall
            game.Press(Keys.B);
            game.Step(0.1, 10);
            Assert.Equal("Bathroom_1_1", View(game));
            // Sampling the scene every 0.05 s for 5 s: scene 3 appears and scene 0 never does.
            HashSet<int> scenes = new HashSet<int>();
            for (int i = 0; i < 100; i++)
            {
                game.Step(0.05);
                scenes.Add(game.m_area.m_current_view.m_current_scene);
            }
            Assert.Contains(3, scenes);
            Assert.DoesNotContain(0, scenes);
            game.Press(Keys.B);
            game.Step(0.1, 10);
            Assert.InRange(game.m_area.m_current_view.m_current_scene, 1, 3);

            // Floor2 leaves the note (chapter 2): the spirit is gone from the tub
            game.m_game_data.SetState("Floor1.Apartment2.Bathroom_1.Note", "1");
            game.m_game_data.SetState("Floor1.Apartment2.Bathroom.Spirit", "0");
            game.ChangeArea("Floor1.Apartment2", "Bathroom_1");
            game.Step();
            // With the note lying there and the spirit state at 0, the view opens on scene 1.
            Assert.Equal(1, game.m_area.m_current_view.m_current_scene);

            // taking the note (see above) sends it to the bedroom, once
            game.m_game_data.SetState("Floor1.Apartment2.Bathroom_1.Note", "0");
            game.m_game_data.SetState("Floor1.Apartment2.Bathroom.Spirit", "2");
            game.ChangeArea("Floor1.Apartment2", "Bathroom_1");
            game.Step();
            // With the note taken and the spirit state at 2, these clicks reach the bedroom, where
            // the spirit state becomes 3 and input stays off for up to 60 frames.
            Click(game, 640, 700);
            Click(game, 200, 360);
            Assert.Equal("Bedroom_1", View(game));
            Assert.Equal("3", State(game, "Music"));
            Click(game, 640, 700);
            Assert.Equal("Bedroom_2", View(game));
            Assert.Equal("3", State(game, "Floor1.Apartment2.Bathroom.Spirit"));
            Assert.False(game.m_input_enabled);
            game.Step(0.1, 60);
            Assert.True(game.m_input_enabled);
        }

        [Fact]
        public void TheDollArmsArePickedFromTheBedAndTheBathtub()
        {
            // the doll in Apartment1 has been taken
            using Game game = Enter("Bedroom_1_2", "Floor1.Apartment1.Bedroom_1.BedState", "1", "Floor1.Apartment2.Bathroom.DollArm", "1");
            // Each answer moves the Apartment1 bed state one step, from 1 to 2 to 3; the second
            // one also gives the left arm.
            Click(game, 1040, 90);
            Yes(game);
            Assert.Equal("2", State(game, "Floor1.Apartment1.Bedroom_1.BedState"));
            Click(game, 300, 180);
            Yes(game);
            Assert.True(game.m_inventory.FindItem("DollArmLeft"));
            Assert.Equal("3", State(game, "Floor1.Apartment1.Bedroom_1.BedState"));
            game.Press(Keys.B);
            game.Step(0.1, 10);
            Assert.Equal("Bedroom_1", View(game));
            Assert.Equal(6, game.m_area.m_current_view.m_current_scene);

            // the note is taken: the bathroom is built without the spirit scenes
            game.m_game_data.SetState("Floor1.Apartment2.Bathroom.Spirit", "3");
            game.m_game_data.SetState("Floor1.Apartment2.Bathroom_1.Note", "0");
            game.ChangeArea("Floor1.Apartment2", "Bathroom_1");
            game.Step();
            // With the doll-arm state at 1, the tub gives the right arm, sets that state to 2 and
            // shows scene 3.
            Click(game, 500, 200);
            Yes(game);
            Assert.True(game.m_inventory.FindItem("DollArmRight"));
            Assert.Equal("2", State(game, "Floor1.Apartment2.Bathroom.DollArm"));
            Assert.Equal(3, game.m_area.m_current_view.m_current_scene);
        }

        [Fact]
        public void TheBedroomDoorLeadsToTheHallway()
        {
            using Game game = Enter("Bedroom_1");
            Assert.Equal("3", State(game, "Music"));
            // The bottom click leads from Bedroom_1 to Bedroom_2; the top-right point there leaves
            // the area for the hallway's LeftRoom_1.
            Click(game, 640, 700);
            Assert.Equal("Bedroom_2", View(game));
            Click(game, 1200, 90);
            Assert.Equal("Floor1.Hallway", game.m_game_data.m_area);
            Assert.Equal("LeftRoom_1", View(game));
        }
    }
}
