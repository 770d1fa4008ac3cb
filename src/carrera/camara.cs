/*
 * Builds the view and projection matrices for a camera that follows the coche passed to
 * actualizarcamara, using gamepad input and the car's position, normals and state. The number
 * perspectiva picks the camera: a chase camera, a lower chase camera, a close camera near the car
 * or, in replays only, a trackside camera that may switch to one of two orbiting aerial shots. A
 * free camera and a start-of-race sweep are applied after that and replace the earlier view.
 * colision tests the aerial camera against track edges stored in four point lists and falls back
 * to the trackside camera when it touches them. The pad state is kept between calls to detect
 * presses and releases, so actualizarcamara is meant to run once per frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace carrera
{
    public sealed class camara
    {
        /// <summary>
        /// Half the gap between posicionfutura and posicionactual, refreshed only in perspectives 0
        /// and 1.
        /// </summary>
        public Vector3 diferencia;
        public Vector3 posicionlibre;
        Vector3 objetivolibre;
        Vector3 normalsuelo;
        Vector3 adelante;
        /// <summary>
        /// The eye position of the view chosen in the latest call; colision centres its test sphere
        /// here.
        /// </summary>
        public Vector3 definitiva = Vector3.Zero;
        /// <summary>
        /// Where the chase camera wants to be this frame; posicionactual is where it is placed.
        /// </summary>
        Vector3 posicionfutura = new Vector3(1000, 10, 1000);
        public Vector3 posicionactual = new Vector3(1000, 10, 1000);
        /// <summary>
        /// Written only in perspectiva 1, as a unit vector whose Y is then doubled, so it is not
        /// unit length.
        /// </summary>
        public Vector3 direccionvista = new Vector3(0, 1, 0);
        Vector3 objetivo = new Vector3(0, 0, 0);
        /// <summary>
        /// Replaced on every call by one of the look-at matrices below.
        /// </summary>
        public Matrix vista = Matrix.CreateLookAt(new Vector3(100000, 10000, 1000), Vector3.Zero, Vector3.Up);
        /// <summary>
        /// The three projections start with these values but are rebuilt on each call: proyeccion
        /// with a far plane of 80000, proyeccionlarga with 1500000 and proyeccionmuylimitada with
        /// 100000.
        /// </summary>
        public Matrix proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, 16f / 9f, 1.0f, 4000000.0f);
        public Matrix proyeccionlarga = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 1.0f, 1000000.0f);
        public Matrix proyeccionmuylimitada = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 1.0f, 250000.0f);
        public Matrix vistacenital = Matrix.CreateLookAt(new Vector3(100000, 10000, 1000), Vector3.Zero, Vector3.Up);


        /// <summary>
        /// Shrunk during the start countdown; the aerial replay modes declare their own local
        /// variables of the same name and do not read this field.
        /// </summary>
        Vector3 posicionaerea = new Vector3(300, 150, 7500);
        /// <summary>
        /// Yaw offset around the car for this frame, taken from variacionrotacion unless
        /// buffercamara is non-zero.
        /// </summary>
        private float rotacioncamara = 0.0f;
        public float variacionrotacion = 0.0f;
        Vector3 normalcamara = Vector3.Up;
        public Vector3 camarareplay = Vector3.Zero;

        /// <summary>
        /// Last replay point index received with a new trackside camera position.
        /// </summary>
        public int punto = 0;
        public int puntoculling = 0;
        /// <summary>
        /// Ranges over 0 to 2 during play and 0 to 3 in replays; 3 is the replay camera.
        /// </summary>
        public int perspectiva = 0;
        public bool camaralibre = false;
        /// <summary>
        /// Toggled by X in free camera mode; while set, the free camera moves with the car.
        /// </summary>
        private bool fijarcoche = false;
        /// <summary>
        /// Pitch and yaw of the free camera, built up from the right stick.
        /// </summary>
        float rotacionX = 0.0f;
        float rotacionY = 0.0f;

        public Vector3 velocidad = Vector3.Zero;
        Vector3 posicionanterior = Vector3.Zero;
        /// <summary>
        /// Stick-driven yaw that loses 10% of its value on each call, so it eases back toward zero
        /// once the stick is released.
        /// </summary>
        float buffercamara = 0f;
        /// <summary>
        /// Only Y is used: a smoothed copy of the car's altura.Y.
        /// </summary>
        Vector3 alturaanterior = Vector3.Zero;

        /// <summary>
        /// Frames left before an aerial replay shot may hand back to the trackside camera.
        /// </summary>
        int aereo = 0;
        public int tiporeplay = 0;

        //tipos de cámara replay, 0 normal, 1 aérea 1, 2 aérea 2
        float rot = 0f;
        /// <summary>
        /// Last trackside position accepted; a camarareplay different from it means a new replay
        /// camera has arrived.
        /// </summary>
        Vector3 camrep = Vector3.Zero;
        Random random = new Random();

        float giroprevio = (float)Math.PI * 1.5f;

        /// <summary>
        /// Track edge points indexed by pun; colision reads entries pun - 1 and pun from each list,
        /// so pun must be at least 1.
        /// </summary>
        public List<Vector3> izquierda1 = new List<Vector3>();
        public List<Vector3> izquierda2 = new List<Vector3>();
        public List<Vector3> derecha1 = new List<Vector3>();
        public List<Vector3> derecha2 = new List<Vector3>();
        /// <summary>
        /// Results of the latest colision call: whether the sphere reached a side wall or edge
        /// surface, and whether the camera was sent back to the trackside view.
        /// </summary>
        public bool cajaiz = false;
        public bool cajader = false;
        public bool planoiz = false;
        public bool planoder = false;
        public bool cambiar = false;
        public int pun = 0;


        /// <summary>
        /// Pad state from the previous call, used to detect presses and releases.
        /// </summary>
        private GamePadState oldpad;
        BoundingSphere esf;
        Plane plano;
        Plane caja;

        #region actualizarcamara
        /// <summary>
        /// Runs once per frame. posicion is -1 unless a new replay camera nuevacamara is supplied.
        /// inicio is the start countdown, and tunel forces the aerial replay shots to end.
        /// </summary>
        public void actualizarcamara(GamePadState pad, coche Coche, Vector3 nuevacamara, int posicion,bool replay, TimeSpan inicio,bool tunel)
        {


            if (pad.ThumbSticks.Right.Length() > 0.1f)
            {
                // Right stick X adds up to pi/9 of yaw per call, with the sign reversed.
                buffercamara += pad.ThumbSticks.Right.X * -(float)Math.PI / 9f;
            }

            rotacioncamara = variacionrotacion;
            // Example: a buffer of 0.3 becomes 0.27 on this call and keeps shrinking.
            buffercamara *= 0.9f;

            if (pad.Buttons.Y == ButtonState.Pressed)
            {
                // Holding Y sets a half-turn yaw, which puts the camera on the opposite side of
                // the car.
                buffercamara = MathHelper.Pi;
            }

            // Releasing the left shoulder clears the yaw buffer, so the camera snaps back to
            // variacionrotacion.
            if (pad.Buttons.LeftShoulder == ButtonState.Released && oldpad.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                buffercamara = 0.0f;
            }

            if (buffercamara != 0.0f)
            {
                rotacioncamara = buffercamara;
            }

            // Right shoulder press cycles perspectiva: 0,1,2,0 during play and 0,1,2,3,0 in
            // replays.
            if (pad.IsButtonDown(Buttons.RightShoulder) && oldpad.IsButtonUp(Buttons.RightShoulder))
            {
                perspectiva++;
                if (replay)
                {
                    if (perspectiva == 4) perspectiva = 0;

                }
                else
                {
                    if (perspectiva >= 3) perspectiva = 0;
                }
            }

            #region camaralibre
            // The free camera moves independently of the chosen perspective, and its view replaces
            // the others further down.
            if (camaralibre)
            {

                rotacionX += pad.ThumbSticks.Right.Y / 30;
                rotacionY -= pad.ThumbSticks.Right.X / 10;

                // This local shadows the field of the same name; it is the free camera's look
                // direction from pitch and yaw.
                Vector3 normalcamara = Vector3.Transform(Vector3.Forward, Matrix.CreateRotationX(rotacionX) * Matrix.CreateRotationY(rotacionY));
                normalcamara.Normalize();

                Vector3 lado = Vector3.Cross(normalcamara, Vector3.Up);
                lado.Normalize();

                // The left stick moves the camera along its look direction and its side vector, up
                // to 100 units per call.
                posicionlibre += (pad.ThumbSticks.Left.Y * normalcamara + pad.ThumbSticks.Left.X * lado) * 100f;

                if (pad.IsButtonDown(Buttons.X) && oldpad.IsButtonUp(Buttons.X))
                {
                    if (fijarcoche == false)
                        fijarcoche = true;
                    else
                        fijarcoche = false;
                }

                if (fijarcoche)
                {
                    // Adds the car's movement since its previous position, so the free camera
                    // keeps its offset from the car.
                    posicionlibre += Coche.posicioncoche - Coche.posicionanterior;
                }
            }
            #endregion

            normalsuelo = Coche.normalmedio;
            // Perspective 0 ignores the ground normal. The normal is flipped when its Y is not
            // positive, so normalcamara never points downward.
            if (perspectiva == 0)  normalsuelo = Vector3.Up;
            if (normalsuelo.Y > 0)
                normalcamara = normalsuelo;
            else
                normalcamara = normalsuelo * -1;


            // A horizontal-ish vector at right angles to the normal, later rotated by the car's
            // heading to place the camera.
            adelante = Vector3.Cross(normalcamara, Vector3.Forward);
            adelante.Normalize();

            if (perspectiva == 0)
            {
                // caida 0 is the normal case. Otherwise the camera is placed near the avatar
                // (posicionavatar), using norm.
                if (Coche.caida == 0)
                {
                    adelante *= 400f;
                    // Running average with weight 1/10. Example: an old value of 0 and an altura.Y
                    // of 100 give 10, then 19 on the next call.
                    alturaanterior.Y = (alturaanterior.Y * 9f + Coche.altura.Y) / 10f;
                
                    if (!replay)
                    {
                        // Behind the car along atrascamara at 450 units and 230 up, lowered by 200
                        // per unit of wheelie, then rotated about the car's up axis by the yaw
                        // offset.
                        posicionfutura = Coche.posicioncoche + Vector3.Transform(Coche.atrascamara * 450f + new Vector3(0, 230f + Coche.wheelie * -200f, 0), Matrix.CreateFromAxisAngle(Coche.orientation.Up, rotacioncamara));
                    }
                    else
                    {
                        // Replays use the car heading rotacion plus the yaw offset instead of
                        // atrascamara.
                        posicionfutura = Coche.posicioncoche + alturaanterior + Vector3.Up * 230 + Vector3.Transform(adelante, Matrix.CreateFromAxisAngle(normalcamara, (Coche.rotacion + rotacioncamara) * -1f));
                    }
                }
                else
                {
                    adelante *= 140f;
                    posicionfutura = Coche.posicioncoche + Coche.posicionavatar / 2f + Coche.altura / 2f + Coche.norm * 170f + Vector3.Transform(adelante, Matrix.CreateFromAxisAngle(normalcamara, (Coche.rotacion + rotacioncamara) * -1f));

                }

                
            }
            else if (perspectiva == 1)
            {
                if (Coche.caida == 0)
                {
                    adelante *= 200f;
                    alturaanterior.Y = (alturaanterior.Y * 9f + Coche.altura.Y) / 10f;
                    posicionfutura = Coche.posicioncoche + alturaanterior + Vector3.Up * 170 + Vector3.Transform(adelante, Matrix.CreateFromAxisAngle(normalcamara, (Coche.rotacion + rotacioncamara) * -1f));

                }
                else
                {
                    adelante *= 140f;
                    posicionfutura = Coche.posicioncoche + Coche.posicionavatar / 2f + Coche.altura / 2f + Coche.norm * 170f + Vector3.Transform(adelante, Matrix.CreateFromAxisAngle(normalcamara, (Coche.rotacion + rotacioncamara) * -1f));
                }

            }
            else if (perspectiva == 2)
            {
                // The close camera is placed directly, 45 above the car plus 10 along its ground
                // normal.
                posicionactual = Coche.posicioncoche + new Vector3(0, 45, 0) + Coche.normalmedio * 10f;
            }

            if (posicion != -1)
            {
                // A new trackside replay camera and its point index are stored for perspectiva 3.
                camarareplay = nuevacamara;
                punto = posicion;
            }

            if (perspectiva == 0 || perspectiva == 1)
            {
                
                diferencia = (posicionfutura - posicionactual) / 2f;
                // After these steps posicionactual ends equal to posicionfutura.
                if (pad.ThumbSticks.Right.Length() < 0.1f && pad.IsButtonUp(Buttons.Y) && buffercamara!=MathHelper.Pi)
                    posicionactual +=  diferencia;
                else posicionactual = posicionfutura;
                posicionactual.Y = posicionfutura.Y;
                posicionactual = posicionfutura;
            }

            #region normales
            if (replay)
            {
                // In replays the car's oriented normal is forced upright, so perspectiva 1 views
                // use a level up vector.
                Coche.normalorientado = Vector3.Up;
            }
            #endregion

            #region cámara replay
            if (perspectiva == 1)
            {
                if (Coche.caida == 0)
                {
                    vista = Matrix.CreateLookAt(posicionactual, Coche.posicioncoche + alturaanterior + new Vector3(0, 125f, 0), Coche.normalorientado);
                }
                else
                {
                    vista = Matrix.CreateLookAt(posicionactual, Coche.posicioncoche + Coche.posicionavatar + Coche.altura / 2 + new Vector3(0, 125f, 0), Coche.normalorientado);
                }
                definitiva = posicionactual;
                proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);
                
                direccionvista = posicionactual - (Coche.posicioncoche + new Vector3(0, 75f, 0));
                direccionvista.Normalize();
                // Taken from a point 75 above the car toward the camera.
                direccionvista.Y *= 2f;
            }
            else if (perspectiva == 0)
            {
                adelante.Normalize();
                adelante *= -20f;
                // Looks 200 above the smoothed car height, both ends raised by altura, with the
                // ground normal as up.
                vista = Matrix.CreateLookAt(posicionactual + Coche.altura, Coche.posicioncoche + alturaanterior + new Vector3(0, 200f, 0), Coche.normalmedio);
                proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);
                definitiva = posicionactual;
            }
            else if (perspectiva == 2)
            {
                adelante.Normalize();
                adelante *= -20f;
                adelante *= 2; ;
                // The eye sits 40 units from posicionactual along the car's heading; the target is
                // 80 units out and also turned by the yaw offset, so the stick turns the view
                // around the eye.
                Vector3 posicioncamara = posicionactual + Vector3.Transform(adelante, Matrix.CreateFromAxisAngle(Coche.normalmedio, Coche.rotacion * -1f));
                adelante *= 2; ;
                Vector3 posicionobjetivo = posicionactual + Vector3.Transform(adelante, Matrix.CreateFromAxisAngle(Coche.normalmedio, rotacioncamara + Coche.rotacion * -1));

                vista = Matrix.CreateLookAt(posicioncamara + Coche.altura, posicionobjetivo + Coche.altura, Coche.normalmedio);
                proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);

                definitiva = posicioncamara;
            }

            else if (perspectiva == 3)
            {
                if (tiporeplay == 0)
                {
                    // Trackside replay view looking at the car with a fixed up vector.
                    vista = Matrix.CreateLookAt(camarareplay, Coche.posicioncoche, Vector3.Up);
                    proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);
                    definitiva = camarareplay;
                    // On each new trackside camera there is a 1 in 12 chance of switching to each
                    // aerial shot for at least 300 frames. camrep is left unchanged in that case,
                    // so the switch back waits for the next new camera.
                    if (camarareplay != camrep)
                    {
                        int p;
                        p = random.Next(0, 12);
                        if (p == 0)
                        {
                            tiporeplay = 1;
                            aereo = 300;
                        }
                        else if (p == 1)
                        {
                            tiporeplay = 2;
                            aereo = 300;
                        }
                        else camrep = camarareplay;
                    }
                }
                else if (tiporeplay == 1)
                {
                    aereo--;
                    // Once the 300 frames have passed, the shot ends only when a new trackside
                    // camera has arrived.
                    if (aereo < 1)
                    {
                        if (camarareplay != camrep)
                        {
                            tiporeplay = 0;
                            camrep = camarareplay;
                        }
                    }

                    // Entering a tunnel ends the aerial shot at once.
                    if (tunel)
                    {
                        tiporeplay = 0;
                        camrep = camarareplay;
                        aereo = 0;
                    }

                    // Orbits 2000 out and 900 up, turning 0.01 radians per frame.
                    Vector3 posicionaerea = Vector3.Transform(new Vector3(2000, 900f, 0), Matrix.CreateRotationY(-rot));
                    rot -= 0.01f;
                    vista = Matrix.CreateLookAt(Coche.posicioncoche + posicionaerea, Coche.posicioncoche, Vector3.Up);
                    proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);
                    definitiva = Coche.posicioncoche + posicionaerea;
                    //colision
                    colision(Coche);
                }
                else if (tiporeplay == 2)
                {
                    aereo--;
                    if (aereo < 1)
                    {
                        if (camarareplay != camrep)
                        {
                            tiporeplay = 0;
                            camrep = camarareplay;
                        }
                    }
                    if (tunel)
                    {
                        tiporeplay = 0;
                        camrep = camarareplay;
                        aereo = 0;
                    }

                    // A closer orbit, 500 out and 200 up, turning the opposite way.
                    Vector3 posicionaerea = Vector3.Transform(new Vector3(500, 200, 0), Matrix.CreateRotationY(rot));
                    rot += 0.01f;
                    vista = Matrix.CreateLookAt(Coche.posicioncoche + posicionaerea, Coche.posicioncoche, Vector3.Up);
                    proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);
                    definitiva = Coche.posicioncoche + posicionaerea;
                    //colision
                    colision(Coche);
                        
                }
            }

            #endregion

            // The free camera's view replaces any view set above.
            if (camaralibre)
            {
                objetivolibre = posicionlibre + Vector3.Transform(Vector3.Forward, Matrix.CreateRotationX(rotacionX) * Matrix.CreateRotationY(rotacionY));

                vista = Matrix.CreateLookAt(posicionlibre, objetivolibre, Vector3.Up);
                proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);
                definitiva = posicionlibre;
            }

            // The top-down view uses -Z as up, because Vector3.Up would be parallel to the
            // straight-down look direction.
            vistacenital = Matrix.CreateLookAt(Coche.posicioncoche + new Vector3(0, 700000, 0), Coche.posicioncoche, new Vector3(0,0,-1));
             proyeccionlarga = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10.0f, 1500000.0f);
             proyeccionmuylimitada = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10.0f, 100000.0f);
            // Saved for the edge checks in the next call.
            oldpad = pad;

            // Camera displacement since the previous call.
            velocidad = posicionactual - posicionanterior;
            posicionanterior = posicionactual;

            float v;

            // Start sequence, skipped in the replay camera. It changes the view after the free
            // camera, so it also replaces that view.
            if (inicio.TotalSeconds > 0 && perspectiva!=3)
            {

                if (inicio.TotalSeconds > 1)
                {
                    // From Z 7500, steps of 50 take 117 calls to fall below 1700. Below that Z
                    // shrinks by 3% per call, and below 200 every axis shrinks by 8%.
                    if (posicionaerea.Z < 200)
                    {
                        if (posicionaerea.Y > 0)
                            posicionaerea.Y *= 0.92f;

                        if (posicionaerea.X > 0)
                            posicionaerea.X *= 0.92f;

                        posicionaerea.Z *= 0.92f;
                    }
                    else if (posicionaerea.Z < 1700)
                    {
                        posicionaerea.Z *= 0.97f;
                        
                    }
                    else
                    {

                        posicionaerea.Z -= 50;
                    }
                }

                // Milliseconds above 2.5 s drive the sweep; at 2.5 s or less the offset is zero.
                v = (float)inicio.TotalMilliseconds - 2500f;
                if (v < 0)
                    v = 0;

                // Example: inicio of 4000 ms gives v 1500, an offset of (1500, 500, 0) turned by
                // -0.5 radians about Y.
                Vector3 giroinicial = Vector3.Transform(new Vector3(v, v / 3.0f, 0), Matrix.CreateRotationY(v / -3000.0f));
                if (perspectiva < 2)
                {
                    vista = Matrix.CreateLookAt(posicionactual + giroinicial, Coche.posicioncoche + alturaanterior + new Vector3(0, 200, 0), Coche.normalorientado);
                    // This second view is the one kept, and definitiva matches its eye.
                    vista = Matrix.CreateLookAt(posicionactual + giroinicial + Coche.altura, Coche.posicioncoche + alturaanterior + new Vector3(0, 200, 0), Coche.normalmedio);
                    definitiva = posicionactual + giroinicial + Coche.altura;
                }
            }
        }
        #endregion

        /// <summary>
        /// Needs pun of at least 1 and every edge list longer than pun. Intersects returns Back or
        /// Intersecting when the 50-unit sphere is not wholly in front of a plane.
        /// </summary>
        public void colision(coche Coche)
        {
            cambiar = false;
            esf = new BoundingSphere(definitiva, 50);
            // plano runs along the left edge surface; caja is the vertical wall through the same
            // two edge points.
            plano = new Plane(izquierda1[pun], izquierda1[pun - 1], izquierda2[pun]);
            caja = new Plane(izquierda1[pun], izquierda1[pun - 1], izquierda1[pun] + new Vector3(0, 100, 0));
            // Only when the sphere reaches the wall is the edge surface tested. Reaching both ends
            // the aerial shot and returns to the trackside view at once.
            if (caja.Intersects(esf) != PlaneIntersectionType.Front)
            {
                cajaiz = true;
                if (plano.Intersects(esf) != PlaneIntersectionType.Front)
                {
                    planoiz = true;
                    tiporeplay = 0;
                    camrep = camarareplay;
                    aereo = 0;
                    cambiar = true;
                    vista = Matrix.CreateLookAt(camarareplay, Coche.posicioncoche, Vector3.Up);
                    proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);
                    definitiva = camarareplay;

                }
                else planoiz = false;
            }
            else cajaiz = false;


            // The right side lists its first two points in the opposite order to the left. That
            // reverses the winding, and so which side of each plane counts as Front.
            plano = new Plane(derecha1[pun - 1], derecha1[pun], derecha2[pun]);
            caja = new Plane(derecha1[pun - 1], derecha1[pun], derecha1[pun] + new Vector3(0, 100, 0));
            if (caja.Intersects(esf) != PlaneIntersectionType.Front)
            {
                cajader = true;
                if (plano.Intersects(esf) != PlaneIntersectionType.Front)
                {
                    cambiar = true;
                    planoder = true;
                    tiporeplay = 0;
                    camrep = camarareplay;
                    aereo = 0;
                    vista = Matrix.CreateLookAt(camarareplay, Coche.posicioncoche, Vector3.Up);
                    proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.Pi / 3f, 16f / 9f, 10f, 80000.0f);
                    definitiva = camarareplay;
                }
                else planoder = false;
            }
            else cajader = false;
        }
    }
}
