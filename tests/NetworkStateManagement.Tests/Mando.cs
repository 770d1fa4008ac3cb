using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// A controller on PlayerIndex.One for the screens that read GamePad.GetState themselves: an
    /// SDL virtual game controller whose buttons a test holds down, passed to MonoGame through its
    /// SDL event loop.
    /// </summary>
    static class Mando
    {
        const string Sdl = "libSDL2-2.0.so.0";

        // In SDL game controller button order.
        static readonly Buttons[] botones =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        static IntPtr joystick = IntPtr.Zero;

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        /// <summary>
        /// Holds down the given buttons and lets go of the others; GamePad.GetState sees them at once.
        /// </summary>
        public static void Pulsar(params Buttons[] pulsados)
        {
            TestGame game = TestGame.Instance;
            if (joystick == IntPtr.Zero)
                joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, botones.Length, 0));
            for (int i = 0; i < botones.Length; i++)
                SDL_JoystickSetVirtualButton(joystick, i, Array.IndexOf(pulsados, botones[i]) >= 0 ? (byte)1 : (byte)0);

            object platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
        }
    }
}
