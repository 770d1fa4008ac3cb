using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using CustomAvatarAnimationSample;

namespace NetworkStateManagement
{
    /// <summary>
    /// The pause menu, a popup over the race. Resume goes back to it; offline, Quit asks and then
    /// leaves the race for the menus; in a network session the host ends the session and the
    /// others leave it.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields

        NetworkSession networkSession;

        #endregion

        #region Initialization


        public PauseMenuScreen(NetworkSession networkSession)
            : base(Resources.Paused)
        {
            this.networkSession = networkSession;

            // The race stays drawn beneath, darkened.
            IsPopup = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry(Resources.ResumeGame);
            resumeGameMenuEntry.Selected += OnCancel;
            MenuEntries.Add(resumeGameMenuEntry);

            if (networkSession == null)
            {
                MenuEntry quitGameMenuEntry = new MenuEntry(Resources.QuitGame);
                quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
                MenuEntries.Add(quitGameMenuEntry);
            }
            else
            {
                MenuEntry leaveSessionMenuEntry = new MenuEntry(networkSession.IsHost ? Resources.EndSession : Resources.LeaveSession);
                leaveSessionMenuEntry.Selected += LeaveSessionMenuEntrySelected;
                MenuEntries.Add(leaveSessionMenuEntry);
            }
        }


        #endregion

        #region Handle Input


        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(Resources.ConfirmQuitGame);

            GameplayScreen carrera = null;
            foreach (GameScreen screen in ScreenManager.GetScreens())
            {
                if (screen is GameplayScreen)
                    carrera = (GameplayScreen)screen;
            }

            // Marking the return first tells BackgroundScreen to bring back the main menu, as
            // after a race; the race's own handler then loads it.
            confirmQuitMessageBox.Accepted += MarcarSalida;
            if (carrera != null)
                confirmQuitMessageBox.Accepted += carrera.ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }


        void MarcarSalida(object sender, PlayerIndexEventArgs e)
        {
            if (ScreenManager.numerojugadores == 2)
                ScreenManager.saliendomultiplayer = true;
            else
                ScreenManager.saliendosingleplayer = true;
        }


        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }


        #endregion

        #region Draw


        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(ScreenManager.fondopausa, new Rectangle(100, 160, 500, 220), Color.White * (TransitionAlpha / 255f));
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }


        #endregion
    }
}
