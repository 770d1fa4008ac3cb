/*
 * Renders one viewport of the race scene from the camera and projections passed in. It first
 * settles which car the view belongs to (pantalla). It then compares the camera direction with the
 * track direction at that car to set the draw order flag orden and a transparency flag. Drawing
 * runs in this sequence: sky, terrain, cars, layered grass, water, interface, then scenery and
 * tree sets culled to windows of track points around the car, and finally particles. Shared fields
 * such as orden, movhierba and the reused instance transform arrays carry state between these
 * steps and between calls.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System;
using System.Xml.Serialization;
#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// pantalla is the viewport index (0 or 1 in split screen). camera1 serves viewport 0 and
        /// camera2 viewport 1. proyeccionlarga is used only for the sky and the terrain drawn by
        /// dibujarnormal. All other geometry uses proyeccionusada.
        /// </summary>
        void dibujarescena(GameTime gameTime, Matrix proyeccionusada, Matrix proyeccionlarga, Matrix camarausada, int pantalla)
        {
            int screenNum;

            // In a network session the passed pantalla is ignored. The loop keeps the last car
            // flagged local, so with several local cars the highest index wins, and with none the
            // view falls back to car 0.
            if (networkSession != null)
            {
                screenNum = 0;
                for (int u = 0; u < Coche.Length; u++)
                {
                    if (Coche[u].local == true)
                        screenNum = u;
                }
                pantalla = screenNum;
            }

            // The vector runs from the car to the camera, flipped for perspective 2. The second
            // screen of a local game recomputes it from camera2.
            adelante = camera1.definitiva - Coche[pantalla].posicioncoche;
            if (camera1.perspectiva == 2)
            {
                adelante *= (-1);
            }
            if (networkSession == null)
            {
                if (pantalla == 1)
                {
                    adelante = camera2.definitiva - Coche[pantalla].posicioncoche;
                    if (camera2.perspectiva == 2)
                    {
                        adelante *= (-1);
                    }
                }
            }
            adelante.Normalize();
            // The track direction at the car is the step between the collision vertices at
            // puntocercano-1 and puntocercano. This requires puntocercano to be at least 1.
            circuitoadelante = colision.containedPolys[Coche[pantalla].puntocercano].verts - colision.containedPolys[Coche[pantalla].puntocercano - 1].verts;
            circuitoadelante.Normalize();
            // This is the cosine between the camera vector and the track direction. For example,
            // 0.6 leaves orden true and transparencias false; 0.0 gives orden true and
            // transparencias true; -0.5 gives orden false and transparencias true.
            vistacamara = Vector3.Dot(adelante, circuitoadelante);

            orden = true;

            bool transparencias = false;

            if (vistacamara < -0.3f)
                orden = false;

            if (vistacamara < 0.4f)
                transparencias = true;

            // Whenever caida is nonzero, orden is forced back to true, whatever the camera angle.
            if (Coche[pantalla].caida != 0) orden = true;

            ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            ScreenManager.GraphicsDevice.SamplerStates[0] = estado2;

            //then the background
            SkySphereEffect.Parameters["ViewMatrix"].SetValue(camarausada);
            SkySphereEffect.Parameters["ProjectionMatrix"].SetValue(proyeccionlarga);
            
            foreach (ModelMesh mesh in SkySphere.Meshes)
            {
                mesh.Draw();
            }

            // When tipocielo is 5, dibujarnormal is not called for the terrain at this point.
            if (ScreenManager.tipocielo != 5)
            {
                dibujarnormal(camarausada, proyeccionlarga, ScreenManager.terreno);
            }
            ScreenManager.GraphicsDevice.DepthStencilState = estado1;

            int imax = Coche.Length;
            if (ScreenManager.numerojugadores == 2) imax = Coche.Length;
            if (networkSession != null) imax = Coche.Length;

             // Car clocks advance only while the screen is active, not replaying, and after the
             // start countdown inicio has reached zero or below.
             if (IsActive == true)
             {
                 if (replay == false)
                 {
                     if (inicio.TotalSeconds <= 0)
                     {
                         for (int u = 0; u < Coche.Length; u++)
                         {
                             Coche[u].actualizartiempo(gameTime);
                         }
                     }
                 }
              }

            // Each car is drawn through avatar. The flag after replayframeA is true only for the
            // car this view belongs to, and the last bool decides whether the car is shown. In
            // network play every car is shown, and only local cars that are not IA get the first
            // flag.
            for (int u = 0; u < imax; u++)
            {
                if (networkSession == null)
                {
                    if (pantalla == 0)
                    {
                        if (u == 0)
                        {
                            Coche[u].avatar(camarausada, proyeccionusada, gameTime, ScreenManager.GraphicsDevice, IsActive, replay, false, camera1.definitiva, ScreenManager.tipocarrera, replayframeA, true, true, networkSession);
                        }
                        else
                        {
                            // A rival is drawn only if it is near enough along the track in the
                            // current direction. With the own car at point 100: if orden is true,
                            // rivals up to point 104 are drawn; if orden is false, rivals above
                            // point 87 are drawn.
                            bool visible = false;
                            if (orden == true)
                                {
                                    if (Coche[u].puntocercano < Coche[pantalla].puntocercano + 5)
                                    {
                                        visible = true;
                                    }
                                }
                            else
                            {
                                if (Coche[u].puntocercano > Coche[pantalla].puntocercano - 13)
                                {
                                    visible = true;
                                }
                            }
                            // Only the first local screen hides all rivals when tipocarrera is 2.
                            // The second screen below has no such check.
                            if (ScreenManager.tipocarrera == 2) visible = false;
                            Coche[u].avatar(camarausada, proyeccionusada, gameTime, ScreenManager.GraphicsDevice, IsActive, replay, false, camera1.definitiva, ScreenManager.tipocarrera, replayframeA, false, visible, networkSession);
                        }
                    }
                    else
                    {
                        // On the second local screen, car 1 is the own car and camera2 supplies
                        // the eye position.
                        if (u == 1)
                        {
                            Coche[u].avatar(camarausada, proyeccionusada, gameTime, ScreenManager.GraphicsDevice, IsActive, replay, false, camera2.definitiva, ScreenManager.tipocarrera, replayframeA, true, true, networkSession);
                        }
                        else
                        {
                            bool visible = false;
                            if (orden == true)
                            {
                                if (Coche[u].puntocercano < Coche[pantalla].puntocercano + 5)
                                {
                                    visible = true;
                                }
                            }
                            else
                            {
                                if (Coche[u].puntocercano > Coche[pantalla].puntocercano - 13)
                                {
                                    visible = true;
                                }
                            }
                            Coche[u].avatar(camarausada, proyeccionusada, gameTime, ScreenManager.GraphicsDevice, IsActive, replay, false, camera2.definitiva, ScreenManager.tipocarrera, replayframeA, false, visible, networkSession);
                        }
                    }
                }
                else
                {
                    if (Coche[u].local && !Coche[u].IA)
                    {
                        Coche[u].avatar(camarausada, proyeccionusada, gameTime, ScreenManager.GraphicsDevice, IsActive, replay, false, camera1.definitiva, ScreenManager.tipocarrera, replayframeA, true, true, networkSession);
                    }
                    else
                    {
                        Coche[u].avatar(camarausada, proyeccionusada, gameTime, ScreenManager.GraphicsDevice, IsActive, replay, false, camera1.definitiva, ScreenManager.tipocarrera, replayframeA, false, true, networkSession);
                    }
                }
            }
                // Except for race types 2 and 3, every car other than the viewed one is also drawn
                // as an instance of Modelinstanced[7]. That takes Coche.Length-1 transforms,
                // filled in order by h while skipping pantalla.
                if (ScreenManager.tipocarrera < 2 || ScreenManager.tipocarrera > 3)
                {
                    Array.Resize(ref instanceTransforms, Coche.Length - 1);

                    int h = 0;
                    for (int u = 0; u < Coche.Length; u++)
                    {
                        if (u == pantalla)
                        {
                            continue;
                        }

                        // Each instance is scaled to a tenth and rotated by the car orientation.
                        // It is placed at the car position raised by altura and alturawheel.
                        instanceTransforms[h] = Matrix.CreateScale(0.1f)
                                                 * Coche[u].orientation
                                                 * Matrix.CreateTranslation(Coche[u].posicioncoche + Coche[u].altura + Coche[u].alturawheel);
                        h++;
                    }

                    // The bone transforms are fetched fresh for every batch, because
                    // instancedModelBones is shared by all the draw calls below.
                    instancedModelBones = new Matrix[Modelinstanced[7].Bones.Count];
                    Modelinstanced[7].CopyAbsoluteBoneTransformsTo(instancedModelBones);

                    DrawModelHardwareInstancing(Modelinstanced[7], instancedModelBones, instanceTransforms, camarausada, proyeccionusada, 7, 1.00f, true, Coche[pantalla].posicioncoche,30000f);
                }

            ScreenManager.GraphicsDevice.DepthStencilState = estado1;
            ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            ScreenManager.GraphicsDevice.SamplerStates[0] = estado2;


            // listaarboles maps a track point to a tree set number. Past the end of the list, the
            // second to last entry is used.
            int inicioarboles = 0;
            if (Coche[pantalla].puntocercano > listaarboles.Count - 1)
                inicioarboles = listaarboles[listaarboles.Count - 2];
            else
                inicioarboles = listaarboles[Coche[pantalla].puntocercano];

            // Moving back 5 and wrapping by 10 keeps inicioarboles in 0 to 9 for entries from 0 to
            // 14. For example, entry 2 becomes -3 and then 7, and entry 12 becomes 7 as well.
            int offset = 5;
            inicioarboles -= offset;

            if (inicioarboles < 0) inicioarboles += 10;
            if (inicioarboles > 9) inicioarboles -= 10;

            // Builds an order over the 11 transparent tree sets, walking forward or backward from
            // inicioarboles, wrapped modulo 11. Example: 3 going backward gives 2, 1, 0, 10, 9, and so on.
            // Drawing sets in this order keeps the alpha blending roughly back to front.
            for (int u = 1; u < ordenarboles.Length + 1; u++)
            {
                if (orden == true)
                {
                    ordenarboles[u - 1] = inicioarboles + u;
                }
                else
                    ordenarboles[u - 1] = inicioarboles - u;

                if (ordenarboles[u - 1] < 0) ordenarboles[u - 1] += 11;
                if (ordenarboles[u - 1] > 10) ordenarboles[u - 1] -= 11;
            }

            sceneRenderTarget.GraphicsDevice.RasterizerState = sincull;
            // When the terrain point and the nearest track point are more than 1200 units apart,
            // inicioterreno moves 10 toward the car's direction of travel and puntoterreno snaps
            // to puntocercano. Example: puntoterreno 40 and puntocercano 60 lower inicioterreno by
            // 10.
            if (Vector3.Distance(colision.containedPolys2[Coche[pantalla].puntoterreno].verts, colision.containedPolys2[Coche[pantalla].puntocercano].verts) > 1200)
            {
                if (Coche[pantalla].puntoterreno < Coche[pantalla].puntocercano)
                {
                    Coche[pantalla].inicioterreno -= 10;
                }
                else
                    Coche[pantalla].inicioterreno += 10;

                Coche[pantalla].puntoterreno = Coche[pantalla].puntocercano;

            }

                // puntosterreno is read from its end, at Count minus the track point, and the
                // value times 10 becomes the terrain cull value. With Count 500 and point 20,
                // entry 480 is used.
                int cull = (puntosterreno[puntosterreno.Count - Coche[pantalla].puntocercano]) * 10;
                if (pantalla == 0)
                {
                    // A perspective 3 camera outside replay type 0 culls around its own
                    // puntoculling instead of the car's point.
                    camera1.pun = puntosterreno[puntosterreno.Count - Coche[pantalla].puntocercano];
                    if (camera1.perspectiva == 3 && camera1.tiporeplay == 0)
                    {
                        cull = (puntosterreno[puntosterreno.Count - camera1.puntoculling]) * 10;
                    }
                }
                else
                {
                    camera2.pun = puntosterreno[puntosterreno.Count - Coche[pantalla].puntocercano];
                    // The same for camera2, though the index below subtracts an extra 1 that the
                    // camera1 path does not.
                    if (camera2.perspectiva == 3 && camera2.tiporeplay == 0)
                    {
                        cull = (puntosterreno[puntosterreno.Count - 1 - camera2.puntoculling]) * 10;
                    }
                }

                // The first grass layer rises with the car's total force. tam is 5 plus 3 for each
                // full 25 of force length. For example, length 60 gives 5 + 3×2 = 11. In
                // two-player games the base is 15, so 60 gives 21, which the cap below reduces to
                // 20.
                int tam = 5;
                tam += 3 * (int)(Coche[pantalla].totalfuerzas.Length() / 25);
                if (ScreenManager.numerojugadores == 2) tam = 15 + 3 * (int)(Coche[pantalla].totalfuerzas.Length() / (25));

                if (tam > 20)
                    tam = 20;

                if (ScreenManager.numerojugadores == 2)
                {
                    if (tam > 24) tam = 24;
                }

                if (tam < 0)
                    tam = 0;

                // The first two grass passes draw the base surface with depth writes on: one at no
                // offset with layer 0, and one lowered by 10 with layer -10.
                poster = new List<Matrix>();
                poster2 = new List<int>();
                poster.Add(Matrix.CreateTranslation(Vector3.Zero));
                poster2.Add(0);

                terrenohierba.Drawgame(gameTime, ScreenManager.GraphicsDevice, camarausada, proyeccionusada, poster, poster2, cull, colision.containedPolys2.Count, 1f, orden, replay,ScreenManager.tipocielo,
                                           Coche[pantalla].posicioncoche);

                poster = new List<Matrix>();
                poster2 = new List<int>();
                poster.Add(Matrix.CreateTranslation(new Vector3(0,-10,0)));
                poster2.Add(-10);

                terrenohierba.Drawgame(gameTime, ScreenManager.GraphicsDevice, camarausada, proyeccionusada, poster, poster2, cull, colision.containedPolys2.Count, 1f, orden, replay, ScreenManager.tipocielo,
                                           Coche[pantalla].posicioncoche);

                // The remaining grass shells only test depth without writing it, so layers stacked
                // above the ground do not hide each other.
                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;

                // movhierba grows by 0.07 on every call. It drives both the grass sway here and
                // the tree wind below.
                movhierba += 0.07f;

                poster = new List<Matrix>();
                poster2 = new List<int>();

                // Each shell layer i is offset by a swaying vector. Its X and Z grow with i
                // squared and follow the cosine and sine of movhierba/2, negative X is halved, and
                // Y is raised by 1.75 times 0.4i minus the vector length.
                for (int i = tam; i < 28; i++)
                {
                    direccionhierba = new Vector3((1.5f * i * i * (float)Math.Cos(movhierba / 2f) / 150), (i * 0.25f), (1.5f * i * i * (float)Math.Sin(movhierba / 2f) / (1080)));

                    if (direccionhierba.X < 0)
                    {
                        direccionhierba.X *= 0.5f;
                    }

                    float longitud = direccionhierba.Length();
                    direccionhierba.Y += (0.4f * i - longitud) * 1.75f;
                    // Below 18 the counter jumps by 2 more, and the raised value is what gets
                    // stored as the layer number. Starting at tam 5, layers 7, 10, 13, 16, 19 are
                    // stored, then 20 through 27 one by one; the offsets use the values before
                    // each jump.
                    if (i < 18)
                        i += 2;

                    for (int e = 0; e < 5; e++)
                    {
                        if (Coche[pantalla].totalfuerzas.Length() > 40 * (e + 1))
                        {
                        }
                    }
                    poster.Add(Matrix.CreateTranslation(direccionhierba));
                    poster2.Add(i);
                }
                terrenohierba.Drawgame(gameTime, ScreenManager.GraphicsDevice, camarausada, proyeccionusada, poster, poster2, cull, colision.containedPolys2.Count, 28f, orden, replay, ScreenManager.tipocielo,
                                            Coche[pantalla].posicioncoche);

                ScreenManager.GraphicsDevice.DepthStencilState = estado1;
                sceneRenderTarget.GraphicsDevice.RasterizerState = estado4;

                // Water bodies are drawn with rasterizer state estado4 and default depth. Each
                // receives the car's nearest track point.
                for (int e = 0; e < water.Length; e++)
                {
                    water[e].Draw(gameTime, camarausada, proyeccionusada, Coche[pantalla].puntocercano);
                }

                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                Interfaz.DrawModelHardwareInstancing(camarausada, proyeccionusada, ScreenManager.GraphicsDevice, Coche[pantalla].puntocercano);

                                
                int u0 = 0;
                int u1 = 0;

                int u2 = 0;
                int u3 = 0;

                // centro is the track point the scenery windows are built around. For a
                // perspective 3 camera outside replay type 0, both centro and orden follow that
                // camera's puntoculling: orden becomes false when puntoculling lies behind the
                // car.
                int centro = Coche[pantalla].puntocercano;

                if (networkSession != null)
                {
                    if (camera1.perspectiva == 3 && camera1.tiporeplay == 0)
                    {
                        centro = camera1.puntoculling;
                        if (camera1.puntoculling < Coche[pantalla].puntocercano)
                        {
                            orden = false;
                        }
                        else
                            orden = true;
                    }
                }
                else
                {
                    if (pantalla == 0)
                    {
                        if (camera1.perspectiva == 3 && camera1.tiporeplay == 0)
                        {
                            centro = camera1.puntoculling;
                            if (camera1.puntoculling < Coche[0].puntocercano)
                            {
                                orden = false;
                            }
                            else
                                orden = true;
                        }
                   
                    }
                    else
                    {
                        if (camera2.perspectiva == 3 && camera2.tiporeplay == 0)
                        {
                            centro = camera2.puntoculling;
                            if (camera2.puntoculling < Coche[pantalla].puntocercano)
                            {
                                orden = false;
                            }
                            else
                                orden = true;
                        }
                    
                    }
                }
                // Two windows of track points are built. u0 to u1 is the wide one, used for sets 3
                // to 5, 17, 20 and the transparent trees; u2 to u3 is the narrow one. For orden
                // true with centro 50 in one-player play, u0 = 0 after clamping, u1 = 60, u2 = 20
                // and u3 = 60.
                if (orden == true)
                {
                    u0 = centro - 90; 
                    u1 = centro + 10;

                    if (ScreenManager.numerojugadores == 2)
                    {
                        u0 = centro - 60;
                    }

                    if (inicio.TotalMilliseconds > 0)
                    {
                        u0 = centro - 90;
                        u1 = centro + 30;
                    }


                    // The ends are clamped to 0 and Count-2 because objetos and objetosarbol are
                    // indexed by track point. Each entry gives the first instance index of a set,
                    // so the difference between two entries is the instance count.
                    if (u0 < 0) u0 = 0;

                    if (u1 > colision.containedPolys.Count - 2) u1 = colision.containedPolys.Count - 2;

                    u2 = centro - 30;
                    u3 = centro + 10;

                    if (u2 < 0) u2 = 0;

                    if (u3 > colision.containedPolys.Count - 2) u3 = colision.containedPolys.Count - 2;

                }
                else
                {
                    // With orden false the windows mirror forward. During the countdown the wide
                    // window becomes symmetric, 50 points each way.
                    u0 = centro - 10; 
                    u1 = centro + 90;

                    if (ScreenManager.numerojugadores == 2)
                    {
                        u1 = centro + 60;
                    }

                    if (inicio.TotalMilliseconds > 0)
                    {
                        u0 = centro - 50;
                        u1 = centro + 50;
                    }


                    if (u0 < 0) u0 = 0;

                    if (u1 > colision.containedPolys.Count - 2) u1 = colision.containedPolys.Count - 2;

                    u2 = centro - 10;
                    u3 = centro + 30;

                    if (u2 < 0) u2 = 0;

                    if (u3 > colision.containedPolys.Count - 2) u3 = colision.containedPolys.Count - 2;
                }

                // Scenery sets run from 0 up to the second to last, and set 1 is skipped. Sets 3
                // to 5 take the wide window and pass 60000 as the final argument; the rest take
                // the narrow window and 20000.
                for (int f = 0; f < instances.Length - 1; f++)
                {
                    if (f == 1) continue;
                    if (f == 3 || f == 4 || f == 5)
                    {
                        Array.Resize(ref instanceTransforms, objetos[f][u1] - objetos[f][u0]);

                        for (int t = objetos[f][u0]; t < objetos[f][u1]; t++)
                        {
                            instanceTransforms[t - objetos[f][u0]] = instances[f][t].Transform;

                        }

                        instancedModelBones = new Matrix[Modelinstanced[f].Bones.Count];
                        Modelinstanced[f].CopyAbsoluteBoneTransformsTo(instancedModelBones);

                        DrawModelHardwareInstancing(Modelinstanced[f], instancedModelBones, instanceTransforms, camarausada, proyeccionusada, f, 1.00f, true, Coche[pantalla].posicioncoche,60000f);
                    }
                    else
                    {
                        Array.Resize(ref instanceTransforms, objetos[f][u3] - objetos[f][u2]);

                        for (int t = objetos[f][u2]; t < objetos[f][u3]; t++)
                        {
                            instanceTransforms[t - objetos[f][u2]] = instances[f][t].Transform;

                        }

                        instancedModelBones = new Matrix[Modelinstanced[f].Bones.Count];
                        Modelinstanced[f].CopyAbsoluteBoneTransformsTo(instancedModelBones);

                        DrawModelHardwareInstancing(Modelinstanced[f], instancedModelBones, instanceTransforms, camarausada, proyeccionusada, f, 1.00f, true, Coche[pantalla].posicioncoche,20000f);
                    }
                }

                // With sky type 5, tree set 16 is drawn here through the narrow window with the
                // flag false. Tree draws pass their set number offset by instancedModel.Length as
                // the model index.
                if (ScreenManager.tipocielo == 5)
                {
                    Array.Resize(ref instanceTransformsarbol, objetosarbol[16][u3] - objetosarbol[16][u2]);

                    for (int t = objetosarbol[16][u2]; t < objetosarbol[16][u3]; t++)
                    {
                        instanceTransformsarbol[t - objetosarbol[16][u2]] = arboles[16][t].Transform;

                    }

                    instancedModelBones = new Matrix[Modelinstancedarbol[16].Bones.Count];
                    Modelinstancedarbol[16].CopyAbsoluteBoneTransformsTo(instancedModelBones);

                    DrawModelHardwareInstancing(Modelinstancedarbol[16], instancedModelBones, instanceTransformsarbol, camarausada, proyeccionusada, 16 + instancedModel.Length, 1.00f, false, Coche[pantalla].posicioncoche,20000f);
                }

                // Opaque tree sets start at 11. The jump from 13 to 17 leaves 13 to 16 out of this
                // loop. Sets 17 and 20 use the wide window and 60000; the others use the narrow
                // window.
                for (int f = 11; f < arboles.Length; f++)
                {
                    if (f == 13) f = 17;
                    if (f != 17 && f != 20)
                    {
                        Array.Resize(ref instanceTransformsarbol, objetosarbol[f][u3] - objetosarbol[f][u2]);

                        for (int t = objetosarbol[f][u2]; t < objetosarbol[f][u3]; t++)
                        {
                            instanceTransformsarbol[t - objetosarbol[f][u2]] = arboles[f][t].Transform;

                        }

                        instancedModelBones = new Matrix[Modelinstancedarbol[f].Bones.Count];
                        Modelinstancedarbol[f].CopyAbsoluteBoneTransformsTo(instancedModelBones);

                        DrawModelHardwareInstancing(Modelinstancedarbol[f], instancedModelBones, instanceTransformsarbol, camarausada, proyeccionusada, f + instancedModel.Length, 1.00f, true, Coche[pantalla].posicioncoche,20000f);
                    }
                    else
                    {
                        Array.Resize(ref instanceTransformsarbol, objetosarbol[f][u1] - objetosarbol[f][u0]);

                        for (int t = objetosarbol[f][u0]; t < objetosarbol[f][u1]; t++)
                        {
                            instanceTransformsarbol[t - objetosarbol[f][u0]] = arboles[f][t].Transform;

                        }

                        instancedModelBones = new Matrix[Modelinstancedarbol[f].Bones.Count];
                        Modelinstancedarbol[f].CopyAbsoluteBoneTransformsTo(instancedModelBones);

                        DrawModelHardwareInstancing(Modelinstancedarbol[f], instancedModelBones, instanceTransformsarbol, camarausada, proyeccionusada, f + instancedModel.Length, 1.00f, true, Coche[pantalla].posicioncoche,60000);
                    }
                }

                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;

                // Tree sets 13 to 16 are drawn under DepthRead, with the flag false, only when the
                // sky type is not 5.
                if (ScreenManager.tipocielo != 5)
                {
                    for (int f = 13; f < 17; f++)
                    {


                        Array.Resize(ref instanceTransformsarbol, objetosarbol[f][u3] - objetosarbol[f][u2]);

                        for (int t = objetosarbol[f][u2]; t < objetosarbol[f][u3]; t++)
                        {
                            instanceTransformsarbol[t - objetosarbol[f][u2]] = arboles[f][t].Transform;

                        }

                        instancedModelBones = new Matrix[Modelinstancedarbol[f].Bones.Count];
                        Modelinstancedarbol[f].CopyAbsoluteBoneTransformsTo(instancedModelBones);

                        DrawModelHardwareInstancing(Modelinstancedarbol[f], instancedModelBones, instanceTransformsarbol, camarausada, proyeccionusada, f + instancedModel.Length, 1.00f, false, Coche[pantalla].posicioncoche,20000f);

                    }
                }

                // est gets depth writes on only when transparencias is set, that is, when the
                // camera-to-track cosine is below 0.4.
                if (transparencias == false)
                {
                    est.DepthBufferWriteEnable = false;
                }
                else
                {
                    est.DepthBufferWriteEnable = true;
                }

                ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;

                // The 11 transparent tree sets 0 to 10 are drawn in the order built in
                // ordenarboles, with 0.85 as the fifth-from-last argument, under alpha blending
                // and DepthRead.
                for (int g = 0; g < 11; g++)
                {
                    int f = ordenarboles[g];
                    if (orden == true)
                    {
                    }
                    else
                    {
                    }
                    Array.Resize(ref instanceTransformsarbol, objetosarbol[f][u1] - objetosarbol[f][u0]);
                    if (orden == true)
                    {
                        for (int t = objetosarbol[f][u0]; t < objetosarbol[f][u1]; t++)
                        {
                            // Sets 4 and 5 are turned to face the eye position of the camera
                            // owning this view. Every other set gets a wind tilt of cos(t +
                            // movhierba·0.7)/20, so each instance index t sways with its own
                            // phase.
                            if (f > 3 && f < 6)
                            {
                                if (pantalla == 0 || networkSession != null)
                                {
                                    arboles[f][t].billboard(camera1.definitiva, camarausada.Forward);
                                }
                                else
                                    arboles[f][t].billboard(camera2.definitiva, camarausada.Forward);
                            }
                            else
                            {
                                arboles[f][t].vientoarboles(Vector3.Forward, (float)Math.Cos(t + movhierba * 0.7f) / 20, false);
                            }

                            instanceTransformsarbol[t - objetosarbol[f][u0]] = arboles[f][t].Transform;

                        }
                    }
                    else
                    {
                        // With orden false the instances are read from last to first but stored
                        // from slot 0 upward through siguiente, so the transform array holds the
                        // window in reverse order.
                        int siguiente = objetosarbol[f][u0];

                        for (int t = objetosarbol[f][u1] - 1; t > objetosarbol[f][u0] - 1; t--)
                        {
                            if (f > 3 && f < 6)
                            {
                                if (pantalla == 0 || networkSession != null)
                                {
                                    arboles[f][t].billboard(camera1.definitiva, camarausada.Forward);
                                }
                                else
                                    arboles[f][t].billboard(camera2.definitiva, camarausada.Forward);
                            }
                            else
                            {
                                arboles[f][t].vientoarboles(Vector3.Forward, (float)Math.Cos(t + movhierba * 0.7f) / 20, false);
                            }
                            instanceTransformsarbol[siguiente - objetosarbol[f][u0]] = arboles[f][t].Transform;
                            siguiente++;
                        }
                    }

                    instancedModelBones = new Matrix[Modelinstancedarbol[f].Bones.Count];
                    Modelinstancedarbol[f].CopyAbsoluteBoneTransformsTo(instancedModelBones);
                    DrawModelHardwareInstancing(Modelinstancedarbol[f], instancedModelBones, instanceTransformsarbol, camarausada, proyeccionusada, f + instancedModel.Length, 0.85f, false, Coche[pantalla].posicioncoche,60000f);
                }

            ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                 
                
             // One trail particle system per car index below imax is pointed at this view's camera
             // and drawn.
             for (int u = 0; u < imax; u++)
                 {
                     ScreenManager.projectileTrailParticles[u].SetCamera (camarausada,proyeccionusada);
                      ScreenManager.projectileTrailParticles[u].dibujar(gameTime);
                 }

                // Both ambient particle arrays are drawn for every view, each set to the current
                // camera and projection first.
                for (int u = 0; u < ScreenManager.particulasambiente.Length; u++)
                 {
                     ScreenManager.particulasambiente[u].SetCamera (camarausada,proyeccionusada);
                      ScreenManager.particulasambiente[u].dibujar(gameTime);
                 }

                 for (int u = 0; u < ScreenManager.particulasambienteA.Length; u++)
                 {
                     ScreenManager.particulasambienteA[u].SetCamera (camarausada,proyeccionusada);
                      ScreenManager.particulasambienteA[u].dibujar(gameTime);
                 }
        }//fin del draw

    }
}
