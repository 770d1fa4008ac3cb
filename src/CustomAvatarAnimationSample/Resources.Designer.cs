using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace CustomAvatarAnimationSample
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("CustomAvatarAnimationSample.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string acelerar { get { return ResourceManager.GetString("acelerar", resourceCulture); } }
        internal static string Back { get { return ResourceManager.GetString("Back", resourceCulture); } }
        internal static string Besttime { get { return ResourceManager.GetString("Besttime", resourceCulture); } }
        internal static string by { get { return ResourceManager.GetString("by", resourceCulture); } }
        internal static string Camera { get { return ResourceManager.GetString("Camera", resourceCulture); } }
        internal static string compra { get { return ResourceManager.GetString("compra", resourceCulture); } }
        internal static string ConfirmEndSession { get { return ResourceManager.GetString("ConfirmEndSession", resourceCulture); } }
        internal static string ConfirmExitSample { get { return ResourceManager.GetString("ConfirmExitSample", resourceCulture); } }
        internal static string ConfirmForceStartGame { get { return ResourceManager.GetString("ConfirmForceStartGame", resourceCulture); } }
        internal static string ConfirmLeaveSession { get { return ResourceManager.GetString("ConfirmLeaveSession", resourceCulture); } }
        internal static string ConfirmMarketplace { get { return ResourceManager.GetString("ConfirmMarketplace", resourceCulture); } }
        internal static string ConfirmQuitGame { get { return ResourceManager.GetString("ConfirmQuitGame", resourceCulture); } }
        internal static string Confirmreset { get { return ResourceManager.GetString("Confirmreset", resourceCulture); } }
        internal static string congratulations { get { return ResourceManager.GetString("congratulations", resourceCulture); } }
        internal static string created { get { return ResourceManager.GetString("created", resourceCulture); } }
        internal static string CreateSession { get { return ResourceManager.GetString("CreateSession", resourceCulture); } }
        internal static string Credits { get { return ResourceManager.GetString("Credits", resourceCulture); } }
        internal static string Easy { get { return ResourceManager.GetString("Easy", resourceCulture); } }
        internal static string Effects { get { return ResourceManager.GetString("Effects", resourceCulture); } }
        internal static string EndSession { get { return ResourceManager.GetString("EndSession", resourceCulture); } }
        internal static string errorcarga { get { return ResourceManager.GetString("errorcarga", resourceCulture); } }
        internal static string ErrorDisconnected { get { return ResourceManager.GetString("ErrorDisconnected", resourceCulture); } }
        internal static string ErrorGamerPrivilege { get { return ResourceManager.GetString("ErrorGamerPrivilege", resourceCulture); } }
        internal static string ErrorHostEndedSession { get { return ResourceManager.GetString("ErrorHostEndedSession", resourceCulture); } }
        internal static string ErrorNetwork { get { return ResourceManager.GetString("ErrorNetwork", resourceCulture); } }
        internal static string ErrorNetworkNotAvailable { get { return ResourceManager.GetString("ErrorNetworkNotAvailable", resourceCulture); } }
        internal static string ErrorRemovedByHost { get { return ResourceManager.GetString("ErrorRemovedByHost", resourceCulture); } }
        internal static string ErrorSessionFull { get { return ResourceManager.GetString("ErrorSessionFull", resourceCulture); } }
        internal static string ErrorSessionNotFound { get { return ResourceManager.GetString("ErrorSessionNotFound", resourceCulture); } }
        internal static string ErrorSessionNotJoinable { get { return ResourceManager.GetString("ErrorSessionNotJoinable", resourceCulture); } }
        internal static string ErrorTrialMode { get { return ResourceManager.GetString("ErrorTrialMode", resourceCulture); } }
        internal static string ErrorUnknown { get { return ResourceManager.GetString("ErrorUnknown", resourceCulture); } }
        internal static string Exit { get { return ResourceManager.GetString("Exit", resourceCulture); } }
        internal static string FindSessions { get { return ResourceManager.GetString("FindSessions", resourceCulture); } }
        internal static string flechas { get { return ResourceManager.GetString("flechas", resourceCulture); } }
        internal static string frenar { get { return ResourceManager.GetString("frenar", resourceCulture); } }
        internal static string GameOver { get { return ResourceManager.GetString("GameOver", resourceCulture); } }
        internal static string Hard { get { return ResourceManager.GetString("Hard", resourceCulture); } }
        internal static string hideshow { get { return ResourceManager.GetString("hideshow", resourceCulture); } }
        internal static string HostSuffix { get { return ResourceManager.GetString("HostSuffix", resourceCulture); } }
        internal static string Inverse { get { return ResourceManager.GetString("Inverse", resourceCulture); } }
        internal static string JoinSession { get { return ResourceManager.GetString("JoinSession", resourceCulture); } }
        internal static string LeaveSession { get { return ResourceManager.GetString("LeaveSession", resourceCulture); } }
        internal static string levelcomplete { get { return ResourceManager.GetString("levelcomplete", resourceCulture); } }
        internal static string Loading { get { return ResourceManager.GetString("Loading", resourceCulture); } }
        internal static string Lobby { get { return ResourceManager.GetString("Lobby", resourceCulture); } }
        internal static string Localmulti { get { return ResourceManager.GetString("Localmulti", resourceCulture); } }
        internal static string locked { get { return ResourceManager.GetString("locked", resourceCulture); } }
        internal static string MainMenu { get { return ResourceManager.GetString("MainMenu", resourceCulture); } }
        internal static string Map { get { return ResourceManager.GetString("Map", resourceCulture); } }
        internal static string MessageBoxUsage { get { return ResourceManager.GetString("MessageBoxUsage", resourceCulture); } }
        internal static string MessageGamerJoined { get { return ResourceManager.GetString("MessageGamerJoined", resourceCulture); } }
        internal static string MessageGamerLeft { get { return ResourceManager.GetString("MessageGamerLeft", resourceCulture); } }
        internal static string mirar { get { return ResourceManager.GetString("mirar", resourceCulture); } }
        internal static string miraratras { get { return ResourceManager.GetString("miraratras", resourceCulture); } }
        internal static string Music { get { return ResourceManager.GetString("Music", resourceCulture); } }
        internal static string NetworkBusy { get { return ResourceManager.GetString("NetworkBusy", resourceCulture); } }
        internal static string nocompres { get { return ResourceManager.GetString("nocompres", resourceCulture); } }
        internal static string Normal { get { return ResourceManager.GetString("Normal", resourceCulture); } }
        internal static string NoSessionsFound { get { return ResourceManager.GetString("NoSessionsFound", resourceCulture); } }
        internal static string Off { get { return ResourceManager.GetString("Off", resourceCulture); } }
        internal static string On { get { return ResourceManager.GetString("On", resourceCulture); } }
        internal static string Options { get { return ResourceManager.GetString("Options", resourceCulture); } }
        internal static string Paused { get { return ResourceManager.GetString("Paused", resourceCulture); } }
        internal static string PlayerMatch { get { return ResourceManager.GetString("PlayerMatch", resourceCulture); } }
        internal static string previousfastest { get { return ResourceManager.GetString("previousfastest", resourceCulture); } }
        internal static string Pro { get { return ResourceManager.GetString("Pro", resourceCulture); } }
        internal static string QuitGame { get { return ResourceManager.GetString("QuitGame", resourceCulture); } }
        internal static string Restart { get { return ResourceManager.GetString("Restart", resourceCulture); } }
        internal static string ResumeGame { get { return ResourceManager.GetString("ResumeGame", resourceCulture); } }
        internal static string ReturnToLobby { get { return ResourceManager.GetString("ReturnToLobby", resourceCulture); } }
        internal static string Saveexit { get { return ResourceManager.GetString("Saveexit", resourceCulture); } }
        internal static string SinglePlayer { get { return ResourceManager.GetString("SinglePlayer", resourceCulture); } }
        internal static string sinmemory { get { return ResourceManager.GetString("sinmemory", resourceCulture); } }
        internal static string Sound { get { return ResourceManager.GetString("Sound", resourceCulture); } }
        internal static string SystemLink { get { return ResourceManager.GetString("SystemLink", resourceCulture); } }
        internal static string totaltime { get { return ResourceManager.GetString("totaltime", resourceCulture); } }
        internal static string Tryagain { get { return ResourceManager.GetString("Tryagain", resourceCulture); } }
        internal static string turn { get { return ResourceManager.GetString("turn", resourceCulture); } }
        internal static string Upsell { get { return ResourceManager.GetString("Upsell", resourceCulture); } }
        internal static string venta { get { return ResourceManager.GetString("venta", resourceCulture); } }
        internal static string vueltarapida { get { return ResourceManager.GetString("vueltarapida", resourceCulture); } }
    }
}
