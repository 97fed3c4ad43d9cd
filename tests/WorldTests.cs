/*
 * Drives a new game from the title menu into the Intro area and checks view changes through the
 * HUD and triggers, the skip prompt, and GameData's key store. NewGame is shared with the menu
 * tests as their starting point.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary> Plays the Intro screen through and picks NEW GAME on the title menu. </summary>
        public static Game NewGame()
        {
            Game game = GameDriver.Start();
            game.Step(0.5, 40);
            // A is pressed without moving the selection, which picks NEW GAME as the first entry.
            game.Press(Keys.A);
            game.Step();
            return game;
        }

        static string ViewName(Game game)
        {
            return game.m_area.m_current_view.m_name;
        }

        [Fact]
        public void NewGameEntersTheIntroArea()
        {
            using (Game game = NewGame())
            {
                Assert.Equal("Intro", game.m_game_data.m_area);
                Assert.Equal("Room1_1", ViewName(game));
            }
        }

        [Fact]
        public void ProceedTriggerMovesToItsViewAfterTheTransition()
        {
            using (Game game = NewGame())
            {
                game.Step(0.1, 100);
                // Once the HUD shows PROCEED, A fires the trigger and the game stays in
                // ACTIVE_TRIGGER until the transition ends.
                Assert.Equal(World.HUD.HUD_STATE.PROCEED, game.m_hud.m_state);
                game.Press(Keys.A);
                Assert.Equal(Game.GAME_STATE.ACTIVE_TRIGGER, game.m_state);
                game.Step(0.1, 60);
                Assert.Equal("Room1_2", ViewName(game));
                Assert.Equal(Game.GAME_STATE.PLAY, game.m_state);

                // the hallway is walked with Up held
                game.Press(Keys.A);
                game.Step(0.1, 10);
                Assert.Equal("Hallway1_1", ViewName(game));
                // Holding Up long enough walks from Hallway1_1 into Hallway1_1_1.
                game.Hold(Keys.Up, 0.1, 400);
                Assert.Equal("Hallway1_1_1", ViewName(game));
            }
        }

        [Fact]
        public void SkipIntroYesFadesToTheTitleCard()
        {
            using (Game game = NewGame())
            {
                // Escape opens the skip prompt as HUD text, and A answers yes.
                game.Press(Keys.Escape);
                Assert.True(game.m_hud.IsShowingText());
                game.Press(Keys.A);
                game.Step(0.1, 20);
                Assert.Equal("Room2_2_1", ViewName(game));
            }
        }

        [Fact]
        public void GameDataStateIsEmptyUntilSet()
        {
            GameData data = new GameData();
            // An unset key reads as an empty string, and setting a key again replaces its value
            // instead of adding a second entry.
            Assert.Equal("", data.GetState("AskTutorial"));
            data.SetState("AskTutorial", "1");
            data.SetState("AskTutorial", "0");
            Assert.Equal("0", data.GetState("AskTutorial"));
            Assert.Single(data.m_states);
        }
    }
}
