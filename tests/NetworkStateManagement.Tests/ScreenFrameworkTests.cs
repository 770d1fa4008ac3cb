/*
 * Drives GameScreen, ScreenManager, InputState and LoadingScreen by hand and checks their state
 * after each quarter-second step. Screens are stepped either one at a time through Update or all
 * together through Frame, which updates every screen on the manager's stack and then draws them.
 * Input tests fill InputState's current and last pad and keyboard arrays directly, so no device is
 * read.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// The screen stack's own rules: transitions, leaving the stack, menu input and the loading
    /// screen. The ScreenManager is not initialized, so no content is loaded; screens are driven
    /// one quarter second per frame.
    /// </summary>
    public class ScreenFrameworkTests
    {
        /// <summary>
        /// A bare screen whose only settings are its on and off transition lengths, in seconds.
        /// </summary>
        class Pantalla : GameScreen
        {
            public Pantalla(double on, double off)
            {
                TransitionOnTime = TimeSpan.FromSeconds(on);
                TransitionOffTime = TimeSpan.FromSeconds(off);
            }
        }

        /// <summary>
        /// Zero total time and 0.25 s elapsed; each Update with it moves a transition a quarter
        /// second along.
        /// </summary>
        static readonly GameTime cuarto = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.25));

        /// <summary>
        /// Fetches the screen list again for drawing, because updates may have removed screens from
        /// the stack.
        /// </summary>
        static void Frame(ScreenManager manager)
        {
            foreach (GameScreen screen in manager.GetScreens())
                screen.Update(cuarto, false, false);
            foreach (GameScreen screen in manager.GetScreens())
                screen.Draw(cuarto);
        }

        [Fact]
        public void ScreenComesOnAndGoesHiddenWhenCovered()
        {
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            Pantalla pantalla = new Pantalla(0.5, 0.5);
            manager.AddScreen(pantalla, null);

            // A quarter second into the 0.5 s on transition is halfway, giving an alpha of 127;
            // the second step completes it at 255.
            pantalla.Update(cuarto, false, false);
            Assert.Equal(ScreenState.TransitionOn, pantalla.ScreenState);
            Assert.Equal(127, pantalla.TransitionAlpha);
            pantalla.Update(cuarto, false, false);
            Assert.Equal(ScreenState.Active, pantalla.ScreenState);
            Assert.Equal(255, pantalla.TransitionAlpha);
            Assert.True(pantalla.IsActive);

            // Being covered starts the 0.5 s off transition; two quarter steps end it as Hidden,
            // yet the screen stays on the stack.
            pantalla.Update(cuarto, true, true);
            Assert.Equal(ScreenState.TransitionOff, pantalla.ScreenState);
            Assert.False(pantalla.IsActive);
            pantalla.Update(cuarto, true, true);
            Assert.Equal(ScreenState.Hidden, pantalla.ScreenState);
            Assert.Contains(pantalla, manager.GetScreens());
        }

        [Fact]
        public void ExitRemovesAtOnceWithoutOffTransitionElseAfterIt()
        {
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            Pantalla inmediata = new Pantalla(0, 0);
            Pantalla lenta = new Pantalla(0, 0.5);
            manager.AddScreen(inmediata, null);
            manager.AddScreen(lenta, null);

            // With no off time, ExitScreen removes the screen at once.
            inmediata.ExitScreen();
            Assert.DoesNotContain(inmediata, manager.GetScreens());

            lenta.Update(cuarto, false, false);
            // With a 0.5 s off time, exiting only marks the screen: it is still there after one
            // quarter step and gone after the second.
            lenta.ExitScreen();
            Assert.True(lenta.IsExiting);
            lenta.Update(cuarto, false, false);
            Assert.Equal(ScreenState.TransitionOff, lenta.ScreenState);
            Assert.Contains(lenta, manager.GetScreens());
            lenta.Update(cuarto, false, false);
            Assert.Empty(manager.GetScreens());
        }

        [Fact]
        public void MenuInputSeesOnlyNewPressesOfTheControllingPlayer()
        {
            InputState input = new InputState();
            PlayerIndex jugador;
            // Only player two's pad has A down, and its last state is empty, so the press counts
            // as new.
            input.CurrentGamePadStates[1] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(),
                                                             new GamePadButtons(Buttons.A), new GamePadDPad());

            Assert.True(input.IsMenuSelect(PlayerIndex.Two, out jugador));
            Assert.False(input.IsMenuSelect(PlayerIndex.One, out jugador));
            // With a null player any pad counts, and jugador reports the one that pressed.
            Assert.True(input.IsNewButtonPress(Buttons.A, null, out jugador));
            Assert.Equal(PlayerIndex.Two, jugador);

            // Held since last frame: no longer new.
            input.LastGamePadStates[1] = input.CurrentGamePadStates[1];
            Assert.False(input.IsMenuSelect(null, out jugador));

            // Keyboard: Escape backs out and pauses; J is the controller stand-in's A, not a menu key.
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Escape, Keys.J);
            // Keyboard index 0 belongs to player one.
            Assert.True(input.IsMenuCancel(PlayerIndex.One, out jugador));
            Assert.True(input.IsPauseGame(PlayerIndex.One));
            Assert.False(input.IsMenuSelect(PlayerIndex.One, out jugador));
        }

        [Fact]
        public void LoadingScreenReplacesTheScreensOnceTheyAreGone()
        {
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            Pantalla vieja = new Pantalla(0, 0.5);
            Pantalla nueva = new Pantalla(0, 0);
            manager.AddScreen(vieja, null);
            Frame(manager);

            // The old screen starts exiting, and the new one is not added while the old one
            // remains.
            LoadingScreen.Load(manager, false, PlayerIndex.Three, nueva);
            Assert.True(vieja.IsExiting);
            Frame(manager);
            Assert.Contains(vieja, manager.GetScreens());
            Assert.DoesNotContain(nueva, manager.GetScreens());

            // Four more frames end with nueva alone on the stack, carrying the controlling player
            // given to Load.
            for (int i = 0; i < 4; i++)
                Frame(manager);

            Assert.Equal(new GameScreen[] { nueva }, manager.GetScreens());
            Assert.Equal(PlayerIndex.Three, nueva.ControllingPlayer);
        }
    }
}
