// Stand-in for the XNA GamerServices profiles: Gamer, the local profiles signed in on this machine
// (SignedInGamer, SignedInGamerCollection) and their settings (GamerPrivileges, GameDefaults,
// GamerProfile). Profiles are local only: none is signed in to Xbox LIVE.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly List<SignedInGamer> signedIn = new List<SignedInGamer>();
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(signedIn);

        internal AvatarDescription avatar;

        public string Gamertag { get; internal set; }

        /// <summary>
        /// The profiles signed in on this machine, in controller order.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        internal static List<SignedInGamer> SignedInList
        {
            get { return signedIn; }
        }
    }

    public class SignedInGamer : Gamer
    {
        readonly GamerPrivileges privileges = new GamerPrivileges();
        readonly GameDefaults gameDefaults = new GameDefaults();

        SignedInGamer(PlayerIndex playerIndex, string gamertag, bool isGuest)
        {
            PlayerIndex = playerIndex;
            Gamertag = gamertag;
            IsGuest = isGuest;
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsGuest { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get { return privileges; } }
        public GameDefaults GameDefaults { get { return gameDefaults; } }

        /// <summary>
        /// Signs a profile in on the controller, replacing the one there.
        /// </summary>
        internal static SignedInGamer SignIn(PlayerIndex index, string gamertag, bool isGuest)
        {
            SignOut(index);
            SignedInGamer gamer = new SignedInGamer(index, gamertag, isGuest);
            int posicion = 0;
            while (posicion < SignedInList.Count && SignedInList[posicion].PlayerIndex < index)
                posicion++;
            SignedInList.Insert(posicion, gamer);
            return gamer;
        }

        internal static void SignOut(PlayerIndex index)
        {
            SignedInList.RemoveAll(g => g.PlayerIndex == index);
        }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list)
            : base(list)
        {
        }

        /// <summary>
        /// The profile signed in on that controller, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                        return gamer;
                }
                return null;
            }
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list)
            : base(list)
        {
        }
    }

    /// <summary>
    /// Local profiles may buy content.
    /// </summary>
    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return true; } }
    }

    /// <summary>
    /// A new profile's racing settings: triggers to accelerate and brake, camera behind.
    /// </summary>
    public class GameDefaults
    {
        public bool AccelerateWithButtons { get { return false; } }
        public bool BrakeWithButtons { get { return false; } }
        public RacingCameraAngle RacingCameraAngle { get { return RacingCameraAngle.Back; } }
    }

    public enum RacingCameraAngle
    {
        Back,
        DriverInside
    }

    /// <summary>
    /// Only used as a field type by the game.
    /// </summary>
    public class GamerProfile
    {
    }
}
