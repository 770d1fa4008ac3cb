using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using CustomAvatarAnimationSample;

namespace NetworkStateManagement
{
    /// <summary>
    /// Lives in Game.Components while there is a network session: it updates the session every
    /// frame, tells the players through MessageDisplayComponent who joins and leaves and why a
    /// session ended, and takes them back to the menus when it does. InviteAccepted creates it and
    /// it removes itself when the session goes.
    /// </summary>
    class NetworkSessionComponent : GameComponent
    {
        #region Fields

        ScreenManager screenManager;
        NetworkSession networkSession;
        MessageDisplayComponent mensajes;

        /// <summary>
        /// The first session update announces the gamers already there; only later arrivals are
        /// reported.
        /// </summary>
        bool avisar = false;

        #endregion

        #region Initialization


        NetworkSessionComponent(ScreenManager screenManager, NetworkSession networkSession)
            : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.networkSession = networkSession;

            networkSession.GamerJoined += GamerJoined;
            networkSession.GamerLeft += GamerLeft;
            networkSession.SessionEnded += SessionEnded;

            mensajes = (MessageDisplayComponent)Game.Services.GetService(typeof(MessageDisplayComponent));
        }


        /// <summary>
        /// Joins the session a player accepted an invite to and opens its lobby, leaving any
        /// session this machine was in.
        /// </summary>
        public static void InviteAccepted(ScreenManager screenManager, InviteAcceptedEventArgs e)
        {
            if (e.IsCurrentSession)
                return;

            NetworkSessionComponent anterior = Buscar(screenManager.Game);
            if (anterior != null)
                anterior.Cerrar();

            NetworkSession networkSession;
            try
            {
                networkSession = NetworkSession.JoinInvited(1);
            }
            catch (Exception)
            {
                Avisar(screenManager.Game, Resources.ErrorNetwork);
                return;
            }

            // The lobby sends the loaded profile's avatar, so an invite taken from the title
            // screen loads the invited player's profile.
            if (!screenManager.Datos.perfilcargado)
                screenManager.Datos.cargarperfil(e.Gamer.PlayerIndex);

            screenManager.Game.Components.Add(new NetworkSessionComponent(screenManager, networkSession));

            LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(), new LobbyScreen(networkSession));
        }


        #endregion

        #region Update


        public override void Update(GameTime gameTime)
        {
            if (!networkSession.IsDisposed)
            {
                networkSession.Update();
                avisar = true;
            }

            base.Update(gameTime);
        }


        #endregion

        #region Event Handlers


        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            if (avisar && mensajes != null)
                mensajes.ShowMessage(Resources.MessageGamerJoined, e.Gamer.Gamertag);
        }


        void GamerLeft(object sender, GamerLeftEventArgs e)
        {
            if (mensajes != null)
                mensajes.ShowMessage(Resources.MessageGamerLeft, e.Gamer.Gamertag);
        }


        void SessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            string mensaje;

            if (e.EndReason == NetworkSessionEndReason.HostEndedSession)
                mensaje = Resources.ErrorHostEndedSession;
            else if (e.EndReason == NetworkSessionEndReason.RemovedByHost)
                mensaje = Resources.ErrorRemovedByHost;
            else
                mensaje = Resources.ErrorDisconnected;

            Avisar(Game, mensaje);

            Salir();
        }


        #endregion

        #region Leaving


        /// <summary>
        /// Asks the player whether to leave the session, or end it when this machine hosts it,
        /// and then leaves and goes back to the menus.
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            NetworkSessionComponent componente = Buscar(screenManager.Game);
            if (componente == null)
                return;

            string mensaje;
            if (componente.networkSession.IsHost)
                mensaje = Resources.ConfirmEndSession;
            else
                mensaje = Resources.ConfirmLeaveSession;

            MessageBoxScreen confirmLeaveMessageBox = new MessageBoxScreen(mensaje);
            confirmLeaveMessageBox.Accepted += componente.ConfirmLeaveSessionAccepted;

            screenManager.AddScreen(confirmLeaveMessageBox, playerIndex);
        }


        void ConfirmLeaveSessionAccepted(object sender, PlayerIndexEventArgs e)
        {
            Salir();
        }


        /// <summary>
        /// Leaves the session and loads the menus: the main menu while a profile is loaded, as
        /// after a race, or else the title screen.
        /// </summary>
        void Salir()
        {
            Cerrar();

            if (screenManager.Datos.perfilcargado)
                screenManager.saliendosingleplayer = true;

            LoadingScreen.Load(screenManager, false, null, new BackgroundScreen());
        }


        /// <summary>
        /// Disposes the session and takes this component out of the game.
        /// </summary>
        void Cerrar()
        {
            networkSession.GamerJoined -= GamerJoined;
            networkSession.GamerLeft -= GamerLeft;
            networkSession.SessionEnded -= SessionEnded;

            if (!networkSession.IsDisposed)
                networkSession.Dispose();

            Game.Components.Remove(this);
        }


        static NetworkSessionComponent Buscar(Game game)
        {
            foreach (IGameComponent componente in game.Components)
            {
                if (componente is NetworkSessionComponent)
                    return (NetworkSessionComponent)componente;
            }
            return null;
        }


        static void Avisar(Game game, string mensaje)
        {
            MessageDisplayComponent mensajes = (MessageDisplayComponent)game.Services.GetService(typeof(MessageDisplayComponent));

            if (mensajes != null)
                mensajes.ShowMessage(mensaje);
        }


        #endregion
    }
}
