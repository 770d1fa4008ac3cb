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
    /// The title, the profile and its save, and the main menu. Each test saves into a fresh
    /// XDG_DATA_HOME and signs its gamer out at the end.
    /// </summary>
    public class ProfileMenuTests : IDisposable
    {
        public ProfileMenuTests()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "perfil-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", carpeta);
            perfil.SaveDevice = new SharedSaveDevice();
        }

        public void Dispose()
        {
            SignedInGamer.SignOut(PlayerIndex.One);
        }

        static ScreenManager Pantallas()
        {
            TestGame game = TestGame.Instance;
            ScreenManager screenManager = new ScreenManager(game);
            game.Components.Add(screenManager);
            return screenManager;
        }

        static perfil Cargado()
        {
            perfil datos = new perfil();
            datos.cargarperfil(PlayerIndex.One);
            return datos;
        }

        [Fact]
        public void StartOnTheTitleLoadsTheSignedInProfileAndOpensTheMainMenu()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            screenManager.AddScreen(new newsplash(), null);
            // What a Start press on pad One sets.
            screenManager.Datos.cargando = true;
            ((TestGame)screenManager.Game).Frames(3);

            Assert.True(screenManager.Datos.partidacargada);
            Assert.Equal("Player1", screenManager.Datos.gamertag);
            GameScreen menu = Assert.Single(screenManager.GetScreens(), s => s is MainMenuScreen);
            Assert.Equal(PlayerIndex.One, menu.ControllingPlayer);
            Assert.DoesNotContain(screenManager.GetScreens(), s => s is newsplash);
        }

        [Fact]
        public void WithNobodySignedInAndNoControllerToSignInStartMustBePressedAgain()
        {
            perfil datos = new perfil();
            datos.cargando = true;
            datos.cargarperfil(PlayerIndex.One);

            Assert.False(datos.cargando);
            Assert.False(datos.perfilcargado);
        }

        [Fact]
        public void SavedOptionsAndProgressAreLoadedAgainByTheNextProfile()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            perfil datos = Cargado();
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
            Assert.Equal(new[] { 4 }, Enumerable.Range(0, 100).Where(i => otra.eventosterminados[i]));
        }

        [Fact]
        public void WithNoSaveTheProfileLoadsWithTheDefaults()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            perfil datos = Cargado();

            Assert.True(datos.partidacargada);
            Assert.Equal(new[] { 7, 5, 0, 0 }, new[] { datos.volumenmusica, datos.volumensonido, datos.tipodia, datos.XP });
            Assert.DoesNotContain(true, datos.eventosterminados);
        }

        [Fact]
        public void AGuestIsLoadedAtOnceAndNeverSaved()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Guest", true);
            perfil datos = Cargado();
            Assert.True(datos.partidacargada);

            datos.volumenmusica = 1;
            datos.SaveGame();
            Assert.False(perfil.SaveDevice.FileExists(perfil.containerName, perfil.fileName_game));
        }

        [Fact]
        public void SinglePlayerOpensTheTrackSelectForOnePlayer()
        {
            SignedInGamer.SignIn(PlayerIndex.One, "Player1", false);
            ScreenManager screenManager = Pantallas();
            screenManager.numerojugadores = 2;
            MainMenuScreen menu = new MainMenuScreen();
            screenManager.AddScreen(menu, PlayerIndex.One);

            // Enter on the first entry, Single Player.
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Enter);
            menu.HandleInput(input);

            Assert.Contains(screenManager.GetScreens(), s => s is nivel && s.ControllingPlayer == PlayerIndex.One);
            Assert.Equal(1, screenManager.numerojugadores);
        }
    }
}
