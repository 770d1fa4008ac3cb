using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace NetworkStateManagement
{
    /// <summary>
    /// Top menu. The entries show in the order they are added to MenuEntries.
    /// </summary>
    internal class MainMenuScreen : MenuScreen
    {
        #region Initialization


        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("")
        {
            // Create our menu entries.
            MenuEntry singlePlayerMenuEntry = new MenuEntry(CustomAvatarAnimationSample.Resources.SinglePlayer);
            MenuEntry multiPlayerMenuEntry = new MenuEntry(CustomAvatarAnimationSample.Resources.Localmulti);
            MenuEntry optionsMenuEntry = new MenuEntry(CustomAvatarAnimationSample.Resources.Options);
            MenuEntry creditsMenuEntry = new MenuEntry(CustomAvatarAnimationSample.Resources.Credits);
            MenuEntry upsellMenuEntry = new MenuEntry(CustomAvatarAnimationSample.Resources.Upsell);
            MenuEntry exitMenuEntry = new MenuEntry(CustomAvatarAnimationSample.Resources.Exit);
    

            // Hook up menu event handlers.
            singlePlayerMenuEntry.Selected += SinglePlayerMenuEntrySelected;
            multiPlayerMenuEntry.Selected += multiPlayerMenuEntrySelected;
            optionsMenuEntry.Selected += optionsEntrySelected;
            creditsMenuEntry.Selected += creditsEntrySelected;
            upsellMenuEntry.Selected += upsellMenuEntrySelected;
            // Exit only opens a confirmation box. The game ends only when that box is accepted.
            exitMenuEntry.Selected += exitMenuEntrySelected;
        

            // Add entries to the menu.
            MenuEntries.Add(singlePlayerMenuEntry);
            MenuEntries.Add(multiPlayerMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            // Trial mode is checked only once, when the menu is built. The upsell entry is added
            // only if it is true at that moment.
            if (Guide.IsTrialMode) MenuEntries.Add(upsellMenuEntry);
            MenuEntries.Add(exitMenuEntry);
           
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        private void SinglePlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // While the load-error flag is set, the chosen action is not run. The warning box is
            // shown instead, and accepting it runs seguir.
            if (ScreenManager.Datos.errorcarga)
            {
            // If we have not completed the save this is the only time when plugged in.
            MessageBoxScreen confirmPromptMessageBox = new MessageBoxScreen(CustomAvatarAnimationSample.Resources.errorcarga, false);
            confirmPromptMessageBox.Accepted += seguir;
            ScreenManager.AddScreen(confirmPromptMessageBox, e.PlayerIndex);
            }
            else
            {
              // Opens the track select for one player, as multiplayer does for two.
              ScreenManager.AddScreen(new nivel(), e.PlayerIndex);
              ScreenManager.numerojugadores = 1;
            }


        }


        /// <summary>
        /// Event handler for when the Multi-Player Version menu option is selected
        /// </summary>
        private void multiPlayerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // Same guard as single player. When the flag is set, nivel is not added and
            // numerojugadores keeps its value.
            if (ScreenManager.Datos.errorcarga)
            {
                // If we have not completed the save this is the only time when plugged in.
                MessageBoxScreen confirmPromptMessageBox = new MessageBoxScreen(CustomAvatarAnimationSample.Resources.errorcarga, false);
                confirmPromptMessageBox.Accepted += seguir;
                ScreenManager.AddScreen(confirmPromptMessageBox, e.PlayerIndex);
            }
            else
            {              
                ScreenManager.AddScreen(new nivel(), e.PlayerIndex);
                ScreenManager.numerojugadores = 2;

            }


        }


        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        private void optionsEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // if save system has detected a problem 
            if (ScreenManager.Datos.errorcarga)
            {
                // If we have not completed the save this is the only time when plugged in.
                MessageBoxScreen confirmPromptMessageBox = new MessageBoxScreen(CustomAvatarAnimationSample.Resources.errorcarga, false);
                confirmPromptMessageBox.Accepted += seguir;
                ScreenManager.AddScreen(confirmPromptMessageBox, e.PlayerIndex);
            }
            else

                ScreenManager.AddScreen(new options(), e.PlayerIndex);
        }

        private void seguir(object sender, PlayerIndexEventArgs e)
        {
            // Clearing the flag makes the warning show only once. Later menu choices go straight
            // to their screens.
            ScreenManager.Datos.errorcarga = false;
            // A null player index gives the splash no controlling player.
            ScreenManager.AddScreen(new newsplash(), null);
        }

        private void salir(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Datos.errorcarga = false;
            ScreenManager.AddScreen(new newsplash(), null);

        }




        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        private void creditsEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new creditos(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Upsell menu entry is selected.
        /// </summary>
        private void upsellMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new upsell(), e.PlayerIndex);
        }



        /// <summary>
        /// When the user selects the exit entry, ask if they want to exit the game.
        /// </summary>
        private void exitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(CustomAvatarAnimationSample.Resources.ConfirmQuitGame);
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmExitMessageBox, e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to leave" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Reached only from the accepted confirmation box that exitMenuEntrySelected opens.
            ScreenManager.Game.Exit();
        }


        /// <summary>
        /// When the user cancels the main menu, reset the profile and return to the splash screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Backing out resets the profile. This menu is removed before the splash is added, so
            // the splash does not sit on top of a live main menu.
            ScreenManager.reiniciarperfil();
            
            ScreenManager.RemoveScreen(this);
            ScreenManager.AddScreen(new newsplash(), null);
        }

        protected void OnCancelanterior(PlayerIndex playerIndex)
        {
        }


        #endregion
    }
}
