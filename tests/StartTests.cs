/*
 * Plays the intro screen through to the title menu, reading the private Intro by reflection to
 * check that the logo is held once it appears and that a fresh start offers only NEW GAME and
 * EXIT.
 */
using System.Reflection;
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
                Intro intro = (Intro)typeof(Game).GetField("m_intro", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
                // Stepping stops as soon as SHOW_LOGO is reached, so the next step tests holding
                // rather than passing.
                while (intro.m_state < Intro.INTRO_STATE.SHOW_LOGO)
                    game.Step(0.1);
                game.Step(0.1);
                // the logo is held once it has faded in
                Assert.Equal(Intro.INTRO_STATE.SHOW_LOGO, intro.m_state);
                game.Step(0.1, 200);
                Assert.Equal(Game.SCREEN.MENU, game.m_screen);
                Assert.Equal(new[] { "NEW GAME", "EXIT" }, game.m_menu_items);
            }
        }
    }
}
