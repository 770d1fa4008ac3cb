/*
 * Builds and prunes a list of tree positions taken from a model's vertices. cargar reads the first
 * mesh part's vertices into posicionarboles and converts each one to world coordinates. limpiar
 * then drops points near the axes, near any circuit point or far below ground, and eliminardobles
 * removes near-duplicates. The list is public, and the order of these calls decides what remains
 * in it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace carrera
{
   class arboles
    {

        Model planoarboles;


        public List <Vector3> posicionarboles = new List <Vector3>();
        public void cargar(ContentManager content,string nombre)
        {
            planoarboles = content.Load<Model>(nombre);

            ModelMeshPart parte = planoarboles.Meshes[0].MeshParts[0];
            VertexElement[] datosvertexdeclaracion = parte.VertexBuffer.VertexDeclaration.GetVertexElements();
            int tamañovertex = parte.VertexBuffer.VertexDeclaration.VertexStride;
            // Reads only the first part of the first mesh, and expects its vertices to be laid out
            // as VertexPositionNormalTexture.
            VertexPositionNormalTexture[] Datosvertex = new VertexPositionNormalTexture[planoarboles.Meshes[0].MeshParts[0].NumVertices];
            planoarboles.Meshes[0].MeshParts[0].VertexBuffer.GetData(Datosvertex);



            for (int i = 0; i < Datosvertex.Length; i++)
            {
                // Each vertex becomes (x, z, -y) scaled by 2.54, swapping the up axis. Example:
                // vertex (10, 20, 5) gives (25.4, 12.7, -50.8).
                posicionarboles.Add(new Vector3(Datosvertex[i].Position.X * 2.54f, Datosvertex[i].Position.Z * 2.54f, Datosvertex[i].Position.Y * -2.54f));
            }


        }




        /// <summary>
        /// Each pass removes matches in place, and i-- after RemoveAt rechecks the element that
        /// shifted into slot i. A point goes if |X| &lt; 100 or |Z| &lt; 100, if its XZ distance to
        /// any circuit point is under 10000, if Y &lt; -10000, or in the last passes if |X| &lt;
        /// 200 or |Z| &lt; 200.
        /// </summary>
        public void limpiar(List<Vector3> circuito)
        {
            for (int i = 0; i < posicionarboles.Count; i++)
            {
                if (posicionarboles[i].X < 100 && posicionarboles[i].X > -100)
                {
                    posicionarboles.RemoveAt(i);
                    i--;
                }

            }
            for (int i = 0; i < posicionarboles.Count; i++)
            {
                if (posicionarboles[i].Z < 100 && posicionarboles[i].Z > -100)
                {
                    posicionarboles.RemoveAt(i);
                    i--;
                }

            }

            for (int i = 0; i <posicionarboles.Count; i++)
            {
                for (int j = 0; j < circuito.Count; j++)
                {
                    if (Vector2.Distance(new Vector2(posicionarboles[i].X, posicionarboles[i].Z), new Vector2(circuito[j].X, circuito[j].Z)) < 10000)
                    {
                        posicionarboles.RemoveAt(i);
                        i--;
                        // Stops checking circuit points because point i has already been removed.
                        break;
                    }
                }

            }

            for (int i = 0; i < posicionarboles.Count; i++)
            {


                if (posicionarboles[i].Y < -10000)
                {
                    posicionarboles.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < posicionarboles.Count; i++)
            {
                if (posicionarboles[i].X < 200 && posicionarboles[i].X > -200)
                {
                    posicionarboles.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < posicionarboles.Count; i++)
            {
                if (posicionarboles[i].Z < 200 && posicionarboles[i].Z > -200)
                {
                    posicionarboles.RemoveAt(i);
                    i--;
                }
            }

        }

        /// <summary>
        /// Keeps the first of any points closer than 10 units by comparing each point with every
        /// later one; j-- rechecks the point that moved into slot j. An empty list runs no
        /// iterations.
        /// </summary>
        public void eliminardobles()
        {
            for (int i = 0; i < posicionarboles.Count - 1; i++)
            {
                for (int j = i + 1; j < posicionarboles.Count; j++)
                {
                    if (Vector3.Distance(posicionarboles[i], posicionarboles[j]) < 10)
                    {
                        posicionarboles.RemoveAt(j);
                        j--;
                    }
                }
            }


        }

    }
}
