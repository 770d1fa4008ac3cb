using System;
using System.Collections.Generic;
using System.Linq;
using carrera;
using InstancedModelSample;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// The scene helpers of InstancedModelSample: trail and force line drawing, the ground mesh,
    /// visibility groups, finish placing and prop movement.
    /// </summary>
    public class InstancedModelTests
    {
        static readonly GameTime paso = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 15.0));

        /// <summary>A grid ten points wide, rows 100 apart, as the ground mesh reads it.</summary>
        static List<Vector3> Rejilla(int puntos)
        {
            return Enumerable.Range(0, puntos).Select(k => new Vector3(k % 10 * 100, 0, -(k / 10) * 100)).ToList();
        }

        [Fact]
        public void TheTrailAndTheForceLineDrawOnTheDefaultStateAndKeepTheLineEndpoints()
        {
            GraphicsDevice device = TestGame.Instance.GraphicsDevice;
            Matrix proyeccion = Matrix.CreateOrthographicOffCenter(0, 64, 64, 0, -10, 10);
            device.RasterizerState = RasterizerState.CullCounterClockwise;

            estela rastro = new estela();
            rastro.iniciar(device);
            rastro.dibujar(device, Color.White, Matrix.Identity, proyeccion);
            for (int i = 1; i <= 3; i++)
                rastro.actualizar(new Vector3(i * 10, 0, 0), 0);
            rastro.dibujar(device, Color.White, Matrix.Identity, proyeccion);
            Assert.Same(RasterizerState.CullCounterClockwise, device.RasterizerState);

            // One trail sample far off screen; the line's ends at y -38 are lifted 70, to row 32.
            fuerzas fuerza = new fuerzas();
            fuerza.iniciar(device, Matrix.Identity, Matrix.Identity);
            fuerza.actualizar(new Vector3(5000, 5000, 0), 0);
            using (RenderTarget2D destino = new RenderTarget2D(device, 64, 64))
            {
                device.SetRenderTarget(destino);
                device.Clear(Color.Black);
                fuerza.dibujar(device, Color.White, Matrix.Identity, proyeccion, new Vector3(8, -38, 0), new Vector3(56, -38, 0));
                device.SetRenderTarget(null);
                Color[] pixeles = new Color[64 * 64];
                destino.GetData(pixeles);
                Assert.Contains(Color.White, pixeles.Skip(30 * 64).Take(4 * 64));
            }

            fuerza.actualizar(new Vector3(5010, 5000, 0), 0);
            fuerza.actualizar(new Vector3(5020, 5000, 0), 0);
            fuerza.dibujar(device, Color.White, Matrix.Identity, proyeccion, Vector3.Zero, Vector3.One);
        }

        [Fact]
        public void GroundMeshesAndTheirDrawWindowsStayInsideTheirArrays()
        {
            TestGame game = TestGame.Instance;
            GraphicsDevice device = game.GraphicsDevice;

            // The editor draws one index per vertex: 100 points give 486 vertices.
            terreno editor = new terreno();
            editor.LoadContent(game.Content, device, Rejilla(100), 0, null);
            editor.Draweditor(paso, device, Matrix.Identity, Matrix.Identity, Matrix.Identity, 0, 0, 100, 1f, true, false);

            // 300 points give 1566 vertices, fewer than the 4000 of a full window.
            terreno suelo = new terreno();
            suelo.LoadContent(game.Content, device, Rejilla(300), 0, null);
            suelo.Draw(paso, device, Matrix.Identity, Matrix.Identity, Matrix.Identity, 0, 100, 1100, 1f, true, new Vector3[1], 0, 0);

            // The alternate mesh (tipo 100 builds no grid): flat groups of six, two rows of three,
            // up to the list's end.
            List<Vector3> grupos = Enumerable.Range(0, 60).Select(k => new Vector3(k % 3 * 100, 0, -(k / 3) * 100)).ToList();
            terreno sombra = new terreno();
            sombra.LoadContent(game.Content, device, grupos, 100, null);
            VertexPositionNormalTexture[] malla = sombra.Initializesombrab(device, grupos, null);
            Assert.Equal(Vector3.Up, Vector3.Normalize(malla[54].Normal));
        }

        [Fact]
        public void EveryObjectIsInItsVisibilityGroupWithNoneSkippedBetweenGroups()
        {
            // Trees come in groups of five decided by their first.
            visibilidad arboles = new visibilidad();
            for (int i = 0; i < 6; i++)
                arboles.crear(new Vector3(i * 10, 0, 0), 2, 0);
            arboles.medias();
            arboles.calculovisibilidad(null, Vector3.Zero, 1000, 0);
            Assert.Equal(6, arboles.totalvisibles);
            Assert.All(arboles.visible, Assert.True);

            // Backgrounds come in runs of twelve: two near runs are shown, and the far one after
            // them is hidden.
            visibilidad fondos = new visibilidad();
            for (int i = 0; i < 24; i++)
                fondos.crear(Vector3.Zero, 3, 100);
            fondos.crear(Vector3.Zero, 3, 300);
            fondos.calculovisibilidad(null, Vector3.Zero, 1000, 100);
            Assert.Equal(Enumerable.Repeat(true, 24).Append(false), fondos.visible);
            Assert.Equal(24, fondos.totalvisibles);
        }

        [Fact]
        public void OpponentsLingeringAtTheFinishAreCountedOnceInThePlayersPlace()
        {
            interfaz Interfaz = new interfaz();
            Interfaz.cargar(TestGame.Instance.Content, new Vector3[2], new float[2], new[] { Vector3.Up, Vector3.Up }, new[] { 380, 200 },
                380, 200, 2, new Plane(Vector3.Forward, 1e9f), new Plane(Vector3.Forward, 0), 0, 1);
            coche jugador = new coche { IA = false, puntocercano = 260, posicioncoche = new Vector3(0, 0, -50000) };
            coche[] coches = { jugador, new coche { puntocercano = 200 }, new coche { puntocercano = 200 } };

            for (int i = 0; i < 3; i++)
                Interfaz.actualizar(paso, coches, false, 260, 1, 0, null);
            Assert.Equal(3, Interfaz.posicion);
        }

        [Fact]
        public void SpunDoorsKeepTheirSizeAndTurnedPiecesStayRigid()
        {
            // A door 54000 long is 1 wide in X; spinning keeps its size on every axis.
            Edificios puerta = new Edificios(Vector3.Zero, 0f, Vector3.Up, 54000f);
            Matrix inicial = puerta.Transform;
            puerta.girarpuertasb();
            Assert.Equal(inicial.Right.Length(), puerta.Transform.Right.Length(), 4);
            Assert.Equal(inicial.Forward.Length(), puerta.Transform.Forward.Length(), 4);

            // A piece on a tilted, non-unit up vector turns without stretching.
            Edificios trozo = new Edificios(Vector3.Zero, 0f, new Vector3(0, 2, 1));
            for (int i = 0; i < 50; i++)
                trozo.rotar();
            Assert.Equal(1, trozo.Transform.Right.Length(), 3);
            Assert.Equal(1, trozo.Transform.Up.Length(), 3);
            Assert.Equal(1, trozo.Transform.Forward.Length(), 3);
        }
    }
}
