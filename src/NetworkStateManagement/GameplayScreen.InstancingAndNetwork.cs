/*
 * Builds scattered terrain decorations, draws instanced models and exchanges race-coordination
 * packets over an XNA network session for the gameplay screen. areasflores rolls random flowers
 * and rocks for one terrain cell into the arboles lists. DrawModelHardwareInstancing takes an
 * array of transform matrices, uploads it into a per-slot instance buffer and draws every mesh
 * part once per matrix. Each enviodatos method writes one packet whose first int is a message type
 * and whose second is the sender's car index. recepciondatos reads those same layouts back,
 * marking players in listo ready until all are, and then lets the host end the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using InstancedModelSample;


namespace NetworkStateManagement
{
    public partial class GameplayScreen : GameScreen
    {
        /// <summary>
        /// Describes one instance as four Vector4 rows at 16-byte offsets, 64 bytes in all, so each
        /// Matrix handed to DrawModelHardwareInstancing fills exactly one vertex, exposed to the
        /// shader as the BlendWeight 0 to 3 inputs.
        /// </summary>
        static VertexDeclaration instanceVertexDeclaration = 
            new VertexDeclaration
            (
                new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
                new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
                new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
                new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3)
            );

        /// <summary>
        /// For one terrain cell at height h, gives each matching flower or rock range its own
        /// chance to place an object at posicionesterreno[z] + factor1*x + factor2*y, nudged along
        /// the cell diagonal. A range matches only when h lies strictly between its start and end,
        /// and overlapping ranges each roll, so one cell can receive several objects. The in and
        /// fin lists must hold at least as many entries as the list whose Count bounds each loop.
        /// Chance and offset come from aleatorio; size and angle come from the random field.
        /// </summary>
        void areasflores(Random aleatorio, int[] cantidadarbol, List<int> florestipo1, List<int> florestipo2, List<int> arearocas,List<int> florestipo1in, List<int> florestipo2in, List<int> arearocasin, List<int> florestipo1fin, List<int> florestipo2fin, List<int> arearocasfin, int h, int z, ref Vector3 factor1, ref Vector3 factor2, int x, int y)
        {
            for (int i = 0; i < florestipo1.Count; i++)
            {
                if (h > florestipo1in[i] && h < florestipo1fin[i])
                {
                    // One chance in 40 per matching range: only a roll of 0 out of 0..39 places a
                    // flower.
                    int arbol1 = aleatorio.Next(0, 40);

                    if (arbol1 == 0)
                    {
                        // random.Next(50, 120) yields 50..119, so after the division by 100 below
                        // the horizontal scale runs from 0.50 to 1.19, while the vertical scale
                        // stays 1.
                        float tamaño = random.Next(50, 120);
                        Vector3 movimiento = factor1 + factor2;
                        // The divisor is -10..-1 or 1..10, never zero; it pushes the point back or
                        // forward along the diagonal, e.g. a divisor of 5 shifts it by a fifth of
                        // (factor1 + factor2).
                        movimiento /= (aleatorio.Next(2) * 2 - 1) * aleatorio.Next(1, 11);
                        // Cross product of the two cell edge vectors, which is normal to the cell;
                        // it is passed to Edificios along with the position, yaw angle and scale.
                        Vector3 perpendicular = Vector3.Cross(factor1, factor2);
                        tamaño/=100;
                        // Whole degrees from 0 to 359, converted to radians.
                        float giro = MathHelper.ToRadians(random.Next(0, 360));

                        // First-type flowers go to slot 13 and are counted alongside in
                        // cantidadarbol[13].
                        arboles[13].Add(new Edificios(new Vector3(tamaño, 1, tamaño), posicionesterreno[z] + factor1 * x + factor2 * y + movimiento, giro, perpendicular));
                        cantidadarbol[13]++;
                    }
                }
            }

            // Same roll as above for the second flower type, stored in slot 14.
            for (int i = 0; i < florestipo2.Count; i++)
            {
                if (h > florestipo2in[i] && h < florestipo2fin[i])
                {
                    int arbol1 = aleatorio.Next(0, 40);

                    if (arbol1 == 0)
                    {
                        float tamaño = random.Next(50, 120);
                        Vector3 movimiento = factor1 + factor2;
                        movimiento /= (aleatorio.Next(2) * 2 - 1) * aleatorio.Next(1, 11);
                        Vector3 perpendicular = Vector3.Cross(factor1, factor2);
                        tamaño /= 100;
                        float giro = MathHelper.ToRadians(random.Next(0, 360));

                        arboles[14].Add(new Edificios(new Vector3(tamaño, 1, tamaño), posicionesterreno[z] + factor1 * x + factor2 * y + movimiento, giro, perpendicular));
                        cantidadarbol[14]++;
                    }
                }
            }

            for (int i = 0; i < arearocas.Count; i++)
            {
                if (h > arearocasin[i] && h < arearocasfin[i])
                {
                    // Rocks get twice the flowers' odds per matching range: one in 20.
                    int rocas = aleatorio.Next(0, 20);

                    if (rocas == 0)
                    {
                        float tamaño = random.Next(50, 200);
                        Vector3 movimiento = factor1 + factor2;
                        movimiento /= (aleatorio.Next(2) * 2 - 1) * aleatorio.Next(1, 11);
                        Vector3 perpendicular = Vector3.Cross(factor1, factor2);
                        tamaño /= 100;
                        float giro = MathHelper.ToRadians(random.Next(0, 360));
                        // Ten rock kinds are rolled, but only 0 and 1 place anything (slots 11 and
                        // 12), so a successful rock roll yields a rock one time in five.
                        int tiporoca = random.Next(0, 10);
                        if (tiporoca == 0)
                        {
                            // Rocks use a single uniform scale of 1..89 divided by 150, about
                            // 0.007 to 0.59; for example, a roll of 45 gives 0.3.
                            tamaño = random.Next(1, 90);
                            tamaño /= 150;
                            arboles[11].Add(new Edificios(tamaño, posicionesterreno[z] + factor1 * x + factor2 * y + movimiento, giro, perpendicular));
                            cantidadarbol[11]++;
                        }
                        else if (tiporoca == 1)
                        {
                            tamaño = random.Next(1, 90);
                            tamaño /= 150;
                            arboles[12].Add(new Edificios(tamaño, posicionesterreno[z] + factor1 * x + factor2 * y + movimiento, giro, perpendicular));
                            cantidadarbol[12]++;
                        }
                    }
                }
            }
        }

        #region Initialization



        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        internal void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Switches the music before handing over to the loading screen, which then brings up a
            // BackgroundScreen with no controlling player.
            this.ScreenManager.cambiomusica();
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen());
        }



        #endregion
        #region Draw

        /// <summary>
        /// Draws instances.Length copies of model with one DrawInstancedPrimitives call per mesh
        /// part and pass, using instanceVertexBuffer[i] as the per-instance stream. The index i
        /// picks the buffer slot, and slot 24 is also exempt from night dimming. trans, cam and
        /// distancia feed the shader's transparencia, posicion and distancia parameters, and coche
        /// selects the brighter lighting set.
        /// </summary>
        void DrawModelHardwareInstancing(Model model, Matrix[] modelBones,
            Matrix[] instances, Matrix view, Matrix projection, int i, float trans, bool coche, Vector3 cam, float distancia)
        {
            // Nothing to draw, and returning here also keeps a zero-sized buffer from being
            // created.
            if (instances.Length == 0)
                return;

            // A slot's buffer only grows. It is recreated when absent or too small (for example,
            // 300 instances after a 200-vertex buffer) and is otherwise reused even when fewer
            // instances are drawn.
            if (instanceVertexBuffer[i] == null ||
                instances.Length > instanceVertexBuffer[i].VertexCount)
            {
                if (instanceVertexBuffer[i] != null)
                    instanceVertexBuffer[i].Dispose();
                instanceVertexBuffer[i] = new DynamicVertexBuffer(ScreenManager.GraphicsDevice,
                    instanceVertexDeclaration, instances.Length, BufferUsage.WriteOnly);
            }

            // Discard lets the driver hand back fresh memory instead of waiting until an earlier
            // draw has finished reading the buffer.
            instanceVertexBuffer[i].SetData(instances, 0, instances.Length, SetDataOptions.Discard);

  

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Stream 0 holds the mesh geometry and advances per vertex; stream 1 is the
                    // instance buffer with frequency 1, advancing one matrix per instance.
                    ScreenManager.GraphicsDevice.SetVertexBuffers(
                        new VertexBufferBinding(part.VertexBuffer, part.VertexOffset, 0),
                        new VertexBufferBinding(instanceVertexBuffer[i], 0, 1));
                    ScreenManager.GraphicsDevice.Indices = part.IndexBuffer;

                    Effect effect = part.Effect;
                    // The mesh's effect must contain a HardwareInstancing technique and every
                    // parameter set below.
                    effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];

                    // One bone transform is shared by all instances of this mesh.
                    effect.Parameters["World"].SetValue(modelBones[mesh.ParentBone.Index]);
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projection);
                    effect.Parameters["transparencia"].SetValue(trans);
                    effect.Parameters["posicion"].SetValue(cam);
                    effect.Parameters["distancia"].SetValue(distancia);
                   
                    // Non-car models get a straight-down light with weak diffuse and strong
                    // ambient; cars get an angled light with much stronger diffuse.
                    if (!coche)
                    {
                        effect.Parameters["LightDirection"].SetValue(new Vector3(0, -1, 0));
                        effect.Parameters["DiffuseLight"].SetValue(.1f);
                        effect.Parameters["AmbientLight"].SetValue(.65f);
                    }
                    else
                    {
                        effect.Parameters["LightDirection"].SetValue(new Vector3(1, -1, 1));
                        effect.Parameters["DiffuseLight"].SetValue(2.75f);
                        effect.Parameters["AmbientLight"].SetValue(.45f);
                    }
                    // Sky type 5 turns on the shader's noche flag and overrides the lighting above
                    // with very dim values for every slot except 24, which keeps its values.
                    if (ScreenManager.tipocielo == 5)
                    {
                        effect.Parameters["noche"].SetValue(true);
                        if (i != 24)
                        {
                            effect.Parameters["DiffuseLight"].SetValue(.01f);
                            effect.Parameters["AmbientLight"].SetValue(.15f);
                        }
                    }
                    foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                    {
                        pass.Apply();
                        // Draws all instances of this part at once; vertex count and start index
                        // come from the mesh part, and the instance count from the matrix array.
                        ScreenManager.GraphicsDevice.DrawInstancedPrimitives(
                            PrimitiveType.TriangleList, 0, 0, part.NumVertices, part.StartIndex,
                            part.PrimitiveCount, instances.Length);
                    }
                }
            }
        }

        #endregion

 /// <summary>
 /// Drains every packet waiting for the first local gamer and applies each one by its message type,
 /// then checks whether all players have reported ready. Out-of-range car indexes are ignored
 /// rather than thrown on. fin and fase only reflect packets read during this call.
 /// </summary>
 public void recepciondatos(NetworkSession networksession, carrera.coche[] jugadores, GameTime time)
        {
            bool fin=false;
            bool fase = false;
            int jug = 0;
            // The local car is the last Coche entry marked local, and the local player counts
            // itself as ready.
            for (int i = 0; i <  Coche.Length; i++)
            {
                if (Coche[i].local) jug = i;
            }

            listo[jug] = true;
            // read packets
            
            if (networkSession.LocalGamers.Count > 0)
            {
                while (networksession.LocalGamers[0].IsDataAvailable )
                {
                    NetworkGamer sender;
                    // Read a single packet from the network.
                    networksession.LocalGamers[0].ReceiveData(packetReader, out sender);
         // Estimated one-way delay: half the sender's round trip plus any simulated latency. Only
         // movement packets use it.
         TimeSpan latency = networkSession.SimulatedLatency + TimeSpan.FromTicks(sender.RoundtripTime.Ticks / 2);
            int messagetype = packetReader.ReadInt32();
               
                    // Type 0 is movement, forwarded to the sender's car unless that car is local.
                    if (messagetype == 0)
                    {
                        int player = packetReader.ReadInt32();
                        if (player >= 0 && player < jugadores.Length && !jugadores[player].local)
                        {
                            jugadores[player].ReadNetworkPacket(packetReader, time, latency, true, true);
                        }


                    }
                    else if (messagetype == 20)
                    {
                        // Type 20 has only its index read; nothing else is done with it.
                        int player = packetReader.ReadInt32();
                    }
                    else if (messagetype == 1)
                    {
                        int player = packetReader.ReadInt32();
                        if (player >= 0 && player < listo.Length)
                            listo[player] = true;
                    }
                    else if (messagetype == 2)
                    {
                        // Type 2 carries the sender's avatar: a flag saying whether the sender
                        // already has every avatar, then a byte count and the bytes, matching
                        // enviodatoscoordinarinicio.
                        int player = packetReader.ReadInt32();
                        bool mandado = packetReader.ReadBoolean();

                        int longitud = packetReader.ReadInt32();
                        // Rejects an index outside either array, or a length that is negative or
                        // longer than what remains (for example, 500 claimed with 200 unread).
                        // continue drops the rest of this packet, because the next ReceiveData
                        // refills packetReader.
                        if (player < 0 || player >= jugadores.Length || player >= listo.Length ||
                            longitud < 0 || longitud > packetReader.Length - packetReader.Position)
                            continue;
                        byte[] dato = packetReader.ReadBytes(longitud);
                        // Only the first avatar received for each car is applied.
                        if (!jugadores[player].avatarrecibido)
                            jugadores[player].iniciaravatar(dato);

                        if (mandado)
                        {
                            listo[player] = true;
                        }
                        
                    }
                    else if (messagetype == 3)
                    {
                        // Type 3 means end of race, and type 5 below marks a phase; both also
                        // count the sender as ready.
                        fin = true;
                        int player = packetReader.ReadInt32();
                        if (player >= 0 && player < listo.Length)
                            listo[player] = true;
                    }
                    else if (messagetype == 5)
                    {
                        fase=true;
                        int player = packetReader.ReadInt32();
                        if (player >= 0 && player < listo.Length)
                            listo[player] = true;

                    }

                }
            }
            bool comienzo = true;
            // Any player not yet marked ready holds back both the phase start and the end of the
            // game.
            for (int z = 0; z < listo.Length; z++)
            {
                if (!listo[z])
                {
                    comienzo = false;
                    break;
                }
            }
            if (comienzo)
            {
                if (!iniciofase)
                {
                    
                    iniciofase = true;
                }
                // The host ends the game only when an end-of-race packet arrived in this same call
                // without a phase packet.
                if (!fase && fin)
                {
                    if (networkSession.IsHost) networkSession.EndGame();
                }
            }
        }

        /// <summary>
        /// Sends the local car's state as a type 0 packet: time in seconds, position with altura
        /// added, rotacion, inclinacion, wheelie and puntocercano. The car's ReadNetworkPacket has
        /// to read these in the same order.
        /// </summary>
        public void enviodatosjuego(NetworkSession networksession, carrera.coche[] jugadores, GameTime gameTime)
        {
            
            int jug = 0;
            for (int i = 0; i < Coche.Length; i++)
            {
                if (Coche[i].local) jug = i;
                 
            } 
            // player sends his position 
            packetWriter.Write(0); // 0 for movementpacket
            packetWriter.Write(jug);// id of player that sends

            packetWriter.Write((float)gameTime.TotalGameTime.TotalSeconds);
            packetWriter.Write(Coche[jug].posicioncoche + Coche[jug].altura);
            packetWriter.Write(Coche[jug].rotacion);
            packetWriter.Write(Coche[jug].inclinacion);
            packetWriter.Write(Coche[jug].wheelie);
            packetWriter.Write(Coche[jug].puntocercano);
            // InOrder delivery may drop packets but never delivers an older one after a newer one,
            // which suits state that is resent on every call.
            networksession.LocalGamers[0].SendData(packetWriter, SendDataOptions.InOrder);
        }

        public void enviodatosinicio(NetworkSession networksession, carrera.coche[] jugadores)
        {
            int jug = 0;

            for (int i = 0; i < Coche.Length; i++)
            {
                if(Coche[i].local) jug = i;
            } 
            // The bare ready message, sent reliably so it cannot be lost.
            packetWriter.Write(1); // 1 for readyforgame
            packetWriter.Write(jug);// id of player that sends

            networksession.LocalGamers[0].SendData(packetWriter, SendDataOptions.Reliable);
        }

        public void enviodatoscoordinarinicio(NetworkSession networksession, carrera.coche[] jugadores)
        {
            int jug = 0;

            for (int i = 0; i < Coche.Length; i++)
            {
                if (Coche[i].local) jug = i;
            } 
            // Tells the other players whether this machine already has every car's avatar; the
            // receiver treats true as ready.
            bool spawnea = true;
            for (int i = 0; i < Coche.Length; i++)
            {
                if (!Coche[i].avatarrecibido) { spawnea = false; break; }
            }
            packetWriter.Write(2); // 2 for readyforgame
            packetWriter.Write(jug);// id of player that sends
            packetWriter.Write(spawnea);
            // The length is written separately because writing a byte array adds no length prefix,
            // and the reader needs the count for ReadBytes.
            packetWriter.Write(jugadores[jug].avatarDescription.Description.Length);
            packetWriter.Write(jugadores[jug].avatarDescription.Description);
             networksession.LocalGamers[0].SendData(packetWriter, SendDataOptions.Reliable);
        }
        public void enviodatoscoordinarfin(NetworkSession networksession, carrera.coche[] jugadores)
        {
            int jug = 0;
           // Sends one end-of-race packet for each local car that is not AI. SendDataOptions.None
           // gives no delivery or ordering guarantee.
           for( int i=0; i<jugadores.Length; i++ )
           {
               if (jugadores[i].local && !jugadores[i].IA)
               {
                   jug = i;

                   packetWriter.Write(3); // 3 for end of race
                    packetWriter.Write(jug);// id of player that sends
                    networksession.LocalGamers[0].SendData(packetWriter, SendDataOptions.None);
                }
            }
        }


    }

}
