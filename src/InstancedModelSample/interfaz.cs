/*
 * Runs the race rules for checkpoints, start barrier and finish line, and draws the checkpoint
 * model. cargar must run first: it picks countdown and bonus times from race type and level,
 * builds one world matrix per checkpoint, and loads the model. actualizar is called every update
 * with the cars. It advances the clocks, bounces cars off the start plane and ranks cars crossing
 * the finish. It also runs the frame-based end-of-race countdown, hands finished human cars to the
 * AI and handles timed checkpoints. Public fields such as cuentaatras, tiempomensaje, diferencia,
 * posicion and XP carry the results out to the caller.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using System.Security.Permissions;


namespace InstancedModelSample
{
    class interfaz
    {
        /// <summary>
        /// Four Vector4 elements at 16-byte offsets, 64 bytes in all, which is the size of one 4x4
        /// Matrix split into rows.
        /// </summary>
        static VertexDeclaration instanceVertexDeclaration = new VertexDeclaration
    (
        new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
        new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
        new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
        new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3)
    );

        /// <summary>
        /// Adds jitter to the estimated gap shown in race type 3.
        /// </summary>
        Random aleatorio = new Random();
        /// <summary>
        /// True for race types 2 and 4, the modes where an expired countdown ends the player's
        /// race.
        /// </summary>
        bool contrarreloj = false;
        /// <summary>
        /// Advances only in live play while car 0 is not AI-driven, so it freezes once the player
        /// finishes or runs out of time.
        /// </summary>
        public TimeSpan tiempototal = new TimeSpan(0);
        /// <summary>
        /// Default 50 seconds; cargar overrides it per race type and level, and checkpoints in type
        /// 2 add sumatiempo to it.
        /// </summary>
        public TimeSpan cuentaatras = new TimeSpan(0, 0, 50);
        public int puntoinicial = 1;
        /// <summary>
        /// Set when the countdown expires or car 0 crosses the finish; with more than one player it
        /// stops the finish and checkpoint block in actualizar.
        /// </summary>
        public bool checkpointpasado = false;
        /// <summary>
        /// One flag per entry of puntocheckpoint, so each intermediate checkpoint is counted once.
        /// </summary>
        public bool[] checkpointtiempo = new bool[2];
        /// <summary>
        /// Track point indices: entry 0 is tested as the start barrier, entry 1 as the finish,
        /// entries from 2 on as intermediate checkpoints.
        /// </summary>
        public int[] puntocheckpoint = new int[2];
        public Vector3[] posiciones = new Vector3[2];
        float[] rotacion = new float[2];
        bool[] metavolante = new bool[2];
        /// <summary>
        /// Full world matrix per checkpoint (scale, surface-aligned rotation, translation), read by
        /// the draw method.
        /// </summary>
        Matrix[] orientation = new Matrix[2];
        /// <summary>
        /// Player's place, starting at 1 and raised once for each other car that crosses the
        /// finish.
        /// </summary>
        public int posicion = 1;
        /// <summary>
        /// Frame countdown to the end of the race; 0 means not started, and actualizar stops
        /// decrementing it at 1.
        /// </summary>
        public int finalcuentaatras = 0;
        /// <summary>
        /// Frames left to show a checkpoint message; decremented every update with no floor, so it
        /// goes negative.
        /// </summary>
        public int tiempomensaje = 0;
        public bool fin = true;
        /// <summary>
        /// Next ranking to hand out; starts at 1 and grows by one per car that finishes.
        /// </summary>
        int ordenllegada = 1;
        public int XP = 0;
        /// <summary>
        /// Start plane; cars touching it are bounced back.
        /// </summary>
        Plane planobarrera;
        Plane planometa;
        /// <summary>
        /// Start and finish track points kept for the partial XP formula when the countdown runs
        /// out.
        /// </summary>
        int Inicio = 0;
        int Fin = 0;
        /// <summary>
        /// Raised when the end countdown is cut to 150 frames.
        /// </summary>
        public bool pararsonido = false;

        Model checkpoint;
        /// <summary>
        /// Absolute bone transforms filled by cargar; the draw method fills its own local array of
        /// the same name.
        /// </summary>
        Matrix[] instancedModelBones;
        DynamicVertexBuffer instanceVertexBuffer;
        public TimeSpan sumatiempo;//TimePan que indica el tiempo que se suma al llegar a un checkpoint
        /// <summary>
        /// Time shown with the message: the bonus added in type 2, or the gap to another car in
        /// type 3.
        /// </summary>
        public TimeSpan diferencia;
        /// <summary>
        /// Race type 3 only: checkpoint time of a rival that arrived before the player;
        /// TimeSpan.Zero means none is stored.
        /// </summary>
        TimeSpan tiempointermedio;

        /// <summary>
        /// Sets up the race. posicionescontrol, angulos and normales describe each checkpoint,
        /// puntos are their track point indices and numero sizes the per-checkpoint arrays.
        /// </summary>
        public void cargar(ContentManager content, Vector3[] posicionescontrol, float[] angulos, Vector3[] normales, int[] puntos, int inicio, int fin, int numero, Plane planoinicio, Plane planofin, int tipocarrera, int nivel)
        {
            Inicio = inicio;
            Fin = fin;

            // Types 2 and 4 are the countdown modes checked in actualizar.
            if (tipocarrera == 2 || tipocarrera == 4)
                contrarreloj = true;

            // Type 4 starts at 50 seconds, and the listed levels raise it to 60 or 70.
            if (tipocarrera == 4)
            {
                cuentaatras = new TimeSpan(0, 0, 50);
                if (nivel == 4)//alaska
                {
                    cuentaatras = new TimeSpan(0, 0, 60);
                }
                else if (nivel == 16)//montaña
                {
                    cuentaatras = new TimeSpan(0, 0, 70);
                }
                else if (nivel == 13)//castillo
                {
                    cuentaatras = new TimeSpan(0, 0, 70);
                }
                else if (nivel == 18) //Prolog
                {
                    cuentaatras = new TimeSpan(0, 0, 60);
                }
                else if (nivel == 6)//hossa
                {
                    cuentaatras = new TimeSpan(0, 0, 60);
                }
                else if (nivel == 1) //costa
                {
                    cuentaatras = new TimeSpan(0, 0, 60);
                }
            }
            // Type 2 sets both the per-checkpoint bonus and the starting countdown per level.
            // Unlisted levels get a 40-second bonus and keep the countdown already held, 50
            // seconds on a fresh object.
            if (tipocarrera == 2)
            {
                if (nivel == 23)
                {
                    sumatiempo = new TimeSpan(0, 0, 40);
                    cuentaatras = new TimeSpan(0, 0, 50);
                }
                else if (nivel == 3)
                {
                    sumatiempo = new TimeSpan(0, 0, 20);
                    cuentaatras = new TimeSpan(0, 0, 45);
                }
                else if (nivel == 21)
                {
                    sumatiempo = new TimeSpan(0, 0, 35);
                    cuentaatras = new TimeSpan(0, 0, 50);
                }
                else if (nivel == 14)
                {
                    sumatiempo = new TimeSpan(0, 0, 20);
                    cuentaatras = new TimeSpan(0, 0, 50);
                }
                else if (nivel == 4)
                {
                    sumatiempo = new TimeSpan(0, 0, 30);
                    cuentaatras = new TimeSpan(0, 0, 50);
                }
                else if (nivel == 5)
                {
                    sumatiempo = new TimeSpan(0, 0, 35);
                    cuentaatras = new TimeSpan(0, 0, 50);
                }
                else if (nivel == 7)
                {
                    sumatiempo = new TimeSpan(0, 0, 30);
                    cuentaatras = new TimeSpan(0, 0, 45);
                }
                else if (nivel == 16)
                {
                    sumatiempo = new TimeSpan(0, 0, 20);
                    cuentaatras = new TimeSpan(0, 0, 35);
                }
                else if (nivel == 18)
                {
                    sumatiempo = new TimeSpan(0, 0, 25);
                    cuentaatras = new TimeSpan(0, 0, 35);
                }
                else if (nivel == 22)
                {
                    sumatiempo = new TimeSpan(0, 0, 30);
                    cuentaatras = new TimeSpan(0, 0, 35);
                }
                else if (nivel == 13)
                {
                    sumatiempo = new TimeSpan(0, 0, 20);
                    cuentaatras = new TimeSpan(0, 0, 35);
                }
                else if (nivel == 10)
                {
                    sumatiempo = new TimeSpan(0, 0, 30);
                    cuentaatras = new TimeSpan(0, 0, 45);
                }
                else
                {
                    sumatiempo = new TimeSpan(0, 0, 40);
                }
            }
            if (tipocarrera == 4)
            {
                sumatiempo = new TimeSpan(0, 0, 10);
            }
            // Arrays are resized to numero, replacing the length-2 defaults.
            posiciones = new Vector3[numero];
            rotacion = new float[numero];
            orientation = new Matrix[numero];
            metavolante = new bool[numero];
            for (int a = 0; a < metavolante.Length; a++)
            {
                metavolante[a]=false;
            }
            puntocheckpoint = new int[numero];
            planobarrera = planoinicio;
            planometa = planofin;
            // checkpointtiempo is resized only for types 2 and 3; in other modes it keeps its
            // current length.
            if (tipocarrera == 2 || tipocarrera == 3)
            {
                checkpointtiempo = new bool[numero];
                for (int a = 0; a < checkpointtiempo.Length; a++)
                {
                    checkpointtiempo[a]=false;
                }
            }
            // Load the model.
            checkpoint = content.Load<Model>("edificios//meta");
            const float MinScale = 2.0f;

            // The loop runs over posicionescontrol.Length, so angulos and normales must be at least
            // that long and posicionescontrol must not exceed numero.
            for (int a = 0; a < posicionescontrol.Length; a++)
            {
                posiciones[a] = posicionescontrol[a];
                rotacion[a] = angulos[a];
                orientation[a] = Matrix.CreateRotationY(angulos[a]);
                // Flips the surface normal to point upward (Y >= 0) so the model is never placed
                // upside down.
                if (normales[a].Y<0)
                    normales[a]*=-1;
                // Puts the normal in as Up, then rebuilds Right as Forward × Up and Forward as Up
                // × Right, normalizing each. The axes come out perpendicular, with the Y rotation
                // kept as far as the slope allows.
                orientation[a].Up = normales[a];
                orientation[a].Right = Vector3.Cross(orientation[a].Forward, orientation[a].Up);
                orientation[a].Right = Vector3.Normalize(orientation[a].Right);
                orientation[a].Forward = Vector3.Cross(orientation[a].Up, orientation[a].Right);
                orientation[a].Forward = Vector3.Normalize(orientation[a].Forward);
                puntocheckpoint[0] = inicio;//y le das el siguiente punto de control
                puntocheckpoint[1] = fin;
                // XNA uses row vectors, so the model is first scaled by 2, then oriented, then
                // moved to the checkpoint position.
                orientation[a] = Matrix.CreateScale(MinScale) * orientation[a] * Matrix.CreateTranslation(posiciones[a]);
            }

            // Bone transforms are copied once so mesh parts keep their place relative to the model
            // root.
            instancedModelBones = new Matrix[checkpoint.Bones.Count];
            checkpoint.CopyAbsoluteBoneTransformsTo(instancedModelBones);


            // Array assignment shares the caller's puntos array, so from here indices 0 and 1 are
            // whatever puntos holds there.
            puntocheckpoint =puntos;
        }
        /// <summary>
        /// One update: clocks, countdown expiry, start barrier, finish ranking, multiplayer end
        /// countdown, then finish handling and intermediate checkpoints.
        /// </summary>
        public void actualizar(GameTime gametime, carrera.coche[] coche, bool replay, int puntocoche, int numerojugadores, int tipocarrera, NetworkSession network)
        {
            tiempomensaje--;
            if (!replay)
            {
                if (!coche[0].IA)
                {
                    tiempototal += gametime.ElapsedGameTime;
                    cuentaatras -= gametime.ElapsedGameTime;
                }
            }
            // Once 1 is reached it stays there, so the end countdown never goes back to 0 by
            // itself.
            if (finalcuentaatras>1)
            {
                finalcuentaatras--;
            }
            if (contrarreloj)
            {
                if (!checkpointpasado)
                {
                    if (cuentaatras.TotalMilliseconds < 0)
                    {
                        // One player waits 250 frames. With two players, a running end countdown
                        // is cut to 250, otherwise a 900-frame wait starts for the other player.
                        if (numerojugadores == 1)
                        {
                            finalcuentaatras = 250;
                        }
                        else
                        {
                            if (finalcuentaatras != 0)
                            {
                                finalcuentaatras = 250;
                            }
                            else
                            {
                                finalcuentaatras = 900;
                            }
                        }
                        checkpointpasado = true;
                        // Car 0 is handed to the AI; its speedometer is set to half the length of
                        // its force vector.
                        coche[0].IA = true;
                        coche[0].salta = false;
                        coche[0].velocimetro = coche[0].totalfuerzas.Length() / 2f;
                        if (tipocarrera == 2 || tipocarrera == 4)
                        {
                            fin = false;
                            // Integer share of 200 XP for progress from Inicio toward Fin.
                            // Example: Inicio 500, Fin 100, puntocercano 300 gives 200*200/400 =
                            // 100.
                            XP = 200 * (Inicio - coche[0].puntocercano)/(Inicio-Fin);
                        }
                    }
                }
            }

            // Cars past track point 200 that come within 400 units of the start plane get their
            // force reflected about its normal. They are pushed 20 units against the normal and
            // take a collision through choquearbol.
            for (int a = 0; a < coche.Length; a++)//colision salida
            {
                if (coche[a].puntocercano > 200)
                {
                    if (planobarrera.Intersects(new BoundingSphere(coche[a].posicioncoche, 400)) == PlaneIntersectionType.Intersecting)
                    {
                        coche[a].totalfuerzas = Vector3.Reflect(coche[a].totalfuerzas, planobarrera.Normal);//rebote
                        coche[a].posicioncoche -= planobarrera.Normal * 20;
                        coche[a].choquearbol(planobarrera.Normal);
                        

                    }
                }
            }
            // Cars ranked from here on cross the finish during this update.
            int llegadosantes = ordenllegada;
            // A car finishes when its nearest point is within 9 of the finish index and it is
            // within 300 units of the finish plane. llegada keeps each car from being ranked
            // twice.
            for (int a = 0; a < coche.Length; a++)//colision meta
            {
                if (puntocheckpoint[1] - coche[a].puntocercano < 10 && puntocheckpoint[1] - coche[a].puntocercano > -10)
                {
                    if (planometa.Intersects(new BoundingSphere(coche[a].posicioncoche, 300)) == PlaneIntersectionType.Intersecting)
                    {
                        //GAME OVER
                        if (!coche[a].llegada)
                        {
                            coche[a].llegada = true;
                            coche[a].ranking = ordenllegada;
                            ordenllegada++;
                            if (a == 0)
                            {
                                // Type 0 gives 200 XP for first place, else 180 - 15*rank: second
                                // gets 150, third 135. Type 1 gives none, types 2 and 4 give 200.
                                if (tipocarrera == 0)
                                {
                                    XP = 200;
                                    if (coche[0].ranking > 1)
                                    {
                                        XP = 180 - coche[0].ranking * 15;
                                    }
                                }
                                else if (tipocarrera == 1)
                                {
                                }
                                else if (tipocarrera == 2 || tipocarrera == 4)
                                {
                                    XP = 200;
                                }
                            }
                        }
                    }
                }
            }
            // Online, any car at or below track point 200 counts as a winner, and any car above it
            // keeps the race open. In local two-player, the race is over only when every car is
            // AI-driven, and a winner is a finished human car.
            if ((network != null) || (numerojugadores == 2))
            {
                bool ganador = false;
                bool carrerafin = true;
                for (int a = 0; a < coche.Length; a++)
                {
                    if (network != null)
                    {
                        if (coche[a].puntocercano > 200)
                        {
                            carrerafin = false;
                        }
                        else
                        {
                            ganador = true;
                        }
                    }
                    else
                    {
                        if (coche[a].IA == false)
                        {
                            carrerafin = false;
                        }
                        else
                        {
                            if (coche[a].llegada == true && coche[a].ordenador == false)
                            {
                                ganador = true;
                            }
                        }
                    }
                }
                // With no countdown running, a winner starts 900 frames. When every car is done it
                // starts 150 frames instead and stops the sound; a running countdown is only ever
                // cut down to 150.
                if (finalcuentaatras == 0)
                {
                    if (ganador == true)
                    {
                        finalcuentaatras = 900;
                    }
                    if (carrerafin == true)
                    {
                        finalcuentaatras = 150;
                        pararsonido = true;
                    }
                }
                else if (carrerafin == true)
                {
                    if (finalcuentaatras > 150)
                    {
                        finalcuentaatras = 150;
                        pararsonido = true;
                    }
                }
            }
            // Checked while the player has not finished, and always in single player.
            if (checkpointpasado == false || numerojugadores == 1)
            {
                for (int a = 0; a < coche.Length; a++)
                {
                    if (puntocheckpoint[1] - coche[a].puntocercano < 10 && puntocheckpoint[1] - coche[a].puntocercano > -10)
                    {
                        if (planometa.Intersects(new BoundingSphere(coche[a].posicioncoche, 300)) == PlaneIntersectionType.Intersecting)
                        {
                            // In type 5 the first car to cross ends the race for every car, all
                            // getting the crossing car's speed, with a 250-frame countdown.
                            if (tipocarrera == 5)
                            {
                                if (finalcuentaatras == 0)
                                {
                                    for (int c = 0; c < coche.Length; c++)
                                    {
                                        coche[c].fin = true;
                                        coche[c].IA = true;
                                        coche[c].salta = false;
                                        coche[c].velocimetro = coche[a].totalfuerzas.Length()/2;
                                        finalcuentaatras = 250;
                                    }
                                }
                            }
                            // Another car crossing moves the player down a place; car 0 crossing
                            // marks the player as finished.
                            if (a != 0)
                            {
                                // Counted only on the update the car crosses, not while it
                                // stays near the finish plane.
                                if (coche[a].ranking >= llegadosantes)
                                    posicion++;
                            }
                            else
                            {
                                checkpointpasado = true;
                            }
                            // Offline single player: the human car is handed to the AI with path
                            // and target factors of 0.5 and a 250-frame countdown. In other modes
                            // the car is handed over and the multiplayer block sets the countdown.
                            if (numerojugadores == 1)
                            {
                                if (network == null)
                                {
                                    if (coche[a].IA == false)
                                    {
                                        coche[a].fin = true;
                                        coche[a].IA = true;
                                        coche[a].salta = false;
                                        coche[a].factorcamino = 0.5f;
                                        coche[a].factorobjetivo = 0.5f;
                                        coche[a].velocimetro = coche[a].totalfuerzas.Length() / 2f;
                                        finalcuentaatras = 250;
                                    }
                                }
                            }
                            else
                            {
                                if (coche[a].IA == false)
                                {
                                    coche[a].fin = true;
                                    coche[a].IA = true;
                                    coche[a].salta = false;
                                    coche[a].velocimetro = coche[a].totalfuerzas.Length() / 2f;
                                }
                            }
                        }
                    }
                    // Near the start index, cars touching the start plane bounce with a 10-unit
                    // push and no choquearbol call.
                    if (puntocheckpoint[0] - coche[a].puntocercano < 10 && puntocheckpoint[0] - coche[a].puntocercano > -10)
                    {
                        if (planobarrera.Intersects(new BoundingSphere(coche[a].posicioncoche, 300)) == PlaneIntersectionType.Intersecting)
                        {
                            coche[a].totalfuerzas = Vector3.Reflect(coche[a].totalfuerzas, planobarrera.Normal);//rebote
                            coche[a].posicioncoche -= planobarrera.Normal * 10;

                        }
                    }
                    // Two 300-unit spheres overlap when the car is within 600 units of the
                    // checkpoint position.
                    for (int cs = 2; cs < puntocheckpoint.Length; cs++)
                    {
                        BoundingSphere siguientecheckpoint = new BoundingSphere(posiciones[cs], 300);
                        if (siguientecheckpoint.Intersects(new BoundingSphere(coche[a].posicioncoche, 300)))
                        {
                            // Each checkpoint fires once, and only before the end countdown has
                            // started.
                            if (!checkpointtiempo[cs])
                            {
                                if (finalcuentaatras == 0)
                                {
                                    if (a == 0)//Si el checkpoint pasado es el del coche2 que no aparezca el MSGbox
                                    {
                                        //el coche 1 ha pasado: a = 0
                                        checkpointtiempo[cs] = true;
                                        // Type 2: the bonus is added to the countdown and a
                                        // message is shown for 150 frames.
                                        if (tipocarrera == 2)
                                        {
                                            cuentaatras += sumatiempo;//se le suma el tiempo del checkpoint
                                            tiempomensaje = 150;
                                            diferencia = sumatiempo;
                                        }
                                    }
                                    // Type 3 shows the gap between the player and a rival at the
                                    // checkpoint.
                                    if (tipocarrera == 3)
                                    {
                                        // With car 0 ranked first, the gap to the second-ranked
                                        // car is 142.13 ms per track point plus up to ±100 ms of
                                        // jitter. Example: 5 points apart gives about 711 ms.
                                        if (coche[0].ranking == 1)
                                        {
                                            tiempomensaje = 150;
                                            for (int b = 0; b < coche.Length; b++)
                                            {
                                                if (coche[b].ranking == 2)
                                                {
                                                    diferencia = new TimeSpan(0, 0, 0, 0, (int)(((coche[a].puntocercano - coche[b].puntocercano) * 142.13f) + (aleatorio.Next(-10000,10000)/100f)));
                                                    checkpointtiempo[cs] = true;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A rival reaching the checkpoint first stores its
                                            // rally time. When car 0 arrives, the gap is its own
                                            // time minus that one, and the store is cleared.
                                            // Example: 42.5 s − 40 s = +2.5 s.
                                            if (a != 0)
                                            {
                                                if (tiempointermedio == TimeSpan.Zero)
                                                {
                                                    tiempointermedio = coche[a].tiemporraly;
                                                }
                                            }
                                            else
                                            {
                                                tiempomensaje = 150;
                                                diferencia = coche[0].tiemporraly - tiempointermedio;
                                                checkpointtiempo[cs] = true;
                                                tiempointermedio = TimeSpan.Zero;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the checkpoint model at the checkpoint nearest to the given track point.
        /// </summary>
        public void DrawModelHardwareInstancing(Matrix view, Matrix projection, GraphicsDevice device, int puntocercano)
        {
            Matrix[] sincheckpoints = new Matrix[orientation.Length];
            // Linear search for the smallest absolute difference between a checkpoint index and
            // puntocercano. Strict < keeps the earlier entry on ties, and index 0 is used when no
            // entry is within 999 points.
            int checkpointcercano=0;
            int diferencitacheckpoint=1000;
            int objetivo=1000;
            for (int a = 0; a < puntocheckpoint.Length; a++)
            {
                // Example: entries {500, 100, 300} and puntocercano 280 give differences 220, 180
                // and 20, so entry 2 is chosen.
                objetivo=puntocheckpoint[a]-puntocercano;
                if (objetivo<0)
                    objetivo *= -1;
                if (objetivo < diferencitacheckpoint)
                {
                    checkpointcercano = a;
                    diferencitacheckpoint = objetivo;
                }
            }
            // Bone transforms are recomputed every draw into a local array.
            Matrix[] instancedModelBones=new Matrix[checkpoint.Bones.Count];
            checkpoint.CopyAbsoluteBoneTransformsTo(instancedModelBones);
            foreach (ModelMesh mesh in checkpoint.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Each mesh goes through its bone transform and then the chosen checkpoint's
                    // world matrix.
                    effect.World = instancedModelBones[mesh.ParentBone.Index] * orientation[checkpointcercano];
                    effect.View = view;
                    effect.Projection = projection;
                    effect.EnableDefaultLighting();

                }

                mesh.Draw();
            }
        }
    }
}
