// Stand-in for an Xbox 360 controller on machines that have none: an SDL2 virtual game controller
// fed from the keyboard, which MonoGame then reports as a connected pad (PlayerIndex.One).
// Keys: left stick W/A/S/D, right stick T/F/G/H, A=J B=K X=U Y=I, Start=N Back=B Guide=M,
// LB=Q RB=E LT=Z RT=C, stick clicks R and V, DPad NumPad 8/2/4/6.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Input
{
    internal static class VirtualGamePad
    {
        const string Sdl = "libSDL2-2.0.so.0";
        const int GameControllerType = 1;
        const short AxisMin = -32768;
        const short AxisMax = 32767;

        // In SDL game controller button order: A, B, X, Y, Back, Guide, Start, LeftStick,
        // RightStick, LeftShoulder, RightShoulder, DPadUp, DPadDown, DPadLeft, DPadRight.
        static readonly Keys[] buttonKeys =
        {
            Keys.J, Keys.K, Keys.U, Keys.I, Keys.B, Keys.M, Keys.N, Keys.R,
            Keys.V, Keys.Q, Keys.E, Keys.NumPad8, Keys.NumPad2, Keys.NumPad4, Keys.NumPad6
        };

        static IntPtr joystick = IntPtr.Zero;

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_NumJoysticks();

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr SDL_GetError();

        /// <summary>
        /// Attaches the virtual controller unless a real one is there. On failure there is just
        /// no pad.
        /// </summary>
        internal static void Attach()
        {
            if (joystick != IntPtr.Zero)
                return;
            try
            {
                if (SDL_NumJoysticks() > 0)
                    return;
                int index = SDL_JoystickAttachVirtual(GameControllerType, 6, buttonKeys.Length, 0);
                if (index >= 0)
                    joystick = SDL_JoystickOpen(index);
                if (joystick == IntPtr.Zero)
                    Console.Error.WriteLine("Virtual game pad: " + Marshal.PtrToStringAnsi(SDL_GetError()));
            }
            catch (Exception e)
            {
                joystick = IntPtr.Zero;
                Console.Error.WriteLine("Virtual game pad: " + e.Message);
            }
        }

        /// <summary>
        /// Sets the pad from the keys held now; the game sees it on its next frame.
        /// </summary>
        internal static void Feed()
        {
            if (joystick == IntPtr.Zero)
                return;
            KeyboardState keys = Keyboard.GetState();
            for (int i = 0; i < buttonKeys.Length; i++)
                SDL_JoystickSetVirtualButton(joystick, i, keys.IsKeyDown(buttonKeys[i]) ? (byte)1 : (byte)0);

            // SDL's stick Y grows downwards.
            SDL_JoystickSetVirtualAxis(joystick, 0, Axis(keys, Keys.A, Keys.D));
            SDL_JoystickSetVirtualAxis(joystick, 1, Axis(keys, Keys.W, Keys.S));
            SDL_JoystickSetVirtualAxis(joystick, 2, Axis(keys, Keys.F, Keys.H));
            SDL_JoystickSetVirtualAxis(joystick, 3, Axis(keys, Keys.T, Keys.G));
            SDL_JoystickSetVirtualAxis(joystick, 4, keys.IsKeyDown(Keys.Z) ? AxisMax : AxisMin);
            SDL_JoystickSetVirtualAxis(joystick, 5, keys.IsKeyDown(Keys.C) ? AxisMax : AxisMin);
        }

        static short Axis(KeyboardState keys, Keys negative, Keys positive)
        {
            int value = (keys.IsKeyDown(positive) ? 1 : 0) - (keys.IsKeyDown(negative) ? 1 : 0);
            return value < 0 ? AxisMin : value > 0 ? AxisMax : (short)0;
        }
    }
}
