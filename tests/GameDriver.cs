using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs the real Game: RunOneFrame starts it, Step runs its Update and Draw with a chosen elapsed
    /// time, and Press/Release hold keys down as the window's keyboard would.
    /// </summary>
    public static class GameDriver
    {
        static readonly MethodInfo s_update = typeof(Microsoft.Xna.Framework.Game).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo s_draw = typeof(Microsoft.Xna.Framework.Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);
        static List<Keys> KeyList => (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary> A started Game; its saves go to an empty folder unless keep_saves. </summary>
        public static Game Start(bool keep_saves = false)
        {
            if (!keep_saves)
                Game.SAVE_FOLDER = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
            Game game = new Game();
            game.RunOneFrame();
            KeyList.Clear();
            return game;
        }

        public static void Step(this Game game, double seconds = 1.0 / 60, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
                s_update.Invoke(game, new object[] { time });
                s_draw.Invoke(game, new object[] { time });
            }
        }

        /// <summary> Holds the key down for the frames given. </summary>
        public static void Hold(this Game game, Keys key, double seconds, int frames)
        {
            KeyList.Add(key);
            game.Step(seconds, frames);
            KeyList.Remove(key);
        }

        /// <summary> Holds the key for one frame, then lets it go for one frame. </summary>
        public static void Press(this Game game, Keys key)
        {
            KeyList.Add(key);
            game.Step();
            KeyList.Remove(key);
            game.Step();
        }
    }
}
