/*
 * Builds and draws a textured ground mesh for an XNA game using one custom effect. LoadContent
 * loads the effect and textures through InitializeEffect. Unless tipohierba is 100, it then turns
 * a ten-column grid of points into a flat triangle list with InitializeCube. Initializesombrab
 * instead builds a mesh from groups of six points. Both builders fill the shared cubeVertices,
 * Indices and two buffers that all three draw methods read. Draw and Drawgame set per-layer effect
 * parameters and draw a window of the vertex array chosen from a progress value, while Draweditor
 * draws the whole array.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion

namespace InstancedModelSample
{
    /// <summary>
    /// Holds one mesh at a time. Each builder call replaces cubeVertices, Indices and both buffers,
    /// so draws use whichever mesh was built last.
    /// </summary>
    public class terreno
    {
        // The Effect that will be used for drawing our cube
        Effect effect;

        /// <summary>
        /// Only the initial value set in InitializeEffect is the identity; every draw method
        /// recomputes it as world times view times projection.
        /// </summary>
        Matrix worldViewProjection = Matrix.Identity;
        Matrix world = Matrix.CreateTranslation(Vector3.Zero);

        /// <summary>
        /// The three elements sit at offsets 0, 12 and 24: a 12-byte position, a 12-byte normal and
        /// an 8-byte texture coordinate, giving a 32-byte vertex that matches the
        /// VertexPositionNormalTexture layout.
        /// </summary>
        VertexDeclaration cubeVertexDeclaration;
        /// <summary>
        /// In meshes from InitializeCube every triangle is three consecutive entries, and the draw
        /// windows depend on that when they round their start down to a multiple of three.
        /// </summary>
        public VertexPositionNormalTexture[] cubeVertices;
        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        int[] Indices;

        /// <summary>
        /// textureinfra is used only by Drawgame for a single non-zero layer, texturesuelo for
        /// layer 0, and texture for the grass layers above 0.
        /// </summary>
        Texture2D textureinfra;
        Texture2D texturesuelo;
        Texture2D texture;
        /// <summary>
        /// These are public and overwritten by every draw call, so they always hold the window
        /// start and fraction from the most recent draw.
        /// </summary>
        public float porcentaje = 0;
        public int inicio = 0;
        bool sombra=false;
        #region cielo
        /// <summary>
        /// normal is the normal given to the quads currently being built. nuevonormal is the random
        /// tilt it drifts toward, and blend controls how far the drift has gone.
        /// </summary>
        Vector3 normal = Vector3.Up;
        Vector3 nuevonormal = Vector3.Up;
        float blend = 0f;
        /// <summary>
        /// Read only while InitializeCube runs, so it must be set before that call for the
        /// alternate texture layout to be built in.
        /// </summary>
        public bool noche = false;
        /// <summary>
        /// Incremented once per Draw call and passed to the shader as an integer counter.
        /// </summary>
        private int giro = 0;
        /// <summary>
        /// Recreated in each InitializeCube call with posiciones.Count as the seed, so grids with
        /// the same point count get the same sequence of tilts.
        /// </summary>
        Random aleatorio;
        #endregion
        #region ciclo vida y muerte
        /// <summary>
        /// Must run before any draw and before Initializesombrab, since it creates the effect and
        /// the vertex declaration that the buffers are built with.
        /// </summary>
        public void LoadContent(ContentManager Content, GraphicsDevice graphics, List<Vector3> posiciones, int tipohierba, List<int> tiposombra)
        {
            InitializeEffect(Content, tipohierba, graphics);

            cubeVertexDeclaration = new VertexDeclaration
                    (
                        new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                        new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                        new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
                    );
            // With tipohierba equal to 100 no grid is built. cubeVertices and both buffers stay unset
            // until InitializeCube or Initializesombrab is called, and every draw method reads them.
            if (tipohierba != 100)
                InitializeCube(graphics, posiciones);
        }
        #region malla editor sombra
        public void Addnewpoint(GraphicsDevice graphics)
        {
                        
        }
        #endregion
        /// <summary>
        /// Loads the effect and the ground, infrared and grass textures, then puts the effect into
        /// its starting state with the TransformAndTexture technique.
        /// </summary>
        public void InitializeEffect(ContentManager Content, int tipo,  GraphicsDevice device)
        {
            effect = Content.Load<Effect>("ReallySimpleTexture");
            if (tipo == 1)
                texturesuelo = Content.Load<Texture2D>("hierba//suelomarron");
            else
                texturesuelo = Content.Load<Texture2D>("hierba//nuevosuelo");
            texturesuelo = Content.Load<Texture2D>("hierba//suelomarron");
            textureinfra= Content.Load<Texture2D>("hierba//sueloinfra");
             // Only tipo 0, 2 and 1 pick a grass texture. Any other value leaves texture as it
             // was, which is null on the first call.
             if (tipo == 0)
                texture = Content.Load<Texture2D>("hierba//hierbadds3");
             else if (tipo == 2)
                 texture = Content.Load<Texture2D>("hierba//hierbaddsmorado");
             else if (tipo == 1)
                texture = Content.Load<Texture2D>("hierba//hierbahdrojo");

            // These starting values only hold until the first draw, because every draw method
            // writes WorldViewProj and UserTexture itself.
            effect.Parameters["WorldViewProj"].SetValue(worldViewProjection);
            effect.Parameters["UserTexture"].SetValue(texture);
            effect.CurrentTechnique = effect.Techniques["TransformAndTexture"];
        }

        /// <summary>
        /// Turns a row-major grid that is ten points wide into quads of two triangles each, with
        /// six unshared vertices per quad. It then uploads the result with identity indices and
        /// returns the array it stored.
        /// </summary>
        public VertexPositionNormalTexture[] InitializeCube(GraphicsDevice Graphics, List<Vector3> posiciones)
        {
            // These four corner coordinates are flipped after every quad and every row, so each
            // quad mirrors its neighbours and shared edges get matching coordinates.
            Vector2 topLeftTexture = new Vector2(0, 0);
            Vector2 topRightTexture = new Vector2(1, 1);
            Vector2 bottomLeftTexture = new Vector2(0, 1);
            Vector2 bottomRightTexture = new Vector2(1, 0);

            int anchura = 10;
            // With 100 points there are 10 rows, giving (10 - 1) rows of quads times 9 quads times
            // 6 vertices, which is 486 vertices or 81 quads.
            int totaleselementos = ((posiciones.Count / anchura)-1)*6 * (anchura -1);
            cubeVertices = new VertexPositionNormalTexture[totaleselementos];
            normal =Vector3.Up;
            nuevonormal = Vector3.Up;
            blend = 0.0f;
            aleatorio = new Random(posiciones.Count);
            // punto is the grid index of the quad's first corner, and fila counts the quad's
            // column within its row, from 0 to 8.
            int punto = 0;
            int fila = 0;
            int columna = 0;
            for (int i = 0; i < cubeVertices.Length / 6; i++)
            {
                if (noche)
                {
                    // Columns 0 to 2 and 6 to 8 all sample the same fixed patch between 0.4 and
                    // 0.6, so only columns 3 to 5 use the alternating corner coordinates.
                    if (fila < 3 || fila > 5)
                    {
                        cubeVertices[6 * i] = new VertexPositionNormalTexture(posiciones[punto], normal, new Vector2(.6f, .4f));
                        cubeVertices[6 * i + 1] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, new Vector2(.6f, 0.6f));
                        cubeVertices[6 * i + 2] = new VertexPositionNormalTexture(posiciones[punto + 1], normal, new Vector2(.4f, 0.4f));
                        cubeVertices[6 * i + 3] = new VertexPositionNormalTexture(posiciones[punto + 1 + anchura], normal, new Vector2(.4f, .6f));
                        cubeVertices[6 * i + 4] = new VertexPositionNormalTexture(posiciones[punto + 1], normal, new Vector2(.4f, 0.4f));
                        cubeVertices[6 * i + 5] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, new Vector2(.6f, 0.6f));
                    }
                    else
                    {
                        // Column 5 scales the X coordinates by two thirds, so a full 0 to 1 span
                        // becomes 0 to about 0.667.
                        if (fila == 5)
                        {
                            cubeVertices[6 * i] = new VertexPositionNormalTexture(posiciones[punto], normal, new Vector2(bottomRightTexture.X * 2.0f / 3.0f, bottomRightTexture.Y));
                            cubeVertices[6 * i + 1] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, new Vector2(topRightTexture.X * 2.0f / 3.0f, topRightTexture.Y));
                            cubeVertices[6 * i + 2] = new VertexPositionNormalTexture(posiciones[punto + 1], normal, new Vector2(topLeftTexture.X * 2.0f / 3.0f, topLeftTexture.Y));
                            cubeVertices[6 * i + 3] = new VertexPositionNormalTexture(posiciones[punto + 1 + anchura], normal, new Vector2(bottomLeftTexture.X * 2.0f / 3.0f, bottomLeftTexture.Y));
                            cubeVertices[6 * i + 4] = new VertexPositionNormalTexture(posiciones[punto + 1], normal, new Vector2(topLeftTexture.X * 2.0f / 3.0f, topLeftTexture.Y));
                            cubeVertices[6 * i + 5] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, new Vector2(topRightTexture.X * 2.0f / 3.0f, topRightTexture.Y));
                        }
                        else if (fila == 3)
                        {
                            // Column 3 fixes X at 0.3 on one side and 1 on the other, while Y
                            // still follows the alternating corners.
                            cubeVertices[6 * i] = new VertexPositionNormalTexture(posiciones[punto], normal, new Vector2(.3f, bottomRightTexture.Y));
                            cubeVertices[6 * i + 1] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, new Vector2(.3f, topRightTexture.Y));
                            cubeVertices[6 * i + 2] = new VertexPositionNormalTexture(posiciones[punto + 1], normal, new Vector2(1f, topLeftTexture.Y));
                            cubeVertices[6 * i + 3] = new VertexPositionNormalTexture(posiciones[punto + 1 + anchura], normal, new Vector2(1, bottomLeftTexture.Y));
                            cubeVertices[6 * i + 4] = new VertexPositionNormalTexture(posiciones[punto + 1], normal, new Vector2(1, topLeftTexture.Y));
                            cubeVertices[6 * i + 5] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, new Vector2(.3f, topRightTexture.Y));
                        }
                        else
                        {
                            cubeVertices[6 * i] = new VertexPositionNormalTexture(posiciones[punto], normal, bottomRightTexture);
                            cubeVertices[6 * i + 1] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, topRightTexture);
                            cubeVertices[6 * i + 2] = new VertexPositionNormalTexture(posiciones[punto + 1], normal, topLeftTexture);
                            cubeVertices[6 * i + 3] = new VertexPositionNormalTexture(posiciones[punto + 1 + anchura], normal, bottomLeftTexture);
                            cubeVertices[6 * i + 4] = new VertexPositionNormalTexture(posiciones[punto + 1], normal, topLeftTexture);
                            cubeVertices[6 * i + 5] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, topRightTexture);
                        }
                    }
                }
                else
                {
                // The first triangle is punto, the point below it, then the point to its right.
                // The second is the diagonal corner, then the right point and the lower point
                // again. All six vertices share one normal.
                cubeVertices[6 * i] = new VertexPositionNormalTexture(posiciones[punto], normal, bottomRightTexture);
                cubeVertices[6 * i + 1] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, topRightTexture);
                cubeVertices[6 * i + 2] = new VertexPositionNormalTexture(posiciones[punto + 1], normal,topLeftTexture);
                cubeVertices[6 * i + 3] = new VertexPositionNormalTexture(posiciones[punto + 1 + anchura], normal, bottomLeftTexture);
                cubeVertices[6 * i + 4] = new VertexPositionNormalTexture(posiciones[punto + 1], normal,topLeftTexture);
                cubeVertices[6 * i + 5] = new VertexPositionNormalTexture(posiciones[punto + anchura], normal, topRightTexture);
                }
                // Swaps the X coordinates of all four corners between 0 and 1 after every quad, so
                // the next quad is mirrored horizontally.
                if (bottomLeftTexture.X == 0)
                {
                    bottomLeftTexture.X += 1;
                    topRightTexture.X -= 1;
                    topLeftTexture.X += 1;
                    bottomRightTexture.X -= 1;
                }
                else
                {
                    bottomLeftTexture.X -= 1;
                    topRightTexture.X += 1;
                    topLeftTexture.X -= 1;
                    bottomRightTexture.X += 1;
                }
                punto += 1;
                fila += 1;
                // After the ninth quad the row is finished. A row of nine quads has flipped X an
                // odd number of times, so the extra X flip below brings every row back to the same
                // starting orientation.
                if (fila == anchura - 1)
                {
                    
                    // blend starts at 0, so the first row end only drops it to -0.025 and keeps
                    // normal up. The second row end picks the first random target, whose Y lies in
                    // 60 to 119 and X and Z in -60 to 60, normalized.
                    if (blend < 0)
                    {
                        nuevonormal = new Vector3(aleatorio.Next(-60, 60 + 1), aleatorio.Next(60, 120), aleatorio.Next(-60, 60 + 1));
                        nuevonormal.Normalize();
                        blend = 1f;
                    }
                    else
                    {
                        // Lerp(target, current, blend) equals current at blend 1 and moves toward
                        // the target as blend falls. For example, at 0.975 normal moves 2.5
                        // percent of the way there. The result is not renormalized, and a new
                        // target is drawn after about 41 rows.
                        normal=Vector3.Lerp(nuevonormal, normal, blend);
                        blend -= 0.025f;
                    }
                     // Skips the tenth point of the row, which has no quad starting at it, so
                     // punto lands on the next row's first point.
                     punto += 1;
                    fila = 0;
                    // Swaps the Y coordinates between 0 and 1 at each row end, mirroring
                    // consecutive rows vertically.
                    if (bottomLeftTexture.Y == 0)
                    {
                        bottomLeftTexture.Y += 1;
                        topRightTexture.Y += 1;
                        topLeftTexture.Y -= 1;
                        bottomRightTexture.Y -= 1;
                    }
                    else
                    {
                        bottomLeftTexture.Y -= 1;
                        topRightTexture.Y -= 1;
                        topLeftTexture.Y += 1;
                        bottomRightTexture.Y += 1;
                    }
                    if (bottomLeftTexture.X == 0)
                    {
                        bottomLeftTexture.X += 1;
                        topRightTexture.X -= 1;
                        topLeftTexture.X += 1;
                        bottomRightTexture.X -= 1;
                    }
                    else
                    {
                        bottomLeftTexture.X -= 1;
                        topRightTexture.X += 1;
                        topLeftTexture.X -= 1;
                        bottomRightTexture.X += 1;
                    }
                }
            }
            // The vertex buffer is attached to the device in every draw, but the triangles
            // themselves are passed from cubeVertices by DrawUserIndexedPrimitives.
            vertexBuffer = new VertexBuffer(Graphics, cubeVertexDeclaration, cubeVertices.Length, BufferUsage.None);
            vertexBuffer.SetData(cubeVertices);
            // The indices are simply 0, 1, 2 and so on, because every triangle already owns its
            // three vertices.
            Indices = new int[cubeVertices.Length];

     
                    for (int i = 0; i < Indices.Length; ++i)
                    {
                        Indices[i] = i;
                    }
                // Uses 32-bit indices because a large grid can have more than 65535 vertices.
                indexBuffer = new IndexBuffer(Graphics, IndexElementSize.ThirtyTwoBits, Indices.Length, BufferUsage.None);
                indexBuffer.SetData(Indices);

                return cubeVertices;
        }

        #region malla ciclo
            #region malla sombra tres
                /// <summary>
                /// Treats each six consecutive points as two rows of three, points 0 to 2 on top
                /// and 3 to 5 below. It joins them into two quads of four triangles, replaces the
                /// shared mesh and returns the array it stored.
                /// </summary>
                public VertexPositionNormalTexture[] Initializesombrab(GraphicsDevice Graphics, List<Vector3> posiciones, List<int> tiposombra)
                {
                sombra = true;
                    Vector2 topRightTexture = new Vector2(1, 0);
                    Vector2 topLeftTexture = new Vector2(0, 0);
                    Vector2 bottomRightTexture = new Vector2(1, 1);
                    Vector2 bottomLeftTexture = new Vector2(0, 1);

                    Vector2 topMidTexture = new Vector2(.5f, 0);
                    Vector2 bottomMidTexture = new Vector2(.5f, 1);

                    Vector2 mid1Texture = new Vector2(0, .5f);
                    Vector2 mid2Texture = new Vector2(1, .5f);

                    Vector2 midTexture = new Vector2(.5f, .5f);

                    // Any points left over beyond a multiple of six keep default vertices and get
                    // no indices.
                    cubeVertices = new VertexPositionNormalTexture[posiciones.Count];
                    for (int i = 0; i < cubeVertices.Length / 6; i++)
                    {
                        // The normal is the cross product of the edges from point 0 to point 1 and
                        // from point 0 to point 3. It is not normalized and is shared by all six
                        // vertices. This local variable hides the normal field.
                        Vector3 normal = Vector3.Cross(posiciones[i * 6 + 1] - posiciones[i * 6], posiciones[i * 6 + 3] - posiciones[i * 6]);
                        cubeVertices[i * 6] = new VertexPositionNormalTexture(posiciones[i * 6], normal, new Vector2(topLeftTexture.X,topLeftTexture.Y));
                        cubeVertices[i * 6 + 1] = new VertexPositionNormalTexture(posiciones[i * 6 + 1], normal, new Vector2(topMidTexture.X, topMidTexture.Y));
                        cubeVertices[i * 6 + 2] = new VertexPositionNormalTexture(posiciones[i * 6 + 2], normal, new Vector2(topRightTexture.X, topRightTexture.Y));
                        cubeVertices[i * 6 + 3] = new VertexPositionNormalTexture(posiciones[i * 6 + 3], normal, new Vector2(bottomLeftTexture.X , bottomLeftTexture.Y ));
                        cubeVertices[i * 6 + 4] = new VertexPositionNormalTexture(posiciones[i * 6 + 4], normal, new Vector2(bottomMidTexture.X , bottomMidTexture.Y ));
                        cubeVertices[i * 6 + 5] = new VertexPositionNormalTexture(posiciones[i * 6 + 5], normal, new Vector2(bottomRightTexture.X, bottomRightTexture.Y ));
                    }

                vertexBuffer = new VertexBuffer(Graphics, cubeVertexDeclaration, cubeVertices.Length, BufferUsage.None);
                    vertexBuffer.SetData(cubeVertices);
                    // Each group of six points gets twelve indices. For example, 60 points give 10
                    // groups and 120 indices, which is 40 triangles.
                    Indices = new int[posiciones.Count/6 * 12];


                    for (int i = 0; i < Indices.Length / 12; ++i)
                    {
                        // The twelve indices form the triangles 0-1-3, 1-3-4, 1-2-4 and 2-4-5, so
                        // the left quad uses points 0, 1, 3 and 4 and the right quad uses 1, 2, 4
                        // and 5.
                        Indices[i * 12] = i * 6;
                        Indices[i * 12 + 1] = i * 6 + 1;
                        Indices[i * 12 + 2] = i * 6 + 3;
                        Indices[i * 12 + 3] = i * 6 + 1;

                        Indices[i * 12 + 4] = i * 6 + 3;
                        Indices[i * 12 + 5] = i * 6 + 4;
                        Indices[i * 12 + 6] = i * 6 + 1;
                        Indices[i * 12 + 7] = i * 6 + 2;

                        Indices[i * 12 + 8] = i * 6 + 4;
                        Indices[i * 12 + 9] = i * 6 + 2;
                        Indices[i * 12 + 10] = i * 6 + 4;
                        Indices[i * 12 + 11] = i * 6 + 5;
                    }
                    indexBuffer = new IndexBuffer(Graphics, IndexElementSize.ThirtyTwoBits, Indices.Length, BufferUsage.None);
                    indexBuffer.SetData(Indices);
                return cubeVertices;
            }

            #endregion
        #endregion
        #endregion
        #region drawcicloydrawpuntosdepaso
        /// <summary>
        /// Draws one layer of the mesh. Layer i selects the texture and layer fraction, cielohora 5
        /// switches on the night lighting parameters, and a window of at most 4000 vertices is
        /// chosen from how far posicion has advanced within totales.
        /// </summary>
        public void Draw(GameTime gameTime, GraphicsDevice Graphics, Matrix view, Matrix proyeccion, Matrix mundo, int i, int posicion, int totales, float capas, bool orden, Vector3[] posiciones, float XP,int cielohora)
            {
            // Layer 0 is the ground at full layer value. Any other i is a grass layer whose
            // CurrentLayer is i divided by capas, so i = 5 with capas = 20 gives 0.25.
            if(i==0)
            {
                effect.Parameters["UserTexture"].SetValue(texturesuelo);
                effect.Parameters["CurrentLayer"].SetValue(1);
                effect.Parameters["menu"].SetValue(false);
            }
            else
            {
                effect.Parameters["UserTexture"].SetValue(texture);
                effect.Parameters["CurrentLayer"].SetValue(i / capas);
            }
            worldViewProjection = mundo * view * proyeccion;
            effect.Parameters["WorldViewProj"].SetValue(worldViewProjection);
            // With cielohora 5, layers above 25 get five light positions and white grass, while
            // lower layers are dimmed to 0.3. Effect parameters keep their values between calls,
            // so noche, menu and colorhierba stay as last written until some branch writes them
            // again.
            if (cielohora == 5)
            {
                if (i > 25)
                {
                    effect.Parameters["menu"].SetValue(true);
                    effect.Parameters["posicionluz"].SetValue(posiciones[0]);
                    effect.Parameters["posicionluz1"].SetValue(posiciones[1]);
                    effect.Parameters["posicionluz2"].SetValue(posiciones[2]);
                    effect.Parameters["posicionluz3"].SetValue(posiciones[3]);
                    effect.Parameters["posicionluz4"].SetValue(posiciones[4]);
                    effect.Parameters["colorhierba"].SetValue(new Vector3(1,1,1));
                }
                else
                {
                    effect.Parameters["menu"].SetValue(false);
                    effect.Parameters["colorhierba"].SetValue(new Vector3(.3f, .3f, .3f));
                }
                effect.Parameters["noche"].SetValue(true);
            }
            // This is written on every call, so posiciones needs at least one entry even when
            // cielohora is not 5, and five entries when the night branch runs for layers above 25.
            effect.Parameters["posicionluz"].SetValue(posiciones[0]);
            effect.Parameters["radio"].SetValue(XP);
            effect.Parameters["giro"].SetValue(giro);
            giro++;
            Graphics.Indices = indexBuffer;
            Graphics.SetVertexBuffer(vertexBuffer);
            #region procedimiento para modificar el numero de triangulos dibujados dependiendo de la posicion del seguidor y del total del ciclo
            // For example, totales 1100 and posicion 600 give 500 / 1000 = 0.5. With 10000
            // vertices, inicio is 5000, which becomes 2500 when orden is true, and the rounding
            // below makes it 2499.
            porcentaje = ((float)totales - posicion) / (totales - 100f);
            inicio =(int) (cubeVertices.Length * porcentaje);
            if (orden)
                inicio -= 2500;
            else
                inicio -= 3000;
            if (inicio < 0)
                inicio = 0;
            // Rounds inicio down to a multiple of three, so the window starts on a triangle
            // boundary of the three-vertices-per-triangle layout.
            int triplexinicio = inicio % 3;
            inicio -= triplexinicio;
            int cuanto = 4000;
            // Clips the window at the end of the array, so with 10000 vertices a start of 8001
            // leaves 1999 vertices.
            if (inicio + cuanto > cubeVertices.Length)
                cuanto = cubeVertices.Length - inicio;
            // The window holds cuanto / 3 whole triangles, 1333 for the full 4000 vertices.
            int lineasfinal = cuanto / 3;
            #endregion
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                 // Indices starts at 0 and the vertex offset is inicio, so index k reads vertex
                 // inicio + k. The call therefore draws the consecutive vertices from inicio up to
                 // inicio + 3 * lineasfinal - 1.
                 Graphics.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, cubeVertices, inicio, cuanto, Indices, 0, lineasfinal);
                }
        }
        #endregion
        #region drawgame varios hologramas varios fantasmas
        /// <summary>
        /// A single entry in i draws the ground or infrared layer once with mundo[0]. Several
        /// entries each draw a grass layer with their own world matrix and a window that grows with
        /// the layer number. Both cases start the window from iniciob.
        /// </summary>
        public void Drawgame(GameTime gameTime, GraphicsDevice Graphics, Matrix view, Matrix proyeccion, List<Matrix> mundo, List<int> i, int iniciob, int totales, float capas, bool orden, bool replay, int cielo,Vector3 posluz)
        {
            // The single-entry case also resets the technique and sets a slightly warm tint
            // through colorhierba.
            if (i.Count == 1)
            {
                if (i[0] == 0)
                {
                    effect.CurrentTechnique = effect.Techniques["TransformAndTexture"];
                    effect.Parameters["UserTexture"].SetValue(texturesuelo);
                }
                else
                {
                    effect.CurrentTechnique = effect.Techniques["TransformAndTexture"];
                    effect.Parameters["UserTexture"].SetValue(textureinfra);
                }
                effect.Parameters["CurrentLayer"].SetValue(1);


                worldViewProjection = mundo[0] * view * proyeccion;
                effect.Parameters["WorldViewProj"].SetValue(worldViewProjection);
                effect.Parameters["colorhierba"].SetValue(new Vector3(1.05f,1.02f,.97f));
            }
            // Night mode here takes a single light position from posluz rather than from an array.
            if (cielo == 5)
            {
                effect.Parameters["noche"].SetValue(true);
                effect.Parameters["posicionluz"].SetValue(posluz);
            }
            #region dibujado varios fantasmas
            Graphics.Indices = indexBuffer;
            Graphics.SetVertexBuffer(vertexBuffer);
            #region procedimiento para modificar el numero de triangulos dibujados dependiendo de la posicion del seguidor y del total del ciclo
            porcentaje = cubeVertexDeclaration.VertexStride;
            inicio = iniciob;

            // For example, iniciob 1000 becomes 5450, then 4750 when orden is true, and rounding
            // down to a multiple of three gives 4749. With at least 7749 vertices this draws 1000
            // triangles.
            inicio =(int) (inicio * 5.45f);
            if (orden)
                inicio -= 700;
            else
                inicio -= 1800;
            if (inicio < 0)
                inicio = 0;
            int triplexinicio = inicio % 3;
            inicio -= triplexinicio;
            int cuanto = 3000;
            if (inicio + cuanto > cubeVertices.Length)
                cuanto = cubeVertices.Length - inicio;
            // 3000 vertices give 1000 triangles, fewer where the window is clipped at the end.
            int lineasfinal = cuanto / 3;
            #endregion
            #endregion
            if (i.Count == 1)
            {
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // Any exception from the draw call is caught and discarded, so that pass draws
                    // nothing and the method carries on.
                    try { Graphics.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, cubeVertices, inicio, cuanto, Indices, 0, lineasfinal); }
                    catch { }
                }
            }


            else
            {
                // Every layer in this branch uses the grass texture and keeps whatever technique
                // was last set on the effect.
                effect.Parameters["UserTexture"].SetValue(texture);
                for (int a = 0; a < mundo.Count; a++)
                {
                    // The window grows by 60 vertices per layer number. For example, i[a] = 10
                    // gives 2700 vertices, or 900 triangles, unless it is clipped at the end of
                    // the array.
                    cuanto = 2100 + i[a] * 60;
                    if (inicio + cuanto > cubeVertices.Length)
                        cuanto = cubeVertices.Length - inicio;
                    lineasfinal = cuanto / 3;
                    #region varios fantasmas
                    effect.Parameters["CurrentLayer"].SetValue(i[a] / capas);
                    effect.Parameters["WorldViewProj"].SetValue(mundo[a] * view * proyeccion);
                    // Only the technique's first pass is applied for each layer, unlike the
                    // single-entry case, which loops over all passes.
                    effect.CurrentTechnique.Passes[0].Apply();
                    try { Graphics.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, cubeVertices, inicio, cuanto, Indices, 0, lineasfinal); }
                    catch { }
                    #endregion
                }
            }
        }
        #endregion
        #region draw para el editor
        /// <summary>
        /// Sets the same layer texture and layer fraction as Draw, with no lighting parameters, and
        /// draws with the given world matrix.
        /// </summary>
        public void Draweditor(GameTime gameTime, GraphicsDevice Graphics, Matrix view, Matrix proyeccion, Matrix mundo, int i, int iniciob, int totales, float capas, bool orden, bool replay)
        {
            if (i == 0)
            {
                effect.Parameters["UserTexture"].SetValue(texturesuelo);
                effect.Parameters["CurrentLayer"].SetValue(1);
            }
            else
            {
                effect.Parameters["UserTexture"].SetValue(texture);
                effect.Parameters["CurrentLayer"].SetValue(i / capas);
            }
            worldViewProjection = mundo * view * proyeccion;
            effect.Parameters["WorldViewProj"].SetValue(worldViewProjection);
            #region dibujado varios fantasmas
            Graphics.Indices = indexBuffer;
            Graphics.SetVertexBuffer(vertexBuffer);
            #region procedimiento para modificar el numero de triangulos dibujados dependiendo de la posicion del seguidor y del total del ciclo
            porcentaje = cubeVertexDeclaration.VertexStride;
            inicio = iniciob;

            inicio = (int)(inicio * 5.45f);
            if (replay)
                inicio -= 300;
            else if (orden)
                inicio -= 300;
            else
                inicio -= 1500;
            if (inicio < 0)
                inicio = 0;
            int triplexinicio = inicio % 3;
            inicio -= triplexinicio;
            int cuanto = 3000;
            if (inicio + cuanto > cubeVertices.Length)
                cuanto = cubeVertices.Length - inicio;
            int lineasfinal = 2000;
            lineasfinal = (cuanto-inicio) / 3;
            #endregion
            #endregion
            
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // Draws from vertex 0 across the whole array, with one triangle per three
                    // vertices, regardless of iniciob.
                    Graphics.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, cubeVertices, 0, cubeVertices.Length, Indices, 0, cubeVertices.Length / 3);
                }




        }
        #endregion
    }
}
