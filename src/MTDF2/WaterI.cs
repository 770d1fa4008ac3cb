using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MTDF2
{
    /// <summary>
    /// A flat lake surface, TamanoLago units square, with Position at its corner. It mixes its
    /// own colour (DeepWaterColor looking across it, ShallowWaterColor looking straight down) with
    /// the sky cube map reflected in it; WaveFrequency and WaveAmplitude ripple the reflection.
    /// It is drawn only while the given track point is within DistanciaDibujo points of punto.
    /// </summary>
    public class WaterI
    {
        // Side of the square; the game puts Position half of it before the lake's centre.
        public const float TamanoLago = 30000;
        // Track points either side of punto over which the lake is drawn.
        public const int DistanciaDibujo = 150;

        Game game;
        string nombre;
        Effect efecto;
        TextureCube cielo;
        float tiempo = 0;

        static readonly VertexPosition[] vertices =
        {
            new VertexPosition(new Vector3(0, 0, 0)),
            new VertexPosition(new Vector3(1, 0, 0)),
            new VertexPosition(new Vector3(1, 0, 1)),
            new VertexPosition(new Vector3(0, 0, 1)),
        };
        // Clockwise seen from above, so the surface faces up.
        static readonly short[] indices = { 0, 1, 3, 1, 2, 3 };

        public Vector3 Position = Vector3.Zero;
        public Color DeepWaterColor = Color.DarkBlue;
        public Color ShallowWaterColor = new Color(40, 150, 160);
        // Share of the water's own colour over the reflected sky, 0 to 1.
        public float WaterAmount = 0.5f;
        // Ripple speed in radians per second, and ripple height (slope of the surface).
        public float WaveFrequency = 0;
        public float WaveAmplitude = 0;
        // Track point the lake belongs to.
        public int punto = 0;

        /// <summary>
        /// name is the lake's name; the sky it reflects is given to LoadContent.
        /// </summary>
        public WaterI(Game game, string name)
        {
            this.game = game;
            nombre = name;
        }

        /// <summary>
        /// Loads the water effect and the sky cube map it reflects.
        /// </summary>
        public void LoadContent(string name)
        {
            efecto = game.Content.Load<Effect>("agua");
            cielo = game.Content.Load<TextureCube>(name);
        }

        public void Update(GameTime gameTime)
        {
            tiempo += (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        public void Draw(GameTime gameTime, Matrix view, Matrix projection, int puntoCercano)
        {
            if (Math.Abs(puntoCercano - punto) > DistanciaDibujo)
                return;

            efecto.Parameters["World"].SetValue(Matrix.CreateScale(TamanoLago, 1, TamanoLago) * Matrix.CreateTranslation(Position));
            efecto.Parameters["View"].SetValue(view);
            efecto.Parameters["Projection"].SetValue(projection);
            efecto.Parameters["CameraPosition"].SetValue(Matrix.Invert(view).Translation);
            efecto.Parameters["Time"].SetValue(tiempo);
            efecto.Parameters["WaveFrequency"].SetValue(WaveFrequency);
            efecto.Parameters["WaveAmplitude"].SetValue(WaveAmplitude);
            efecto.Parameters["WaterAmount"].SetValue(WaterAmount);
            efecto.Parameters["DeepWaterColor"].SetValue(DeepWaterColor.ToVector4());
            efecto.Parameters["ShallowWaterColor"].SetValue(ShallowWaterColor.ToVector4());
            efecto.Parameters["SkyMap"].SetValue(cielo);

            foreach (EffectPass pass in efecto.CurrentTechnique.Passes)
            {
                pass.Apply();
                game.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, 4, indices, 0, 2);
            }
        }
    }
}
