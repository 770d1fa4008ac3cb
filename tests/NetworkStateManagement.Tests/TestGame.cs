using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// Tests share one Game (SDL allows one window per process); xunit runs them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// A window and GraphicsDevice for tests that need one (run under Xvfb), with Content
    /// rooted at the game's Content folder copied next to the tests.
    /// </summary>
    public sealed class TestGame : Game
    {
        static TestGame instance;
        public readonly GraphicsDeviceManager Graphics;

        TestGame()
        {
            Graphics = new GraphicsDeviceManager(this);
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        /// <summary>The shared game, with its device created and its components cleared.</summary>
        public static TestGame Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TestGame();
                    instance.RunOneFrame();
                }
                instance.Components.Clear();
                return instance;
            }
        }

        /// <summary>
        /// Input with a new press of one key on one player's keyboard, such as Enter (the A of the
        /// menus) or Escape (B).
        /// </summary>
        public static InputState Pulsar(PlayerIndex jugador, Keys tecla)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[(int)jugador] = new KeyboardState(tecla);
            return input;
        }

        /// <summary>Runs the components for the given number of frames.</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                RunOneFrame();
        }
    }
}
