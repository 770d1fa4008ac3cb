using System;
using carrera;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// The rider's own rules in src/carrera: the ground under it, fences and trees, and the race
    /// views. The road is straight and downhill, 1000 wide, points 600 apart toward -Z.
    /// </summary>
    public class CarreraTests
    {
        /// <summary>
        /// Road edges with the first list at X = lado and the second at -lado, so a negative lado
        /// winds each cross-section the other way.
        /// </summary>
        static colisiones Carretera(float lado)
        {
            colisiones colision = new colisiones();
            for (int i = 0; i < 60; i++)
            {
                colision.containedPolys.Add(new colisiones.Poly(new Vector3(lado, 45000 + 40 * i, -600 * i), Vector3.Up));
                colision.containedPolys2.Add(new colisiones.Poly(new Vector3(-lado, 45000 + 40 * i, -600 * i), Vector3.Up));
                colision.angulos.Add(0);
                colision.carretera.Add(Vector3.Backward);
            }
            return colision;
        }

        /// <summary>A human rider (index 0 of one player) at road point 30.</summary>
        static coche Jugador(colisiones colision)
        {
            return RaceTests.Corredor(colision, 0, 30, 1);
        }

        [Fact]
        public void TheRiderStaysOnTheRoadWhicheverWayItsCrossSectionsAreWound()
        {
            foreach (float lado in new[] { 500f, -500f })
            {
                colisiones colision = Carretera(lado);
                coche corredor = Jugador(colision);
                // Halfway between points 30 and 31, on the road's centre line.
                Vector3 suelo = new Vector3(0, 45000 + 40 * 30.5f, -600 * 30.5f);
                corredor.posicioncoche = suelo;
                colision.fisicasuelo(corredor.posicioncoche, corredor, false, TimeSpan.Zero, false);
                Assert.InRange(corredor.posicioncoche.Y, suelo.Y - 5, suelo.Y + 5);
                Assert.True(corredor.norm.Y > 0.99f);
            }
        }

        [Fact]
        public void SlowHitsOnFencesAndTreesGlanceFromEitherSideAndOnlyFastOnesThrowTheRider()
        {
            colisiones colision = Carretera(500);
            foreach (float sentido in new[] { 1f, -1f })
            {
                // Straight along the surface's normal, one way or the other, at 80 and at 150.
                coche valla = Jugador(colision), arbol = Jugador(colision);
                valla.totalfuerzas = arbol.totalfuerzas = new Vector3(80 * sentido, 0, 0);
                valla.choquevalla(Vector3.UnitX);
                arbol.choquearbol(Vector3.UnitX);
                Assert.Equal(new[] { 0, 0 }, new[] { valla.caida, arbol.caida });

                valla.totalfuerzas = arbol.totalfuerzas = new Vector3(150 * sentido, 0, 0);
                valla.choquevalla(Vector3.UnitX);
                arbol.choquearbol(Vector3.UnitX);
                Assert.Equal(new[] { 60, 60 }, new[] { valla.caida, arbol.caida });
            }
        }

        [Fact]
        public void RightShoulderOutsideAReplayGoesFromTheReplayViewBackToTheChaseView()
        {
            coche corredor = Jugador(Carretera(500));
            camara camara = new camara();
            camara.perspectiva = 3;
            GamePadState rb = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.RightShoulder);
            camara.actualizarcamara(rb, corredor, Vector3.Zero, -1, false, TimeSpan.Zero, false);
            Assert.Equal(0, camara.perspectiva);
        }
    }
}
