#region File Description
//-----------------------------------------------------------------------------
// ParticleEmitter.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Particle3DSample
{
    /// <summary>
    /// Helper for spawning particles along a path between two points.
    /// </summary>
    public class ParticleEmitter
    {
        #region Fields


        // The particle system we are adding particles into.
        ParticleSystem particleSystem;

        // Period of time between particle spawns.
        float timeBetweenParticles;
        // We store our previous position, so if we move more than a
        // certain distance, we can automatically drop some particles
        // in between the old and new positions.
        Vector3 previousPosition;


        // When an update spans multiple frames, we will have some time left
        // over from the previous update, so we track that, and take it into
        // account next time.
        float timeLeftOver;


        #endregion


        /// <summary>
        /// Constructs a new particle emitter object.
        /// </summary>
        public ParticleEmitter(ParticleSystem particleSystem,
                               float particlesPerSecond,
                               Vector3 initialPosition
                                )
        {
            this.particleSystem = particleSystem;
            // The spawn interval is the inverse of the rate, e.g. 20 per second gives 0.05 s; a
            // rate of zero gives infinity, so nothing ever spawns.
            this.timeBetweenParticles = 1 / particlesPerSecond;
            this.previousPosition = initialPosition;
        }


        /// <summary>
        /// Updates the emitter, moving it to a new position while
        /// spawning the appropriate number of particles.
        /// </summary>
        public void Update(GameTime gameTime, Vector3 newPosition, Vector3 velocidad)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // If no time passed, there's nothing to do.
            if (dt > 0)
            {
                // If we have some time left over from the previous update,
                // initialize the currentTime value with that much time.
                float currentTime = this.timeLeftOver + dt;
                // Starts behind by the time left over, so the first spawn lands one interval after
                // the previous one even across frames.
                float currentTimeDiff = -this.timeLeftOver;
                // Position of the last particle spawned this frame; none yet.
                Vector3? posanterior = null;

                // Create particles backwards from the previous position,
                // so if we moved a lot, they will be spread out realisticly.
                while (currentTime > this.timeBetweenParticles)
                {

                    currentTimeDiff += this.timeBetweenParticles;
                    currentTime -= this.timeBetweenParticles;

                    // mu is how far into this frame the spawn falls, 0..1, e.g. 0.02 s into a 0.04
                    // s frame gives 0.5, halfway from the old position to the new.
                    float mu = currentTimeDiff / dt;

                    Vector3 pos = Vector3.Lerp(this.previousPosition,
                                               newPosition, mu);
                    // Spawns closer than 30 units to the last one are skipped but still use up
                    // their time; the first one of a frame is always spawned.
                    if (posanterior == null || Vector3.Distance(posanterior.Value, pos) > 30)
                    {
                        // Above 4500 units/s, particle velocity is scaled by mu, so earlier spawns
                        // along the path move slower.
                        if (velocidad.Length() > 4500)
                        {
                            this.particleSystem.AddParticle(pos, Vector3.Lerp(Vector3.Zero, velocidad, mu));
                        }
                        else this.particleSystem.AddParticle(pos, velocidad);
                        posanterior = pos;
                    }
                }

                // Save any leftover time so we can use it next update.
                this.timeLeftOver = currentTime;
            }

            // The position is stored even when no time passed, so the next path starts from here.
            this.previousPosition = newPosition;
        }
    }
}
