/*
 * Drives the race screen's particle effects each frame, routes each player's input to the pause
 * menu, and draws models with BasicEffect. gestionparticulas spawns drifting particles near car
 * 0's nearest track point or near the replay camera, emits upward bursts at flags a car is near,
 * and advances every particle system. It shares the field rondaparticulas across calls, which
 * cycles from 0 to 15 and shifts where the izquierda/derecha particles appear. HandleInput finds
 * which player index to read and hands it to HandlePlayerInput, which opens the pause screen on a
 * pause request or a lost gamepad. dibujarmodelo and dibujarnormal draw a Model's meshes with
 * absolute bone transforms, and the first also turns a directional light a little on each call.
 */
using System;
using InstancedModelSample;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using EasyStorage;
using carrera;

namespace NetworkStateManagement
{
    public partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Only spawning of the drifting ambient particles depends on IsRunningSlowly. Flag bursts,
        /// the rondaparticulas step and the final update of every particulasambiente system run on
        /// every call.
        /// </summary>
        void gestionparticulas(GameTime gameTime)
        {
            // Two ambient particles are spawned per call, all into the particulasambiente system
            // whose index is held in particulasarriba.
            int numeroparticulas = 2;
            int particulasarriba = 1;
            if (!gameTime.IsRunningSlowly)
            {
                for (int i = 0; i < numeroparticulas; ++i) { 
                // Random.Next excludes its upper bound, so the offset is X and Z in -300..299 and
                // Y in 0..199 around the base point added below.
                Vector3 position = new Vector3(random.Next(-300, 300), random.Next(0, 200), random.Next(-300, 300));
               
                // The range -10..1 picks a track point up to ten entries behind, or one entry
                // ahead of, car 0's nearest point.
                int masdelante = random.Next(-10, 2);
                if (camera1.perspectiva != 3)
                {
                     // Indices past either end of containedPolys are wrapped before indexing
                     // containedPolys2. With Count 500, puntocercano 3 and masdelante -8, the
                     // value -5 becomes 495. With puntocercano 499 and masdelante 1, the value 500
                     // becomes 500 - 500 + 1 = 1.
                     if (Coche[0].puntocercano + masdelante < 0)
                            position += colision.containedPolys2[Coche[0].puntocercano + masdelante + colision.containedPolys.Count].verts;
                        else if (Coche[0].puntocercano + masdelante >= colision.containedPolys.Count)
                            position += colision.containedPolys2[Coche[0].puntocercano + masdelante - colision.containedPolys.Count + 1].verts;
                        else
                            position += colision.containedPolys2[Coche[0].puntocercano + masdelante].verts;
                 }
                else 
                {
                   // In perspective 3 the particles are placed around the replay camera position
                   // instead of around the track.
                   position += camera1.camarareplay;
                }
                // Perspective 0 raises the spawn point by a further 100 units.
                if (camera1.perspectiva == 0)
                    position.Y += 100;
                 // The initial velocity is the vector from the containedPolys2 vertex to the
                 // containedPolys vertex at car 0's nearest point, scaled by 1.5. It is read at
                 // the unshifted index, so it needs no wrap.
                 Vector3 direccion = (colision.containedPolys[Coche[0].puntocercano].verts - colision.containedPolys2[Coche[0].puntocercano].verts) * 1.5f; 

                if (particulasarriba == 0)
                    direccion.Y = random.Next(-100, 0);
                // The velocity from the step above is passed with the spawn position to the chosen
                // ambient particle system.
                this.ScreenManager.particulasambiente[particulasarriba].AddParticle(position, direccion);
            }
            }

             // Add particles to the system. 
                for (int i = 0; i < Colisionobjetos.puntobandera.Count; i++)
                {
                    // In a network session only the car marked local on this machine decides
                    // whether flag effects fire.
                    if (networkSession != null)
                    {
                        // Defaults to car 0 when no car is marked local. If several are marked,
                        // the highest index wins because the loop keeps overwriting.
                        int local = 0;
                        for (int e = 0; e < Coche.Length; e++)
                        {
                            if (Coche[e].local == true)
                                local = e;
                        }
                        // A flag fires while the car's nearest point lies from 4 entries before
                        // the flag point to 39 entries past it. For a flag at 100, puntocercano 96
                        // through 139 passes.
                        if (Colisionobjetos.puntobandera[i] - Coche[local].puntocercano > -40 && Colisionobjetos.puntobandera[i] - Coche[local].puntocercano < 5)
                        {
                            // One jitter vector, X and Z in -100..99 and Y in 0..9, is shared by
                            // both particles of the pair, so they rise with the same velocity.
                            Vector3 aleatoria = new Vector3(aleatorio.Next(-100, 100), aleatorio.Next(0, 10), aleatorio.Next(-100, 100));
                            // The first particle sits 150 units out from the flag centre, along
                            // the track angle stored for the flag's point, and rises at about 2750
                            // units plus jitter.
                            ScreenManager.particulasambiente[3].AddParticle(Colisionobjetos.bandera[i].Center + Vector3.Transform(new Vector3(150, 0, 0), Matrix.CreateRotationY(colision.angulos[Colisionobjetos.puntobandera[i]])), new Vector3(0, 2750, 0f) + aleatoria);
                            // Adding π puts the second particle 150 units out on the opposite side
                            // of the flag centre.
                            ScreenManager.particulasambiente[3].AddParticle(Colisionobjetos.bandera[i].Center + Vector3.Transform(new Vector3(150, 0, 0), Matrix.CreateRotationY(colision.angulos[Colisionobjetos.puntobandera[i]] + (float)Math.PI)), new Vector3(0, 2750, 0f) + aleatoria);

                            // The extra streams fire only while the car is in first place and its
                            // nearest point is 181 through 199.
                            if (Coche[local].puntocercano < 200 && Coche[local].puntocercano > 180 && Coche[local].ranking == 1)
                            {
                                // The index is puntocercano + 5 minus the whole part of
                                // rondaparticulas. With puntocercano 190 and rondaparticulas 7.3
                                // it reads entry 195 - 7 = 188, so the spawn point slides back
                                // along the track as rondaparticulas grows.
                                int puntocercano = Coche[local].puntocercano + 5;
                                // This local Vector3 named random hides the random field used for
                                // the ambient particles, so calls inside this block draw from
                                // aleatorio.
                                Vector3 random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                // Each side, izquierda then derecha, gets one particle in each of
                                // the four particulasambienteA systems, all rising at 200 units.
                                ScreenManager.particulasambienteA[0].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random, new Vector3(0f, 200f, 0));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                // The jitter is added twice here, so systems 1 to 3 get offsets of
                                // -100..98 on X and Z, against -50..49 for system 0.
                                ScreenManager.particulasambienteA[1].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[2].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[3].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[0].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[1].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[2].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[3].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                            }
                            // The particulasambienteA systems are advanced here, once for every
                            // flag whose window contains the car, so they are not updated in calls
                            // where no flag matches.
                            for (int e = 0; e < ScreenManager.particulasambienteA.Length; e++)
                            {
                                ScreenManager.particulasambienteA[e].actualizar(gameTime);
                            }
                        }
                       
                    }
                    else
                    {
                        // With two local players either car can trigger a flag, and each car is
                        // then checked in turn for the extra streams.
                        if (ScreenManager.numerojugadores == 2)
                        {
                            if ((Colisionobjetos.puntobandera[i] - Coche[1].puntocercano > -40 && Colisionobjetos.puntobandera[i] - Coche[1].puntocercano < 5) ||
                                (Colisionobjetos.puntobandera[i] - Coche[0].puntocercano > -40 && Colisionobjetos.puntobandera[i] - Coche[0].puntocercano < 5))
                            {
                                Vector3 aleatoria = new Vector3(aleatorio.Next(-100, 100), aleatorio.Next(0, 10), aleatorio.Next(-100, 100));
                                ScreenManager.particulasambiente[3].AddParticle(Colisionobjetos.bandera[i].Center + Vector3.Transform(new Vector3(150, 0, 0), Matrix.CreateRotationY(colision.angulos[Colisionobjetos.puntobandera[i]])), new Vector3(0, 2750, 0f) + aleatoria);
                                ScreenManager.particulasambiente[3].AddParticle(Colisionobjetos.bandera[i].Center + Vector3.Transform(new Vector3(150, 0, 0), Matrix.CreateRotationY(colision.angulos[Colisionobjetos.puntobandera[i]] + (float)Math.PI)), new Vector3(0, 2750, 0f) + aleatoria);
                                // Both cars run the ranking and range test, so both can add
                                // particles in the same call.
                                for (int jugadores = 0; jugadores < 2; jugadores++)
                                {
                                    if (Coche[jugadores].puntocercano < 200 && Coche[jugadores].puntocercano > 180 && Coche[jugadores].ranking == 1)
                                    {
                                        int puntocercano = Coche[jugadores].puntocercano + 5;
                                        Vector3 random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                        ScreenManager.particulasambienteA[0].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random, new Vector3(0f, 200f, 0));
                                        random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                        ScreenManager.particulasambienteA[1].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                        random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                        ScreenManager.particulasambienteA[2].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                        random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                        ScreenManager.particulasambienteA[3].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                        random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                        ScreenManager.particulasambienteA[0].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random, new Vector3(0f, 200f, 0));
                                        random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                        ScreenManager.particulasambienteA[1].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                        random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                        ScreenManager.particulasambienteA[2].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                        random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                        ScreenManager.particulasambienteA[3].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                    }
                                }
                                for (int e = 0; e < ScreenManager.particulasambienteA.Length; e++)
                                {
                                    ScreenManager.particulasambienteA[e].actualizar(gameTime);
                                }
                            }
                        }
                        else if (Colisionobjetos.puntobandera[i] - Coche[0].puntocercano > -40 && Colisionobjetos.puntobandera[i] - Coche[0].puntocercano < 5)
                        {
                            // With one local player and no network session, only car 0 decides
                            // whether flag effects fire.
                            Vector3 aleatoria = new Vector3(aleatorio.Next(-100, 100), aleatorio.Next(0, 10), aleatorio.Next(-100, 100));
                            ScreenManager.particulasambiente[3].AddParticle(Colisionobjetos.bandera[i].Center + Vector3.Transform(new Vector3(150, 0, 0), Matrix.CreateRotationY(colision.angulos[Colisionobjetos.puntobandera[i]])), new Vector3(0, 2750, 0f) + aleatoria);
                            ScreenManager.particulasambiente[3].AddParticle(Colisionobjetos.bandera[i].Center + Vector3.Transform(new Vector3(150, 0, 0), Matrix.CreateRotationY(colision.angulos[Colisionobjetos.puntobandera[i]] + (float)Math.PI)), new Vector3(0, 2750, 0f) + aleatoria);

                            // Same rule as the network branch, applied to car 0.
                            if (Coche[0].puntocercano < 200 && Coche[0].puntocercano > 180 && Coche[0].ranking == 1)
                            {
                                int puntocercano = Coche[0].puntocercano + 5;
                                Vector3 random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[0].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random, new Vector3(0f, 200f, 0));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[1].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[2].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[3].AddParticle(izquierda[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[0].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random, new Vector3(0f, 200f, 0));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[1].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[2].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                                random = new Vector3(aleatorio.Next(-50, 50), aleatorio.Next(0, 50), aleatorio.Next(-50, 50));
                                ScreenManager.particulasambienteA[3].AddParticle(derecha[puntocercano - (int)rondaparticulas] + random + random, new Vector3(0f, 200f, 0f));
                            }
                            for (int e = 0; e < ScreenManager.particulasambienteA.Length; e++)
                            {
                                ScreenManager.particulasambienteA[e].actualizar(gameTime);
                            }
                        }
                    }
                }

                // rondaparticulas grows by 0.1 per call and returns to 0 once it passes 15, so the
                // index shift used above cycles through 0..15.
                rondaparticulas += 0.1f;
                if (rondaparticulas > 15)
                    rondaparticulas = 0;
            // Every ambient system is advanced once per call, whether or not new ambient particles
            // were spawned this frame.
            for (int i = 0; i < this.ScreenManager.particulasambiente.Length; i++)
            {
                this.ScreenManager.particulasambiente[i].actualizar(gameTime);
            }

            }
        #region Update and Handle Input
        public override void HandleInput(InputState input)
        {
            // A null InputState is rejected before any lookup.
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            if (ControllingPlayer.HasValue)
            {
                // The game is running in single player mode.
                HandlePlayerInput(input, ControllingPlayer.Value);
            }

            else if(networkSession != null)
            {
                // Otherwise check input from each local gamer.
                foreach (LocalNetworkGamer localGamer in networkSession.LocalGamers)
                {
                    // HandlePlayerInput returns false once it has pushed the pause screen.
                    // Breaking here stops a second local gamer from stacking another pause menu in
                    // the same frame. With no controlling player and no session, no input is read.
                    if (!HandlePlayerInput(input, localGamer.SignedInGamer.PlayerIndex))
                        break;
                }
            }
        }

        private bool HandlePlayerInput(InputState input, PlayerIndex playerIndex)
        {

            // The player index is cast to int to select that player's entry in the per-player
            // state arrays.
            KeyboardState keyboardState = input.CurrentKeyboardStates[(int)playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[(int)playerIndex];
            // Counts as a disconnect only when the pad is unplugged now but was connected before,
            // so a player who never had a pad does not keep pausing.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[(int)playerIndex];

            if (input.IsPauseGame(playerIndex) || gamePadDisconnected)
            {
                   // The pause screen receives the network session and is owned by
                   // ScreenManager.Datos.jugadorbase, not by the player who paused.
                   this.ScreenManager.AddScreen(new PauseMenuScreen(networkSession), this.ScreenManager.Datos.jugadorbase);
                    return false;
            }

            // Arrow keys each contribute ±1 on one axis.
            Vector2 movement = Vector2.Zero;

            if (keyboardState.IsKeyDown(Keys.Left))
                movement.X -= 1.0f;

            if (keyboardState.IsKeyDown(Keys.Right))
                movement.X += 1.0f;

            if (keyboardState.IsKeyDown(Keys.Up))
                movement.Y -= 1.0f;

            if (keyboardState.IsKeyDown(Keys.Down))
                movement.Y += 1.0f;

            Vector2 thumbstick = gamePadState.ThumbSticks.Left;

            movement.X += thumbstick.X;
            // Thumbstick Y is positive when pushed up, while Up on the keyboard subtracts from Y,
            // so the stick's Y is subtracted to match the keys.
            movement.Y -= thumbstick.Y;

            // Clamps the combined length to 1 so diagonals are not faster. Right plus Down gives
            // (1, 1), length about 1.414, which becomes about (0.707, 0.707).
            if (movement.Length() > 1)
                movement.Normalize();

            // True tells HandleInput that no pause screen was opened, so it may go on to the next
            // local gamer.
            return true;
        }
        #endregion
       public void dibujarmodelo(Matrix proyeccion, Model modelo, Matrix orientacion)
        {
            // Advancing giroluz by 0.08 radians per call turns light 0 a full circle about every
            // 79 calls (2π / 0.08 ≈ 78.5).
            giroluz += 0.08f;
            // The view is fixed at 700 units along +X looking at the origin, so only orientacion
            // and the light change from call to call.
            Matrix vista = Matrix.CreateLookAt(new Vector3(700, 0, 0), Vector3.Zero, Vector3.Up);
            // Absolute bone transforms place each mesh by its bone's full parent chain rather than
            // only its local transform.
            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);

            // Draw the model.
            foreach (ModelMesh mesh in modelo.Meshes)
            {
                // The foreach casts every mesh effect to BasicEffect, so a mesh using another
                // effect type throws InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // The bone transform is applied first, then orientacion turns the whole model
                    // about the origin.
                    effect.World = transforms[mesh.ParentBone.Index] * orientacion;
                    effect.View = vista;
                    effect.Projection = proyeccion;
                    // EnableDefaultLighting resets the three-light rig, so the direction overrides
                    // below must come after it or they would be lost.
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;


                    effect.DirectionalLight0.Enabled = true;
                    
                    // Light 0's direction (-1, 0.5, 0) is spun about the up axis by giroluz.
                    effect.DirectionalLight0.Direction =  Vector3.Transform(new Vector3(-1, 0.5f, 0), Matrix.CreateFromAxisAngle(Vector3.Up, giroluz));
                    effect.DirectionalLight1.Enabled = true;

                    // Light 1 keeps a fixed direction.
                    effect.DirectionalLight1.Direction = new Vector3(-2, 0.5f, 0);
                }
                // Drawing follows setting every effect of the mesh, so each part uses this call's
                // matrices and lights.
                mesh.Draw();
            }
        }
        public void dibujarnormal(Matrix vista, Matrix proyeccion, Model modelo)
        {

                // Same bone-transform setup as dibujarmodelo. Here the caller supplies the view,
                // and lighting is left as each effect already has it.
                Matrix[] transforms = new Matrix[modelo.Bones.Count];
                modelo.CopyAbsoluteBoneTransformsTo(transforms);

                // Draw the model.
                foreach (ModelMesh mesh in modelo.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        // Matrix order means the model is scaled to one tenth about its own origin
                        // first, then moved 100000 units down.
                        effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(0.1f) * Matrix.CreateTranslation(0, -100000, 0);
                        effect.View = vista;
                        effect.Projection = proyeccion;
                    }
                    mesh.Draw();
                }
            }
        }
    }
