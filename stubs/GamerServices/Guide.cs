// Stand-in for the Xbox Guide (XNA GamerServices): the game stays in trial mode, the marketplace
// sells nothing, sign-in gives each connected controller a local profile, and the message box and
// on-screen keyboard answer at once with their defaults.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Error,
        Alert
    }

    public static class Guide
    {
        /// <summary>
        /// The game has not been bought.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return true; }
        }

        /// <summary>
        /// No Guide screen ever covers the game here.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs in a local profile, "Player1" to "Player4" by controller, on every connected
        /// controller that has none.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).IsConnected && Gamer.SignedInGamers[i] == null)
                    SignedInGamer.SignIn(i, "Player" + ((int)i + 1), false);
            }
        }

        /// <summary>
        /// There is no marketplace: nothing is bought and the trial stays.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Answers at once as if the focused button had been chosen.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete((int?)focusButton, callback, state);
        }

        /// <summary>
        /// Answers at once with the default text, as if it had been accepted unchanged.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(defaultText, callback, state);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)CompletedResult.ValueOf(result);
        }
    }
}
