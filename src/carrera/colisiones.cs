/*
 * Turns a track model's vertices into two road-edge point lists and uses them each frame to keep a
 * car on the road. anadiryseparar must run first: it reads every sixteenth vertex into one list
 * per edge, with matching indices across the road, then derives a heading and direction per
 * segment. fisicasuelo finds the segment the car is in near car.puntocercano, builds wall planes
 * along both edges and a ground plane across them, then sets the car's lateral ratio, pushes it
 * off walls, snaps its height and handles falls. punto1 and punto2 persist between calls and are
 * reused when the scan finds no boundary.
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

namespace carrera
{
    class colisiones
    {
        public struct Poly
        {
            public Vector3 verts;

            public Poly(Vector3 v1, Vector3 v4normal)
            {
                verts = v1;

            }

        }

        /// <summary>
        /// Index i in containedPolys and containedPolys2 are the two ends of one road
        /// cross-section; every plane in fisicasuelo relies on that pairing.
        /// </summary>
        public List<Poly> containedPolys = new List<Poly>();
        public List<Poly> containedPolys2 = new List<Poly>();
        /// <summary>
        /// angulos and carretera get one entry per segment, so each is one shorter than the edge
        /// lists.
        /// </summary>
        public List<float> angulos = new List<float>();
        public List<Vector3> carretera = new List<Vector3>();

        public float altura = 0f;
        public bool contacto = false;

        int punto1;
        int punto2;
        public Microsoft.Xna.Framework.Plane plano1;
        public Microsoft.Xna.Framework.Plane plano2;
        Microsoft.Xna.Framework.Plane planosuelo;
        Microsoft.Xna.Framework.Plane calculob;
        PlaneIntersectionType ultimotipo;
        Microsoft.Xna.Framework.Plane calculo1;
        BoundingSphere esfera;
        Vector3 tercerpunto;
        Vector3 cuartopunto;
        Vector3 calanchura;
        float anchura;
        public int total = 0;
        float distancia1;
        float distancia2;
        Vector3 centro;
        float n;
        float distancia = 5000f;
        PlaneIntersectionType tipo;
        double Dis;
        public float resultado = 0f;
        public float resultado2 = 0f;
        public float resultado3 = 0f;
        public float resultado4 = 0f;


        public bool muro1 = false;
        public bool muro2 = false;
        public bool direccion = false;
        public void iniciar(GraphicsDevice graphics, bool lado)
        {
            direccion = lado;
        }

        public void anadiryseparar(Model circuito)
        {
            ModelMeshPart Mesh = circuito.Meshes[0].MeshParts[0];
            VertexElement[] ve = Mesh.VertexBuffer.VertexDeclaration.GetVertexElements();
// Stride (or step) is the number of bytes from one vertex to the next
// in the vertex buffer.
            int Stride = Mesh.VertexBuffer.VertexDeclaration.VertexStride;

// What follows is just an example of how we might access the raw vertex buffer data.
// A buffer in an array is returned from GetData, and this buffer is read.
            VertexPositionNormalTexture[] vertexData = new VertexPositionNormalTexture[circuito.Meshes[0].MeshParts[0].NumVertices];

            circuito.Meshes[0].MeshParts[0].VertexBuffer.GetData(vertexData);

            Vector3 local = Vector3.Zero;
            total = 0;
            // Edge-one points come from vertices 8, 24, 40 and so on, while the second loop takes
            // 0, 16, 32, so the two edges come from different slots of each 16-vertex block.
            for (int i = 8; i < vertexData.Length; i += 16)
            {
                //guardas el primero de los puntos en local para espconder despues su altura
                //cuidado que el mapa estaba girado por lo que la y pasa a ser -z y la z pasa a ser y

                local = vertexData[i].Position;

                // The model is converted with a 0.254 scale, its Z becoming Y and its Y becoming
                // negated Z: model (100, 200, 10) becomes (25.4, 2.54, -50.8).
                Vector3 pos = new Vector3( vertexData[i].Position.X * 0.254f, vertexData[i].Position.Z * 0.254f, vertexData[i].Position.Y * -0.254f);
                

                Poly poly = new Poly(pos, vertexData[i].Normal);
                containedPolys.Add(poly);
                total++;
            }
            int z = 0;
            for (int i = 0; i < vertexData.Length; i += 16)
            {
                //guardas el primero de los puntos en local para espconder despues su altura
                //cuidado que el mapa estaba girado por lo que la y pasa a ser -z y la z pasa a ser y
                local = vertexData[i].Position;
                // Height is copied from containedPolys at the same index z, so both ends of a
                // cross-section share one Y.
                Vector3 pos = new Vector3(vertexData[i].Position.X * 0.254f, containedPolys[z].verts.Y, vertexData[i].Position.Y * -0.254f);
                Poly poly = new Poly(pos, vertexData[i].Normal);
                containedPolys2.Add(poly);
                total++;
                z++;
            }

            for(int i=0;i<containedPolys.Count-1;i++)
            {
                float aux = 0;
                    Vector2 uno = new Vector2(containedPolys[i].verts.X, containedPolys[i].verts.Z);
                    Vector2 dos = new Vector2(containedPolys[i + 1].verts.X, containedPolys[i + 1].verts.Z);
                    Vector2 tres = uno - dos;
                    // Atan2 of the X and Z differences (point i minus point i+1) gives the segment
                    // heading, wrapped into 0 to 2 pi: a difference of (-1, 0) gives -pi/2, stored
                    // as 3 pi/2.
                    aux = 1*((float)Math.Atan2(tres.X, tres.Y));
                    if (aux < 0)
                        aux += 2 * (float)Math.PI;
                    angulos.Add(aux);
                    // Runs from the midpoint of cross-section i+1 back to that of i, normalized to
                    // unit length.
                    Vector3 posnueva = (containedPolys[i].verts+containedPolys2[i].verts)/2 - (containedPolys[i+1].verts + containedPolys2[i + 1].verts)/2; 
                    posnueva.Normalize();
                    carretera.Add(posnueva);
                
            }




        }
        

        public void fisicasuelo(Vector3 coche, coche car, bool replay, TimeSpan inicio, bool red)
        {

            //Check for table that player is on and intersection type
            calculob = new Plane(containedPolys[car.puntocercano - 3].verts, containedPolys2[car.puntocercano - 3].verts, containedPolys[car.puntocercano - 3].verts + new Vector3(0, 100, 0));
            // Each cross-section defines a vertical plane through both edge points and a point 100
            // above, and a 5-unit sphere at the car is classified against it. Scanning indices
            // puntocercano-7 to puntocercano+6, the first change of classification marks the car
            // as lying between sections i-1 and i. puntocercano must be at least 7 for these
            // indices to be valid.
            ultimotipo = calculob.Intersects(new BoundingSphere(car.posicioncoche, 5f));
            for (int i = car.puntocercano - 7; i < car.puntocercano + 7; i++)
            {

                if (i == containedPolys.Count)
                {
                    break;
                }
                calculo1 = new Plane(containedPolys[i].verts, containedPolys2[i].verts, containedPolys[i].verts + new Vector3(0, 100, 0));
                if (ultimotipo != calculo1.Intersects(new BoundingSphere(car.posicioncoche, 5f)))
                {
                   
                    punto1 = i;
                    punto2 = i - 1;
                    break;
                }
                ultimotipo = calculo1.Intersects(new BoundingSphere(car.posicioncoche, 5f));
            }
            // When red is true the car's indices are left as they are, though punto1 still drives
            // this frame's planes.
            if (!red)
            {
                car.puntoanterior = car.puntocercano;
                car.puntocercano = punto1;
            }
            // The 60-unit wall-test sphere is centred on the coche argument, not on
            // car.posicioncoche.
            esfera = new BoundingSphere(coche, 60);

            tercerpunto = containedPolys[punto1].verts;
            tercerpunto.Y += 10;

            // A vertical plane along the first edge between sections punto2 and punto1, its third
            // point lifted 10 units; plano2 does the same for the second edge.
            plano1 = new Plane(containedPolys[punto1].verts, containedPolys[punto2].verts, tercerpunto);



            cuartopunto = containedPolys2[punto1].verts;
            cuartopunto.Y += 10;

            plano2 = new Plane(containedPolys2[punto1].verts, containedPolys2[punto2].verts, cuartopunto);

            //caida
            calanchura = (containedPolys2[punto1].verts - containedPolys[punto1].verts);
            // Road width at punto1 plus a 10 percent margin, the off-road threshold.
            anchura = calanchura.Length() *1.1f;
            distancia1 = plano1.DotCoordinate(car.posicioncoche);
            distancia2 = plano2.DotCoordinate(car.posicioncoche);

            if (distancia1 < 0)
                distancia1 *= -1;
            if (distancia2 < 0)
                distancia2 *= -1;

            // Position across the road from the first edge: distances 30 and 90 give 30/120 =
            // 0.25, with 0 on the first edge and 1 on the second.
            car.factorcamino = distancia1 / (distancia1 + distancia2);

            // Off the road starts a 60-frame fall; fisica counts caida down while the car stays put.
            bool fuera = distancia1 > anchura || distancia2 > anchura;
            // A running countdown is not restarted. With a road width of 100, anchura is 110, so a
            // distance of 120 from either edge counts as off the road.
            if (fuera && car.caida == 0)
                car.caida = 60;




            //Check for solid walls that require the stop just moving along inside the wall
            if (esfera.Intersects(plano1) == PlaneIntersectionType.Intersecting)
            {

                // Points from the first edge toward the second, away from the wall that was hit;
                // the second wall uses the opposite direction.
                centro = (containedPolys2[punto1].verts - containedPolys[punto1].verts);
                centro.Normalize();

                n = Vector3.Dot(plano1.Normal, centro);
                car.choquevalla(centro);


            }
            if (esfera.Intersects(plano2) == PlaneIntersectionType.Intersecting)
            {
                centro = (containedPolys[punto1].verts - containedPolys2[punto1].verts);
                centro.Normalize();
                car.choquevalla(centro);

            }


            esfera = new BoundingSphere(car.ruedadelantera, 5f);
            // Spans both edges at punto1 and the second edge at punto2; it is flipped when needed
            // so its normal points up and DotCoordinate is positive above the road.
            planosuelo = new Plane(containedPolys[punto1].verts, containedPolys2[punto1].verts, containedPolys2[punto2].verts);
            planosuelo.Normalize();
            if (planosuelo.Normal.Y < 0)
                planosuelo = new Plane(planosuelo.Normal * -1, planosuelo.D * -1);
            tipo = planosuelo.Intersects(esfera);
            // Signed height of the car over the road; subtracting it below places the car on the
            // surface.
            Dis = planosuelo.DotCoordinate(car.posicioncoche);

            esfera = new BoundingSphere(car.ruedatrasera, 5f);
            tipo = planosuelo.Intersects(esfera);

            car.norm = planosuelo.Normal;

            car.sueloatras = 0;



            // During replay the car's height is left unchanged.
            if (!replay)
            {
                    car.posicioncoche.Y -= (float)Dis;
                car.dif = (float)Dis;

            }

            // On the last frame of a fall off the road the car is put back on it.
            if (fuera && car.caida == 1)
            {
                // Index 201 is the lowest point the car is put back to; otherwise it goes back
                // five sections, centred between the edges and facing along angulos one section
                // further back, so puntocercano 300 gives section 295 and angulos[294].
                if (car.puntocercano - 5 < (201))
                {
                    car.posicioncoche = (containedPolys[201].verts + containedPolys2[201].verts) / 2;
                    car.rotacion = -1 * angulos[201]+(((float)Math.PI)/2);
                    car.puntocercano = 201;
                    car.caida = 0;
                }
                else
                {
                    car.posicioncoche = (containedPolys[car.puntocercano - 5].verts + containedPolys2[car.puntocercano - 5].verts) / 2;
                    car.rotacion = -1 * angulos[car.puntocercano - 6]+(((float)Math.PI)/2);
                    car.puntocercano = car.puntocercano - 5;
                    car.caida = 0;
                }
            }

        }
    }
}
