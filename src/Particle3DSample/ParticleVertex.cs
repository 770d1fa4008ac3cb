using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Particle3DSample
{
    /// <summary>
    /// Fields must stay in this order and size to match the offsets in VertexDeclaration.
    /// </summary>
    internal struct ParticleVertex
    {
        /// <summary>
        /// 4 (Short2) + 12 + 12 + 4 (Color) + 4 = 36. Change it together with the offsets.
        /// </summary>
        public const int SizeInBytes = 36;

        public Short2 Corner;           // Which corner of the square is this vertex?
        public Vector3 Position;        // Position of the particle.
        public Vector3 Velocity;        // Particle velocity.
        public Color Random;            // Random values for this particle
        public float Time;              // The time of the particle's creation, or when it was last reset.

        /// <summary>
        /// Offsets 0, 4, 16, 28, 32 follow the field sizes. Position usage 0 is the corner and
        /// usage 1 is the world position.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(

            // The structure is defined as per above.
            new VertexElement(0, VertexElementFormat.Short2, VertexElementUsage.Position, 0),
            new VertexElement(4, VertexElementFormat.Vector3, VertexElementUsage.Position, 1),
            new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(28, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(32, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0)
        );
    }
}
