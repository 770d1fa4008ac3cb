/*
 * Keeps a ribbon-shaped trail behind a moving object and draws it as one coloured triangle strip.
 * The actualizar method takes one position and one rotation per call. It stores that point plus
 * four side points at fixed offsets, and drops the oldest sample once there are more than
 * duracion. The dibujar method turns the two upper side lists into interleaved vertices and draws
 * them with a BasicEffect. The method iniciar must run before dibujar, because it creates that
 * effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;





namespace InstancedModelSample
{
    /// <summary>
    /// The five lists are index-aligned: entry i of each comes from the same actualizar call.
    /// </summary>
    class estela
    {
        Matrix worldMatrix;
        Matrix viewMatrix;
        Matrix projectionMatrix;
        BasicEffect basicEffect;
        short[] lineStripIndices;
        short[] triangleStripIndices;
        VertexDeclaration vertexDeclaration;
        VertexPositionColor[] pointList;
        VertexBuffer vertexBuffer;
        List<Vector3> posicionbase = new List<Vector3>();
        List<Vector3> cuadrante1 = new List<Vector3>();
        List<Vector3> cuadrante2 = new List<Vector3>();
        List<Vector3> cuadrante3 = new List<Vector3>();
        List<Vector3> cuadrante4 = new List<Vector3>();
        /// <summary>
        /// Counts samples per list; the drawn strip holds twice this many vertices, so at most 180.
        /// </summary>
        private int duracion = 90; // la cantidad de vertices en la estela


        public void iniciar(GraphicsDevice graphics)
        {
            viewMatrix = Matrix.CreateLookAt(new Vector3(0.0f, 0.0f, 1f),
                            Vector3.Zero, Vector3.Up);
            // Left 0, right 1280, bottom 720, top 0, so y grows downward in pixel units. dibujar
            // replaces both matrices on every draw.
            projectionMatrix = Matrix.CreateOrthographicOffCenter(0, 1280, 720, 0, 1, 1000);

            // Elements sit at offsets 0, 12 and 24, for a 32-byte stride. The vertex buffer is the
            // only thing that uses this declaration.
            vertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0));


            basicEffect = new BasicEffect(graphics);
            // Enabling vertex colour lets the Kolor passed to dibujar tint every vertex.
            basicEffect.VertexColorEnabled = true;

            worldMatrix = Matrix.Identity;
            basicEffect.World = worldMatrix;
            basicEffect.View = viewMatrix;
            basicEffect.Projection = projectionMatrix;

        }

        // Necesitamos actualizar la estela con la nueva posición de la nave
        public void actualizar(Vector3 nuevaposicion, float rotacion)
               
        {
            // A zero vector adds nothing, so all five lists grow only together.
            if (nuevaposicion != Vector3.Zero)
            {
                posicionbase.Add(nuevaposicion);
                // para cuadrante 1 y 2
                Vector3 posicion1 = new Vector3(100, 50, 0);
                // Rotation is about the Y axis, which swings the x offset into z while y stays
                // fixed. With rotacion 0 this offset stays (100,50,0).
                Matrix rotationMatrix1 = Matrix.CreateFromAxisAngle(Vector3.Up, rotacion);
                Vector3 rotatedPosition1 = Vector3.Transform(posicion1, rotationMatrix1);
                Vector3 posicion2 = new Vector3(100, 50, 0);
                // The extra half turn mirrors the point: with rotacion 0, (100,50,0) becomes about
                // (-100,50,0).
                Matrix rotationMatrix2 = Matrix.CreateFromAxisAngle(Vector3.Up, rotacion+MathHelper.Pi);
                Vector3 rotatedPosition2 = Vector3.Transform(posicion2, rotationMatrix2);
                // para cuadrante 3 4
                Vector3 posicion3 = new Vector3(100, -50, 0);
                Matrix rotationMatrix3 = Matrix.CreateFromAxisAngle(Vector3.Up, rotacion);
                Vector3 rotatedPosition3 = Vector3.Transform(posicion3, rotationMatrix3);
                Vector3 posicion4 = new Vector3(100, -50, 0);
                Matrix rotationMatrix4 = Matrix.CreateFromAxisAngle(Vector3.Up, rotacion + MathHelper.Pi);
                Vector3 rotatedPosition4 = Vector3.Transform(posicion4, rotationMatrix4);

                // Side points are the rotated offsets placed relative to the new position.
                cuadrante1.Add(nuevaposicion+rotatedPosition1);
                cuadrante2.Add(nuevaposicion+rotatedPosition2);

                cuadrante3.Add(nuevaposicion+rotatedPosition3);
                cuadrante4.Add(nuevaposicion+rotatedPosition4);

                // On the 91st sample Count is 91, so index 0 is removed from all five lists and
                // each returns to 90.
                if (posicionbase.Count > duracion)
                {
                    posicionbase.RemoveAt(0);
                    cuadrante1.RemoveAt(0);
                    cuadrante2.RemoveAt(0);
                    cuadrante3.RemoveAt(0);
                    cuadrante4.RemoveAt(0);
                }
                
            }
        }

        public void dibujar(GraphicsDevice graphics, Color Kolor, Matrix vista, Matrix proyeccion)
        {
            // The caller's camera replaces the matrices set in iniciar, so the trail follows the
            // caller's view.
            basicEffect.View = vista;
            basicEffect.Projection = proyeccion;
            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
                {
                    // pintar el pase actual
                    pass.Apply();

                    // Necesitamos al menos 3 vertices para hacer el trianglestrip
                    if (cuadrante1.Count > 2)
                    {
                        // Both lists have equal counts, so this is two vertices per sample.
                        pointList = new VertexPositionColor[cuadrante1.Count + cuadrante2.Count];
                    lineStripIndices = new short[cuadrante1.Count + cuadrante2.Count];
                    triangleStripIndices = new short[cuadrante1.Count + cuadrante2.Count];

                    // inicializar Vertex Buffer y dar datos
                    vertexBuffer?.Dispose();
                    // The previous buffer is disposed first, so only one is held while a new one
                    // is made on every pass.
                    vertexBuffer = new VertexBuffer(graphics, vertexDeclaration, pointList.Length, BufferUsage.None);
                    vertexBuffer.SetData<VertexPositionColor>(pointList);


                    // An N-vertex strip gives N-2 triangles. For example, 3 samples give 6
                    // vertices and 4 triangles, and 90 samples give 178.
                    for (var i = 0; i < cuadrante1.Count + cuadrante2.Count; i++)
                    {
                        // Identity indices make the strip follow pointList order.
                        triangleStripIndices[i] = (short)(i);

                    }

                    // recorrer la lista de posiciones que hemos anadido a la estela
                    for (var i = 0; i < cuadrante1.Count; i++)
                    {
                        // añadir cuadrante 1 y 2 a los puntos que vamos a dibujar
                        pointList[i * 2] = new VertexPositionColor(cuadrante1[i], Kolor);
                        // Even slots come from cuadrante1 and odd slots from cuadrante2, so the
                        // strip zig-zags between the two edges. Each further sample adds two
                        // triangles.
                        pointList[(i * 2) + 1] = new VertexPositionColor(cuadrante2[i], Kolor);
                        lineStripIndices[i] = (short)(i);
                    }

                    // establecer varios parametros para que podamos ver la imagen
                    graphics.BlendState = BlendState.AlphaBlend;

                    // Winding alternates along a strip, so with culling off every triangle stays
                    // visible. A bound state cannot be changed, so a state is assigned.
                    graphics.RasterizerState = RasterizerState.CullNone;


                    //dibujado del triangulo
                    graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleStrip, pointList, 0, pointList.Length, triangleStripIndices, 0, pointList.Length - 2);
                }


                // restaurar modo relleno (y el culling por defecto)
                    graphics.RasterizerState = RasterizerState.CullCounterClockwise;
                }
        }

        

    }
        
}
