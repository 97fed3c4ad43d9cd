/*
 * Drives the real Game through Apartment 3's blackboard duel and its ending, reading private
 * fields by reflection to check state that the public members don't expose. EnterDuel reaches the
 * Duel view by firing the first trigger of View_1. Play then steps 0.1 s frames and presses A on a
 * schedule until a named view comes up, and CurrentArrow reports the state of the arrow that holds
 * the dot. Two of the tests share one Game across several duel entries, so EnterDuel loads the
 * area only when none is loaded yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;
using Game.World;
using Xunit;

namespace Game.Tests
{
    public class Apartment3Tests
    {
        /// <summary>
        /// Looks the field up on type when one is given, because GetField with Instance flags does
        /// not find private fields declared on a base class of the runtime type. An unknown name
        /// makes GetField return null, so GetValue then throws.
        /// </summary>
        static object F(object obj, string name, Type type = null)
        {
            return (type ?? obj.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(obj);
        }

        static string ViewName(Game game)
        {
            return game.m_area.m_current_view.m_name;
        }

        /// <summary> Enters View_1 and zooms into the blackboard by firing its hotspot. </summary>
        static View EnterDuel(Game game)
        {
            // A second call on the same game skips loading, so it reuses the View_1 that a lost
            // duel returns to.
            if (game.m_area == null)
            {
                game.ChangeArea("Floor1.Apartment3", "View_1");
                game.Step();
            }
            // Passes typeof(View) because m_triggers is declared on View. The first trigger is
            // taken to be the blackboard's hotspot.
            game.ActivateTrigger(((List<Trigger>)F(game.m_area.m_current_view, "m_triggers", typeof(View)))[0]);
            // Six 0.1 s frames give the zoom time to end before the view name is checked.
            game.Step(0.1, 6);
            Assert.Equal("Duel", ViewName(game));
            return game.m_area.m_current_view;
        }

        /// <summary> Steps 0.1 s frames, pressing A at the given seconds after the walls have faded in (4.4 s after entering). </summary>
        static void Play(Game game, double[] presses, string until)
        {
            int next = 0;
            // The 900-frame cap is 90 s of game time, so a schedule that never reaches until ends
            // in the assert below instead of looping forever.
            for (int i = 0; i < 900 && ViewName(game) != until; i++)
            {
                // Frame i runs at i * 0.1 s. Subtracting 4.35 instead of 4.4 keeps rounding off
                // the boundary: a press due at 0.5 s fires at i = 49 (0.55 ≥ 0.5), not at i = 48
                // (0.45).
                if (next < presses.Length && i * 0.1 - 4.35 >= presses[next])
                {
                    // This one-frame hold takes the place of the Step, so each iteration still
                    // advances exactly 0.1 s. Two presses due in the same frame go out on
                    // consecutive frames.
                    game.Hold(Keys.A, 0.1, 1);
                    next++;
                }
                else
                    game.Step(0.1);
            }
            Assert.Equal(until, ViewName(game));
        }

        static string CurrentArrow(View duel)
        {
            // m_arrows is read through IList because its element type isn't named here, and
            // m_current_arrow indexes into it.
            object arrow = ((IList)F(duel, "m_arrows"))[(int)F(duel, "m_current_arrow")];
            // m_state's ToString gives its enum name, such as "DOWN".
            return F(arrow, "m_state").ToString();
        }

        [Fact]
        public void BoardCellPickedWithTheCursorOpensTheDuel()
        {
            using (Game game = GameDriver.Start())
            {
                game.ChangeArea("Floor1.Apartment3", "View_1");
                game.Step();
                // from the middle of the view to (220, 240), in the board's cell (160-320, 180-360)
                game.Hold(Keys.Left, 0.1, 7);
                game.Hold(Keys.Up, 0.1, 2);
                game.Press(Keys.A);
                game.Step(0.1, 6);
                Assert.Equal("Duel", ViewName(game));
            }
        }

        [Fact]
        public void WonDuelTurnsTheEffectsOffAlsoAfterContinue()
        {
            using (Game game = GameDriver.Start())
            {
                EnterDuel(game);
                // The area draws its effect during the duel, which is what the later asserts check
                // is undone.
                Assert.True((bool)F(game.m_area, "m_draw_effect"));
                // arrows 2 and 15 turned right, 0 down, 6 down, 9 left, 12, 13 and 14 down: the dot stops on the goal
                Play(game, new[] { 0.5, 1.1, 8.6, 9.2, 12.6, 31.6, 42.6, 43.2, 45.6, 48.6, 53.6 }, "Duel_Completed");
                Assert.False((bool)F(game.m_area, "m_draw_effect"));
                // The second Start passes keep_saves, so SAVE_FOLDER is left alone and the new
                // Game finds this save.
                game.SaveGame();
            }
            using (Game game = GameDriver.Start(keep_saves: true))
            {
                // Forty half-second frames (20 s) get the title screen to its menu.
                game.Step(0.5, 40);
                Assert.Equal("CONTINUE", game.m_menu_items[1]);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                game.Step();
                Assert.Equal("View_1", ViewName(game));
                // After Continue the flag is still false, so the won state was restored from the
                // save.
                Assert.False((bool)F(game.m_area, "m_draw_effect"));
            }
        }

        [Fact]
        public void LostOrAbandonedDuelGoesBackToView_1()
        {
            using (Game game = GameDriver.Start())
            {
                EnterDuel(game);
                // With no presses the dot never reaches the goal, so the duel is lost and play
                // returns to View_1.
                Play(game, new double[0], "View_1");
                Assert.True(game.m_input_enabled);
                // Lets the return transition end before the duel is entered again.
                game.Step(0.1, 6);

                View duel = EnterDuel(game);
                // Six seconds in, past the 4.4 s fade-in, the dot is moving and the pen sound has
                // started.
                game.Step(0.1, 60);
                game.Press(Keys.Escape);
                Assert.True(game.m_show_game_menu);
                Assert.Equal(Microsoft.Xna.Framework.Audio.SoundState.Stopped, ((Microsoft.Xna.Framework.Audio.SoundEffectInstance)F(duel, "m_pen_sound_inst")).State);
                // m_dot_pos comes back boxed, and Assert.Equal compares the boxed values, so an
                // unchanged position after 1 s shows the duel is paused under the menu.
                object dot = F(duel, "m_dot_pos");
                game.Step(0.1, 10);
                Assert.Equal(dot, F(duel, "m_dot_pos"));
                // Two Downs and A pick the third game-menu item, which leaves for the title menu.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(Game.SCREEN.MENU, game.m_screen);
                // The view kept in the game data is View_1, not Duel.
                Assert.Equal("View_1", game.m_game_data.m_view);
            }
        }

        [Fact]
        public void DuelArrowTurnsOnlyTowardsExitsWithA()
        {
            using (Game game = GameDriver.Start())
            {
                View duel = EnterDuel(game);
                // 4.6 s puts the arrows past the 4.4 s fade-in, so A presses take effect.
                game.Step(0.1, 46);
                Assert.Equal("DOWN", CurrentArrow(duel));
                // the wall on the left of the first arrow is skipped
                game.Press(Keys.A);
                Assert.Equal("UP", CurrentArrow(duel));
                // a press while the arrows cross-fade is ignored
                game.Press(Keys.A);
                Assert.Equal("UP", CurrentArrow(duel));
                game.Step(0.1, 6);
                game.Press(Keys.A);
                Assert.Equal("RIGHT", CurrentArrow(duel));
                game.Step(0.1, 6);
                game.Press(Keys.A);
                Assert.Equal("DOWN", CurrentArrow(duel));
                // turned up at the arrow, the dot is handed to the arrow that way (index 1)
                game.Step(0.1, 6);
                game.Press(Keys.A);
                // Nine seconds give the dot time to reach the turned arrow.
                game.Step(0.1, 90);
                Assert.Equal(1, F(duel, "m_current_arrow"));
            }
        }

        [Fact]
        public void EndingCreditsThenASavesExtrasAndShowsTheTitleMenu()
        {
            using (Game game = GameDriver.Start())
            {
                game.ChangeArea("Floor1.Apartment3", "Ending");
                game.Step();
                View ending = game.m_area.m_current_view;
                // 220 quarter-second frames (55 s) run the credits up to their sixth text, index
                // 5.
                game.Step(0.25, 220);
                Assert.Equal(5, F(ending, "m_text_index"));
                Assert.Equal("SHOW", F(ending, "m_text_state").ToString());
                Assert.False(game.m_game_menu_enabled);
                game.Press(Keys.A);
                game.Step();
                Assert.Equal(Game.SCREEN.MENU, game.m_screen);
                Assert.Contains("EXTRAS", game.m_menu_items);
                // Reads settings.xml from this test's save folder with XmlSerializer, so the
                // extras flag is checked as it was written to disk.
                using (FileStream file = File.OpenRead(Path.Combine(Game.SAVE_FOLDER, "settings.xml")))
                    Assert.True(((GameSettings)new XmlSerializer(typeof(GameSettings)).Deserialize(file)).m_extras_unlocked);
            }
        }
    }
}
