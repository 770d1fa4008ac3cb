/*
 * Holds a loaded Model with a position, a heading in degrees, a scale and an offset, and draws it
 * with a world matrix rebuilt on every Draw call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace CustomAvatarAnimationSample
{
    public class Objeto
    {
        private Model _model;
        private Matrix _world;

        public Vector3 Position = new Vector3(0f, 0f, 0f);
        private float _scale = 1f;

        public Vector3 Offset = new Vector3(0f, 0f, 0f);

        public double FaceAngle = 0;

        public float Scale { get { return _scale; } set { _scale = value; } }

        public void LoadContent(ContentManager Content,string nombreModelo)
        {
            _model = Content.Load<Model>(nombreModelo);
        }

        /// <summary>
        /// Steps along the XZ plane opposite the heading; FaceAngle 0 moves toward -Z, and
        /// FaceAngle 90 with distance 2 moves X by -2.
        /// </summary>
        public void MoveFoward(double distance)
        {
            float x, z;

            x = (float)(distance * Math.Sin(MathHelper.ToRadians((float)FaceAngle + 180)));
            z = (float)(distance * Math.Cos(MathHelper.ToRadians((float)FaceAngle + 180)));
            Position.X += x;
            Position.Z += z;
        }

        /// <summary>
        /// Returns the matrix built by the last Draw; before any Draw it holds the struct's default
        /// value.
        /// </summary>
        public Matrix GetWorld()
        {
            return _world;
        }
        public void Update(GameTime gameTime)
        {
        }
        public void Draw(Matrix view, Matrix projection)
        {
            // Scale and Offset are applied before the Y rotation, so the offset turns with the
            // heading, and Position is added last in world space.
            _world = Matrix.Identity * Matrix.CreateScale(_scale) * Matrix.CreateTranslation(Offset) * Matrix.CreateRotationY(MathHelper.ToRadians((float)FaceAngle));
            _world *= Matrix.CreateTranslation(Position);
            _model.Draw(_world, view, projection);
        }

        /// <summary>
        /// Scale and Offset are not copied, so the copy draws at scale 1 with no offset.
        /// </summary>
        public Objeto GetCopy()
        {
            // so far returns position, world, facing
            Objeto b = new Objeto();
            b._model = _model;
            b._world = _world;
            b.FaceAngle = FaceAngle;
            b.Position = Position;
            return b;
        }
    }
}
