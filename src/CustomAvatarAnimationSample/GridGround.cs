/*
 * Lays out a 13 by 9 checkerboard of two alternating tile objects on the XZ plane at a fixed
 * offset. LoadContent must run before Draw, because Draw repositions and draws the two loaded
 * tiles once per cell.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace CustomAvatarAnimationSample
{
    public class GridGround
    {
        Vector3 Position = new Vector3(0, 0, 0);
        public double FaceAngle = 0;

        public const float SizeZ = 9;
        public const float SizeX = 13;

        Objeto _blanco;
        Objeto _negro;
        Matrix _world;

        public void LoadContent(ContentManager Content)
        {
            _blanco = new Objeto();
            _negro = new Objeto();
            _blanco.LoadContent(Content, "cuadro_blanco");
            _negro.LoadContent(Content, "cuadro_negro");

            // Offsets are half of SizeX and SizeZ, so tile positions run from -6.5 to 5.5 in X and
            // from -4.5 to 3.5 in Z.
            Position.X = -6.5f;
            Position.Z = -4.5f;
        }

        public void MoveFoward(double distance)
        {
            var sX = (float)(distance * Math.Sin(MathHelper.ToRadians((float)FaceAngle + 180)));
            var sZ = (float)(distance * Math.Cos(MathHelper.ToRadians((float)FaceAngle + 180)));
            Position.X += sX;
            Position.Z += sZ;
        }


        public Matrix GetWorld()
        {
            return _world;
        }

        public void Update(GameTime gameTime)
        {
            // Draw places tiles from Position alone, so this matrix and FaceAngle only affect what
            // GetWorld returns.
            _world = Matrix.Identity * Matrix.CreateRotationY(MathHelper.ToRadians((float)FaceAngle));
            _world *= Matrix.CreateTranslation(Position);
        }

        public void Draw(Matrix view, Matrix projection)
        {
            for (int x = 0; x < SizeX; x++)
            {
                for (int z = 0; z < SizeZ; z++)
                {
                    // Cells with an even x + z get _negro: (0,0) and (1,1) use it, while (1,0)
                    // uses _blanco. The same two objects serve every cell, because Position is
                    // reassigned before each Draw call.
                    if ((x + z) % 2 == 0)
                    {
                        _negro.Position = new Vector3(Position.X + x, Position.Y, Position.Z + z);
                        _negro.Draw(view, projection);
                    }
                    else
                    {
                        _blanco.Position = new Vector3(Position.X + x, Position.Y, Position.Z + z);
                        _blanco.Draw(view, projection);
                    }
                }

            }
        }
    }
}
