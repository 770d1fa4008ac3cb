/*
 * Drives the network lobby and the race screen over the in-process session, with input fed as key
 * presses. Pantallas builds a ScreenManager with a loaded profile, and each test then signs in one
 * or two local gamers, builds or joins a session and steps screens by hand. Confirmation boxes are
 * answered through Aceptar, so that call must come right after the input that opens a box. The
 * session is disposed at the end of most tests, and Dispose signs both gamers out, so each test
 * starts with nobody signed in.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// The session's lobby and the race packets, over the in-process system-link stand-in. Each
    /// test signs its gamers out at the end.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Ten seconds into the game with a 1/60 second step; every Update and packet in these
        /// tests shares this one time.
        /// </summary>
        static readonly GameTime frame = new GameTime(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(1 / 60.0));

        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so the sign-outs
        /// run after every test.
        /// </summary>
        public void Dispose()
        {
            SignedInGamer.SignOut(PlayerIndex.One);
            SignedInGamer.SignOut(PlayerIndex.Two);
        }

        /// <summary>
        /// Adds the manager to the shared game's components and runs one frame so it initialises
        /// before the profile fields are set.
        /// </summary>
        static ScreenManager Pantallas()
        {
            TestGame game = TestGame.Instance;
            ScreenManager screenManager = new ScreenManager(game);
            game.Components.Add(screenManager);
            game.Frames(1);
            // Sets the profile as loaded, with a gamertag and a random avatar, so the screens
            // under test find a ready profile.
            screenManager.Datos.perfilcargado = true;
            screenManager.Datos.gamertag = "Player1";
            screenManager.Datos.descripcion = AvatarDescription.CreateRandom();
            return screenManager;
        }

        /// <summary>
        /// Answers the newest message box, the one the previous input opened, by pressing Enter as
        /// the given player.
        /// </summary>
        static void Aceptar(ScreenManager screenManager, PlayerIndex jugador)
        {
            screenManager.GetScreens().OfType<MessageBoxScreen>().Last().HandleInput(TestGame.Pulsar(jugador, Keys.Enter));
        }

        [Fact]
        public void InviteOpensTheLobbyWhereAMarksReadyAndBUnreadiesThenLeavesAfterConfirming()
        {
            SignedInGamer gamer = SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();

            NetworkSessionComponent.InviteAccepted(screenManager, new InviteAcceptedEventArgs(gamer, false));
            // InviteAccepted adds exactly one session component to the game, and the test later
            // checks that leaving removes it.
            NetworkSessionComponent componente = screenManager.Game.Components.OfType<NetworkSessionComponent>().Single();
            // The loading screen comes on for half a second before the lobby replaces it.
            ((TestGame)screenManager.Game).Frames(40);
            LobbyScreen lobby = screenManager.GetScreens().OfType<LobbyScreen>().Single();
            // The lobby keeps its session in a private field, read by reflection to check its
            // gamers and whether it is disposed.
            NetworkSession session = (NetworkSession)typeof(LobbyScreen)
                .GetField("networkSession", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lobby);
            LocalNetworkGamer host = session.LocalGamers[0];

            lobby.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Enter));
            Assert.True(host.IsReady);
            lobby.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Escape));
            Assert.False(host.IsReady);
            // While the host is still ready, the first Escape only clears readiness and leaves the
            // session open.
            Assert.False(session.IsDisposed);

            // Not ready: B asks first, and only OK leaves for the menus.
            lobby.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Escape));
            Aceptar(screenManager, PlayerIndex.One);
            Assert.True(session.IsDisposed);
            Assert.DoesNotContain(componente, screenManager.Game.Components);
            Assert.True(lobby.IsExiting);
            Assert.True(screenManager.saliendosingleplayer);
        }

        [Fact]
        public void TheHostStartsWhenEveryoneIsReadyOrForcesTheStartAfterConfirming()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            SignedInGamer.SignIn(PlayerIndex.Two, "Player2", false);
            ScreenManager screenManager = Pantallas();
            // The session holds both signed-in gamers as local gamers; the first, PlayerIndex.One,
            // acts as host.
            NetworkSession session = NetworkSession.JoinInvited(2);
            LobbyScreen lobby = new LobbyScreen(session);
            screenManager.AddScreen(lobby, null);

            // The host alone is ready: a second A asks whether to force the start.
            lobby.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Enter));
            // Forty frames are enough for an all-ready start, so staying in Lobby shows that one
            // ready gamer does not start the race.
            for (int i = 0; i < 40; i++)
                lobby.Update(frame, false, false);
            Assert.Equal(NetworkSessionState.Lobby, session.SessionState);
            lobby.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Enter));
            Aceptar(screenManager, PlayerIndex.One);
            Assert.Equal(NetworkSessionState.Playing, session.SessionState);

            // Back from the race the host has to mark ready again; once both are, it starts.
            session.EndGame();
            lobby.HandleInput(TestGame.Pulsar(PlayerIndex.Two, Keys.Enter));
            for (int i = 0; i < 40; i++)
                lobby.Update(frame, false, false);
            Assert.Equal(NetworkSessionState.Lobby, session.SessionState);
            // After EndGame the host's earlier ready no longer counts; once it marks ready again,
            // a single Update starts the game.
            lobby.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Enter));
            lobby.Update(frame, false, false);
            Assert.Equal(NetworkSessionState.Playing, session.SessionState);
            session.Dispose();
        }

        [Fact]
        public void TheRaceOfTheSessionStartsItsCountdownWhenEveryGamerIsReady()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            NetworkSession session = NetworkSession.JoinInvited(1);
            session.StartGame();
            screenManager.cargarnivel(screenManager.nivel);
            GameplayScreen pantalla = new GameplayScreen(session);
            screenManager.AddScreen(pantalla, null);

            // One gamer: its own rider is the whole grid and counts as ready at once.
            pantalla.Update(frame, false, false);

            // iniciofase is private, so the test reads it by reflection to see that the countdown
            // has begun.
            FieldInfo iniciofase = typeof(GameplayScreen).GetField("iniciofase", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True((bool)iniciofase.GetValue(pantalla));
            session.Dispose();
        }

        [Fact]
        public void ARidersMovePacketReachesTheOtherGamerThroughTheSession()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            SignedInGamer.SignIn(PlayerIndex.Two, "Player2", false);
            NetworkSession session = NetworkSession.JoinInvited(2);
            GameplayScreen pantalla = new GameplayScreen(session);
            carrera.coche[] coches = (carrera.coche[])typeof(GameplayScreen)
                .GetField("Coche", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pantalla);
            // Every slot gets a rider, and only slot 3 is local, so only that rider's state should
            // go into the packet.
            for (int i = 0; i < coches.Length; i++)
                coches[i] = new carrera.coche { local = (i == 3) };
            coches[3].posicioncoche = new Vector3(100, 20, -300);
            coches[3].altura = new Vector3(0, 2, 0);
            coches[3].rotacion = 1.5f;
            coches[3].inclinacion = -0.25f;
            coches[3].wheelie = 0.5f;
            coches[3].puntocercano = 812;

            pantalla.enviodatosjuego(session, coches, frame);

            LocalNetworkGamer otro = session.LocalGamers[1];
            PacketReader reader = new PacketReader();
            NetworkGamer sender;
            // The packet sent by gamer 0 arrives at gamer 1 within the same call, with no frame in
            // between.
            otro.ReceiveData(reader, out sender);
            Assert.Same(session.LocalGamers[0], sender);
            Assert.Equal(0, reader.ReadInt32());
            // After the leading 0, the int 3 matches the slot of the only local rider.
            Assert.Equal(3, reader.ReadInt32());
            carrera.coche remoto = new carrera.coche { local = false };
            // ReadNetworkPacket reads the rest of the packet, after the two leading ints.
            remoto.ReadNetworkPacket(reader, frame, TimeSpan.Zero, true, true);

            // The position received is posicioncoche plus altura: (100, 20, -300) + (0, 2, 0) =
            // (100, 22, -300).
            Assert.Equal(new Vector3(100, 22, -300), remoto.simulationState.Posicion);
            Assert.Equal(1.5f, remoto.simulationState.rotacion);
            Assert.Equal(-0.25f, remoto.simulationState.inclinacion);
            Assert.Equal(0.5f, remoto.simulationState.wheelie);
            Assert.Equal(812, remoto.simulationState.punto);
            // One call sends one packet only, so nothing is left to read after it.
            Assert.False(otro.IsDataAvailable);
            session.Dispose();
        }
    }
}
