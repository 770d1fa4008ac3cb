/*
 * Drives the title, profile and menu screens through a ScreenManager added to the shared TestGame,
 * moving every screen forward with Update one 0.1 s frame at a time while Mando supplies the held
 * buttons. Most tests sign player One in, press buttons with Pulsar, then check which screens are
 * on the manager's list and what its perfil holds. Profile tests call perfil directly, loading
 * with cargarperfil and writing with SaveGame through the static perfil.SaveDevice. The game, the
 * sign-ins and the save device are statics shared by every test, so the constructor and Dispose
 * reset them around each one.
 */
using System;
using System.IO;
using System.Linq;
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// The logo and the title, the profile and its save, the main menu and the screens it opens.
    /// Each test saves into a fresh XDG_DATA_HOME, and at the end signs its gamer out and lets go
    /// of the controller. The screens run as the game runs them, a tenth of a second a frame; those
    /// that read the controller themselves get it from Mando.
    /// </summary>
    public class ProfileMenuTests : IDisposable
    {
        /// <summary>
        /// The folder name carries a new Guid, so no test finds a save left by another, and the
        /// static perfil.SaveDevice is replaced only after XDG_DATA_HOME points at that folder.
        /// </summary>
        public ProfileMenuTests()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "perfil-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", carpeta);
            perfil.SaveDevice = new SharedSaveDevice();
        }

        public void Dispose()
        {
            // Sign-ins and held buttons outlive this instance; Pulsar with no buttons leaves every
            // button up for the next test.
            SignedInGamer.SignOut(PlayerIndex.One);
            Mando.Pulsar();
        }

        /// <summary>
        /// Every frame reports 0.1 s elapsed, so n frames stand for n tenths of a second of screen
        /// time.
        /// </summary>
        static readonly GameTime paso = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));

        /// <summary>One frame of the screens with the controller's buttons held as given.</summary>
        static void Frame(ScreenManager screenManager, params Buttons[] botones)
        {
            Mando.Pulsar(botones);
            screenManager.Update(paso);
        }

        /// <summary>A press: a frame with the button down, then one with it up.</summary>
        static void Pulsar(ScreenManager screenManager, Buttons boton)
        {
            // The frame with the button up ends the press, so two Pulsar calls with the same
            // button count as two presses rather than one long hold.
            Frame(screenManager, boton);
            Frame(screenManager);
        }

        static ScreenManager Pantallas()
        {
            TestGame game = TestGame.Instance;
            // Each test gets its own manager on the shared game, so its screen list starts empty.
            ScreenManager screenManager = new ScreenManager(game);
            game.Components.Add(screenManager);
            return screenManager;
        }

        static perfil Cargado()
        {
            // Loads player One's save into a new perfil, as a later session would, so a test can
            // compare what was written with what comes back.
            perfil datos = new perfil();
            datos.cargarperfil(PlayerIndex.One);
            return datos;
        }

        [Fact]
        public void TheLogoHandsOverToTheTitleAfterItsTime()
        {
            ScreenManager screenManager = Pantallas();
            logoscreen logo = new logoscreen();
            screenManager.AddScreen(logo, null);

            // 24 frames are 2.4 s and the title must not be there yet; the 25th frame, at 2.5 s,
            // must bring it in and set the logo exiting, which pins the hand-over between those
            // two times.
            for (int i = 0; i < 24; i++)
                Frame(screenManager);
            Assert.DoesNotContain(screenManager.GetScreens(), s => s is newsplash);
            Frame(screenManager);
            Assert.Contains(screenManager.GetScreens(), s => s is newsplash);
            Assert.True(logo.IsExiting);
        }

        [Fact]
        public void OnTheTitleStartSignsInAndStartAgainLoadsTheProfileAndOpensTheMainMenu()
        {
            ScreenManager screenManager = Pantallas();
            newsplash titulo = new newsplash();
            screenManager.AddScreen(titulo, null);
            // One frame with nothing held lets the title update once before the first press.
            Frame(screenManager);

            // The first Start only signs player One in as Player1: the profile is not loading and
            // the title is still the only screen.
            Pulsar(screenManager, Buttons.Start);
            Assert.Equal("Player1", Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
            Assert.False(screenManager.Datos.cargando);
            Assert.Equal(new GameScreen[] { titulo }, screenManager.GetScreens());

            // The second Start loads the profile and swaps the title for a main menu controlled by
            // player One, left as the only screen.
            Pulsar(screenManager, Buttons.Start);
            Assert.True(screenManager.Datos.partidacargada);
            Assert.Equal("Player1", screenManager.Datos.gamertag);
            GameScreen menu = Assert.Single(screenManager.GetScreens());
            Assert.IsType<MainMenuScreen>(menu);
            Assert.Equal(PlayerIndex.One, menu.ControllingPlayer);
        }

        [Fact]
        public void BackOnTheTitleAsksToQuitAndCancelKeepsTheTitle()
        {
            ScreenManager screenManager = Pantallas();
            newsplash titulo = new newsplash();
            screenManager.AddScreen(titulo, null);
            Frame(screenManager);

            // Back opens exactly one quit box; after B closes it, the next Start still reaches the
            // title, which signs player One in and stays on the list.
            Pulsar(screenManager, Buttons.Back);
            MessageBoxScreen pregunta = Assert.Single(screenManager.GetScreens().OfType<MessageBoxScreen>());

            Pulsar(screenManager, Buttons.B);
            Assert.True(pregunta.IsExiting);
            Pulsar(screenManager, Buttons.Start);
            Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
            Assert.Contains(titulo, screenManager.GetScreens());
        }

        [Fact]
        public void BackAlsoCancelsTheQuitBoxOnTheTitle()
        {
            ScreenManager screenManager = Pantallas();
            screenManager.AddScreen(new newsplash(), null);
            Frame(screenManager);

            Pulsar(screenManager, Buttons.Back);
            MessageBoxScreen pregunta = Assert.Single(screenManager.GetScreens().OfType<MessageBoxScreen>());
            // A second Back works as a cancel too: the box exits and no box that is not exiting is
            // left.
            Pulsar(screenManager, Buttons.Back);
            Assert.True(pregunta.IsExiting);
            Assert.DoesNotContain(screenManager.GetScreens(), s => s is MessageBoxScreen && !s.IsExiting);
        }

        [Fact]
        public void TheOlderTitleLeavesTheAOfItsMainMenuToTheMenu()
        {
            // With a gamer signed in and partidacargada already set, the first A on splashscreen
            // opens the main menu.
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            screenManager.Datos.partidacargada = true;
            screenManager.AddScreen(new splashscreen(), null);
            Pulsar(screenManager, Buttons.A);
            Assert.Single(screenManager.GetScreens().OfType<MainMenuScreen>());

            // The second A must reach only the menu: exactly one nivel opens and there is still
            // exactly one main menu, so the title did not act on the same press.
            Pulsar(screenManager, Buttons.A);
            Assert.Single(screenManager.GetScreens().OfType<nivel>());
            Assert.Single(screenManager.GetScreens().OfType<MainMenuScreen>());
        }

        [Fact]
        public void SavedOptionsAndProgressAreLoadedAgainByTheNextProfile()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            perfil datos = Cargado();
            // These five values and event 4 go through SaveGame; the second profile below must
            // read back the same five, in this order, and no other event as done.
            datos.volumenmusica = 2;
            datos.volumensonido = 9;
            datos.tipodia = 2;
            datos.XP = 160;
            datos.camaraescogida = 1;
            datos.eventosterminados[4] = true;
            datos.SaveGame();

            perfil otra = Cargado();
            Assert.True(otra.partidacargada);
            Assert.Equal(new[] { 2, 9, 2, 160, 1 }, new[] { otra.volumenmusica, otra.volumensonido, otra.tipodia, otra.XP, otra.camaraescogida });
            // Range(0, 100) checks the first 100 events; only index 4 may be true.
            Assert.Equal(new[] { 4 }, Enumerable.Range(0, 100).Where(i => otra.eventosterminados[i]));
        }

        [Fact]
        public void WithNoSaveTheProfileLoadsWithNoEventDone()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            perfil datos = new perfil();
            // Event 4 is set before loading, so the assert shows that cargarperfil with no save
            // file clears events rather than leaving them as they were.
            datos.eventosterminados[4] = true;
            datos.cargarperfil(PlayerIndex.One);

            Assert.True(datos.partidacargada);
            Assert.DoesNotContain(true, datos.eventosterminados);
        }

        [Fact]
        public void AGuestIsLoadedAtOnceKeptByTheRaceAndNeverSaved()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Guest", true);
            perfil datos = Cargado();
            Assert.True(datos.partidacargada);
            // The race checks every frame that the same gamer is still signed in.
            datos.cambioperfil();
            // For the same guest cambioperfil must not flag a change, and the profile stays
            // loaded.
            Assert.False(datos.perfilcambiado);
            Assert.True(datos.partidacargada);

            datos.volumenmusica = 1;
            // A guest's SaveGame writes nothing: the game file under containerName and
            // fileName_game does not exist afterwards.
            datos.SaveGame();
            Assert.False(perfil.SaveDevice.FileExists(perfil.containerName, perfil.fileName_game));
        }

        [Fact]
        public void SingleAndLocalMultiplayerOpenTheTrackSelectForOneAndTwoPlayers()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            // numerojugadores starts at 2 so the assert below shows the first entry sets it to 1
            // rather than leaving it.
            screenManager.numerojugadores = 2;
            screenManager.AddScreen(new MainMenuScreen(), PlayerIndex.One);

            Pulsar(screenManager, Buttons.A);
            nivel pistas = Assert.Single(screenManager.GetScreens().OfType<nivel>());
            Assert.Equal(PlayerIndex.One, pistas.ControllingPlayer);
            Assert.Equal(1, screenManager.numerojugadores);

            // The closed track select goes in the next Pulsar's frames, so the single nivel found
            // after DPadDown and A is the one opened by the second entry, which sets two players.
            pistas.ExitScreen();
            Pulsar(screenManager, Buttons.DPadDown);
            Pulsar(screenManager, Buttons.A);
            Assert.Single(screenManager.GetScreens().OfType<nivel>());
            Assert.Equal(2, screenManager.numerojugadores);
        }

        [Fact]
        public void OnTheTrackSelectTheTrialSellsTrackFourAndTrackOneGoesOnToTheRace()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            screenManager.AddScreen(new MainMenuScreen(), PlayerIndex.One);
            Pulsar(screenManager, Buttons.A);
            nivel pistas = screenManager.GetScreens().OfType<nivel>().Single();

            // Three DPadRight presses move from track 1 to track 4, which the trial answers with a
            // message box instead of advancing; B closes it with colormenu still 0 and the track
            // select still open.
            for (int i = 0; i < 3; i++)
                Pulsar(screenManager, Buttons.DPadRight);
            Pulsar(screenManager, Buttons.A);
            Assert.Contains(screenManager.GetScreens(), s => s is MessageBoxScreen);
            Pulsar(screenManager, Buttons.B);
            Assert.Equal(0, screenManager.colormenu);
            Assert.Contains(pistas, screenManager.GetScreens());

            // Three DPadLeft presses come back to track 1, which the trial lets through.
            for (int i = 0; i < 3; i++)
                Pulsar(screenManager, Buttons.DPadLeft);
            // Track, then direction, then vehicle.
            Pulsar(screenManager, Buttons.A);
            Assert.Equal(1, screenManager.colormenu);
            Pulsar(screenManager, Buttons.A);
            Assert.Equal(2, screenManager.colormenu);
            // By the vehicle step the manager holds nivel 1 and tiempo 52 for the race.
            Assert.Equal(new[] { 1, 52 }, new[] { screenManager.nivel, screenManager.tiempo });
            // Only the press: on later frames the loading screen would load the race.
            Frame(screenManager, Buttons.A);
            // That one A on the vehicle step adds a LoadingScreen and takes the track select off
            // the list.
            Assert.Contains(screenManager.GetScreens(), s => s is LoadingScreen);
            Assert.DoesNotContain(pistas, screenManager.GetScreens());
        }

        [Fact]
        public void OnTheVehicleStepTheChosenVehicleIsDrawnInFrontOfThePedestals()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            screenManager.AddScreen(new MainMenuScreen(), PlayerIndex.One);
            Pulsar(screenManager, Buttons.A);
            nivel pistas = screenManager.GetScreens().OfType<nivel>().Single();
            Pulsar(screenManager, Buttons.A);
            Pulsar(screenManager, Buttons.A);

            // Two A presses reached the vehicle step; the screen is drawn straight into the back
            // buffer, which is then read one pixel at a time.
            pistas.Draw(paso);
            // Points where the front vehicle (red) hides its own pedestal and the one behind it.
            foreach (Point punto in new[] { new Point(640, 150), new Point(800, 250) })
            {
                Color[] color = new Color[1];
                screenManager.GraphicsDevice.GetBackBufferData(new Rectangle(punto, new Point(1, 1)), color, 0, 1);
                // A pixel passes only when red exceeds blue by more than 60: R 180 with B 100
                // passes, R 150 with B 100 fails.
                Assert.True(color[0].R > color[0].B + 60, punto + " " + color[0]);
            }
        }

        [Fact]
        public void OptionsChangeLiveBPutsBackTheOpeningValuesAndASavesThem()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            perfil datos = screenManager.Datos;
            screenManager.AddScreen(new options(), PlayerIndex.One);

            // Music up, effects down, time of day down past its first value.
            Pulsar(screenManager, Buttons.DPadRight);
            Pulsar(screenManager, Buttons.DPadDown);
            Pulsar(screenManager, Buttons.DPadLeft);
            Pulsar(screenManager, Buttons.DPadDown);
            Pulsar(screenManager, Buttons.DPadLeft);
            // From 7, 5 and 0, one right takes music to 8, one left takes effects to 4, and one
            // left from the first time-of-day value wraps round to 2; each value changes as soon
            // as its press lands.
            Assert.Equal(new[] { 8, 4, 2 }, new[] { datos.volumenmusica, datos.volumensonido, datos.tipodia });
            Pulsar(screenManager, Buttons.B);
            // B puts back 7, 5 and 0, closes the options and writes no save file.
            Assert.Equal(new[] { 7, 5, 0 }, new[] { datos.volumenmusica, datos.volumensonido, datos.tipodia });
            Assert.Empty(screenManager.GetScreens());
            Assert.False(perfil.SaveDevice.FileExists(perfil.containerName, perfil.fileName_game));

            screenManager.AddScreen(new options(), PlayerIndex.One);
            Pulsar(screenManager, Buttons.DPadRight);
            // A keeps the raised music of 8, closes the screen and saves it, since a freshly
            // loaded profile reads 8 back.
            Pulsar(screenManager, Buttons.A);
            Assert.Empty(screenManager.GetScreens());
            Assert.Equal(8, Cargado().volumenmusica);
        }

        [Fact]
        public void CreditsOpenFromTheMainMenuAndBReturns()
        {
            ScreenManager screenManager = Pantallas();
            MainMenuScreen menu = new MainMenuScreen();
            screenManager.AddScreen(menu, PlayerIndex.One);
            // Three downs select the fourth entry of the main menu, which opens creditos; B then
            // closes only the credits.
            for (int i = 0; i < 3; i++)
                Pulsar(screenManager, Buttons.DPadDown);
            Pulsar(screenManager, Buttons.A);
            creditos creditos = Assert.Single(screenManager.GetScreens().OfType<creditos>());

            Pulsar(screenManager, Buttons.B);
            Assert.True(creditos.IsExiting);
            Assert.False(menu.IsExiting);
        }

        [Fact]
        public void BuyFullGameOpensTheUpsellInTrialAndBReturnsToTheMainMenu()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            MainMenuScreen menu = new MainMenuScreen();
            screenManager.AddScreen(menu, PlayerIndex.One);
            // Four downs select the fifth entry; in trial it opens upsell, and B leaves the main
            // menu as the only screen.
            for (int i = 0; i < 4; i++)
                Pulsar(screenManager, Buttons.DPadDown);
            Pulsar(screenManager, Buttons.A);
            Assert.Single(screenManager.GetScreens().OfType<upsell>());

            Pulsar(screenManager, Buttons.B);
            Assert.Equal(new GameScreen[] { menu }, screenManager.GetScreens());
        }
    }
}
