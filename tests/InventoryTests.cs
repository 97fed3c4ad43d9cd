/*
 * Starts Games in Apartment 1's bedroom with chosen items and drives the inventory screen and the
 * game menu with keys. Bedroom adds the items, enters the view and steps one second before handing
 * over. CombineFirstTwo sends a fixed key sequence, and Items reads the inventory's ids in order
 * so combinations can be compared as arrays. The tests cover chained combinations, pairs that
 * don't combine, an item the view refuses, and volume changes in the game menu.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class InventoryTests
    {
        static Game Bedroom(params string[] items)
        {
            Game game = GameDriver.Start();
            foreach (string item in items)
                game.m_inventory.AddItem(item);
            game.ChangeArea("Floor1.Apartment1", "Bedroom_1");
            // Ten 0.1 s frames let the bedroom settle before keys are sent.
            game.Step(0.1, 10);
            return game;
        }

        /// <summary> Combines the item selected on opening with the one after it, through the inventory screen. </summary>
        static void CombineFirstTwo(Game game)
        {
            // X opens the inventory, A selects the first item, two Downs move to the next item,
            // and the last two A presses combine them.
            foreach (Keys key in new[] { Keys.X, Keys.A, Keys.Down, Keys.Down, Keys.A, Keys.A })
                game.Press(key);
        }

        static string[] Items(Game game)
        {
            return game.m_inventory.m_items.ConvertAll(item => item.m_id).ToArray();
        }

        [Fact]
        public void CombiningFollowsTheItemsLists()
        {
            using (Game game = Bedroom("HackSaw", "Handle"))
            {
                CombineFirstTwo(game);
                Assert.Equal(new[] { "HackSawHandle" }, Items(game));
                game.m_inventory.AddItem("Blade");
                CombineFirstTwo(game);
                // The three items combine in two steps, each step merging into one id.
                Assert.Equal(new[] { "HackSawComplete" }, Items(game));
            }
            using (Game game = Bedroom("Coal", "CodePaper"))
            {
                CombineFirstTwo(game);
                // Coal stays first and CodePaper is replaced by CodePaperCoal. The next combine
                // tries Coal with CodePaperCoal.
                Assert.Equal(new[] { "Coal", "CodePaperCoal" }, Items(game));
                // two items with no combination stay as they are
                CombineFirstTwo(game);
                Assert.Equal(new[] { "Coal", "CodePaperCoal" }, Items(game));
            }
        }

        [Fact]
        public void AnItemTheViewDoesNotTakeStaysInTheInventory()
        {
            using (Game game = Bedroom("Rope"))
            {
                foreach (Keys key in new[] { Keys.X, Keys.A, Keys.A })
                    game.Press(key);
                // The refused item closes the inventory and shows HUD text, and the Rope is still
                // held.
                Assert.False(game.m_inventory.IsOpen());
                Assert.True(game.m_hud.IsShowingText());
                Assert.Equal(new[] { "Rope" }, Items(game));
            }
        }

        [Fact]
        public void GameMenuChangesTheVolumeAndExitsToTheTitle()
        {
            using (Game game = Bedroom())
            {
                game.Press(Keys.Escape);
                Assert.True(game.m_show_game_menu);
                game.Press(Keys.Down);
                // Three Right presses raise the sound volume to 10.
                for (int i = 0; i < 3; i++)
                    game.Press(Keys.Right);
                Assert.Equal(10, game.m_game_settings.m_sound_volume);
                // the area hears VolumeChanged: its ambient follows the volume
                object ambient = game.m_area.GetType().GetField("m_ambient_inst", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game.m_area);
                Assert.Equal(1f, ((Microsoft.Xna.Framework.Audio.SoundEffectInstance)ambient).Volume);
                // Eleven Left presses, more than ten steps, still end at 0, as the next assert
                // shows.
                for (int i = 0; i < 11; i++)
                    game.Press(Keys.Left);
                Assert.Equal(0, game.m_game_settings.m_sound_volume);
                // Down then A picks the item that leaves for the title menu. The title menu then
                // offers CONTINUE.
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(Game.SCREEN.MENU, game.m_screen);
                Assert.Contains("CONTINUE", game.m_menu_items);
            }
        }
    }
}
