/*
 * Records a moving object's recent path and draws a colored line between two given points.
 * actualizar appends each nonzero position plus four points offset from it, rotated about the up
 * axis, and trims all five lists together so none exceeds duracion entries. dibujar refreshes the
 * camera matrices, lifts the two endpoints 70 units, lays the first two offset lists out as
 * alternating trail vertices, and draws a one-segment line strip per effect pass. iniciar must run
 * before dibujar, because it creates the BasicEffect and the vertex declaration that dibujar uses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace InstancedModelSample
{
    class fuerzas
    {
        private Matrix worldMatrix;
        private BasicEffect basicEffect;

        private short[] lineStripIndices;
        private short[] triangleStripIndices;

        VertexDeclaration vertexDeclaration;
        VertexBuffer vertexBuffer;

        /// <summary>
        /// Five parallel lists: index k in each belongs to the same actualizar call, so every add
        /// and removal must touch all five.
        /// </summary>
        private List<Vector3> posicionbase = new List<Vector3>();
        private List<Vector3> cuadrante1 = new List<Vector3>();
        private List<Vector3> cuadrante2 = new List<Vector3>();
        private List<Vector3> cuadrante3 = new List<Vector3>();
        private List<Vector3> cuadrante4 = new List<Vector3>();
        private VertexPositionColor[] pointList = new VertexPositionColor[2];
        /// <summary>
        /// Maximum entries kept per history list; the oldest is dropped once a call pushes the
        /// count to 91.
        /// </summary>
        private int duracion =90; 

        public void iniciar(GraphicsDevice graphics, Matrix vista, Matrix proyeccion)
        {
            // initialize basicEffect
            vertexDeclaration = new VertexDeclaration(new VertexElement[]
			{     
                new VertexElement(0,VertexElementFormat.Vector3,VertexElementUsage.Position,0),
				new VertexElement(12,VertexElementFormat.Vector3,VertexElementUsage.Normal,0),
				new VertexElement(24,VertexElementFormat.Vector2,VertexElementUsage.TextureCoordinate,0)
			});
            basicEffect = new BasicEffect(graphics);
            // Vertex colors are enabled so the Kolor passed to dibujar is what appears on screen.
            basicEffect.VertexColorEnabled = true;


            // initialize matrices

            worldMatrix = Matrix.Identity;
            // World stays identity, so vertex positions are used as world coordinates; only View
            // and Projection are replaced later.
            basicEffect.World = worldMatrix;
            basicEffect.View = vista;
            basicEffect.Projection = proyeccion;

            for (int i = 0; i < pointList.Length; i++)
            {
                // Placeholder endpoints at the origin; dibujar overwrites both before each draw.
                pointList[i] = new VertexPositionColor(Vector3.Zero, Color.Red);
            }


        }

        public void actualizar(Vector3 nuevaposicion, float rotacion)
        { 

            // A zero vector counts as no new position, so nothing is recorded on that call.
            if (nuevaposicion!=Vector3.Zero)
            {
                posicionbase.Add(nuevaposicion);
                Vector3 desplazamiento = new Vector3(100, 50, 0);
                // Rotating the same offset by rotacion and by rotacion plus pi mirrors it to the
                // other side: with rotacion 0, vChange1 is (100, 50, 0) and vChange2 is (-100, 50,
                // 0); the -50 pair below gives (100, -50, 0) and (-100, -50, 0).
                Vector3 vChange1 = Vector3.Transform(desplazamiento, Matrix.CreateFromAxisAngle(Vector3.Up, rotacion));
                Vector3 vChange2 = Vector3.Transform(desplazamiento, Matrix.CreateFromAxisAngle(Vector3.Up, rotacion+((float)Math.PI)));
                desplazamiento = new Vector3(100, -50, 0);
                Vector3 vChange3 = Vector3.Transform(desplazamiento, Matrix.CreateFromAxisAngle(Vector3.Up, rotacion));
                Vector3 vChange4 = Vector3.Transform(desplazamiento, Matrix.CreateFromAxisAngle(Vector3.Up, rotacion + ((float)Math.PI)));
                cuadrante1.Add(nuevaposicion + vChange1);
                cuadrante2.Add(nuevaposicion + vChange2);
                cuadrante3.Add(nuevaposicion + vChange3);
                cuadrante4.Add(nuevaposicion + vChange4);
                // One entry is added per call, so the count exceeds duracion by at most one, and a
                // single RemoveAt(0) on each list restores the limit while keeping the lists
                // aligned.
                if (posicionbase.Count>duracion)
                {
                    posicionbase.RemoveAt(0);
                    cuadrante1.RemoveAt(0);
                    cuadrante2.RemoveAt(0);
                    cuadrante3.RemoveAt(0);
                    cuadrante4.RemoveAt(0);
                }
            }
        }


        public void dibujar(GraphicsDevice graphics, Color Kolor, Matrix vista, Matrix proyeccion, Vector3 inicio, Vector3 fin)
        {
            basicEffect.View = vista;
            basicEffect.Projection = proyeccion;

            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();

                lineStripIndices = new short[2];
                // One index per trail vertex, two per recorded position.
                triangleStripIndices = new short[cuadrante1.Count + cuadrante2.Count];
                // The trail has its own vertices, so the line's two endpoints below stay as set.
                VertexPositionColor[] puntosestela = new VertexPositionColor[cuadrante1.Count + cuadrante2.Count];
                // Both endpoints are raised 70 units on Y so the line sits above the given
                // positions.
                pointList[0] = new VertexPositionColor(inicio + new Vector3(0, 70, 0), Kolor);
                pointList[1] = new VertexPositionColor(fin + new Vector3(0, 70, 0), Kolor);

                // The previous call's buffer is disposed before a new one replaces it, so only one
                // is held at a time.
                vertexBuffer?.Dispose();
                vertexBuffer = new VertexBuffer(graphics, vertexDeclaration, pointList.Length, BufferUsage.None);
                vertexBuffer.SetData(pointList);

                for (int i = 0; i < cuadrante1.Count + cuadrante2.Count; i++)
                {
                    triangleStripIndices[i] = (short)i;
                }

                for (int i = 0; i < pointList.Length; i++)
                {
                    lineStripIndices[i] = (short)i;
                }

                for (int i = 0; i < cuadrante1.Count; i++)
                {
                    // Entries from the two lists alternate, so position i yields vertices 2i and
                    // 2i+1, the zigzag order a triangle strip uses.
                    puntosestela[i * 2] = new VertexPositionColor(cuadrante1[i], Kolor);
                    puntosestela[i * 2+1] = new VertexPositionColor(cuadrante2[i], Kolor);
                    triangleStripIndices[i] = (short)i;
                }
                
                graphics.BlendState = BlendState.Opaque;
                // instruct graphics card to find lines using the indices in our index array
                graphics.DrawUserIndexedPrimitives<VertexPositionColor>(PrimitiveType.LineStrip, pointList, 0, 2, lineStripIndices, 0, 1);

            }
        }
    }
}
