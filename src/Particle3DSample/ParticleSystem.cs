using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Particle3DSample
{
    /// <summary>
    /// Camera-facing particles kept in a ring buffer: new ones go in after the newest, and old
    /// ones retire from the oldest end once they have lived Duration. The game ages them with
    /// actualizar and draws them with dibujar; a system that is not aged keeps its particles as
    /// they are. The component's own Update and Draw do nothing, so adding it to Game.Components
    /// does not age or draw it a second time.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        ContentManager content;
        ParticleSettings settings = new ParticleSettings();

        Effect efecto;
        Texture2D textura;
        DynamicVertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;

        // Four vertices per particle, one per corner; all four carry the same data.
        ParticleVertex[] particulas;
        // Slot of the oldest live particle, and how many live from there on (wrapping at the end).
        internal int primeraActiva = 0;
        internal int vivas = 0;
        // The vertex data changed since it was last sent to the vertex buffer.
        bool cambios = false;

        // Seconds this system has been aged; a particle's Time is this clock when it was added.
        float tiempoActual = 0;

        Matrix vista = Matrix.Identity;
        Matrix proyeccion = Matrix.Identity;

        static Random random = new Random();

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Fills the settings for this kind of particle. It is called from Initialize, not from
        /// the constructor, so that it can read fields the subclass's constructor sets.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        public override void Initialize()
        {
            InitializeSettings(settings);

            particulas = new ParticleVertex[settings.MaxParticles * 4];
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                particulas[i * 4 + 0].Corner = new Short2(-1, -1);
                particulas[i * 4 + 1].Corner = new Short2(1, -1);
                particulas[i * 4 + 2].Corner = new Short2(1, 1);
                particulas[i * 4 + 3].Corner = new Short2(-1, 1);
            }

            // Calls LoadContent.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            efecto = content.Load<Effect>("particulas");
            textura = content.Load<Texture2D>(settings.TextureName);

            vertexBuffer = new DynamicVertexBuffer(GraphicsDevice, ParticleVertex.VertexDeclaration,
                                                   particulas.Length, BufferUsage.WriteOnly);

            // Two triangles per particle over its four corners.
            int[] indices = new int[settings.MaxParticles * 6];
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                indices[i * 6 + 0] = i * 4 + 0;
                indices[i * 6 + 1] = i * 4 + 1;
                indices[i * 6 + 2] = i * 4 + 2;
                indices[i * 6 + 3] = i * 4 + 0;
                indices[i * 6 + 4] = i * 4 + 2;
                indices[i * 6 + 5] = i * 4 + 3;
            }
            indexBuffer = new IndexBuffer(GraphicsDevice, IndexElementSize.ThirtyTwoBits, indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);
        }

        /// <summary>
        /// Adds a particle at position. It keeps EmitterVelocitySensitivity of the given velocity
        /// and gets a random push from the settings' ranges: horizontal in any direction, and
        /// vertical. When MaxParticles are alive the new particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (vivas == settings.MaxParticles)
                return;

            velocity *= settings.EmitterVelocitySensitivity;

            float horizontal = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double angulo = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontal * (float)Math.Cos(angulo);
            velocity.Z += horizontal * (float)Math.Sin(angulo);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            // Four random bytes the effect uses for lifetime, size, rotation and colour.
            Color aleatorio = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));

            int hueco = (primeraActiva + vivas) % settings.MaxParticles;
            for (int i = 0; i < 4; i++)
            {
                particulas[hueco * 4 + i].Position = position;
                particulas[hueco * 4 + i].Velocity = velocity;
                particulas[hueco * 4 + i].Random = aleatorio;
                particulas[hueco * 4 + i].Time = tiempoActual;
            }
            vivas++;
            cambios = true;
        }

        /// <summary>
        /// Ages the particles by the frame's elapsed time and retires those that have lived
        /// Duration.
        /// </summary>
        public void actualizar(GameTime gameTime)
        {
            tiempoActual += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duracion = (float)settings.Duration.TotalSeconds;
            while (vivas > 0 && tiempoActual - particulas[primeraActiva * 4].Time >= duracion)
            {
                primeraActiva = (primeraActiva + 1) % settings.MaxParticles;
                vivas--;
            }

            // With nothing alive the clock starts again, so it never grows large enough to lose
            // precision.
            if (vivas == 0)
                tiempoActual = 0;
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            vista = view;
            proyeccion = projection;
        }

        /// <summary>
        /// Draws the live particles as they were at the last actualizar, blended over the scene
        /// without writing depth. The device's blend, depth and rasterizer states are put back
        /// afterwards.
        /// </summary>
        public void dibujar(GameTime gameTime)
        {
            if (vivas == 0)
                return;

            GraphicsDevice device = GraphicsDevice;

            if (cambios)
            {
                vertexBuffer.SetData(particulas);
                cambios = false;
            }

            efecto.Parameters["View"].SetValue(vista);
            efecto.Parameters["Projection"].SetValue(proyeccion);
            efecto.Parameters["CurrentTime"].SetValue(tiempoActual);
            efecto.Parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            efecto.Parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            efecto.Parameters["Gravity"].SetValue(settings.Gravity);
            efecto.Parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            efecto.Parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            efecto.Parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            efecto.Parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            efecto.Parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            efecto.Parameters["Texture"].SetValue(textura);

            BlendState blendAnterior = device.BlendState;
            DepthStencilState profundidadAnterior = device.DepthStencilState;
            RasterizerState rasterAnterior = device.RasterizerState;
            device.BlendState = BlendState.NonPremultiplied;
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;

            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;

            foreach (EffectPass pass in efecto.CurrentTechnique.Passes)
            {
                pass.Apply();

                // The live particles run from primeraActiva to the end of the buffer, and past the
                // end they go on from slot 0.
                int hastaFinal = Math.Min(vivas, settings.MaxParticles - primeraActiva);
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, primeraActiva * 6, hastaFinal * 2);
                if (vivas > hastaFinal)
                    device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, (vivas - hastaFinal) * 2);
            }

            device.BlendState = blendAnterior;
            device.DepthStencilState = profundidadAnterior;
            device.RasterizerState = rasterAnterior;
        }
    }
}
