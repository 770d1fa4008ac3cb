/*
 * Drives the gameplay screen's per-frame gamepad rumble, its tunnel-dependent bloom tuning and its
 * rendering. gestionVibracion makes several SetVibration calls in one pass, and the last one that
 * runs decides the motors. gestionbloom eases the Menu bloom preset darker inside tunnels and
 * flashes it back on exit. Draw clears the target, wraps one or two dibujarescena views in the
 * bloom pass, then draws the 2D layer and the transition fade. Fields such as ladovib1, salto1,
 * vibsalto and cambio carry state from one frame to the next.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

using InstancedModelSample;
using carrera;

#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Later checks override earlier ones. With totalfuerzas length 25, caida 3 and cabeceo
        /// 0.6, the motors end at (0, 0.2), because the pitch check runs after the crash check. At
        /// a length of exactly 20, neither the rough-road block nor the final silencing check runs.
        /// </summary>
        void gestionVibracion(PlayerIndex jugador, int bici)
        {

            //convierte en cosquillas y pequeñas vibraciones en el pad el sentimiento de estar conduciendo por caminos rotos
            if (Coche[bici].totalfuerzas.Length() > 20)
            {
                // Values run from 0 to 11, so the right motor gets a kick on one call in twelve.
                // Through ladovib1, the next call then kicks the left motor once, which gives
                // alternating ticks.
                int lado = random.Next(0, 12);

                if (lado == 0)
                {
                    GamePad.SetVibration(jugador, 0, .5f);
                    ladovib1 = true;
                }
                else if (ladovib1)
                {
                    GamePad.SetVibration(jugador, .5f, 0);
                    ladovib1 = false;
                }
                else
                {
                    GamePad.SetVibration(jugador, 0, 0);

                }
                // Reads the pad of jugador: pad1 for the first player, pad2 for the second.
                if ((jugador == ScreenManager.Datos.jugadorbase ? pad1 : pad2).Buttons.X == ButtonState.Pressed)
                {
                    // The X-button rumble only overrides the rough-road pattern while stamina is
                    // above 10.
                    if (Coche[bici].stamina > 10)
                    {
                        GamePad.SetVibration(jugador, 0, .4f);
                    }

                }
            }
            //vibración final cuando se ha chocado
            if (Coche[bici].caida > 2)
            {
                // A caida above 2 gives full rumble on both motors, and the value 2 stops it.
                GamePad.SetVibration(jugador, 1, 1);
            }
            else if (Coche[bici].caida == 2)
            {
                GamePad.SetVibration(jugador, 0, 0);
            }

            //vibración proporcional a lo fuerte que se va de cabeza
            if (Coche[bici].cabeceo > .2f)
            {
                // Rumble grows with pitch. A cabeceo of 0.6 gives 0.2 on the right motor, and the
                // negative branch mirrors this with the sign flipped.
                GamePad.SetVibration(jugador, 0, Coche[bici].cabeceo / 3);
            }
            if (Coche[bici].cabeceo < -.2f)
            {
                GamePad.SetVibration(jugador, 0, Coche[bici].cabeceo * -1 / 3);
            }




            //vibración en al aire
            if (Coche[bici].altura.Y > 10)
            {
                // High in the air (Y above 10) the pad is silent. Between 1 and 10 it rumbles
                // fully, and vibsalto is reset to 10 on every call.
                GamePad.SetVibration(jugador, 0, 0);
                salto1 = true;
            }
            else if (Coche[bici].altura.Y > 1)
            {
                GamePad.SetVibration(jugador, 1, 1);
                salto1 = true;
                vibsalto = 10;
            }

            // Once salto1 is set, vibsalto is decremented on each call. When it reaches 0 the
            // motors stop and the flag clears, so the jump rumble lasts about ten calls after the
            // car drops to 1 or below.
            if (salto1)
            {
                if (vibsalto == 0)
                {
                    GamePad.SetVibration(jugador, 0, 0);
                    salto1 = false;
                }
                else
                    vibsalto--;
            }

            //sin vibración con ia
            if (Coche[bici].IA)
            {
                // AI-driven cars, an inactive screen and an exiting screen all force silence,
                // whatever was set above.
                GamePad.SetVibration(jugador, 0, 0);
            }

            // secciones en las que no habrá vibración
            if (!IsActive)
            {
                GamePad.SetVibration(jugador, 0, 0);
            }
            if (IsExiting)
            {
                GamePad.SetVibration(jugador, 0, 0);
            }

            if (Coche[bici].totalfuerzas.Length() < 20)
            {
                GamePad.SetVibration(jugador, 0, 0);
            }
        }


        /// <summary>
        /// Tunnel-based darkening runs only when tipocielo is not 5 and there is one player. The
        /// fixed blur, intensity and saturation values at the end are written on every call.
        /// </summary>
        void gestionbloom()
        {
            if (ScreenManager.tipocielo != 5)
            {
                if (ScreenManager.numerojugadores == 1)          //Si hay sólo 1 jugador, podemos hacer este efecto que atenúa la luz cuando entramos en un túnel.
                {
                    // Car 0 is the default. In a network session the last car flagged local is
                    // used.
                    int lado = Coche[0].puntocercano;

                    if (networkSession != null)
                    {
                        int pos = 0;
                        for (int i = 0; i < Coche.Length; i++) { if (Coche[i].local) pos = i; }
                        lado = Coche[pos].puntocercano;
                    }


                    // In perspective 3 the tunnel test uses the camera's puntoculling instead of
                    // the car's nearest point. That value indexes listatunel, so it must be in
                    // range.
                    if (camera1.perspectiva == 3) //Si es un efecto de cámara perspectiva (gesto dedo índice-lado,)
                        lado = camera1.puntoculling; //El punto para comprobar si estamos en el túnel no sera el del coche sino el de lugar al que hemos "mirado" con el dedo.

                    if (listatunel[lado]) // <-- comprobamos si el lado actual está en la lista de los lados que se consideran "túnel"
                    {
                        //Entramos en el túnel.
                        if (BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BaseIntensity > .65f)
                        {
                            // Each call moves the preset by 0.03. Intensity goes down to about
                            // 0.65 (from 1.0 it stops at 0.64 after 12 calls), and the threshold
                            // goes up toward 0.95.
                            BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BaseIntensity -= .03f;
                        }
                        if (BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BloomThreshold < .95f)
                        {
                            BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BloomThreshold += .03f;
                        }

                        // cambio records that a tunnel was entered, so the exit flash below runs
                        // once the car leaves it.
                        cambio = true;
                    }
                    else
                    {
                        //Salimos del túnel.

                        if (BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BaseIntensity > 1)
                        {
                            // Outside a tunnel, intensity above 1 eases back down 0.03 per call.
                            BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BaseIntensity -= .03f;
                        }
                        if (BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BloomThreshold < .75f)
                        {
                            BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BloomThreshold += .03f;
                        }

                        // Exit flash: the threshold drops 0.06 per call until it is at or below
                        // 0.3, and intensity climbs 0.2 while under 1.8. Once the threshold is
                        // under 0.75, the +0.03 above also runs, so the net drop is 0.03. For
                        // example, intensity 0.64 reaches 1.84 after 6 calls, then eases back
                        // toward 1.
                        if (cambio)
                        {
                            if (BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BloomThreshold > .3f)
                            {

                                BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BloomThreshold -= .06f;
                                if (BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BaseIntensity < 1.8f)
                                {
                                    BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BaseIntensity += .2f;
                                }
                            }
                            else
                            {
                                cambio = false;
                            }
                        }
                    }
                }
            }
            // These values are reapplied every call, so changes made to them elsewhere do not
            // persist.
            BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BlurAmount = 8;
            BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BloomIntensity = 1.55f;
            BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BloomSaturation = 2.7f;
            BloomPostprocess.BloomSettings.PresetSettings[(int)BloomPostprocess.BloomPresets.Menu].BaseSaturation = 1.2f;

        }


        //--------------------------- DIBUJAMOS ------------------------------
        public override void Draw(GameTime gameTime)
        {

            // The full viewport is restored first so that Clear covers the whole target, not just
            // the last split-screen half.
            ScreenManager.GraphicsDevice.Viewport = defaultViewport;

            // dibujoframe is reset each frame, and again before the lower view, so every car is
            // drawn in both halves.
            for (int i = 0; i < Coche.Length; i++)
            {
                Coche[i].dibujoframe = true;
            }
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, new Color(40, 69, 32), 0, 0);
            // Scene drawing must stay between BeginDraw and bloom.Draw so that it is captured by
            // the post-process.
            ScreenManager.bloom.BeginDraw();

            spriteBatch = ScreenManager.SpriteBatch;


            if (ScreenManager.numerojugadores == 2)
            {

                ScreenManager.GraphicsDevice.Viewport = upViewport;

                // Split screen: player 0 is drawn in the upper viewport with camera1, and player 1
                // below with camera2.
                dibujarescena(gameTime, halfprojectionMatrix1, halfprojectionMatrix2, camera1.vista, 0);


                for (int i = 0; i < Coche.Length; i++)
                {
                    Coche[i].dibujoframe = true;
                }



                ScreenManager.GraphicsDevice.Viewport = downViewport;

                dibujarescena(gameTime, halfprojectionMatrix1, halfprojectionMatrix2, camera2.vista, 1);

            }
            else
            {



                // Offline, car 0 drives the crash glow: blendAmount is 200 while caida is above 0
                // and 35 otherwise, and a replay always forces 35.
                if (networkSession == null)
                {
                    if (Coche[0].caida > 0)
                    {
                        ScreenManager.bloom.blendAmount = 200;
                    }
                    else ScreenManager.bloom.blendAmount = 35;

                    if (replay)
                    {
                        ScreenManager.bloom.blendAmount = 35;

                    }

                }
                else
                {

                    int pos = 0;
                    // Online, the last local car supplies the crash glow, and its llegada flag
                    // turns on the finish interface.
                    for (int i = 0; i < Coche.Length; i++) { if (Coche[i].local) pos = i; }


                    if (Coche[pos].caida > 0)//<-- calor por caída.
                    {
                        ScreenManager.bloom.blendAmount = 200;
                    }
                    else ScreenManager.bloom.blendAmount = 35;

                    if (Coche[pos].llegada)//<-- información llegada.
                    {
                        Interfaz.fin = true;
                        interfazon = true;
                    }

                    if (replay)
                    {
                        ScreenManager.bloom.blendAmount = 35;

                    }
                }








                // The single view uses camera1's normal and long projections.
                dibujarescena(gameTime, camera1.proyeccion, camera1.proyeccionlarga, camera1.vista, 0);
            }


            ScreenManager.bloom.Draw(gameTime);

            frameCounter++;

            //texto

            if (IsActive)
            {
                // The 2D layer is drawn after the bloom pass, on top of the processed image, and
                // only while the screen is active.
                dibujar2d(spriteBatch, gameTime);
            }



            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }



    }
}
