using System;
using Microsoft.Xna.Framework;
using Particle3DSample;
using Xunit;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// The game's particle systems: particles live Duration, aged only by actualizar, in a ring
    /// buffer of MaxParticles. Style 100 (the trails) lives 2 s and holds 1000.
    /// </summary>
    public class ParticleSystemTests
    {
        static GameTime Paso(double segundos)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(segundos));
        }

        static ParticleSystem Estela()
        {
            TestGame game = TestGame.Instance;
            ParticleSystem sistema = new ProjectileTrailParticleSystem(game, game.Content, 100);
            game.Components.Add(sistema);
            return sistema;
        }

        static void Anadir(ParticleSystem sistema, int cuantas)
        {
            for (int i = 0; i < cuantas; i++)
                sistema.AddParticle(Vector3.Zero, Vector3.Up);
        }

        [Fact]
        public void ParticlesRetireAfterTheirDurationOnlyThroughActualizar()
        {
            ParticleSystem sistema = Estela();
            Anadir(sistema, 3);
            sistema.actualizar(Paso(1.98));
            Anadir(sistema, 1);

            // The component's own Update (two 1/60 s frames) does not age them past 2 s.
            ((TestGame)sistema.Game).Frames(2);
            Assert.Equal(4, sistema.vivas);

            sistema.actualizar(Paso(0.03));
            Assert.Equal(1, sistema.vivas);
            Assert.Equal(3, sistema.primeraActiva);
        }

        [Fact]
        public void RingBufferDropsWhenFullAndWrapsOnceOldOnesRetire()
        {
            ParticleSystem sistema = Estela();
            Anadir(sistema, 600);
            sistema.actualizar(Paso(1.5));
            Anadir(sistema, 401);
            Assert.Equal(1000, sistema.vivas);

            sistema.actualizar(Paso(0.6));
            Assert.Equal(400, sistema.vivas);
            Assert.Equal(600, sistema.primeraActiva);

            // These go into slots 0 to 599, after the live ones at 600 to 999.
            Anadir(sistema, 600);
            Assert.Equal(1000, sistema.vivas);

            sistema.actualizar(Paso(1.5));
            Assert.Equal(600, sistema.vivas);
            Assert.Equal(0, sistema.primeraActiva);
        }
    }
}
