using System;

namespace Particle3DSample
{
    /// <summary>
    /// Pairs a trail with the particle system it leaves its particles in. ScreenManager keeps one
    /// per system; the game moves nothing through it.
    /// </summary>
    public class Projectile
    {
        ParticleSystem projectileTrailParticles;

        public Projectile(ParticleSystem projectileTrailParticles)
        {
            this.projectileTrailParticles = projectileTrailParticles;
        }
    }
}
