// Stand-in for the XNA 3.1 GamerServices Guide (the Xbox LIVE sign-in, message-box and store
// service), which MonoGame lacks. It answers unpaid: trial mode stays on unless a test sets
// SimulateTrialMode to false. Message boxes go to the console and close at once with the focused
// button; the store sells nothing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public static class Guide
    {
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode => SimulateTrialMode;

        public static bool IsVisible { get; private set; }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
                                                       int focus_button, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            IsVisible = true;
            Console.WriteLine(title + ": " + text + " [" + string.Join(" | ", buttons) + "]");
            TaskCompletionSource<int?> box = new TaskCompletionSource<int?>(state);
            box.SetResult(focus_button);
            if (callback != null)
                callback(box.Task);
            return box.Task;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            IsVisible = false;
            return ((Task<int?>)result).Result;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new InvalidOperationException("The marketplace cannot be reached.");
        }
    }
}
