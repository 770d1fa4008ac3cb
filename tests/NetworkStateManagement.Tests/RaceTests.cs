/*
 * Tests the race at two levels: a whole GameplayScreen run on a track file written to a temporary
 * folder, and the parts it is built from, called directly on hand-made edges and riders. Pista
 * lays out the points, Bordes turns them into colisiones with one Poly per point but the last, and
 * Corredor loads a coche at a chosen point. Carrera serializes a track as track1.ter and adds the
 * screen while the working directory points at it, and Campo reads private fields by reflection so
 * tests can inspect or seed a running race. Every full race is unloaded in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using carrera;
using InstancedModelSample;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// The race: a GameplayScreen on a loaded track run to its standings, then the rules it rests
    /// on (walls and riders, falls and respawn, finish and standings, timing). Tracks are straight
    /// and downhill, laid like the editor lays them: points 600 apart toward -Z, raced from the
    /// last point down to the finish at point 200.
    /// </summary>
    public class RaceTests
    {
        /// <summary>
        /// Each frame is 1/15 s, so 15 frames make a second of race time.
        /// </summary>
        static readonly GameTime paso = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 15.0));

        static ScreenManager.OrderedItem Pista(int puntos)
        {
            ScreenManager.OrderedItem pista = new ScreenManager.OrderedItem();
            pista.punterreno = new List<int>(); pista.posicterreno = new List<float>();
            pista.puntarbol = new List<int>(); pista.factarbol = new List<float>();
            pista.puntrampa = new List<int>(); pista.punttronco = new List<int>(); pista.puntsalto = new List<int>();
            pista.izquierda = new List<Vector3>(); pista.derecha = new List<Vector3>(); pista.tipoterreno = new List<int>();
            for (int i = 0; i < puntos; i++)
            {
                // Point i sits 40 higher and 600 further toward -Z than point i - 1, with edges at
                // x -500 and 500; point 300, for one, has its right edge at (500, 57000, -180000),
                // so lower indices lie downhill.
                pista.izquierda.Add(new Vector3(-500, 45000 + 40 * i, -600 * i));
                pista.derecha.Add(new Vector3(500, 45000 + 40 * i, -600 * i));
                pista.tipoterreno.Add(0);
            }
            return pista;
        }

        /// <summary>The road edges the way GameplayScreen.LoadContent builds them.</summary>
        static colisiones Bordes(ScreenManager.OrderedItem pista)
        {
            colisiones colision = new colisiones();
            // The loop stops one short, so 60 points give 59 polygons, indexed 0 to 58;
            // containedPolys holds the right edges (x 500) and containedPolys2 the left ones, each
            // facing up, with angle 0 and road direction +Z.
            for (int i = 0; i < pista.izquierda.Count - 1; i++)
            {
                colision.containedPolys.Add(new colisiones.Poly(pista.derecha[i], Vector3.Up));
                colision.containedPolys2.Add(new colisiones.Poly(pista.izquierda[i], Vector3.Up));
                colision.angulos.Add(0);
                colision.carretera.Add(Vector3.Backward);
            }
            return colision;
        }

        internal static coche Corredor(colisiones colision, int i, int punto, int jugadores)
        {
            coche corredor = new coche();
            // The rider starts from the right and left edge points of polygon punto, so punto must
            // be below the polygon count; i and jugadores go to cargar unchanged.
            corredor.cargar(TestGame.Instance.Content, i, colision.containedPolys[punto].verts, colision.containedPolys2[punto].verts,
                punto, TestGame.Instance.GraphicsDevice, jugadores);
            return corredor;
        }

        /// <summary>
        /// A race on a straight track of the given points (as track 1), added for player One as
        /// the loading screen adds it.
        /// </summary>
        static GameplayScreen Carrera(ScreenManager manager, int puntos)
        {
            return Carrera(manager, Pista(puntos));
        }

        [Fact]
        public void RidersOnALoadedTrackRaceDownItToTheStandings()
        {
            TestGame game = TestGame.Instance;
            // A small back buffer keeps the software renderer's frames short.
            game.Graphics.PreferredBackBufferWidth = 320;
            game.Graphics.PreferredBackBufferHeight = 180;
            game.Graphics.ApplyChanges();
            ScreenManager manager = new ScreenManager(game);
            manager.Initialize();
            // Leader mode: the first rider across the finish ends the race for everyone, so the AI
            // riders take it to its end while the player's rider waits on the grid.
            manager.numerojugadores = 1;
            manager.tipocarrera = 5;
            manager.nivel = 1;

            GameplayScreen carrera = Carrera(manager, 520);
            // The screen keeps one left edge per track point on the manager.
            Assert.Equal(520, manager.izquierda.Count);

            int frames = 0;
            try
            {
                // The loop ends once any rider has standings points, or after 1500 frames, which
                // is 100 s at 1/15 s each.
                while (manager.clasificacion.All(puntos => puntos == 0) && frames < 1500)
                {
                    carrera.Update(paso, false, false);
                    carrera.Draw(paso);
                    frames++;
                    // The 9 s countdown holds everyone on the grid.
                    if (frames == 130) Assert.All(manager.clasificacion, puntos => Assert.Equal(0, puntos));
                }
            }
            finally
            {
                // The race is unloaded and the 1280 by 720 back buffer put back even when an
                // assert fails, since the game is shared with every other test.
                carrera.UnloadContent();
                game.Graphics.PreferredBackBufferWidth = 1280;
                game.Graphics.PreferredBackBufferHeight = 720;
                game.Graphics.ApplyChanges();
            }

            Assert.True(frames < 1500, "no rider reached the finish");
            // One place each: 20, 16, 12, 10, then 14 - place. The player never pedalled, so an AI
            // rider won.
            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 16, 20 }, manager.clasificacion.OrderBy(p => p).ToArray());
            // Index 0 below 20 means that rider did not take the winner's 20 points.
            Assert.True(manager.clasificacion[0] < 20);
        }

        [Fact]
        public void StartPausesTheRaceResumeGoesBackAndQuitAsksThenLeadsToTheMainMenu()
        {
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            manager.Initialize();
            GameplayScreen carrera = Carrera(manager, 400);
            // Pad 0 holds Start alone; the same state opens the pause menu both times.
            InputState start = new InputState();
            start.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(),
                                                             new GamePadButtons(Buttons.Start), new GamePadDPad());

            carrera.HandleInput(start);
            PauseMenuScreen pausa = Assert.Single(manager.GetScreens().OfType<PauseMenuScreen>());
            // Enter on the first entry resumes: the pause menu exits and the race does not.
            pausa.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Enter));
            Assert.True(pausa.IsExiting);
            Assert.False(carrera.IsExiting);

            // Quit, the second entry, asks first; OK loads the backdrop, which brings back the main menu.
            carrera.HandleInput(start);
            // Last takes the pause menu this Start opened, even if the earlier one is still on the
            // list.
            pausa = manager.GetScreens().OfType<PauseMenuScreen>().Last();
            pausa.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Down));
            pausa.HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Enter));
            // Choosing Quit only opens a MessageBoxScreen; the race exits once Enter confirms that
            // box.
            Assert.False(carrera.IsExiting);
            manager.GetScreens().OfType<MessageBoxScreen>().Single().HandleInput(TestGame.Pulsar(PlayerIndex.One, Keys.Enter));
            Assert.True(carrera.IsExiting);

            GameTime cuarto = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.25));
            // Five updates and draws of 0.25 s give 1.25 s for the race to leave and the backdrop
            // and main menu to come up.
            for (int i = 0; i < 5; i++)
            {
                manager.Update(cuarto);
                manager.Draw(cuarto);
            }
            Assert.DoesNotContain(carrera, manager.GetScreens());
            Assert.Contains(manager.GetScreens(), s => s is BackgroundScreen);
            Assert.Contains(manager.GetScreens(), s => s is MainMenuScreen && s.ControllingPlayer == PlayerIndex.One);
        }

        [Fact]
        public void WallsTurnGlancingHitsAndStopHeadOnOnesAndRidersKeepApart()
        {
            // On this track polygon 30 has its right edge at x 500, so the rider below starts at x
            // 460, 40 inside the road.
            colisiones colision = Bordes(Pista(60));
            coche corredor = Corredor(colision, 0, 30, 1);

            // Drifting into the first edge at a shallow angle: slides on along the road, pushed off the wall.
            corredor.posicioncoche = colision.containedPolys[30].verts + new Vector3(-40, 0, 0);
            // 100 along the road and 20 toward the wall; afterwards x must be below 460 and the
            // force must point away from the wall while keeping over 50 along the road.
            corredor.totalfuerzas = new Vector3(20, 0, 100);
            colision.fisicasuelo(corredor.posicioncoche, corredor, false, TimeSpan.Zero, false);
            Assert.Equal(0, corredor.caida);
            Assert.True(corredor.posicioncoche.X < 500 - 40);
            Assert.True(corredor.totalfuerzas.X < 0 && corredor.totalfuerzas.Z > 50);
            Assert.InRange(corredor.posicioncoche.Y, colision.containedPolys[30].verts.Y - 50, colision.containedPolys[30].verts.Y + 50);

            // Straight into it fast: the rider falls.
            corredor.posicioncoche = colision.containedPolys[30].verts + new Vector3(-40, 0, 0);
            // Now 150 toward the wall and only 10 along the road: the hit counts as head-on and
            // caida becomes 60.
            corredor.totalfuerzas = new Vector3(150, 0, 10);
            colision.fisicasuelo(corredor.posicioncoche, corredor, false, TimeSpan.Zero, false);
            Assert.Equal(60, corredor.caida);

            // Two riders closer than 80 are pushed at least 100 apart.
            coche uno = Corredor(colision, 0, 30, 1), dos = Corredor(colision, 1, 30, 1);
            // Both face the identity orientation, 30 apart on X; one colisionentrecoches call on
            // uno moves them 100 or more apart.
            uno.orientation = dos.orientation = Matrix.Identity;
            uno.posicioncoche = new Vector3(0, 0, 0);
            dos.posicioncoche = new Vector3(30, 0, 0);
            uno.colisionentrecoches(dos);
            Assert.True(Vector3.Distance(uno.posicioncoche, dos.posicioncoche) >= 100);
        }

        [Fact]
        public void ARiderOffTheRoadFallsAndIsPutBackFivePointsEarlierOnTheRoad()
        {
            colisiones colision = Bordes(Pista(400));
            coche corredor = Corredor(colision, 0, 300, 1);
            // 2000 right of the right edge is x 2500, far outside the 1000-wide road.
            Vector3 fuera = colision.containedPolys[300].verts + new Vector3(2000, 0, 0);

            corredor.posicioncoche = fuera;
            colision.fisicasuelo(corredor.posicioncoche, corredor, false, TimeSpan.Zero, false);
            Assert.Equal(60, corredor.caida);

            // Last frame of the fall, still off the road: back on the road, centred, five points back.
            corredor.caida = 1;
            corredor.posicioncoche = fuera;
            // With caida at 1 the call ends the fall: caida 0, puntocercano five back from 300 to
            // 295, and the rider at that polygon's edge midpoint, (0, 56800, -177000).
            colision.fisicasuelo(corredor.posicioncoche, corredor, false, TimeSpan.Zero, false);
            Assert.Equal(0, corredor.caida);
            Assert.Equal(295, corredor.puntocercano);
            Assert.Equal((colision.containedPolys[295].verts + colision.containedPolys2[295].verts) / 2, corredor.posicioncoche);

            // Never behind point 201.
            corredor.caida = 1;
            corredor.posicioncoche = colision.containedPolys[203].verts + new Vector3(2000, 0, 0);
            // Five back from 203 would be 198, past the finish at 200, so the respawn is clamped
            // to 201.
            corredor.puntocercano = 203;
            colision.fisicasuelo(corredor.posicioncoche, corredor, false, TimeSpan.Zero, false);
            Assert.Equal(201, corredor.puntocercano);
        }

        [Fact]
        public void RidersAcrossTheFinishArePlacedInArrivalOrderAndThePlayerEndsTheRace()
        {
            colisiones colision = Bordes(Pista(400));
            coche jugador = Corredor(colision, 0, 260, 1), rival = Corredor(colision, 1, 260, 1);
            interfaz Interfaz = new interfaz();
            // Both planes face -Z and pass through the right edges at points 380 and 200, the
            // start and the finish.
            Plane salida = new Plane(Vector3.Forward, -Vector3.Dot(Vector3.Forward, colision.containedPolys[380].verts));
            Plane meta = new Plane(Vector3.Forward, -Vector3.Dot(Vector3.Forward, colision.containedPolys[200].verts));
            // cargar gets start point 380, finish point 200, rider count 2 and the two planes.
            Interfaz.cargar(TestGame.Instance.Content, new Vector3[2], new float[2], new[] { Vector3.Up, Vector3.Up }, new[] { 380, 200 },
                380, 200, 2, salida, meta, 0, 1);
            coche[] coches = { jugador, rival };

            // With both riders at point 260, between start and finish, nobody has arrived and the
            // end countdown has not started.
            Interfaz.actualizar(paso, coches, false, 260, 1, 0, null);
            Assert.False(jugador.llegada || rival.llegada);
            Assert.Equal(0, Interfaz.finalcuentaatras);

            rival.posicioncoche = colision.containedPolys[200].verts;
            rival.puntocercano = 200;
            // The rival on the finish point arrives first with ranking 1, yet finalcuentaatras
            // stays 0: a rival arriving does not start the end countdown.
            Interfaz.actualizar(paso, coches, false, 260, 1, 0, null);
            Assert.True(rival.llegada);
            Assert.Equal(1, rival.ranking);
            Assert.Equal(0, Interfaz.finalcuentaatras);

            jugador.posicioncoche = colision.containedPolys[200].verts;
            jugador.puntocercano = 200;
            Interfaz.actualizar(paso, coches, false, 200, 1, 0, null);
            Assert.Equal(2, jugador.ranking);
            Assert.Equal(150, Interfaz.XP);
            // The player's rider is handed to the AI and the end countdown runs down to 1.
            Assert.True(jugador.IA);
            Assert.Equal(250, Interfaz.finalcuentaatras);
            // 300 updates are more than the 250 the countdown starts at, so ending at 1 shows it
            // stops there instead of reaching 0.
            for (int i = 0; i < 300; i++)
                Interfaz.actualizar(paso, coches, false, 200, 1, 0, null);
            Assert.Equal(1, Interfaz.finalcuentaatras);
        }

        [Fact]
        public void RaceTimeRunsPastTheStartOnlyAndTheClockOnlyWhileThePlayerRides()
        {
            colisiones colision = Bordes(Pista(400));
            coche jugador = Corredor(colision, 0, 260, 1);
            // tiemporraly gains each frame's elapsed time while the rider is at point 260, and
            // nothing once puntocercano is 199, past the finish at 200.
            TimeSpan antes = jugador.tiemporraly;
            jugador.actualizartiempo(paso);
            Assert.Equal(antes + paso.ElapsedGameTime, jugador.tiemporraly);
            jugador.puntocercano = 199;
            jugador.actualizartiempo(paso);
            Assert.Equal(antes + paso.ElapsedGameTime, jugador.tiemporraly);

            interfaz Interfaz = new interfaz();
            Interfaz.cargar(TestGame.Instance.Content, new Vector3[2], new float[2], new[] { Vector3.Up, Vector3.Up }, new[] { 380, 200 },
                380, 200, 2, new Plane(Vector3.Forward, 1e9f), new Plane(Vector3.Forward, 1e9f), 0, 1);
            coche[] coches = { jugador };
            Interfaz.actualizar(paso, coches, false, 260, 1, 0, null);
            // tiempototal gains one frame while IA is false, and stays put after IA is set true.
            Assert.Equal(paso.ElapsedGameTime, Interfaz.tiempototal);
            jugador.IA = true;
            Interfaz.actualizar(paso, coches, false, 260, 1, 0, null);
            Assert.Equal(paso.ElapsedGameTime, Interfaz.tiempototal);
        }

        // ---- The race screen itself (GameplayScreen): scenery, water, mode 4 rivals, results panel ----

        const System.Reflection.BindingFlags privado = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

        /// <summary>A private field of the race screen.</summary>
        static T Campo<T>(GameplayScreen carrera, string nombre)
        {
            // A name that is not a private instance field of GameplayScreen makes GetField return
            // null and this line throw.
            return (T)typeof(GameplayScreen).GetField(nombre, privado).GetValue(carrera);
        }

        /// <summary>A race on the given track, saved as track 1.</summary>
        static GameplayScreen Carrera(ScreenManager manager, ScreenManager.OrderedItem pista)
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "carrera-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(carpeta, "Content", "terreno"));
            using (FileStream fichero = File.Create(Path.Combine(carpeta, "Content", "terreno", "track1.ter")))
                new XmlSerializer(typeof(ScreenManager.OrderedItem)).Serialize(fichero, pista);
            GameplayScreen carrera = new GameplayScreen(null);
            string anterior = Environment.CurrentDirectory;
            Environment.CurrentDirectory = carpeta;
            try
            {
                // The working directory points at the folder only around AddScreen, and the folder
                // is deleted as soon as it returns, so the track must be read inside AddScreen;
                // each test calls the manager's Initialize before this.
                manager.AddScreen(carrera, PlayerIndex.One);
            }
            finally
            {
                // The directory is restored and the folder deleted even if AddScreen throws.
                Environment.CurrentDirectory = anterior;
                Directory.Delete(carpeta, true);
            }
            return carrera;
        }

        [Fact]
        public void FlowersRocksAndGrassAreAllPlacedAtFinitePositions()
        {
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            manager.Initialize();
            GameplayScreen carrera = Carrera(manager, 520);
            try
            {
                // Rocks (11, 12), flowers (13, 14) and grass (15) are offset by random divisors.
                List<Edificios>[] arboles = Campo<List<Edificios>[]>(carrera, "arboles");
                // Indexes 11 to 15 of arboles; every item's translation must have a finite length,
                // which rules out NaN or infinity from those divisors.
                for (int i = 11; i < 16; i++)
                    Assert.DoesNotContain(arboles[i], a => !float.IsFinite(a.Transform.Translation.Length()));
            }
            finally
            {
                carrera.UnloadContent();
            }
        }

        [Fact]
        public void AWaterStretchRunningToTheLastRoadSampleGetsItsWater()
        {
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            manager.Initialize();
            ScreenManager.OrderedItem pista = Pista(400);
            // Water (type 8) from point 370 to the last point, behind the start.
            for (int i = 370; i < 400; i++)
                pista.tipoterreno[i] = 8;
            GameplayScreen carrera = Carrera(manager, pista);
            try
            {
                MTDF2.WaterI agua = Assert.Single(Campo<MTDF2.WaterI[]>(carrera, "water"));
                // The single water patch is anchored at point 399, the last road sample and the
                // last index of the 400-point track.
                Assert.Equal(399, agua.punto);
            }
            finally
            {
                carrera.UnloadContent();
            }
        }

        [Fact]
        public void InMode4APassedRivalFallingBackAfterTheFinishIsNotPutOffTheRoad()
        {
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            manager.Initialize();
            manager.tipocarrera = 4;
            GameplayScreen carrera = Carrera(manager, 520);
            try
            {
                typeof(GameplayScreen).GetField("inicio", privado).SetValue(carrera, TimeSpan.Zero);
                colisiones colision = Campo<colisiones>(carrera, "colision");
                coche[] coches = Campo<coche[]>(carrera, "Coche");
                // The player is past the finish, at point 120; a rival it passed is back at 300.
                coches[0].puntocercano = 120;
                coches[0].posicioncoche = (colision.containedPolys[120].verts + colision.containedPolys2[120].verts) / 2;
                coches[1].adelantado = true;
                coches[1].puntocercano = 300;
                coches[1].posicioncoche = (colision.containedPolys[300].verts + colision.containedPolys2[300].verts) / 2;
                carrera.Update(paso, false, false);
                // 520 points give 519 polygons, so puntocercano must stay within 0 to 518 after
                // the update.
                Assert.InRange(coches[1].puntocercano, 0, colision.containedPolys.Count - 1);
            }
            finally
            {
                carrera.UnloadContent();
            }
        }

        [Fact]
        public void TheResultsPanelOfACountdownRaceShowsTheTotalTime()
        {
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            manager.Initialize();
            manager.tipocarrera = 2;
            GameplayScreen carrera = Carrera(manager, 520);
            Microsoft.Xna.Framework.Graphics.GraphicsDevice device = TestGame.Instance.GraphicsDevice;
            Microsoft.Xna.Framework.Graphics.RenderTarget2D destino = new Microsoft.Xna.Framework.Graphics.RenderTarget2D(device, 1280, 720);
            try
            {
                // With fin and interfazon true, the private dibujar2d is invoked directly to draw
                // the results panel into a 1280 by 720 target cleared to black.
                Campo<interfaz>(carrera, "Interfaz").fin = true;
                typeof(GameplayScreen).GetField("interfazon", privado).SetValue(carrera, true);
                device.SetRenderTarget(destino);
                device.Clear(Color.Black);
                typeof(GameplayScreen).GetMethod("dibujar2d", privado)
                    .Invoke(carrera, new object[] { new Microsoft.Xna.Framework.Graphics.SpriteBatch(device), paso });
                device.SetRenderTarget(null);
                // The total time line, "Total time  m:ss.mmm", is written in yellow at (330, 300).
                Color[] linea = new Color[600 * 40];
                // Reads the 600 by 40 block at (330, 300), 24000 pixels; one pixel with red and
                // green above 200 and blue below 80 is enough.
                destino.GetData(0, new Rectangle(330, 300, 600, 40), linea, 0, linea.Length);
                Assert.Contains(linea, c => c.R > 200 && c.G > 200 && c.B < 80);
            }
            finally
            {
                // The target is released from the device before it is disposed, even when the draw
                // or an assert fails.
                device.SetRenderTarget(null);
                destino.Dispose();
                carrera.UnloadContent();
            }
        }
    }
}
