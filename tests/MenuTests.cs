/*
 * Checks the title menu across two runs of the game: the first Game writes a save or settings and
 * is disposed, then a second one started with keep_saves reads them back. Pick chooses a menu
 * entry by its text through m_menu_items and m_menu_index. The trailer test reads private fields
 * by reflection to follow the trailer's state.
 */
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary> Steps past the Intro screen and picks the title menu item. </summary>
        static void Pick(Game game, string item)
        {
            game.Step(0.5, 40);
            // Down is pressed until the highlighted text matches, so the item must be in the list
            // or the loop never ends on a match.
            while (game.m_menu_items[game.m_menu_index] != item)
                game.Press(Keys.Down);
            game.Press(Keys.A);
            game.Step();
        }

        [Fact]
        public void ContinueRestoresTheSavedGame()
        {
            using (Game game = WorldTests.NewGame())
            {
                // Without a save the menu offers no CONTINUE.
                Assert.DoesNotContain("CONTINUE", game.m_menu_items);
                game.Step(0.1, 100);
                game.Press(Keys.A);
                game.Step(0.1, 60);
                Assert.Equal("Room1_2", game.m_game_data.m_view);
                // State and inventory are changed just before saving so the next run proves both
                // were stored, not only the view.
                game.m_game_data.SetState("Floor1.Apartment1.Bedroom_1_2.Refill", "1");
                game.m_inventory.AddItem("Refill");
                game.SaveGame();
            }
            // keep_saves lets this second Game find the save written above.
            using (Game game = GameDriver.Start(keep_saves: true))
            {
                Pick(game, "CONTINUE");
                Assert.Equal("Intro", game.m_game_data.m_area);
                Assert.Equal("Room1_2", game.m_area.m_current_view.m_name);
                Assert.Equal("1", game.m_game_data.GetState("Floor1.Apartment1.Bedroom_1_2.Refill"));
                Assert.True(game.m_inventory.FindItem("Refill"));
            }
        }

        [Fact]
        public void SettingsAreKeptAndUnlockTheExtras()
        {
            using (Game game = GameDriver.Start())
            {
                game.Step(0.5, 40);
                Assert.DoesNotContain("EXTRAS", game.m_menu_items);
                game.m_game_settings.m_sound_volume = 3;
                game.m_game_settings.m_extras_unlocked = true;
                game.SaveSettings();
            }
            using (Game game = GameDriver.Start(keep_saves: true))
            {
                Assert.Equal(3, game.m_game_settings.m_sound_volume);
                // EXTRAS is offered only because the kept settings have m_extras_unlocked set.
                Pick(game, "EXTRAS");
                Assert.Equal(Game.SCREEN.EXTRAS, game.m_screen);
                game.Press(Keys.Right);
                game.Press(Keys.B);
                Assert.Equal(Game.SCREEN.MENU, game.m_screen);
            }
        }

        [Fact]
        public void TrailerArgumentShowsTheTrailerWaitingForA()
        {
            using (Game game = new Game())
            {
                // Trailer mode is set before the first frame so that frame lands on the trailer
                // screen.
                game.m_trailer_mode = true;
                game.RunOneFrame();
                Assert.Equal(Game.SCREEN.TRAILER, game.m_screen);
                // The trailer and its m_state are private, so reflection reads them and the state
                // is compared by its name.
                object trailer = typeof(Game).GetField("m_trailer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
                FieldInfo state = trailer.GetType().GetField("m_state", BindingFlags.NonPublic | BindingFlags.Instance);
                game.Step(0.5, 20);
                Assert.Equal("WAIT", state.GetValue(trailer).ToString());
                game.Press(Keys.A);
                // A ends the wait and the fade starts with no step in between.
                Assert.Equal("FADE_IN_LOGO", state.GetValue(trailer).ToString());
            }
        }
    }
}
