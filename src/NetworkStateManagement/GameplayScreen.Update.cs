/*
 * Advances the race screen by one frame. While the race runs it reads both pads, trades data with
 * the network session, drives car physics and AI pacing, and appends samples of each car to the
 * listaA–listaG replay lists. When Interfaz.finalcuentaatras reaches 1 it awards points and XP,
 * sets replay and plays those lists back: human cars frame by frame, computer cars blended between
 * every tenth sample. In both phases it moves the trackside cameras, places 3D audio, recomputes
 * rankings and loads the next screen. pad1 and oldpad1 detect new presses, so oldpad1 is written
 * last.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace NetworkStateManagement
{
    public partial class GameplayScreen : GameScreen
    {
        #region Updating
        /// <summary>
        /// Order inside matters. Network exchange and input come first, then the race or replay
        /// step, then cameras, audio and rankings. The previous-pad copies are written at the very
        /// end, so every press check in between compares this frame with the last.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Runs the base GameScreen update first, so IsActive and IsExiting, which are read
            // throughout the rest of the method, already reflect this frame's transition state.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Both pads are read every frame, even in single-player. Datos2.jugadorbase only
            // chooses which controller feeds pad2, which drives the second car offline and
            // camera2.
            pad1 = GamePad.GetState(ScreenManager.Datos.jugadorbase);
            pad2 = GamePad.GetState(ScreenManager.Datos2.jugadorbase);
            // cambioperfil sets perfilcambiado when the profile behind Datos changes. The flag is
            // cleared before loading, so the return to the background screen is requested once
            // rather than on every following frame.
            ScreenManager.Datos.cambioperfil();
            if (ScreenManager.Datos.perfilcambiado)
            {
                ScreenManager.Datos.perfilcambiado = false;
                LoadingScreen.Load(ScreenManager, true, ScreenManager.Datos.jugadorbase, new BackgroundScreen());
            }
            // The second profile is only watched in two-player games. A change there also sets
            // saliendomultiplayer before returning to the background screen, and the load still
            // passes the first player's controller index.
            if (ScreenManager.numerojugadores == 2)
            {
                ScreenManager.Datos2.cambioperfil();
                if (ScreenManager.Datos2.perfilcambiado)
                {
                    ScreenManager.saliendomultiplayer = true;
                    ScreenManager.Datos2.perfilcambiado = false;
                    LoadingScreen.Load(ScreenManager, true, ScreenManager.Datos.jugadorbase, new BackgroundScreen());
                }
            }
            // Network traffic is skipped once the screen is exiting, so nothing is sent or read
            // while the screen is being removed.
            if (networkSession != null)
            {
                if (!IsExiting)
                {
                    // frameespera limits outgoing game packets to every second frame. After a send
                    // it is 2, the next frame lowers it to 1, and the frame after that sends again
                    // and resets it. Incoming data is read on every frame.
                    if (frameespera > 1)
                    {
                        frameespera--;
                    }
                    else
                    {
                        enviodatosjuego(networkSession, Coche, gameTime);
                        frameespera = 2;
                    }
                    recepciondatos(networkSession, Coche, gameTime);
                    if (inicio.TotalSeconds != 0)
                    {
                        enviodatosinicio(networkSession, Coche);
                    }
                }
            }
            // Water surfaces animate on every frame, even while the screen is inactive or covered,
            // because this loop sits outside the IsActive check.
            for (int i = 0; i < water.Length; i++)
            {
                water[i].Update(gameTime);
            }
            // Y toggles interfazon only during the replay, and only on the frame the button goes
            // down, detected by comparing with oldpad1 from the previous frame.
            if (pad1.IsButtonDown(Buttons.Y))
            {
                if (oldpad1.IsButtonUp(Buttons.Y))
                {
                    if (replay)
                    {
                        if (interfazon)
                            interfazon = false;
                        else
                            interfazon = true;
                    }
                }
            }
            // Rumble is handled only during the race. Offline, car 0 maps to the first controller
            // and, in split-screen, car 1 maps to the second. Online, the last car flagged local
            // is found and its rumble goes to the first controller.
            if (replay == false)
            {
                if (networkSession == null)
                {
                    if (ScreenManager.numerojugadores == 1)
                    {
                        gestionVibracion(ScreenManager.Datos.jugadorbase, 0);
                    }
                    if (ScreenManager.numerojugadores == 2)
                    {
                        gestionVibracion(ScreenManager.Datos.jugadorbase, 0);
                        gestionVibracion(ScreenManager.Datos2.jugadorbase, 1);
                    }
                }
                else
                {
                    int pos = 0;
                    for (int i = 0; i < Coche.Length; i++)
                    {
                        if (Coche[i].local)
                            pos = i;
                    }
                    gestionVibracion(ScreenManager.Datos.jugadorbase, pos);
                }
            }

            // Everything up to the matching else requires the screen to be active. When it is not,
            // the simulation, replay, cameras and audio freeze, and only the engine cues are
            // paused.
            if (IsActive)
            {
                // Frame-rate meter: once more than a second has piled up, one second is removed
                // and the remainder is kept. frameCounter, counted up to that point, becomes
                // frameRate and is then reset.
                elapsedTime += gameTime.ElapsedGameTime;

                if (elapsedTime > TimeSpan.FromSeconds(1))
                {
                    elapsedTime -= TimeSpan.FromSeconds(1);
                    frameRate = frameCounter;
                    frameCounter = 0;
                }
                if (replay == false)
                {
                    // Per-car race step: physics, slider scoring, then either overtake bonus time
                    // in mode 4 or AI pacing in other modes, and finally the chosen camera views
                    // are stored.
                    for (int i = 0; i < Coche.Length; i++)
                    {

                        // Los coches solo se actualizan cuando han pasado el punto 50 y cuando la
                        // cuenta atrás ha terminado
                        if (Coche[i].puntocercano > 50)
                        {
                            // inicio is the start countdown. Physics waits until it reaches zero
                            // or below.
                            if (inicio.TotalSeconds <= 0)
                            {
                                if (networkSession == null)
                                {
                                    // Offline, car 0 takes pad1 and every other car takes pad2.
                                    // The track heading passed in is the vector from road point
                                    // puntocercano−20 to puntocercano. The check on point 50 keeps
                                    // that lower index at 31 or more.
                                    if (i == 0)
                                    {
                                        Coche[i].fisica(pad1, colision.containedPolys[Coche[i].puntocercano].verts - colision.containedPolys[Coche[i].puntocercano - 20].verts, colision.angulos[Coche[i].puntocercano], gameTime, Colisionobjetos.bandera,
                                            Colisionobjetos.puntobandera, colision.carretera);
                                    }
                                    else
                                    {
                                        Coche[i].fisica(pad2, colision.containedPolys[Coche[i].puntocercano].verts - colision.containedPolys[Coche[i].puntocercano - 20].verts, colision.angulos[Coche[i].puntocercano], gameTime, Colisionobjetos.bandera,
                                            Colisionobjetos.puntobandera, colision.carretera);
                                    }
                                }
                                else
                                {
                                    // Online, every car runs fisica with pad1. Cars not flagged
                                    // local are then moved toward their received state by
                                    // UpdateRemote, which is given framesBetweenPackets.
                                    Coche[i].fisica(pad1, colision.containedPolys[Coche[i].puntocercano].verts - colision.containedPolys[Coche[i].puntocercano - 20].verts, colision.angulos[Coche[i].puntocercano], gameTime, Colisionobjetos.bandera,
                                            Colisionobjetos.puntobandera, colision.carretera);
                                    if (!Coche[i].local)
                                    {
                                        Coche[i].UpdateRemote(framesBetweenPackets, true);
                                    }
                                }
                                // El contador para la puntación en el modo slider hay que comprobarlo por
                                // separado, ya que los coches se mueven hacia delante.
                                if (ScreenManager.tipocarrera == 5)
                                {
                                    // Slider scoring starts only once finalcuentaatras is 0.
                                    // tiempolider counts updates, and every 300th update pays
                                    // points and restarts the count.
                                    if (Interfaz.finalcuentaatras == 0)
                                    {
                                        Coche[i].tiempolider++;
                                        if (Coche[i].tiempolider == 300)
                                        {
                                            // The leader earns 15 and every other car earns 13
                                            // minus its ranking: 2nd gets 11, 5th gets 8 and 12th
                                            // gets 1. For car 0 the award is also copied into
                                            // lidpuntos, with lidtiempo set to 15.
                                            if (Coche[i].ranking == 1)
                                            {
                                                Coche[i].puntoslider = Coche[i].puntoslider + 15;
                                                if (i == 0)
                                                {
                                                    lidpuntos = 15;
                                                    lidtiempo = 15;
                                                }
                                            }
                                            else
                                            {
                                                Coche[i].puntoslider = Coche[i].puntoslider + 13 - Coche[i].ranking;
                                                if (i == 0)
                                                {
                                                    lidpuntos = 13 - Coche[i].ranking;
                                                    lidtiempo = 15;
                                                }
                                            }
                                            Coche[i].tiempolider = 0;
                                        }
                                    }
                                }
                            }
                        }
                        // Mode 4: the first time car 0 has a lower road point than rival i, that
                        // rival counts as passed, since a lower index is further along, as the
                        // rankings below also assume. While finalcuentaatras is 0, this adds
                        // sumatiempo to the countdown, records it in diferencia and sets
                        // tiempomensaje to 75.
                        if (ScreenManager.tipocarrera == 4)
                        {
                            if (i > 0)
                            {
                                if (Coche[i].adelantado == false)
                                {
                                    if (Coche[0].puntocercano < Coche[i].puntocercano)
                                    {
                                        if (Interfaz.finalcuentaatras == 0)
                                        {
                                            Coche[i].adelantado = true;
                                            Interfaz.tiempomensaje = 75;
                                            Interfaz.cuentaatras = Interfaz.cuentaatras + Interfaz.sumatiempo;
                                            Interfaz.diferencia = Interfaz.sumatiempo;
                                        }
                                    }
                                }
                                else
                                {
                                    // Once a passed rival drops more than 10 points behind, it is
                                    // put back 150 points ahead of the player on the road
                                    // centreline. Below point 150 (past the finish) there is no
                                    // road that far ahead, so the rival is left where it is.
                                    if (Coche[0].puntocercano >= 150 && Coche[0].puntocercano + 10 < Coche[i].puntocercano)
                                    {
                                        // Clearing adelantado lets this rival be passed, and pay
                                        // sumatiempo, once more. Example: with the player at 400
                                        // and the rival at 420, the rival is moved to point 250.
                                        Coche[i].adelantado = false;
                                        Coche[i].puntocercano = Coche[0].puntocercano - 150;
                                        Coche[i].posicioncoche = (colision.containedPolys[Coche[i].puntocercano].verts + colision.containedPolys2[Coche[i].puntocercano].verts) / 2;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Si se juega en modo historia modificamos la aceleración de la 
                            // IA respecto al punto más cercano del jugador humano.
                            if (networkSession == null && ScreenManager.numerojugadores == 1)
                            {
                                // Story-mode pacing: resta is added to each AI car's base
                                // acceleration. Cars behind the player are pushed to catch up, and
                                // cars ahead are held back.
                                float resta = 0.0f;
                                // A gap of 5 points or less in either direction leaves resta at 0.
                                // Beyond that it is 0.06 per point, clamped to ±0.45. Example: an
                                // AI 20 points behind gives 1.2, clamped to 0.45; an AI 10 points
                                // ahead gives −0.6, clamped to −0.45.
                                if (Coche[i].puntocercano - Coche[0].puntocercano > 5 || Coche[i].puntocercano - Coche[0].puntocercano < -5)
                                {
                                    resta = (Coche[i].puntocercano - Coche[0].puntocercano) * 0.06f;
                                }
                                if (resta < -0.45f)
                                    resta = -0.45f;
                                if (resta > 0.45f)
                                    resta = 0.45f;
                                // variabilidad lowers each car's result by 0.04 per unit, so cars
                                // differ even at the same gap. Example: resta 0.45 with
                                // variabilidad 3 becomes 0.33.
                                resta = resta - 0.04f*Coche[i].variabilidad;
                                if (Coche[i].ordenador == true)
                                {
                                    // Computer cars below point 300 that are ahead of the player,
                                    // or at most 5 points behind, lose a further 0.1.
                                    if (Coche[i].puntocercano < 300 && Coche[i].puntocercano - 5 < Coche[0].puntocercano)
                                    {
                                        resta = resta - 0.1f;
                                    }
                                }

                                // Only cars flagged IA receive the new acceleration, with resta
                                // floored at −0.5. Example: −0.45 − 0.12 − 0.1 = −0.67, which is
                                // floored to −0.5 before aceleracionbase is added.
                                if (Coche[i].IA == true)
                                {
                                    if (resta < -0.5f)
                                        resta = -0.5f;
                                    Coche[i].aceleracion = resta + Coche[i].aceleracionbase;
                                }
                            }
                        }
                        // The current camera views are copied into the profile data on each pass
                        // of the car loop. Split-screen also stores camera2's view in the second
                        // profile.
                        if (!(ScreenManager.numerojugadores == 2))
                        {
                            ScreenManager.Datos.camaraescogida = camera1.perspectiva;
                        }
                        else
                        {
                            ScreenManager.Datos.camaraescogida = camera1.perspectiva;
                            ScreenManager.Datos2.camaraescogida = camera2.perspectiva;
                        }
                    }
                    // finalcuentaatras == 1 marks the end of the race. This block runs once,
                    // because it sets replay and sits inside the replay == false branch.
                    if (Interfaz.finalcuentaatras == 1)
                    {
                        // Only the host calls EndGame, and it sets lobby first. The session moving
                        // to the Lobby state is what, further down, sends every peer back to the
                        // lobby screen.
                        if (networkSession != null)
                        {
                            if (networkSession.SessionState == NetworkSessionState.Playing)
                            {
                                if (networkSession.IsHost)
                                {
                                    ScreenManager.lobby = true;
                                    networkSession.EndGame();
                                }
                            }
                        }
                        // With replay set, physics, scoring, pacing and recording stop from the
                        // next frame, and the playback branch takes over.
                        replay = true;
                        // Championship points by finishing position are 20, 16, 12 and 10 for 1st
                        // to 4th, then 14 minus the position, so 5th gets 9 and 12th gets 2.
                        // clasificacion is indexed by car slot.
                        for (int i = 0; i < Coche.Length; i++)
                        {
                            if (Coche[i].ranking == 1)
                            {
                                ScreenManager.clasificacion[i] = ScreenManager.clasificacion[i] + 20;
                            }
                            else if (Coche[i].ranking == 2)
                            {
                                ScreenManager.clasificacion[i] = ScreenManager.clasificacion[i] + 16;
                            }
                            else if (Coche[i].ranking == 3)
                            {
                                ScreenManager.clasificacion[i] = ScreenManager.clasificacion[i] + 12;
                            }
                            else if (Coche[i].ranking == 4)
                            {
                                ScreenManager.clasificacion[i] = ScreenManager.clasificacion[i] + 10;
                            }
                            else
                            {
                                ScreenManager.clasificacion[i] = ScreenManager.clasificacion[i] + 14 - Coche[i].ranking;
                            }
                        }
                        // Championship mode pays XP only after the last race of the series. serie
                        // is zero-based, so the last race is the one where serie + 1 equals
                        // listanivel.Length.
                        if (ScreenManager.tipocarrera == 1)
                        {
                            if (ScreenManager.serie + 1 == ScreenManager.listanivel.Length)
                            {
                                // posfinal counts down from 12, dropping by one for each rival
                                // with strictly fewer points than car 0. Ties do not improve the
                                // player's position.
                                int posfinal = 12;
                                for (int i = 1; i < Coche.Length; i++)
                                {
                                    if (ScreenManager.clasificacion[i] < ScreenManager.clasificacion[0])
                                    {
                                        posfinal--;
                                    }
                                }
                                // XP scales with the series length. Example with three races:
                                // posfinal 2 gives (180 − 30) × 3 = 450, a win gives 200 × 3 =
                                // 600, and posfinal 12 gives 0.
                                if (posfinal == 1)
                                {
                                    Interfaz.XP = 200 * (ScreenManager.listanivel.Length);
                                }
                                else
                                {
                                    Interfaz.XP = (180 - posfinal * 15) * (ScreenManager.listanivel.Length);
                                }
                            }
                        }
                        else
                        {
                            // Mode 3 uses race position: 1st gets 200, otherwise 180 − 15 ×
                            // position, so 3rd gets 135 and 12th gets 0. Mode 5 applies the same
                            // rule to rankingpuntos, the points order.
                            if (ScreenManager.tipocarrera == 3)
                            {
                                if (Coche[0].ranking == 1)
                                {
                                    Interfaz.XP = 200;
                                }
                                else
                                {
                                    Interfaz.XP = 180 - (Coche[0].ranking * 15);
                                }
                            }
                            else
                            {
                                if (ScreenManager.tipocarrera == 5)
                                {
                                    if (Coche[0].rankingpuntos == 1)
                                    {
                                        Interfaz.XP = 200;
                                    }
                                    else
                                    {
                                        Interfaz.XP = 180 - (Coche[0].rankingpuntos * 15);
                                    }
                                }
                            }
                        }
                        // Replay setup: the interface is shown, fin is set, and both cameras
                        // switch to perspectiva 3, which the audio listener code below treats as
                        // the replay view.
                        interfazon = true;
                        fin = true;
                        camera1.perspectiva = 3;
                        camera2.perspectiva = 3;
                        // Every car goes back to its grid spot so playback starts from the race
                        // start. Modes 0, 1 and 5 stagger cars one road point apart from Count −
                        // piniciocarrera. Mode 4 spaces them 15 points apart from Count − 280.
                        // Other modes put every car on Count − 298.
                        for (int i = 0; i < Coche.Length; i++)
                        {
                            if (ScreenManager.tipocarrera < 2 || ScreenManager.tipocarrera == 5)
                            {
                                Coche[i].cargar(content, i, colision.containedPolys[colision.containedPolys.Count - piniciocarrera - i].verts
                                    , colision.containedPolys2[colision.containedPolys2.Count - piniciocarrera - i].verts, colision.containedPolys2.Count - piniciocarrera - i, ScreenManager.GraphicsDevice, ScreenManager.numerojugadores);
                            }
                            else
                            {
                                if (ScreenManager.tipocarrera == 4)
                                {
                                    Coche[i].cargar(content, i, colision.containedPolys[colision.containedPolys.Count - 280 - i*15].verts
                                    , colision.containedPolys2[colision.containedPolys2.Count - 280 - i * 15].verts, colision.containedPolys2.Count - 280 - i * 15, ScreenManager.GraphicsDevice,ScreenManager.numerojugadores);
                                }
                                else
                                {
                                    Coche[i].cargar(content, i, colision.containedPolys[colision.containedPolys.Count - 298].verts
                                       , colision.containedPolys2[colision.containedPolys2.Count - 298].verts, colision.containedPolys2.Count - 298, ScreenManager.GraphicsDevice, ScreenManager.numerojugadores);
                                }
                            }

                            // Each car's orientation is taken from its recorded sample at
                            // replayframeA. The terrain counters are zeroed so ground tracking
                            // restarts along with the reload.
                            if (Coche[i].ordenador == false)
                            {
                                Coche[i].orientation = listaE[i][replayframeA];
                            }
                            else
                            {
                                Coche[i].orientation = listaE[i][replayframeA];
                            }
                            Coche[i].puntoterreno = 0;
                            Coche[i].inicioterreno = 0;
                        }
                        // Playback waits for inicio to reach zero, so these nine seconds, counted
                        // down further on, are a pause before the recorded lists start playing.
                        inicio = new TimeSpan(0, 0, 9);
                        // The opening replay camera sits 10 to 39 road points from the end of the
                        // point list, on a side that depends on colision.direccion. It goes on a
                        // randomly chosen road edge, 70 to 299 units high.
                        int desplazamiento = aleatorio.Next(10, 40);
                        int lado = aleatorio.Next(0, 2);
                        int recalculo;
                        if (colision.direccion)
                            recalculo = colision.containedPolys.Count - 10 + desplazamiento;
                        else
                            recalculo = colision.containedPolys.Count - 10 - desplazamiento;

                        // Wraps the index back into the list. Example with 1000 points, forward
                        // direction and an offset of 25: 1015 is at or above 999, so 999 is taken
                        // off, giving 16.
                        if (recalculo < 0)
                            recalculo += colision.containedPolys.Count;
                        if (recalculo >= colision.containedPolys.Count - 1)
                            recalculo -= (colision.containedPolys.Count - 1);
                        Vector3 modificador = new Vector3(0, aleatorio.Next(70, 300), 0);
                        if (lado == 0)
                        {
                            calculovector = colision.containedPolys[recalculo].verts + modificador;
                        }
                        else
                        {
                            calculovector = colision.containedPolys2[recalculo].verts + modificador;
                        }
                        // At a tunnel point the camera goes to the midpoint between both edges, at
                        // most 80 units up, so it stays under the roof.
                        if (listatunel[recalculo])
                        {
                            if (modificador.Y > 80)
                                modificador.Y = 80;
                            calculovector = modificador + (colision.containedPolys2[recalculo].verts + colision.containedPolys[recalculo].verts) / 2;
                        }
                        // The index is moved on by the same offset again and wrapped. The result
                        // becomes the culling point passed to the camera, while calculovector is
                        // the camera position.
                        if (colision.direccion)
                            recalculo += desplazamiento;
                        else
                            recalculo -= desplazamiento;
                        if (recalculo < 0)
                            recalculo += colision.containedPolys.Count;
                        if (recalculo >= colision.containedPolys.Count - 1)
                            recalculo -= colision.containedPolys.Count;
                        // Online, the camera follows the car flagged local, the last one if there
                        // are several. Offline, camera1 follows car 0 and, in split-screen,
                        // camera2 follows car 1.
                        if (networkSession != null)
                        {
                            int pos = 0;
                            for (int i = 0; i < Coche.Length; i++)
                            {
                                if (Coche[i].local)
                                    pos = i;
                            }
                            camera1.actualizarcamara(pad1, Coche[pos], calculovector, recalculo, replay, inicio, listatunel[Coche[pos].puntocercano]);
                            camera1.punto = Coche[pos].puntocercano;
                            camera1.puntoculling = recalculo;
                        }
                        else
                        {
                            camera1.puntoculling = recalculo;
                            camera1.actualizarcamara(pad1, Coche[0], calculovector, recalculo, replay, inicio, listatunel[Coche[0].puntocercano]);
                            if (ScreenManager.numerojugadores == 2)
                            {
                                camera2.actualizarcamara(pad2, Coche[1], calculovector, recalculo, replay, inicio, listatunel[Coche[1].puntocercano]);
                                camera2.puntoculling = recalculo;
                            }
                        }
                    }
                }
                gestionbloom();
                // Countdown: offline, inicio runs down on each active frame; online, it only runs
                // once iniciofase is set. It stops decreasing after crossing zero, so it ends at
                // zero or slightly below.
                if (inicio.TotalMilliseconds > 0)
                {
                    if (networkSession == null)
                    {
                        inicio = inicio - gameTime.ElapsedGameTime;
                    }
                    else
                    {
                        if (iniciofase)
                        {
                            inicio = inicio - gameTime.ElapsedGameTime;
                        }
                    }
                }
                if (replay == true)
                {
                    // Pressing A during the replay (a new press only) leaves the race. Rewards and
                    // event completion are handled, the save is written, sounds are stopped and
                    // the next screen is loaded.
                    if (pad1.IsButtonDown(Buttons.A))
                    {
                        if (oldpad1.IsButtonUp(Buttons.A))
                        {
                            // Only single-player games add XP and aumentoXP to the profile, and
                            // only they can mark eventosterminados for the chosen event.
                            if (ScreenManager.numerojugadores == 1)
                            {
                                ScreenManager.Datos.XP = ScreenManager.Datos.XP + Interfaz.XP;
                                ScreenManager.Datos.aumentoXP = ScreenManager.Datos.aumentoXP + Interfaz.XP;
                                if (ScreenManager.tipocarrera == 0)
                                {
                                    if (Coche[0].ranking == 1)
                                    {
                                        ScreenManager.Datos.eventosterminados[ScreenManager.eventoelegido] = true;
                                    }
                                }
                                else if (ScreenManager.tipocarrera == 1)
                                {
                                    // Championship completion: the loop stops as soon as a rival
                                    // has more points than car 0. On reaching slot 11, it marks
                                    // the event done only if that rival has fewer points. With
                                    // fewer than twelve cars, slot 11 is never reached.
                                    for (int i = 1; i < Coche.Length; i++)
                                    {
                                        if (i == 11)
                                        {
                                            if (ScreenManager.clasificacion[i] < ScreenManager.clasificacion[0])
                                            {
                                                ScreenManager.Datos.eventosterminados[ScreenManager.eventoelegido] = true;
                                            }
                                        }
                                        else
                                        {
                                            if (ScreenManager.clasificacion[i] > ScreenManager.clasificacion[0])
                                                break;
                                        }
                                    }
                                }
                                // Timed modes 2 and 4 count as completed if cuentaatras still had
                                // time left when the race ended.
                                if (ScreenManager.tipocarrera == 2)
                                {
                                    if (Interfaz.cuentaatras.TotalSeconds > 0)
                                    {
                                        ScreenManager.Datos.eventosterminados[ScreenManager.eventoelegido] = true;
                                    }
                                }
                                if (ScreenManager.tipocarrera == 3)
                                {
                                    if (Coche[0].ranking == 1)
                                    {
                                        ScreenManager.Datos.eventosterminados[ScreenManager.eventoelegido] = true;
                                    }
                                }
                                if (ScreenManager.tipocarrera == 4)
                                {
                                    if (Interfaz.cuentaatras.TotalSeconds > 0)
                                    {
                                        ScreenManager.Datos.eventosterminados[ScreenManager.eventoelegido] = true;
                                    }
                                }
                                if (ScreenManager.tipocarrera == 5)
                                {
                                    if (Coche[0].rankingpuntos == 1)
                                    {
                                        ScreenManager.Datos.eventosterminados[ScreenManager.eventoelegido] = true;
                                    }
                                }
                            }
                            // SaveGame runs for every player count, after any XP and completion
                            // flags have been set.
                            ScreenManager.Datos.SaveGame();
                            // Engine cues stop at once and the music is switched before the next
                            // screen loads.
                            for (int i = 0; i < Coche.Length; i++)
                            {
                                cue[i].Stop(AudioStopOptions.Immediate);
                            }
                            ScreenManager.cambiomusica();
                            // The next screen only loads while the signed-in gamer at jugadorbase
                            // still has the stored gamertag. Otherwise the replay stays on screen.
                            if (Gamer.SignedInGamers[ScreenManager.Datos.jugadorbase].Gamertag == ScreenManager.Datos.gamertag)
                            {
                                if (ScreenManager.tipocarrera == 1)
                                {
                                    // The last race of the series returns to the background
                                    // screen. Otherwise serie moves on, that level loads, and a
                                    // new GameplayScreen with no network session follows.
                                    if (ScreenManager.listanivel.Length - 1 == ScreenManager.serie)
                                    {
                                        ScreenManager.saliendosingleplayer = true;
                                        LoadingScreen.Load(ScreenManager, true, ScreenManager.Datos.jugadorbase, new BackgroundScreen());
                                    }
                                    else
                                    {
                                        ScreenManager.serie++;
                                        ScreenManager.cargarnivel(ScreenManager.listanivel[ScreenManager.serie]);

                                        // The sky type comes from the local clock: the minute
                                        // modulo 30, in five-minute bands, maps to 1, 2, 5, 3, 4,
                                        // 5. Example: minute 47 gives 17, which falls in the 15–19
                                        // band, so the sky is 3.
                                        DateTime horaactual = DateTime.Now;
                                        int tipocielo = 1;
                                        float fraccionhora;
                                        fraccionhora = horaactual.Minute % 30;
                                        if (fraccionhora < 5)
                                            tipocielo = 1;
                                        else if (fraccionhora < 10)
                                            tipocielo = 2;
                                        else if (fraccionhora < 15)
                                            tipocielo = 5;
                                        else if (fraccionhora < 20)
                                            tipocielo = 3;
                                        else if (fraccionhora < 25)
                                            tipocielo = 4;
                                        else
                                            tipocielo = 5;

                                        ScreenManager.tipocielo = tipocielo;
                                        LoadingScreen.Load(ScreenManager, true, ScreenManager.Datos.jugadorbase, new GameplayScreen(null));
                                    }
                                }
                                else
                                {
                                    // Outside championships the game returns to the background
                                    // screen. Split-screen sets ganador to 1 when car 0 placed
                                    // ahead of car 1, and to 2 otherwise.
                                    if (ScreenManager.numerojugadores == 1)
                                    {
                                        ScreenManager.saliendosingleplayer = true;
                                    }
                                    else if (ScreenManager.numerojugadores == 2)
                                    {
                                        ScreenManager.saliendomultiplayer = true;
                                        if (Coche[0].ranking < Coche[1].ranking)
                                        {
                                            ScreenManager.ganador = 1;
                                        }
                                        else
                                        {
                                            ScreenManager.ganador = 2;
                                        }
                                    }
                                    LoadingScreen.Load(ScreenManager, true, ScreenManager.Datos.jugadorbase, new BackgroundScreen());
                                }
                            }
                        }
                    }
                    // Replay playback, once the nine-second wait is over. replayframeA indexes the
                    // per-frame human samples, replayframeB the every-tenth-frame computer
                    // samples, and saltoframe (0–9) the step between two computer samples.
                    if (inicio.TotalMilliseconds <= 0)
                    {
                        // replayframeB wraps to 1 near the end of car 2's position list, keeping
                        // replayframeB + 1 a valid index for interpolation.
                        if (replayframeB >= listaA[2].Count - 2)
                        {
                            replayframeB = 1;
                        }
                        // When the human samples run out, playback loops. All indices restart at
                        // 1, cars reload at the grid as in the setup above, and the camera jumps
                        // 40 to 99 points from car 0, 150 to 299 units high.
                        if (replayframeA >= listaA[0].Count - 1)
                        {
                            replayframeA = 1;
                            replayframeB = 1;
                            saltoframe = 0;
                            for (int i = 0; i < Coche.Length; i++)
                            {
                                if (ScreenManager.tipocarrera < 2 || ScreenManager.tipocarrera == 5)
                                {
                                    Coche[i].cargar(content, i, colision.containedPolys[colision.containedPolys.Count - piniciocarrera - i].verts
                                    , colision.containedPolys2[colision.containedPolys2.Count - piniciocarrera - i].verts, colision.containedPolys2.Count - piniciocarrera - i, ScreenManager.GraphicsDevice, ScreenManager.numerojugadores);
                                }
                                else
                                {
                                    if (ScreenManager.tipocarrera == 4)
                                    {
                                        Coche[i].cargar(content, i, colision.containedPolys[colision.containedPolys.Count - 280 - i*15].verts
                                        , colision.containedPolys2[colision.containedPolys2.Count - 280 - i * 15].verts, colision.containedPolys2.Count - 280 - i * 15, ScreenManager.GraphicsDevice, ScreenManager.numerojugadores);
                                    }
                                    else
                                    {
                                        Coche[i].cargar(content, i, colision.containedPolys[colision.containedPolys.Count - 298].verts
                                           , colision.containedPolys2[colision.containedPolys2.Count - 298].verts, colision.containedPolys2.Count - 298, ScreenManager.GraphicsDevice, ScreenManager.numerojugadores);
                                    }
                                }

                                Coche[i].puntoterreno = 0;
                                Coche[i].inicioterreno = 0;
                            }
                            int desplazamiento = aleatorio.Next(40, 100);
                            int lado = aleatorio.Next(0, 2);
                            int recalculo;
                            if (colision.direccion)
                                recalculo = Coche[0].puntocercano + desplazamiento;
                            else
                                recalculo = Coche[0].puntocercano - desplazamiento;
                            Vector3 modificador = new Vector3(0, aleatorio.Next(150, 300), 0);
                            Vector3 vectorcamara;

                            if (lado == 0)
                            {
                                vectorcamara = colision.containedPolys[recalculo].verts + modificador;
                            }
                            else
                            {
                                vectorcamara = colision.containedPolys2[recalculo].verts + modificador;
                            }
                            // Tunnel points again use the road centre and cap the height at 80.
                            if (listatunel[recalculo])
                            {
                                if (modificador.Y > 80)
                                    modificador.Y = 80;
                                vectorcamara = modificador + (colision.containedPolys2[recalculo].verts + colision.containedPolys[recalculo].verts) / 2;
                            }
                            if (colision.direccion)
                                recalculo += desplazamiento;
                            else
                                recalculo -= desplazamiento;
                            if (recalculo < 0)
                                recalculo += colision.containedPolys.Count;
                            if (recalculo >= colision.containedPolys.Count - 1)
                                recalculo -= colision.containedPolys.Count;
                            if (networkSession != null)
                            {
                                int pos = 0;
                                for (int i = 0; i < Coche.Length; i++)
                                {
                                    if (Coche[i].local)
                                        pos = i;
                                }
                                camera1.actualizarcamara(pad1, Coche[pos], vectorcamara, recalculo, replay, inicio, listatunel[Coche[pos].puntocercano]);
                                camera1.punto = Coche[pos].puntocercano;
                                camera1.puntoculling = recalculo;
                            }
                            else
                            {
                                camera1.actualizarcamara(pad1, Coche[0], vectorcamara, recalculo, replay, inicio, listatunel[Coche[0].puntocercano]);
                                camera1.punto = Coche[0].puntocercano;
                                camera1.puntoculling = recalculo;
                                if (ScreenManager.numerojugadores == 2)
                                {
                                    camera2.puntoculling = recalculo;
                                    camera2.actualizarcamara(pad2, Coche[1], vectorcamara, recalculo, replay, inicio, listatunel[Coche[1].puntocercano]);
                                    camera2.punto = Coche[1].puntocercano;
                                }
                            }
                        }
                        // Computer cars (ordenador) were stored only every tenth frame, so they
                        // blend two neighbouring samples. Human cars read their per-frame sample
                        // directly.
                        for (int i = 0; i < Coche.Length; i++)
                        {
                            // Human cars copy rotation, up vector, avatar position, road point,
                            // orientation and position from sample replayframeA. posicionanterior
                            // is the previous sample, or the same sample at index 0.
                            if (!(Coche[i].ordenador))
                            {
                                Coche[i].posicionanterior = Coche[i].posicioncoche;
                                Coche[i].rotacion = listaB[i][replayframeA];
                                Coche[i].normalmedio = listaC[i][replayframeA];
                                Coche[i].posicionavatar = listaF[i][replayframeA];

                                Coche[i].puntocercano = listaG[i][replayframeA];
                                if (replayframeA == 0)
                                {
                                    Coche[i].posicionanterior = listaA[i][replayframeA];
                                }
                                else
                                {
                                    Coche[i].posicionanterior = listaA[i][replayframeA - 1];
                                }
                                Coche[i].orientation = listaE[i][replayframeA];
                                Coche[i].posicioncoche = listaA[i][replayframeA];
                                // inercia is rebuilt as the step between the previous and current
                                // samples.
                                Coche[i].inercia = Coche[i].posicioncoche - Coche[i].posicionanterior;

                            }
                            else
                            {
                                Coche[i].posicionanterior = Coche[i].posicioncoche;
                                // Each value is weighted by saltoframe out of 10 between samples B
                                // and B+1. Example: saltoframe 3 gives 0.7 × sample B + 0.3 ×
                                // sample B+1.
                                Coche[i].rotacion = (listaB[i][replayframeB] * (10 - saltoframe) + listaB[i][replayframeB + 1] * saltoframe) / 10;
                                Coche[i].normalmedio = (listaC[i][replayframeB] * (10 - saltoframe) + listaC[i][replayframeB + 1] * saltoframe) / 10;
                                Coche[i].posicionavatar = (listaF[i][replayframeB] * (10 - saltoframe) + listaF[i][replayframeB + 1] * saltoframe) / 10;

                                // The road point is blended the same way, so it lands between the
                                // two stored points.
                                Coche[i].puntocercano = (listaG[i][replayframeB] * (10 - saltoframe) + listaG[i][replayframeB + 1] * saltoframe) / 10;
                                if (replayframeB == 0)
                                {
                                    Coche[i].posicionanterior = listaA[i][replayframeB];
                                }
                                else
                                {
                                    Coche[i].posicionanterior = listaA[i][replayframeB - 1];
                                }
                                Coche[i].orientation = (listaE[i][replayframeB] * (10 - saltoframe) + listaE[i][replayframeB + 1] * saltoframe)/10;
                                Coche[i].posicioncoche = (listaA[i][replayframeB] * (10 - saltoframe) + listaA[i][replayframeB + 1] * saltoframe) / 10;
                                Coche[i].inercia = Coche[i].posicioncoche - Coche[i].posicionanterior;
                            }
                        }
                        // After ten steps replayframeB moves on and saltoframe restarts, as long
                        // as B+1 stays within car 2's list.
                        saltoframe++;
                        if (saltoframe == 10)
                        {
                            if (replayframeB < listaB[2].Count - 2)
                            {
                                replayframeB++;
                                saltoframe = 0;
                            }
                        }
                        // On a playback frame where replayframeA is 0, the camera is placed 10 to
                        // 39 points from car 0 on the first road edge, 150 to 299 units up.
                        if (replayframeA == 0)
                        {
                            int desplazamiento = aleatorio.Next(10, 40);
                            int recalculo;
                            if (colision.direccion)
                                recalculo = Coche[0].puntocercano + desplazamiento;
                            else
                                recalculo = Coche[0].puntocercano - desplazamiento;
                            if (recalculo < 0)
                                recalculo += colision.containedPolys.Count;
                            if (recalculo >= colision.containedPolys.Count - 1)
                                recalculo -= colision.containedPolys.Count;

                            Vector3 modificador = new Vector3(0, aleatorio.Next(150, 300), 0);
                            calculovector = colision.containedPolys[recalculo].verts + modificador;

                            if (colision.direccion)
                                recalculo += desplazamiento;
                            else
                                recalculo -= desplazamiento;
                            if (recalculo < 0)
                                recalculo += colision.containedPolys.Count;
                            if (recalculo >= colision.containedPolys.Count - 1)
                                recalculo -= colision.containedPolys.Count;
                            if (networkSession != null)
                            {
                                int pos = 0;
                                for (int i = 0; i < Coche.Length; i++)
                                {
                                    if (Coche[i].local)
                                        pos = i;
                                }
                                camera1.actualizarcamara(pad1, Coche[pos], calculovector, recalculo, replay, inicio, listatunel[Coche[pos].puntocercano]);
                                camera1.punto = Coche[pos].puntocercano;
                                camera1.puntoculling = recalculo;
                            }
                            else
                            {
                                camera1.puntoculling = recalculo;
                                camera2.puntoculling = recalculo;
                                camera1.actualizarcamara(pad1, Coche[0], calculovector, recalculo, replay, inicio, listatunel[Coche[0].puntocercano]);
                                if (ScreenManager.numerojugadores == 2)
                                {
                                    camera2.actualizarcamara(pad2, Coche[1], calculovector, recalculo, replay, inicio, listatunel[Coche[1].puntocercano]);
                                }
                            }
                        }
                        // replayframeA advances one sample per active frame, so human cars replay
                        // at the speed they were recorded.
                        replayframeA++;
                    }
                }
                // Ground physics runs for every car in both the race and the replay. Online, cars
                // not flagged local pass true as the last argument to fisicasuelo.
                for (int i = 0; i < Coche.Length; i++)
                {
                    if (networkSession == null)
                    {
                        colision.fisicasuelo(Coche[i].posicioncoche, Coche[i], replay, inicio, false);
                    }
                    else
                    {
                        if (Coche[i].local)
                        {
                            colision.fisicasuelo(Coche[i].posicioncoche, Coche[i], replay, inicio, false);
                        }
                        else
                        {
                            colision.fisicasuelo(Coche[i].posicioncoche, Coche[i], replay, inicio, true);
                        }
                    }
                    // Pickup collisions are tested only during the race. Local human cars always
                    // test them.
                    if (replay == false)
                    {
                        if (Coche[i].IA == false && Coche[i].local)
                        {
                            Colisionobjetos.colision(Coche[i]);
                            // While aumentostamina is 24 and crecimientostamina is set, a new cue
                            // is fetched from the sound bank and played on every such frame.
                            if (Coche[i].aumentostamina == 24 && Coche[i].crecimientostamina == true)
                            {
                                Cue sonidomanzana = ScreenManager.soundBank.GetCue("UI_Misc05");
                                sonidomanzana.Play();
                            }
                        }
                        // Los demás coches solo actualizan posición de los powerup si van detrás del coche humano
                        // o estan muy cerca, para realizar 
                        // la menor cantidad de operaciones posibles
                        else if (Coche[i].puntocercano <= Coche[0].puntocercano + 20 || Coche[i].ordenador == false)
                        {
                            // Other cars test pickups if they are not computer cars, or if they
                            // are at most 20 points behind car 0 by index. Example: with car 0 at
                            // 400, a rival at 415 tests and a rival at 425 does not.
                            Colisionobjetos.colision(Coche[i]);
                        }
                    }
                }
                //Las separacion no existe en la carrera a 3 vueltas, ni el el campionado a 3 vueltas
                if (ScreenManager.tipocarrera < 2 || ScreenManager.tipocarrera > 3)
                {
                    // Each unordered pair of cars is tested once, with k always after i, so 12
                    // cars give 66 calls.
                    for (int i = 0; i < Coche.Length - 1; i++)
                    {
                        for (int k = i + 1; k < Coche.Length; k++)
                        {
                            Coche[i].colisionentrecoches(Coche[k]);
                        }
                    }
                }
                if (inicio.TotalSeconds <= 0)
                {
                    // The interface updates only after the start countdown, and not while camera1
                    // is in free-camera mode.
                    if (camera1.camaralibre == false)
                    {
                        Interfaz.actualizar(gameTime, Coche, replay, Coche[0].puntocercano, ScreenManager.numerojugadores, ScreenManager.tipocarrera, networkSession);
                    }
                }
                // Recording: once the countdown ends, human cars append one sample to each list
                // every frame. listaA stores position plus altura and alturawheel, listaC the up
                // vector, and listaG the road point.
                if (replay == false)
                {
                    if (inicio.TotalSeconds <= 0)
                    {
                        for (int i = 0; i < Coche.Length; i++)
                        {
                            if (Coche[i].ordenador == false)
                            {
                                Coche[i].listaanimacion.Add(Coche[i].tipoanimacion);
                                Coche[i].listatiempos.Add(Coche[i].animationIndex);
                                listaA[i].Add(Coche[i].posicioncoche + Coche[i].altura + Coche[i].alturawheel);
                                listaB[i].Add(Coche[i].rotacion);
                                listaC[i].Add(Coche[i].orientation.Up);
                                listaF[i].Add(Coche[i].posicionavatar);

                                listaG[i].Add(Coche[i].puntocercano);
                                listaE[i].Add(Coche[i].orientation);
                            }
                            else
                            {
                                // Computer cars append only when saltoframeB is 0, which is every
                                // tenth frame. That is the spacing the playback interpolation
                                // expects.
                                if (saltoframeB == 0)
                                {
                                    Coche[i].listaanimacion.Add(Coche[i].tipoanimacion);
                                    Coche[i].listatiempos.Add(Coche[i].animationIndex);
                                    listaA[i].Add(Coche[i].posicioncoche + Coche[i].altura + Coche[i].alturawheel);
                                    listaB[i].Add(Coche[i].rotacion);
                                    listaC[i].Add(Coche[i].orientation.Up);
                                    listaF[i].Add(Coche[i].posicionavatar);
                                    listaG[i].Add(Coche[i].puntocercano);
                                    listaE[i].Add(Coche[i].orientation);
                                }
                            }
                        }
                        saltoframeB++;
                        if (saltoframeB == 10)
                        {
                            saltoframeB = 0;
                        }
                    }
                }
                gestionparticulas(gameTime);
                // There is one camera pass unless numerojugadores is 2, in which case there are
                // two. Pass n follows car n.
                int max = 1;
                if (ScreenManager.numerojugadores == 2)
                {
                    max = 2;
                }

                for (int n = 0; n < max; n++)
                {
                    // camaraactual is just an alias for the current camera; the newly created object is
                    // replaced at once.
                    camaraactual = new carrera.camara();
                    // camaraactual is used only to read the current camera's punto in the check
                    // below.
                    if (n == 0)
                        camaraactual = camera1;
                    else if (n == 1)
                        camaraactual = camera2;

                    // Si el coche llega a menos de 7 puntos del punto de la cámara, o se aleja más de 60
                    // puntos fuera de la zona de meta, se recoloca la cámara
                    if (!((Coche[n].puntocercano - camaraactual.punto >= 7 || Coche[n].puntocercano - camaraactual.punto <= -7) && (Coche[n].puntocercano - camaraactual.punto >= -60 || Coche[n].puntocercano <= 10 || Coche[n].puntocercano >= colision.containedPolys.Count - 10) && (Coche[n].puntocercano - camaraactual.punto <= 60 || Coche[n].puntocercano <= 10 || Coche[n].puntocercano >= colision.containedPolys.Count - 10)))
                    {
                        // Relocation: the camera goes 10 to 39 points from the car, on a random
                        // edge, 150 to 999 units up. At a tunnel point it uses the road centre at
                        // 100 to 199 units instead.
                        int desplazamiento = aleatorio.Next(10, 40);
                        int lado = aleatorio.Next(0, 2);
                        int recalculo;
                        if (colision.direccion)
                            recalculo = Coche[n].puntocercano + desplazamiento;
                        else
                            recalculo = Coche[n].puntocercano - desplazamiento;
                        if (recalculo < 0)
                            recalculo += colision.containedPolys.Count;
                        if (recalculo >= colision.containedPolys.Count - 1)
                            recalculo -= (colision.containedPolys.Count - 1);
                        Vector3 modificador = new Vector3(0, aleatorio.Next(150, 1000), 0);
                        if (lado == 0)
                        {
                            calculovector = colision.containedPolys[recalculo].verts + modificador;
                        }
                        else
                        {
                            calculovector = colision.containedPolys2[recalculo].verts + modificador;
                        }
                        if (listatunel[recalculo])
                        {
                            modificador = new Vector3(0, aleatorio.Next(100, 200), 0);
                            calculovector = modificador + (colision.containedPolys2[recalculo].verts + colision.containedPolys[recalculo].verts) / 2;
                        }
                        // Here the culling point is the camera's own index, before the second
                        // offset. Online, camera1's value is overwritten below with the advanced
                        // index.
                        if (n == 0)
                        {
                            camera1.puntoculling = recalculo;
                        }
                        if (n == 1)
                        {
                            camera2.puntoculling = recalculo;
                        }
                        if (colision.direccion)
                            recalculo += desplazamiento;
                        else
                            recalculo -= desplazamiento;
                        if (recalculo < 0)
                            recalculo += colision.containedPolys.Count;
                        if (recalculo >= colision.containedPolys.Count - 1)
                            recalculo -= colision.containedPolys.Count;
                        // Online, the relocation always goes to camera1 and the local car, and
                        // camera1.punto is set to that car's road point.
                        if (networkSession != null)
                        {
                            int pos = 0;
                            for (int i = 0; i < Coche.Length; i++)
                            {
                                if (Coche[i].local)
                                    pos = i;
                            }
                            camera1.actualizarcamara(pad1, Coche[pos], calculovector, recalculo, replay, inicio, listatunel[Coche[pos].puntocercano]);
                            camera1.punto = Coche[pos].puntocercano;
                            camera1.puntoculling = recalculo;
                        }
                        else
                        {
                            if (n == 0)
                            {
                                camera1.actualizarcamara(pad1, Coche[n], calculovector, recalculo, replay, inicio, listatunel[Coche[n].puntocercano]);
                            }
                            else
                            {
                                camera2.actualizarcamara(pad2, Coche[n], calculovector, recalculo, replay, inicio, listatunel[Coche[n].puntocercano]);
                            }
                        }
                    }
                    else
                    {
                        // No relocation: the camera still updates every frame, with Vector3.Zero
                        // and −1 passed in place of a new position and culling point.
                        if (networkSession != null)
                        {
                            int pos = 0;
                            for (int i = 0; i < Coche.Length; i++)
                            {
                                if (Coche[i].local)
                                    pos = i;
                            }
                            camera1.actualizarcamara(pad1, Coche[pos], Vector3.Zero, -1, replay, inicio, listatunel[Coche[pos].puntocercano]);
                        }
                        else
                        {
                            if (n == 0)
                            {
                                camera1.actualizarcamara(pad1, Coche[n], Vector3.Zero, -1, replay, inicio, listatunel[Coche[n].puntocercano]);
                            }
                            else
                            {
                                camera2.actualizarcamara(pad2, Coche[n], Vector3.Zero, -1, replay, inicio, listatunel[Coche[n].puntocercano]);
                            }
                        }
                    }
                }
                // posvector selects the car the listener faces and the birds follow: car 0
                // offline, the last local car online.
                int posvector = 0;
                if (networkSession != null)
                {
                    for (int i = 0; i < Coche.Length; i++)
                    {
                        if (Coche[i].local)
                        {
                            posvector = i;
                        }
                    }
                }
                // Outside perspectiva 3 the listener moves with the camera and uses its velocity
                // for the Doppler effect. In the replay view it sits at camera1.definitiva with
                // zero velocity.
                if (!(camera1.perspectiva == 3))
                {
                    listener.Position = camera1.posicionactual;
                    listener.Forward = Vector3.Normalize(Coche[posvector].posicioncoche - camera1.posicionactual);
                    listener.Velocity = camera1.velocidad;
                }
                else
                {
                    listener.Position = camera1.definitiva;
                    listener.Forward = Vector3.Normalize(Coche[posvector].posicioncoche - camera1.definitiva);
                    listener.Velocity = Vector3.Zero;
                }
                if (replay == false)
                {
                    // Timed modes 2 and 4 beep through the last ten seconds of cuentaatras. A
                    // newly fetched cue is neither playing nor stopped, so it plays once. A
                    // stopped cue cannot be replayed, so a new one is fetched after each Stop.
                    if (ScreenManager.tipocarrera == 2 || ScreenManager.tipocarrera == 4)
                    {
                        if (Interfaz.cuentaatras.TotalMilliseconds < 10000)
                        {
                            if (pitido.IsPlaying == false && pitido.IsStopped == false)
                            {
                                pitido.Play();
                            }
                        }
                        else
                        {
                            if (pitido.IsPlaying == true)
                            {
                                pitido.Stop(AudioStopOptions.Immediate);
                                pitido = ScreenManager.soundBank.GetCue("cuentaatras");
                            }
                        }
                    }
                    // Split-screen and online games also beep while finalcuentaatras is above 0
                    // and below 300, until Interfaz.pararsonido silences the beep.
                    if (ScreenManager.numerojugadores == 2 || networkSession != null)
                    {
                        if (Interfaz.finalcuentaatras < 300 && Interfaz.finalcuentaatras > 0 && !Interfaz.pararsonido)
                        {
                            if (pitido.IsPlaying == false && pitido.IsStopped == false)
                            {
                                pitido.Play();
                            }
                        }
                        // Not while the timed modes' own last-10-seconds beep above is due.
                        else if (!(ScreenManager.tipocarrera == 2 || ScreenManager.tipocarrera == 4) || Interfaz.cuentaatras.TotalMilliseconds >= 10000)
                        {
                            if (pitido.IsPlaying == true)
                            {
                                pitido.Stop(AudioStopOptions.Immediate);
                                pitido = ScreenManager.soundBank.GetCue("cuentaatras");
                            }
                        }
                        if (Interfaz.pararsonido)
                        {
                            if (pitido.IsPlaying == true)
                            {
                                pitido.Stop(AudioStopOptions.Immediate);
                                pitido = ScreenManager.soundBank.GetCue("cuentaatras");
                            }
                        }
                    }

                }
                else
                {
                    // In the replay the beep stops and is not replaced. None of the play checks
                    // above run while replay is set.
                    pitido.Stop(AudioStopOptions.Immediate);
                }
                // Engine sounds: offline modes 2 and 3 drive only car 0's cue. Online games and
                // all other modes drive one cue per car.
                int conSonido = Coche.Length;
                if (ScreenManager.tipocarrera > 1 && ScreenManager.tipocarrera < 4)
                    conSonido = 1;
                if (networkSession != null)
                {
                    conSonido = Coche.Length;
                }
                for (int i = 0; i < conSonido; i++)
                {
                    // Resumes cues that the inactive branch below paused.
                    if (cue[i].IsPaused == true)
                    {
                        cue[i].Resume();
                    }
                    // 3D placement is refreshed only for cars within 5000 units of
                    // camera1.definitiva. Farther cars keep their last placement.
                    if (Vector3.Distance(camera1.definitiva, Coche[i].posicioncoche) < 5000)
                    {
                        emitter.Position = Coche[i].posicioncoche;
                        if (i != 0)
                        {
                            emitter.Velocity = Coche[i].posicioncoche - Coche[i].posicionanterior;
                        }
                        else
                        {
                            if (camera1.perspectiva == 3)
                            {
                                emitter.Velocity = (Coche[i].posicioncoche - Coche[i].posicionanterior);

                            }
                            else
                            {
                                emitter.Velocity = (Coche[i].posicioncoche - Coche[i].posicionanterior);
                            }
                        }
                        cue[i].Apply3D(listener, emitter);
                    }
                    if (i != 0)
                    {
                        // Rival volume rises with force and falls with distance. Force 30 at 1000
                        // units gives −96 + 60 − 20 = −56.
                        cue[i].SetVariable("Volume", -96 + Coche[i].totalfuerzas.Length() * 2 - Vector3.Distance(camera1.definitiva, Coche[i].posicioncoche) / 50);
                    }
                    else
                    {
                        // During the race, car 0's engine and the wind follow totalfuerzas. Force
                        // 20 gives an engine volume of −10 and a wind volume of −6. At a force of
                        // 1 or less both drop to their floor, −96 and −10.
                        if (replay == false)
                        {
                            if (Coche[i].totalfuerzas.Length() > 1f)
                            {
                                cue[i].SetVariable("Volume", -50 + Coche[i].totalfuerzas.Length() * 2);
                                viento.SetVariable("Volume", -10 + Coche[i].totalfuerzas.Length() / 5);
                            }
                            else
                            {
                                cue[i].SetVariable("Volume", -96);
                                viento.SetVariable("Volume", -10);
                            }
                        }
                        else
                        {
                            // In the replay, force is not used. Car 0's volume follows its
                            // frame-to-frame movement and its distance from the camera, as the
                            // rivals' volumes do.
                            Vector3 mov = (Coche[i].posicioncoche - Coche[i].posicionanterior);
                            cue[i].SetVariable("Volume", -50 + (mov.Length()) * 2 - Vector3.Distance(camera1.definitiva, Coche[i].posicioncoche) / 50);
                        }
                    }
                }
                // Bird cues: a bird more than 50 points behind the followed car is moved 200 to
                // 799 points ahead of it. It gets a random offset of up to 1000 sideways and 0 to
                // 499 up, and is played again if it had stopped.
                for (int i = 0; i < pajaros.Length; i++)
                {

                    if (pajaros[i].IsPaused == true)
                    {
                        pajaros[i].Resume();
                    }
                    if (puntopajaro[i] > Coche[posvector].puntocercano + 50)
                    {
                        Vector3 movimiento = new Vector3(random.Next(-1000, 1000), random.Next(0, 500), random.Next(-1000, 1000));
                        int desplazamiento = random.Next(200, 800);
                        // The move only happens if the new point is above 100. A car at 600 with
                        // an offset of 450 gives point 150. A car at 400 with 350 is skipped, and
                        // the bird stays where it was.
                        if (Coche[posvector].puntocercano - desplazamiento > 100)
                        {
                            puntopajaro[i] = Coche[posvector].puntocercano - desplazamiento;
                            posicionpajaro[i] = colision.containedPolys[Coche[posvector].puntocercano - desplazamiento].verts + movimiento;
                        }
                        emitter.Position = posicionpajaro[i];
                        emitter.Velocity = Vector3.Zero;
                        pajaros[i].Apply3D(listener, emitter);
                        if (pajaros[i].IsStopped == true)
                        {
                            pajaros[i].Play();
                        }
                    }
                    else
                    {
                        emitter.Position = posicionpajaro[i];
                        emitter.Velocity = Vector3.Zero;
                        pajaros[i].Apply3D(listener, emitter);
                        if (pajaros[i].IsStopped == true)
                        {
                            pajaros[i].Play();
                        }
                    }
                }
                // ScreenManager.engine.Update runs once per active frame, after all the cue
                // changes above.
                ScreenManager.engine.Update();
            }
            else
            {
                // Inactive and not exiting: engine cues pause, and the code above resumes them
                // once the screen is active again.
                if (!IsExiting)
                {
                    for (int i = 0; i < Coche.Length; i++)
                    {
                        cue[i].Pause();
                    }
                }
            }
            // The beep cue is paused and resumed with the screen's activity, separately from the
            // block above.
            if (!IsActive)
            {
                pitido.Pause();
            }
            else
            {
                if (pitido.IsPaused)
                    pitido.Resume();
            }

            // Rankings update only during the race, and only for cars that have not finished
            // (llegada), so finishing positions stay fixed.
            if (replay == false)
            {
                for (int i = 0; i < Coche.Length; i++)
                {
                    if (Coche[i].llegada == false)
                    {
                        // Ranking starts at the car count and drops by one for each car with a
                        // larger road point, or with the same point and a higher slot. Example
                        // with points 100, 200, 200: car 0 ranks 1, car 1 ranks 2, car 2 ranks 3.
                        Coche[i].ranking = Coche.Length;
                        for (int k = 0; k < Coche.Length; k++)
                        {
                            if (i != k)
                            {
                                if (Coche[i].puntocercano < Coche[k].puntocercano)
                                {
                                    Coche[i].ranking -= 1;
                                }
                                else if (Coche[i].puntocercano == Coche[k].puntocercano)
                                {
                                    if (i < k)
                                    {
                                        Coche[i].ranking -= 1;
                                    }
                                }
                            }
                        }
                        // Online, the ranking is recomputed over the first AllGamers.Count slots
                        // only, replacing the value computed above.
                        if (networkSession != null)
                        {
                            Coche[i].ranking = networkSession.AllGamers.Count;
                            for (int k = 0; k < networkSession.AllGamers.Count; k++)
                            {
                                if (i != k)
                                {
                                    if (Coche[i].puntocercano < Coche[k].puntocercano)
                                    {
                                        Coche[i].ranking -= 1;
                                    }
                                    else if (Coche[i].puntocercano == Coche[k].puntocercano)
                                    {
                                        if (i < k)
                                        {
                                            Coche[i].ranking -= 1;
                                        }
                                    }
                                }
                            }
                        }
                        // rankingpuntos is computed only in mode 5. It starts at 12 and drops by
                        // one for each car with fewer puntoslider, with ties going to the lower
                        // slot, so it reaches 1 only with twelve cars.
                        Coche[i].rankingpuntos = 12;
                        if (ScreenManager.tipocarrera == 5)
                        {
                            for (int k = 0; k < Coche.Length; k++)
                            {
                                if (i != k)
                                {
                                    if (Coche[i].puntoslider > Coche[k].puntoslider)
                                    {
                                        Coche[i].rankingpuntos -= 1;
                                    }
                                    else if (Coche[i].puntoslider == Coche[k].puntoslider)
                                    {
                                        if (i < k)
                                        {
                                            Coche[i].rankingpuntos -= 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // When the session is back in Lobby after the host's EndGame, the names of finished
            // cars placed 1st to 3rd are copied to ScreenManager. The lobby screen is then loaded
            // over a background screen.
            if (networkSession != null)
            {
                if (!IsExiting)
                {
                    if (networkSession.SessionState == NetworkSessionState.Lobby)
                    {
                        for (int i = 0; i < Coche.Length; i++)
                        {
                            if (Coche[i].llegada)
                            {
                                if (Coche[i].ranking == 1)
                                {
                                    ScreenManager.primero = Coche[i].nombre;
                                }
                                else if (Coche[i].ranking == 2)
                                {
                                    ScreenManager.segundo = Coche[i].nombre;
                                }
                                else if (Coche[i].ranking == 3)
                                {
                                    ScreenManager.tercero = Coche[i].nombre;
                                }
                            }
                        }
                        ScreenManager.saliendoonline = true;
                        // This load passes null as the controller index, whereas the other loads
                        // in this method pass jugadorbase.
                        LoadingScreen.Load(ScreenManager, true, null, new BackgroundScreen(), new LobbyScreen(networkSession));
                    }
                }
            }
            // On exit every engine, bird and wind cue stops immediately, whether or not the screen
            // is active.
            if (IsExiting)
            {
                for (int i = 0; i < Coche.Length; i++)
                {
                    cue[i].Stop(AudioStopOptions.Immediate);
                }
                for (int i = 0; i < pajaros.Length; i++)
                {
                    pajaros[i].Stop(AudioStopOptions.Immediate);
                }
                viento.Stop(AudioStopOptions.Immediate);
            }
            // These copies are kept for the next frame's new-press checks on Y and A, so they must
            // stay the last step.
            oldpad1 = pad1;
            oldpad2 = pad2;
        }
        #endregion
    }
}
