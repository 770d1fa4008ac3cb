using System;
using System.Collections.Generic;
using InstancedModelSample;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using carrera;

namespace NetworkStateManagement
{
    /// <summary>
    /// Prepara la carrera: el circuito cargado en ScreenManager, el mundo sobre él, los corredores,
    /// colisiones, interfaz, cielo, agua, árboles, pantallas y sonidos.
    /// </summary>
    public partial class GameplayScreen : GameScreen
    {
        #region Initialization

        /// <summary>
        /// Builds the race on the track of ScreenManager.nivel (izquierda, derecha and tipoterreno
        /// after cargarnivel). The road edges come first, because calculararboles and every rider
        /// read colision.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            GraphicsDevice device = ScreenManager.GraphicsDevice;

            // Offline the race loads its own track; online LobbyScreen already loaded the one the
            // host sent.
            int nivelactual = ScreenManager.nivel;
            if (ScreenManager.tipocarrera == 1) nivelactual = ScreenManager.listanivel[ScreenManager.serie];
            if (networkSession == null)
                ScreenManager.cargarnivel(nivelactual);

            // Los bordes del circuito. Cada punto mira hacia el siguiente, así que hay un punto
            // menos que en izquierda. The race runs toward lower indices, so derecha is the
            // rider's left: with it as the first edge the ground plane in fisicasuelo faces up
            // and factorcamino grows to the rider's right, as the AI steering expects.
            izquierda = new List<Vector3>(ScreenManager.izquierda);
            derecha = new List<Vector3>(ScreenManager.derecha);
            colision = new colisiones();
            colision.iniciar(device, ScreenManager.direccion);
            for (int i = 0; i < izquierda.Count - 1; i++)
            {
                colision.containedPolys.Add(new colisiones.Poly(derecha[i], Vector3.Up));
                colision.containedPolys2.Add(new colisiones.Poly(izquierda[i], Vector3.Up));
                Vector2 tramo = new Vector2(derecha[i].X - derecha[i + 1].X, derecha[i].Z - derecha[i + 1].Z);
                float angulo = (float)Math.Atan2(tramo.X, tramo.Y);
                if (angulo < 0) angulo += MathHelper.TwoPi;
                colision.angulos.Add(angulo);
                Vector3 carretera = (izquierda[i] + derecha[i]) / 2 - (izquierda[i + 1] + derecha[i + 1]) / 2;
                carretera.Normalize();
                colision.carretera.Add(carretera);
            }

            seleccion();

            Modelinstanced[0] = content.Load<Model>("edificios//rampa");
            Modelinstanced[1] = content.Load<Model>("edificios//banderas");
            Modelinstanced[2] = content.Load<Model>("edificios//arbolcaido");
            Modelinstanced[3] = content.Load<Model>("edificios//rocas");
            Modelinstanced[4] = content.Load<Model>("edificios//tunel");
            Modelinstanced[5] = content.Load<Model>("edificios//troncobase");
            Modelinstanced[6] = content.Load<Model>("edificios//tunelroca");
            Modelinstanced[7] = content.Load<Model>("edificios//coche1");
            Modelinstancedarbol[0] = content.Load<Model>("edificios//tree1");
            Modelinstancedarbol[1] = content.Load<Model>("edificios//tree2");
            Modelinstancedarbol[2] = content.Load<Model>("edificios//tree3");
            Modelinstancedarbol[3] = content.Load<Model>("edificios//tree4");
            Modelinstancedarbol[4] = content.Load<Model>("edificios//tree5");
            Modelinstancedarbol[5] = content.Load<Model>("edificios//tree6");
            Modelinstancedarbol[6] = content.Load<Model>("edificios//tree7");
            Modelinstancedarbol[7] = content.Load<Model>("edificios//arbol3d");
            Modelinstancedarbol[8] = content.Load<Model>("edificios//arbol3d2");
            Modelinstancedarbol[9] = content.Load<Model>("edificios//tree8");
            Modelinstancedarbol[10] = content.Load<Model>("edificios//arbolseco");
            Modelinstancedarbol[11] = content.Load<Model>("edificios//roca");
            Modelinstancedarbol[12] = content.Load<Model>("edificios//roca2");
            Modelinstancedarbol[13] = content.Load<Model>("edificios//flor1");
            Modelinstancedarbol[14] = content.Load<Model>("edificios//flor2");
            Modelinstancedarbol[15] = content.Load<Model>("edificios//planta3");
            // Por la noche el grupo 16 son las farolas que calculararboles pone a un lado.
            if (ScreenManager.tipocielo == 5)
                Modelinstancedarbol[16] = content.Load<Model>("edificios//farola");
            else
                Modelinstancedarbol[16] = content.Load<Model>("edificios//arbustos2");
            Modelinstancedarbol[17] = content.Load<Model>("edificios//pasarela");
            Modelinstancedarbol[18] = content.Load<Model>("edificios//barrerab");
            Modelinstancedarbol[19] = content.Load<Model>("edificios//salto");
            Modelinstancedarbol[20] = content.Load<Model>("edificios//puente");

            // Terreno, objetos, árboles, agua y las listas de las cámaras.
            calculararboles();

            // Los corredores: los jugadores llevan el avatar y el nombre de su perfil y el resto
            // los lleva la IA. En pantalla partida hay ScreenManager.bicis corredores.
            if (ScreenManager.numerojugadores == 2)
                Coche = new carrera.coche[MathHelper.Clamp(ScreenManager.bicis, 2, 12)];
            // En red corren solo los jugadores de la sesión, así que el coche local es el de esta máquina.
            if (networkSession != null)
                Coche = new carrera.coche[networkSession.AllGamers.Count];
            for (int i = 0; i < listaA.Length; i++)
            {
                listaA[i] = new List<Vector3>();
                listaB[i] = new List<float>();
                listaC[i] = new List<Vector3>();
                listaE[i] = new List<Matrix>();
                listaF[i] = new List<Vector3>();
                listaG[i] = new List<int>();
            }
            for (int i = 0; i < Coche.Length; i++)
            {
                Coche[i] = new carrera.coche();
                if (networkSession == null)
                {
                    perfil datos = null;
                    if (i == 0) datos = ScreenManager.Datos;
                    else if (i == 1 && ScreenManager.numerojugadores == 2) datos = ScreenManager.Datos2;
                    if (datos != null)
                    {
                        Coche[i].avatarDescription = datos.descripcion;
                        Coche[i].nombre = datos.gamertag;
                    }
                }
                else if (i < networkSession.AllGamers.Count)
                {
                    Coche[i].local = networkSession.AllGamers[i].IsLocal;
                    Coche[i].avatarDescription = ScreenManager.avataresonline[i];
                    Coche[i].nombre = networkSession.AllGamers[i].Gamertag;
                }

                // Igual que al reiniciar la repetición en Update: uno por punto detrás de la
                // salida, cada 15 puntos en adelantamientos, o todos en el mismo sitio.
                int punto;
                if (ScreenManager.tipocarrera < 2 || ScreenManager.tipocarrera == 5)
                    punto = colision.containedPolys.Count - piniciocarrera - i;
                else if (ScreenManager.tipocarrera == 4)
                    punto = colision.containedPolys.Count - 280 - i * 15;
                else
                    punto = colision.containedPolys.Count - 298;
                Coche[i].cargar(content, i, colision.containedPolys[punto].verts, colision.containedPolys2[punto].verts, punto, device, ScreenManager.numerojugadores);

                if (networkSession != null && i < networkSession.AllGamers.Count)
                {
                    Coche[i].IA = false;
                    Coche[i].ordenador = false;
                }
            }
            if (networkSession != null)
            {
                // Cada jugador de la sesión tiene su casilla; la fase empieza cuando todas están
                // listas.
                listo = new bool[networkSession.AllGamers.Count];
                iniciofase = false;
            }

            // Salida detrás de toda la parrilla (el coche 0 sale 286 puntos antes del final, o
            // 280 en adelantamientos) y meta en el punto 200, donde termina el cronómetro.
            int puntosalida = colision.containedPolys.Count - 275;
            int puntometa = 200;
            List<int> puntos = new List<int>();
            puntos.Add(puntosalida);
            puntos.Add(puntometa);
            if (ScreenManager.tipocarrera == 2 || ScreenManager.tipocarrera == 3)
            {
                // Contrarreloj y rally: un control cada ScreenManager.distancia puntos.
                for (int p = puntosalida - ScreenManager.distancia; p > puntometa + ScreenManager.distancia / 2; p -= ScreenManager.distancia)
                    puntos.Add(p);
            }
            Vector3[] posicionescontrol = new Vector3[puntos.Count];
            float[] angulos = new float[puntos.Count];
            Vector3[] normales = new Vector3[puntos.Count];
            for (int i = 0; i < puntos.Count; i++)
            {
                int p = puntos[i];
                posicionescontrol[i] = (colision.containedPolys[p].verts + colision.containedPolys2[p].verts) / 2;
                angulos[i] = colision.angulos[p];
                normales[i] = Vector3.Cross(colision.containedPolys[p].verts - colision.containedPolys[p + 1].verts, colision.containedPolys[p].verts - colision.containedPolys2[p].verts);
                normales[i].Normalize();
            }
            Interfaz.cuentaatras = TimeSpan.FromSeconds(ScreenManager.tiempo);
            Interfaz.cargar(content, posicionescontrol, angulos, normales, puntos.ToArray(), puntosalida, puntometa, puntos.Count,
                planotransversal(puntosalida), planotransversal(puntometa), ScreenManager.tipocarrera, nivelactual);

            // Cielo.
            SkySphereEffect = content.Load<Effect>("SkySphere");
            TextureCube cielo = content.Load<TextureCube>("sunset" + ScreenManager.tipocielo);
            SkySphere = content.Load<Model>("SphereHighPoly");
            SkySphereEffect.Parameters["SkyboxTexture"].SetValue(cielo);
            foreach (ModelMesh mesh in SkySphere.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                    part.Effect = SkySphereEffect;

            // Interfaz en 2D.
            interA = content.Load<Texture2D>("interA");
            interB = content.Load<Texture2D>("interB");
            interC = content.Load<Texture2D>("interC");
            cuadrofin = content.Load<Texture2D>("cuadrofin");

            // Una pantalla, o dos mitades con su propia proyección en pantalla partida.
            defaultViewport = device.Viewport;
            upViewport = defaultViewport;
            downViewport = defaultViewport;
            upViewport.Height = defaultViewport.Height / 2;
            downViewport.Height = defaultViewport.Height / 2;
            downViewport.Y = defaultViewport.Y + defaultViewport.Height / 2;
            halfprojectionMatrix1 = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, upViewport.AspectRatio, 10f, 80000.0f);
            halfprojectionMatrix2 = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, upViewport.AspectRatio, 10f, 1500000.0f);

            PresentationParameters pp = device.PresentationParameters;
            sceneRenderTarget = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight);
            sincull.CullMode = CullMode.None;

            camera1.perspectiva = ScreenManager.Datos.camaraescogida;
            camera2.perspectiva = ScreenManager.Datos2.camaraescogida;

            // Sonidos: el de cada bici (en contrarreloj y rally offline solo el del jugador), el
            // viento, los pájaros y el pitido de la cuenta atrás. Apply3D va antes de Play para
            // poder seguir colocándolos después.
            int conSonido = Coche.Length;
            if (networkSession == null && ScreenManager.tipocarrera > 1 && ScreenManager.tipocarrera < 4)
                conSonido = 1;
            for (int i = 0; i < Coche.Length; i++)
            {
                cue[i] = ScreenManager.soundBank.GetCue("engine_2prueba");
                if (i < conSonido)
                {
                    emitter.Position = Coche[i].posicioncoche;
                    cue[i].Apply3D(listener, emitter);
                    cue[i].Play();
                }
            }
            for (int i = 0; i < pajaros.Length; i++)
            {
                pajaros[i] = ScreenManager.soundBank.GetCue("pajaros");
                emitter.Position = posicionpajaro[i];
                pajaros[i].Apply3D(listener, emitter);
                pajaros[i].Play();
            }
            viento = ScreenManager.soundBank.GetCue("viento");
            viento.Play();
            pitido = ScreenManager.soundBank.GetCue("cuentaatras");

            // The load took long; the first frame must not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Vertical plane across the road at track point p, facing back up the track, so pushing a
        /// rider against its normal moves it on down the course.
        /// </summary>
        Plane planotransversal(int p)
        {
            Vector3 atras = -colision.carretera[p];
            atras.Y = 0;
            atras.Normalize();
            Vector3 centro = (colision.containedPolys[p].verts + colision.containedPolys2[p].verts) / 2;
            return new Plane(atras, -Vector3.Dot(atras, centro));
        }

        /// <summary>
        /// Tree mix from ScreenManager.tipobosque and zone shares from ScreenManager.tipocircuito,
        /// with the same tables as the editor. The densidadtipo thresholds are cumulative over the
        /// 0..100 tree roll.
        /// </summary>
        void seleccion()
        {
            int[][] bosques =
            {
                new int[] { 7, 6, 6, 15, 15, 15, 6, 10, 10, 10, 10 },
                new int[] { 5, 15, 10, 6, 6, 6, 1, 5, 5, 1, 40 },
                new int[] { 20, 5, 4, 5, 6, 6, 5, 19, 17, 12, 1 },
                new int[] { 15, 15, 10, 16, 6, 16, 1, 10, 5, 1, 5 },
                new int[] { 9, 9, 9, 9, 9, 9, 9, 9, 9, 9, 10 },
            };
            int[] pasos = bosques[MathHelper.Clamp(ScreenManager.tipobosque, 0, bosques.Length - 1)];
            int[] d = new int[pasos.Length];
            int suma = 0;
            for (int i = 0; i < pasos.Length; i++)
            {
                suma += pasos[i];
                d[i] = suma;
            }
            densidadtipo1 = d[0]; densidadtipo2 = d[1]; densidadtipo3 = d[2]; densidadtipo4 = d[3];
            densidadtipo5 = d[4]; densidadtipo6 = d[5]; densidadtipo7 = d[6]; densidadtipo8 = d[7];
            densidadtipo9 = d[8]; densidadtipo10 = d[9]; densidadtipo11 = d[10];

            // túnel, rocas izquierda, rocas derecha, rocas a los dos lados y prado: porcentaje y
            // número de tramos de cada uno.
            int[][] circuitos =
            {
                new int[] { 15, 10, 40, 20, 10, 15, 5, 10, 5, 5 },
                new int[] { 5, 10, 10, 20, 10, 2, 5, 5, 5, 5 },
                new int[] { 1, 1, 1, 5, 20, 2, 5, 5, 2, 5 },
                new int[] { 5, 1, 1, 15, 20, 10, 5, 5, 25, 5 },
                new int[] { 45, 15, 15, 15, 10, 10, 5, 5, 25, 5 },
            };
            if (ScreenManager.tipocircuito >= 0 && ScreenManager.tipocircuito < circuitos.Length)
            {
                int[] c = circuitos[ScreenManager.tipocircuito];
                densidadtunel = c[0]; densidadrocasIzq = c[1]; densidadrocasDer = c[2];
                densidadrocasdoslados = c[3]; densidadprado = c[4];
                numerotunel = c[5]; numerorocasIzq = c[6]; numerorocasDer = c[7];
                numerorocasdoslados = c[8]; numeroprado = c[9];
            }
        }

        /// <summary>
        /// Stops the race sounds and rumble and frees what LoadContent loaded.
        /// </summary>
        public override void UnloadContent()
        {
            for (int i = 0; i < cue.Length; i++)
            {
                if (cue[i] != null) cue[i].Stop(AudioStopOptions.Immediate);
            }
            for (int i = 0; i < pajaros.Length; i++)
            {
                if (pajaros[i] != null) pajaros[i].Stop(AudioStopOptions.Immediate);
            }
            if (viento != null) viento.Stop(AudioStopOptions.Immediate);
            if (pitido != null) pitido.Stop(AudioStopOptions.Immediate);
            GamePad.SetVibration(ScreenManager.Datos.jugadorbase, 0, 0);
            GamePad.SetVibration(ScreenManager.Datos2.jugadorbase, 0, 0);

            for (int i = 0; i < instanceVertexBuffer.Length; i++)
            {
                if (instanceVertexBuffer[i] != null) instanceVertexBuffer[i].Dispose();
            }
            if (sceneRenderTarget != null) sceneRenderTarget.Dispose();
            if (content != null) content.Unload();
        }

        #endregion
    }
}
