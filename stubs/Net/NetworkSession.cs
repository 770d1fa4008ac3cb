// Stand-in for XNA's NetworkSession (Xbox system link and LIVE). There is no network here: a
// session holds the profiles signed in on this machine as its gamers, the first being host, and
// their packets pass between them in this process.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionState
    {
        Lobby,
        Playing
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected
    }

    public enum SendDataOptions
    {
        None,
        Reliable,
        InOrder
    }

    public class NetworkSession : IDisposable
    {
        static NetworkSession current;

        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly List<NetworkGamer> announced = new List<NetworkGamer>();

        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        NetworkSession()
        {
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
            SessionState = NetworkSessionState.Lobby;
        }

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }
        public NetworkSessionState SessionState { get; private set; }
        public bool IsDisposed { get; private set; }
        public TimeSpan SimulatedLatency { get { return TimeSpan.Zero; } }

        /// <summary>
        /// The host is always one of this machine's gamers.
        /// </summary>
        public bool IsHost
        {
            get { return localGamers.Exists(g => g.IsHost); }
        }

        public bool IsEveryoneReady
        {
            get { return allGamers.Count > 0 && allGamers.TrueForAll(g => g.IsReady); }
        }

        /// <summary>
        /// Joins the session a signed-in player was invited to: it holds this machine's
        /// signed-in gamers, up to maxLocalGamers.
        /// </summary>
        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            if (Gamer.SignedInGamers.Count == 0)
                throw new InvalidOperationException("No gamer is signed in.");
            NetworkSession session = new NetworkSession();
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (session.localGamers.Count == maxLocalGamers)
                    break;
                LocalNetworkGamer local = new LocalNetworkGamer(session, gamer, session.localGamers.Count == 0);
                session.localGamers.Add(local);
                session.allGamers.Add(local);
            }
            current = session;
            return session;
        }

        /// <summary>
        /// Raised by GamerServicesComponent when a signed-in player presses the Guide button.
        /// </summary>
        internal static void AcceptInvite(SignedInGamer gamer)
        {
            bool isCurrentSession = current != null &&
                current.localGamers.Exists(g => g.SignedInGamer == gamer);
            if (InviteAccepted != null)
                InviteAccepted(null, new InviteAcceptedEventArgs(gamer, isCurrentSession));
        }

        public void StartGame()
        {
            SessionState = NetworkSessionState.Playing;
        }

        /// <summary>
        /// Back to the lobby; every gamer has to mark ready again for the next game.
        /// </summary>
        public void EndGame()
        {
            SessionState = NetworkSessionState.Lobby;
            allGamers.ForEach(g => g.IsReady = false);
        }

        /// <summary>
        /// Announces gamers who joined, and lets go of those whose profile signed out; when no
        /// local gamer is left the session ends.
        /// </summary>
        public void Update()
        {
            foreach (LocalNetworkGamer gamer in localGamers.ToArray())
            {
                if (Gamer.SignedInGamers[gamer.SignedInGamer.PlayerIndex] != gamer.SignedInGamer)
                {
                    localGamers.Remove(gamer);
                    allGamers.Remove(gamer);
                    if (announced.Remove(gamer) && GamerLeft != null)
                        GamerLeft(this, new GamerLeftEventArgs(gamer));
                    if (localGamers.Count == 0 && SessionEnded != null)
                        SessionEnded(this, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.ClientSignedOut));
                }
            }

            foreach (NetworkGamer gamer in allGamers.ToArray())
            {
                if (!announced.Contains(gamer))
                {
                    announced.Add(gamer);
                    if (GamerJoined != null)
                        GamerJoined(this, new GamerJoinedEventArgs(gamer));
                }
            }
        }

        /// <summary>
        /// Leaves the session. The host is here, so leaving ends it.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
            if (current == this)
                current = null;
        }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        public InviteAcceptedEventArgs(SignedInGamer gamer, bool isCurrentSession)
        {
            Gamer = gamer;
            IsCurrentSession = isCurrentSession;
        }

        public SignedInGamer Gamer { get; private set; }
        public bool IsCurrentSession { get; private set; }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }
}
