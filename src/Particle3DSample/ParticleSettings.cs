using System;
using Microsoft.Xna.Framework;

namespace Particle3DSample
{
    /// <summary>
    /// What a particle system looks like, filled in by the subclass's InitializeSettings. Sizes
    /// are world units across; velocities are world units per second; each Min/Max pair is a range
    /// that every particle picks from at random.
    /// </summary>
    public class ParticleSettings
    {
        // Texture drawn on every particle (content name).
        public string TextureName = null;

        // How many particles can be alive at once; more are dropped until old ones retire.
        public int MaxParticles = 100;

        // How long each particle lives.
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        // 0 lets every particle live the whole Duration; 1 lets some age up to twice as fast.
        public float DurationRandomness = 0;

        // Share of the emitter's velocity that the particle keeps.
        public float EmitterVelocitySensitivity = 1;

        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        // Acceleration on every particle, in world units per second squared.
        public Vector3 Gravity = Vector3.Zero;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        // Radians per second.
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        public float MinStartSize = 100;
        public float MaxStartSize = 100;

        public float MinEndSize = 100;
        public float MaxEndSize = 100;
    }
}
