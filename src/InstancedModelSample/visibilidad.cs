#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
#endregion

namespace InstancedModelSample
{
    /// <summary>
    /// All this class really is is a collection of BoundingBoxes, as well as a few things to keep track of what's visible
    /// </summary>
    public class visibilidad
    {
        #region Fields

        /// <summary>
        /// The BoundingBox around all the objects
        /// </summary>
        BoundingBox caja;

        /// <summary>
        /// A list of all the BoundingBoxes to be used
        /// </summary>
        List<BoundingBox> cajas = new List<BoundingBox>();

        /// <summary>
        /// Where each BoundingBox is in world coords
        /// </summary>
        List<Vector3> media = new List<Vector3>();

        /// <summary>
        /// The point reference for each object (how far along the track)
        /// </summary>
        List<int> punto = new List<int>();

        /// <summary>
        /// Whether each object is visible or not
        /// </summary>
       public List<bool> visible = new List<bool>();

       /// <summary>
       /// Set only for tipo 2, for objects in the far band.
       /// </summary>
       public List<bool> visiblelejos = new List<bool>();

        /// <summary>
        /// Total visible objects
        /// </summary>
        public int totalvisibles = 0;

        public int totalvisibleslejos = 0;
        /// <summary>
        /// For collision that handles massive numbers of objects over a large area
        /// </summary>
        BoundingBox[] grid = new BoundingBox[25];

        #endregion

        #region Variables that track things

        /// <summary>
        /// What type of collision is used
        /// </summary>
        int tipo = 0; // 0 por defecto(opostantes y banderas de stamina)
        // 1 lineas
        // 2 arboles
        // 3 backgrounds pista

        #region Coordinates

        float minx = 0, miny = 0, minz = 0;
        /// <summary>
        /// Bounds start at 0, so the extent always includes the origin.
        /// </summary>
        float maxx = 0, maxy = 0, maxz = 0;

        #endregion

        /// <summary>
        /// Does the second, more complicated collision need to be used?
        /// </summary>
        bool grande = false;

        /// <summary>
        /// This is how many points the track has
        /// </summary>
        int puntomaximo = 0;

        /// <summary>
        /// How many BoundingBoxes in this visibilidad object
        /// </summary>
        public int numero = 0;
        #endregion

        #region Create

        /// <summary>
        /// Creates a BoundingBox
        /// </summary>
        /// <param name="posicion">Where the object is (World Cords)</param>
        /// <param name="tamano">How big/what kind of object</param>
        /// <param name="posicionpunto">The points the object is at</param>
        public void crear(Vector3 posicion, int tamano, int posicionpunto)
        {
            // tipo is overwritten on every call, so the last tamano decides how calculovisibilidad
            // treats the whole set. Boxes sit on posicion, with min Y equal to posicion.Y.
            if (tamano == 0)
            {
                tipo = 0;
                cajas.Add(new BoundingBox(posicion - new Vector3(1000, 0, 1000), posicion + new Vector3(1000, 10000, 1000)));
            }
            else if (tamano == 1)
            {
                tipo = 1;
                // tamano 1 boxes are 30000 wide and 200000 tall. The others are 2000 wide and
                // 10000 tall.
                cajas.Add(new BoundingBox(posicion - new Vector3(15000, 0, 15000), posicion + new Vector3(15000, 200000, 15000)));
            }
            else if (tamano == 2)
            {
                tipo = 2;
                cajas.Add(new BoundingBox(posicion - new Vector3(1000, 0, 1000), posicion + new Vector3(1000, 10000, 1000)));
            }
            else if (tamano == 3)
            {
                tipo = 3;
                cajas.Add(new BoundingBox(posicion - new Vector3(1000, 0, 1000), posicion + new Vector3(1000, 10000, 1000)));
                // punto is filled only for tamano 3, and only the tipo 3 path reads it.
                punto.Add(posicionpunto);

                if (puntomaximo < posicionpunto)
                    puntomaximo = posicionpunto;
            }
            // Runs for every tamano, so media and the flags grow even when no box is added.
            numero++;
            media.Add(posicion);

            visible.Add(false);
            visiblelejos.Add(false);

            // Before the first calculovisibilidad, this counts created objects, and medias reads
            // it that way.
            totalvisibles++;

            if (posicion.X < minx)
                minx = posicion.X;
            else if (posicion.X > maxx)
                maxx = posicion.X;

            if (posicion.Y < miny)
                miny = posicion.Y;
            else if (posicion.Y > maxy)
                maxy = posicion.Y;

            if (posicion.Z < minz)
                minz = posicion.Z;
            else if (posicion.Z > maxz)
                maxz = posicion.Z;
        }

        /// <summary>
        /// Prepares the second, more complicated, bounding box stuff
        /// </summary>
        public void medias()
        {
            // The grid is built only for more than 25 objects.
            if (totalvisibles > 25)
                grande = true;

            Vector3 minimo = new Vector3(minx, miny, minz);
            Vector3 maximo = new Vector3(maxx, maxy, maxz);

            // First, we set the minimums and maximums
            if (tipo == 0)
            {
                // The padding matches the tipo 0 box size.
                minimo -= new Vector3(1000, 0, 1000);
                maximo += new Vector3(1000, 10000, 1000);
            }
            else
            {
                // Other types use a wider margin of 150000, with 200000 of height.
                minimo -= new Vector3(150000, 0, 150000);
                maximo += new Vector3(150000, 200000, 150000);
            }

            // Second, we set the size of each box in the grid
            Vector3 trozos = (maximo - minimo) / 5;

            // medias must run before calculovisibilidad, because the tipo 1 test reads caja.
            caja = new BoundingBox(minimo, maximo);

            // Third, we create the grid of bounding boxes
            if (grande)
            {
                // A 5x5 grid of cells, each a fifth of the extent in X and Z and full height in Y.
                // For example, an X extent of 10000 gives cells 2000 wide.
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        // i runs along X and j along Z. For example, cell (2, 3) is stored at 17.
                        grid[i + j * 5] = new BoundingBox(new Vector3(minimo.X + trozos.X * i, minimo.Y, minimo.Z + trozos.Z * j),
                            new Vector3(minimo.X + trozos.X * (i + 1), maximo.Y, minimo.Z + trozos.Z * (j + 1)));
                    }
                }
            }
        }
        #endregion

        #region Visibility Calculations
        /// <summary>
        /// Does the visibility calculations
        /// </summary>
        /// <param name="posicion">The position of the camera, basically</param>
        /// <param name="distancia">How far from the camera things can be before they are removed</param>
        /// <param name="pospunto">This is how far along the track we are</param>
        public void calculovisibilidad(BoundingFrustum frustum, Vector3 posicion, float distancia, int pospunto)
        {
            // Counts restart on every call.
            totalvisibles = 0;
            totalvisibleslejos = 0;
            // Con arboles
            if (tipo == 2)
            {
                // The distance of the object at a decides the band for up to five consecutive
                // entries starting at a. The inner loops move a past them.
                for (int a = 0; a < cajas.Count;)
                {
                    // Near band: visible. Up to distancia + 150000: the far flag. Beyond that:
                    // neither.
                    if (Vector3.Distance(media[a], posicion) < distancia)
                    {
                        for (int j = 0; j < 5; j++)
                        {
                            if (a < cajas.Count)
                            {
                                visible[a] = true;
                                visiblelejos[a] = false;
                                totalvisibles++;
                                a++;
                            }
                        }
                    }
                    else if (Vector3.Distance(media[a], posicion) < (distancia + 150000))
                    {
                        for (int j = 0; j < 5; j++)
                        {
                            if (a < cajas.Count)
                            {
                                visiblelejos[a] = true;
                                visible[a] = false;
                                totalvisibleslejos++;
                                a++;
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < 5; j++)
                        {
                            if (a < cajas.Count)
                            {
                                visible[a] = false;
                                visiblelejos[a] = false;
                                a++;
                            }
                        }
                    }
                }
            }
            else if (tipo == 3)
            {
                // Backgrounds
                if ((pospunto < 25) || (pospunto > puntomaximo - 25))
                {
                    // Within 25 points of either end of the track, backgrounds near both ends
                    // (below 50, or above puntomaximo - 50) are shown together.
                    for (int j = 0; j < visible.Count; j++)
                    {
                        if (punto[j] < 50)
                        {
                            visible[j] = true;
                            totalvisibles++;
                        }
                        else if (punto[j] > puntomaximo - 50)
                        {
                            visible[j] = true;
                            totalvisibles++;
                        }
                        else
                        {
                            visible[j] = false;
                        }
                    }
                }
                else
                {
                    // Runs are decided by their first entry. Within 39 points, up to 12 entries
                    // are shown. Within 99, up to 12 are hidden. Otherwise up to 60 are hidden.
                    // The inner loops move a past the run.
                    for (int a = 0; a < punto.Count;)
                    {
                        int resta = punto[a] - pospunto;
                        if (resta < 40 && resta > -40)
                        {
                            for (int j = 0; j < 12; j++)
                            {
                                if (a < visible.Count)
                                {
                                    visible[a] = true;
                                    totalvisibles++;
                                    a++;
                                }
                                else
                                    break;
                            }
                        }
                        else if (resta < 100 && resta > -100)
                        {
                            for (int j = 0; j < 12; j++)
                            {
                                if (a < visible.Count)
                                {
                                    visible[a] = false;
                                    a++;
                                }
                                else
                                    break;
                            }

                        }
                        else
                        {
                            for (int j = 0; j < 60; j++)
                            {
                                if (a < visible.Count)
                                {
                                    visible[a] = false;
                                    a++;
                                }
                                else
                                    break;
                            }
                        }
                    }
                }
            }
            else if (tipo == 1)
            {
                // Lines are all shown or all hidden, based on the distance to the centre of caja
                // plus a 550000 margin. totalvisibles stays 0 here.
                Vector3 media2 = (caja.Max + caja.Min) / 2;
                if (Vector3.Distance(media2, posicion) < (distancia + 550000))
                {
                    for (int a = 0; a < visible.Count; a++)
                    {
                        visible[a] = true;
                    }
                }
                else
                {
                    for (int a = 0; a < visible.Count; a++)
                    {
                        visible[a] = false;
                    }
                }
            }
            else
            {

                // Todo lo demas
                for (int a = 0; a < cajas.Count; a++)
                {
                    // An object exactly at distancia still counts as visible.
                    if (Vector3.Distance(media[a], posicion) > distancia)
                    {
                        visible[a] = false;
                    }
                    else
                    {
                        visible[a] = true;
                        totalvisibles++;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Just a little aux function to make everything a little easier
    /// </summary>
    public class boolvisibles
    {
        // Bool array to decide what's visible
        public bool[] seve;
        // Number of visible objects
        public int total;

        // Creates the boolean array
        public boolvisibles(List<bool> boleanseve)
        {
            // Snapshot of the list. Later changes to the list are not reflected, and total counts
            // its true entries.
            seve = new bool[boleanseve.Count];
            total = 0;
            // Converts the bool from a list or whatever
            for (int a = 0; a < seve.Length; a++)
            {
                if (boleanseve[a])
                    seve[a] = true;
                else
                    seve[a] = false;

                if (seve[a])
                {
                    total++;
                }
            }
        }
    }
}
