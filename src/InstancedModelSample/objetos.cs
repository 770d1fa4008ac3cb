/*
 * Keeps per-type lists of track obstacles and pickups, each tagged with the track point it sits
 * near, and applies their effects to a coche on each call to colision. The anadir methods fill
 * parallel lists, so an item and its point share one index. colision first handles jump ramps. It
 * then tests a small sphere around the car, and one far ahead of it, against fences, trees,
 * power-ups, flags, puddles and rocks in that order, stopping at the first contact. Only items
 * within six track points of the car's puntocercano are tested.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using EasyStorage;
using carrera;
#endregion

namespace InstancedModelSample
{
    public class objetos
    {
        /// <summary>
        /// Fence boxes. cajaspunto holds the track point of the box at the same index, and every
        /// anadir method adds to its lists together so such pairs stay in step.
        /// </summary>
        List<BoundingBox> cajas = new List<BoundingBox>();
        List<int> cajaspunto = new List<int>();

        List<BoundingSphere> rocas = new List<BoundingSphere>();
        List<int> rocaspunto = new List<int>();

        List<Vector2> tronco = new List<Vector2>();
        List<int> troncopunto = new List<int>();
        /// <summary>
        /// Tree trunks are stored as X/Z pairs, with Vector2.Y holding the world Z. Each trunk also
        /// has a factor that is compared against the car's factorcamino for avoidance.
        /// </summary>
        List<float> troncofactor = new List<float>();

        List<BoundingSphere> power = new List<BoundingSphere>();
        List<int> powerpunto = new List<int>();

        public List<BoundingSphere> bandera = new List<BoundingSphere>();
        public List<int> puntobandera = new List<int>();
        /// <summary>
        /// Index of the last power-up the car touched. colision only overwrites it on contact and
        /// never clears it, so readers see the starting value until the first pickup.
        /// </summary>
        public int activo = 100000;

        /// <summary>
        /// Puddle lines: linea1[a] and linea2[a] are the two points that define puddle a's line,
        /// and lineapunto[a] is its track point.
        /// </summary>
        List<Vector3> linea1 = new List<Vector3>();
        List<Vector3> linea2 = new List<Vector3>();
        List<int> lineapunto = new List<int>();

        /// <summary>
        /// Jump ramps need only a track point; no shape is stored for them.
        /// </summary>
        List<int> saltopunto = new List<int>();

        /// <summary>
        /// Both spheres are rebuilt on every colision call. esferacoche surrounds the car, and
        /// esferasalto sits ahead of it so rocks are seen early.
        /// </summary>
        BoundingSphere esferacoche;
        BoundingSphere esferasalto;
        /// <summary>
        /// Scratch values for the puddle distance test, kept as fields and overwritten for each
        /// puddle.
        /// </summary>
        Vector3 AB, AC, AC2;
        float dis;
        float dis2;
        Vector3 direccion;

        #region anadirbolas

        public void anadir(BoundingBox nuevo, int puntonuevo)
        {
            cajas.Add(nuevo);
            cajaspunto.Add(puntonuevo);
        }

        public void anadirrocas(BoundingSphere nuevo, int puntonuevo)
        {
            rocas.Add(nuevo);
            rocaspunto.Add(puntonuevo);
        }

        public void anadir(Vector3 uno, Vector3 dos, int puntonuevo)
        {
            linea1.Add(uno);
            linea2.Add(dos);
            lineapunto.Add(puntonuevo);
        }

        public void anadir(Vector2 nuevo, int puntonuevo, float factor)
        {
            tronco.Add(nuevo);
            troncopunto.Add(puntonuevo);
            troncofactor.Add(factor);
        }

        /// <summary>
        /// Power-ups, and flags in anadirbandera, get a fixed radius of 150 around the given
        /// position.
        /// </summary>
        public void anadir(Vector3 posicion, int puntonuevo)
        {
            power.Add(new BoundingSphere(posicion, 150));
            powerpunto.Add(puntonuevo);
        }

        public void anadirbandera(Vector3 posicion, int puntonuevo)
        {
            bandera.Add(new BoundingSphere(posicion, 150));
            puntobandera.Add(puntonuevo);
        }

        public void anadir(int puntonuevo)
        {
            saltopunto.Add(puntonuevo);
        }
        #endregion

        /// <summary>
        /// Changes the car directly and returns nothing. Ramp handling always runs. The obstacle
        /// groups after it run only until one of them reports a contact through comprobacion.
        /// </summary>
        public void colision(coche Coche)
        {
            #region saltorampas

            // comprueba si el coche esta en una rampa de salto
            // cambia la velocidad y la fuerza de la gravedad

            for (int a = 0; a < saltopunto.Count; a++)
            {
                // On the ramp's own point, the force keeps its direction but gets a fixed length
                // of 350. velocimetro is set to 300, the car is lifted 15 and gravity is replaced.
                // This repeats on every call while the car stays on that point.
                if (saltopunto[a] == Coche.puntocercano)
                {
                    Vector3 fuerza = Coche.totalfuerzas;
                    fuerza.Normalize();
                    Coche.totalfuerzas = fuerza * 350;
                    Coche.velocimetro = 300;
                    Coche.altura.Y += 15f;

                    Coche.fuerzagravedad = new Vector3(0, 38, 0);
                }
                else
                    if (saltopunto[a] - 1 == Coche.puntocercano)
                    {
                        // One point before a ramp, a car whose altura.Y is below 14 gets
                        // choquevalla with its current force.
                        if (Coche.altura.Y < 14)
                        {
                            Coche.choquevalla(Coche.totalfuerzas);
                        }
                    }
            }
            #endregion

            #region colision

            // The car sphere has radius 60 at the raised position. The jump sphere has radius 100,
            // sits 1000 units along the car's forward vector, and is used only for rocks.
            esferacoche = new BoundingSphere(Coche.posicioncoche + Coche.altura, 60);
            esferasalto = new BoundingSphere(Coche.posicioncoche + Coche.altura + Coche.orientation.Forward * 1000, 100);
            bool comprobacion = false;

            // comprueba si el coche choca con las vallas

            for (int a = 0; a < cajas.Count; a++)
            {
                // The window is strict on both sides: with puntocercano 20, only points 14 to 26
                // are checked. The same window gates every group below.
                if (cajaspunto[a] - Coche.puntocercano > -7 && cajaspunto[a] - Coche.puntocercano < 7)
                {
                    if (cajas[a].Intersects(esferacoche))
                    {
                        // Rescales the force to length 450 while keeping its direction. For
                        // example, a force of length 900 is multiplied by 0.5.
                        Coche.totalfuerzas *= 450 / Coche.totalfuerzas.Length();
                        comprobacion = true;
                        break;
                    }
                }
            }

            if (!comprobacion)
            {

                // comprueba si el coche choca con los arboles

                for (int a = 0; a < tronco.Count; a++)
                {
                    if (troncopunto[a] - Coche.puntocercano > -7 && troncopunto[a] - Coche.puntocercano < 7)
                    {
                        float distancia = 200;
                        // Tree hits are tested in the X/Z plane only, so height is ignored. A
                        // trunk closer than 200 counts as a crash.
                        if (Vector2.Distance(new Vector2(esferacoche.Center.X, esferacoche.Center.Z), tronco[a]) < distancia)
                        {
                            // The push direction points from the trunk to the car and is flattened
                            // and normalized, so choquearbol gets a horizontal unit vector.
                            direccion = Coche.posicioncoche - new Vector3(tronco[a].X, 0, tronco[a].Y);
                            direccion.Y = 0f;
                            direccion.Normalize();
                            Coche.choquearbol(direccion);
                            comprobacion = true;
                            break;
                        }
                        else
                        {
                            // comprueba si el coche va a chocar con un arbol
                            // para esquivarlo

                            if (Coche.factorcamino - troncofactor[a] < 0.2f && Coche.factorcamino - troncofactor[a] > -0.2f)
                            {
                                // Avoidance starts when the tree's factor is within 0.2 of the
                                // car's and esquibararbol is 0. It sets a 30 count and picks
                                // desvio by which side the tree is on: car 0.5 and tree 0.6 gives
                                // desvio true. This branch does not stop the loop, so a later tree
                                // can still register a crash.
                                if (Coche.esquibararbol == 0)
                                {
                                    Coche.esquibararbol = 30;

                                    if (troncofactor[a] > Coche.factorcamino)
                                        Coche.desvio = true;
                                    else
                                        Coche.desvio = false;
                                }
                            }
                        }
                    }
                }
            }

            if (!comprobacion)
            {

                // comprueba si el coche choca con un power up

                for (int a = 0; a < power.Count; a++)
                {
                    if (powerpunto[a] - Coche.puntocercano > -7 && powerpunto[a] - Coche.puntocercano < 7)
                    {
                        if (power[a].Intersects(esferacoche))
                        {
                            // Records which power-up was touched. The item stays in the list, so
                            // touching it again sets the same index.
                            activo = a;
                            comprobacion = true;
                            break;
                        }
                    }
                }
            }

            if (!comprobacion)
            {

                // comprueba si el coche choca con una bandera de stamina

                for (int a = 0; a < bandera.Count; a++)
                {
                    if (puntobandera[a] - Coche.puntocercano > -7 && puntobandera[a] - Coche.puntocercano < 7)
                    {
                        if (bandera[a].Intersects(esferacoche))
                        {
                            // Only sets the flag; stamina itself is not changed here.
                            if (!Coche.crecimientostamina)
                            {
                                Coche.crecimientostamina = true;
                            }
                            comprobacion = true;
                            break;
                        }
                    }
                }
            }

            if (!comprobacion)
            {

                // comprueba si el coche pasa por los charcos, que contienen una linea recta AB

                for (int a = 0; a < linea1.Count; a++)
                {
                    if (lineapunto[a] - Coche.puntocercano > -7 && lineapunto[a] - Coche.puntocercano < 7)
                    {
                        // dis is the perpendicular distance from the car to the whole line through
                        // linea1 and linea2, computed as |AB×AC|/|AB|; the ends of the puddle are
                        // not checked. dis2 does the same for a point 5 units behind the car, so
                        // dis > dis2 means the car is moving away from the line.
                        AB = linea1[a] - linea2[a];
                        AC = linea1[a] - Coche.posicioncoche - Coche.altura;
                        AC2 = linea1[a] - Coche.posicioncoche - Coche.altura + Coche.orientation.Forward * 5;
                        dis = (Vector3.Cross(AB, AC).Length()) / ((float)Math.Sqrt(Vector3.Dot(AB, AB)));
                        dis2 = (Vector3.Cross(AB, AC2).Length()) / ((float)Math.Sqrt(Vector3.Dot(AB, AB)));

                        // comprueba si el coche va a pasar por el charco saltando los objetos

                        if (dis < 700)
                        {
                            // Within 700 of the line the car jumps, whether or not it is inside
                            // the puddle. The loop then goes on to the other puddles.
                            Coche.salto();
                        }

                        if (dis < 70)
                        {

                            // intenta corregir la inclinacion para que se mantenga recta la caseta


                            if (dis > dis2)
                            {
                                // Eases wheelie 10% toward (70 - dis) / 120 when moving away from
                                // the line, and toward its negative when approaching. With dis 40
                                // and wheelie 0, the result is 0.025 or -0.025. Moving away needs
                                // dis above 15, and approaching needs dis above 25.
                                if (dis > 15)
                                {
                                    Coche.wheelie = (Coche.wheelie * 9 + (dis - 70) / -120) / 10;
                                }
                            }
                            else
                            {
                                if (dis > 25)
                                {
                                    Coche.wheelie = (Coche.wheelie * 9 + (dis - 70) / 120) / 10;
                                }
                            }
                            // Raises the car by half its depth into the puddle: dis 30 lifts it
                            // 20.
                            Coche.posicioncoche.Y += (70 - dis) / 2;

                            // el coche pierde velocidad y stamina

                            if (Coche.tiempoobjetos == 0)
                            {
                                // The penalty applies only when tiempoobjetos is 0. It takes 200
                                // stamina (floored at 0), sets tiempoobjetos to 60 and cuts the
                                // force to 60%. While tiempoobjetos is nonzero, only the lift and
                                // tilt apply.
                                Coche.stamina -= 200;
                                Coche.tiempoobjetos = 60;
                                if (Coche.stamina < 0)
                                    Coche.stamina = 0;
                                Coche.totalfuerzas *= 0.6f;
                            }

                            comprobacion = true;
                            break;
                        }
                    }
                }
            }
            if (!comprobacion)
            {

                // comprueba si el coche choca con las rocas

                for (int a = 0; a < rocas.Count; a++)
                {
                    if (rocaspunto[a] - Coche.puntocercano > -7 && rocaspunto[a] - Coche.puntocercano < 7)
                    {
                        // Every rock in the window starts a 30 rock-avoidance count when none is
                        // running, regardless of distance.
                        if (Coche.esquibarroca == 0)
                        {
                            Coche.esquibarroca = 30;
                        }
                        // A rock touching the sphere 1000 units ahead triggers a jump before the
                        // car reaches it. A rock touching the car sphere gets the same horizontal
                        // push response as a tree.
                        if (rocas[a].Intersects(esferasalto))
                        {
                            Coche.salto();
                        }
                        if (rocas[a].Intersects(esferacoche))
                        {
                            direccion = Coche.posicioncoche - rocas[a].Center;
                            direccion.Y = 0f;
                            direccion.Normalize();
                            Coche.choquearbol(direccion);
                            comprobacion = true;
                            break;
                        }
                    }
                }
            }
            #endregion
        }
    }
}
