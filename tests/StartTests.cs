using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void IntroScreenEndsInTheTitleMenu()
        {
            using (Game game = GameDriver.Start())
            {
                Assert.Equal(Game.SCREEN.INTRO, game.m_screen);
                game.Step(0.1, 200);
                Assert.Equal(Game.SCREEN.MENU, game.m_screen);
                Assert.Equal(new[] { "NEW GAME", "EXIT" }, game.m_menu_items);
            }
        }
    }
}
