/*
 * Holds and updates the world matrix of one placed scene object, such as a building, tree, tower,
 * crane or span, which callers read through Transform. Each constructor composes a scale, a frame
 * built from a heading and a surface normal, and a translation into transform. Some constructors
 * also store the position, heading, normal, size or tilt axis that a particular movement method
 * reads later. The movement methods rebuild transform from those stored fields on every call, so
 * each one only makes sense after a constructor that set its inputs. One static seeded generator
 * is shared by all instances, so random placements repeat in the order of construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System;

namespace InstancedModelSample
{
    class Edificios
    {
        /// <summary>
        /// Seed 5 gives the same sequence on every run. Every random constructor draws from this
        /// one instance, so adding, removing or reordering a draw anywhere changes the sizes and
        /// tilts of every object built after it.
        /// </summary>
        public static Random random = new Random(5);
        public Vector3 posicion;
              /// <summary>
              /// Frame saved by the constructor that divides its length by 54000, so girarpuertasb
              /// can reapply it beneath each spin.
              /// </summary>
              Matrix orientacion;
        /// <summary>
        /// Scratch frame that vientoarboles, movimientoarboles and Caer rebuild on every call;
        /// nothing in it carries over between calls.
        /// </summary>
        Matrix orientation;
        Matrix transform;

        /// <summary>
        /// Heading about Y for most constructors. rotar, girarpuertasb and Update(0) instead
        /// accumulate it as a spin angle, and Update(1) sets it along the route.
        /// </summary>
        float rotacionrueda = 0;
        /// <summary>
        /// Scale used by the per-frame rebuilds and by billboard; it stays zero unless a
        /// constructor assigns it.
        /// </summary>
        Vector3 tamano = Vector3.Zero;
        /// <summary>
        /// Extra offset added after posicion, only in Update with tipo 0.
        /// </summary>
        Vector3 recolocar = new Vector3(3500f, 33500f, 0);
        /// <summary>
        /// Has two uses: Update with tipo 1 reads it as the route stage 1 to 5, while
        /// movimientoarboles counts it down as gust frames.
        /// </summary>
        int direccion = 0;
        /// <summary>
        /// Axis for tilting or spinning. Trees from the random constructors keep this initial
        /// Forward and lean about it.
        /// </summary>
        Vector3 angulocaida = Vector3.Forward;
        /// <summary>
        /// Tilt in radians about angulocaida: positive while movimientoarboles sways, negative
        /// while Caer topples.
        /// </summary>
        float rotacioncaida = 0;
        /// <summary>
        /// Rest up direction that sway and fall tilt away from; stays Up when a constructor does
        /// not set it.
        /// </summary>
        Vector3 normal = Vector3.Up;


        #region Constructores

        /// <summary>
        /// Scale is applied first, then the heading about Y, then the translation, so the model is
        /// sized and turned about its own origin before it moves to posi. direccionaavion seeds the
        /// route stage that Update reads with tipo 1.
        /// </summary>
        public Edificios(Vector3 posi,int tipo,int direccionaavion,float giro,float tamano) //Edificios sueltos
        {
            posicion = posi;
            rotacionrueda = giro;
            direccion = direccionaavion;

            transform = Matrix.CreateScale(tamano) * Matrix.CreateRotationY(rotacionrueda) * Matrix.CreateTranslation(posicion);

        }
        public Edificios(Vector3 posi, float rotacion) //Edificios sueltos 2 (torres)
        {
            // Only the matrix is set: a fixed 0.8 scale, the given heading and the position.
            transform = Matrix.CreateScale(0.8f) * Matrix.CreateRotationY(rotacion) * Matrix.CreateTranslation(posi);   
        }

        public Edificios(Matrix nuevo) //puerta liga
        {
           // Takes a finished world matrix as is, so the caller owns its composition.
           transform = nuevo;
        }

        public Edificios(Vector3 Posicion, float rotacion, Vector3 arriba)//trozos prueba
        { 
            posicion = Posicion;
            rotacionrueda = rotacion;
            // Crossing twice gives an axis perpendicular to arriba's tilt, normalized because
            // rotar turns about it. If arriba is parallel to Up, both crosses give zero and the
            // axis is degenerate (NaN once normalized).
            angulocaida = Vector3.Cross(Vector3.Up, arriba);
            angulocaida = Vector3.Cross(angulocaida, arriba);
            angulocaida.Normalize();

            
            // Starts from the heading frame and replaces Up with the normal. It then rebuilds
            // Right as Forward cross Up and Forward as Up cross Right, normalizing each, which
            // leaves an orthonormal frame that keeps the heading as far as the tilt allows. Every
            // later constructor and movement method repeats these steps. They need a normal that
            // is non-zero and not parallel to the heading's Forward, because otherwise the cross
            // product is zero.
            Matrix auxit = Matrix.CreateRotationY(rotacion);
            // Normalizing before the assignment keeps the Up row at unit length; a longer row
            // would stretch the model along its up axis.
            arriba.Normalize();
            auxit.Up = arriba;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);

            // posicion and rotacionrueda stored above are what rotar rebuilds from.
            transform = Matrix.CreateScale(1) * auxit * Matrix.CreateTranslation(posicion);
        }
        
        //Coloca el objeto en su posicion,rotacion y a la normal a su lado
        public Edificios(float tamano, Vector3 posicion, float rotacion, Vector3 arriba)
        {
            // Same frame rebuild with a uniform scale. No field is stored, so the movement methods
            // would rebuild this object from field defaults.
            Matrix auxit = Matrix.CreateRotationY(rotacion);
            arriba.Normalize();
            auxit.Up = arriba;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);

            transform = Matrix.CreateScale(tamano) * auxit * Matrix.CreateTranslation(posicion);
        }

        public Edificios(Vector3 tamano, Vector3 posicion, float rotacion, Vector3 arriba)
        {
            Matrix auxit = Matrix.CreateRotationY(rotacion);
            arriba.Normalize();
            auxit.Up = arriba;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);

            // A per-axis scale lets width, height and depth be stretched independently before the
            // tilt.
            transform = Matrix.CreateScale(tamano) * auxit * Matrix.CreateTranslation(posicion);
        }


        //Coloca el objeto en su posicion,rotacion y a la normal a su lado
        public Edificios(Vector3 Posicion, float rotacion, Vector3 arriba,Vector3 ejecaida)
        {
            Matrix auxit = Matrix.CreateRotationY(rotacion);
            arriba.Normalize();
            auxit.Up = arriba;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);

            transform = Matrix.CreateScale(1) * auxit * Matrix.CreateTranslation(Posicion);

            // Stores the normal, heading, fall axis and position, which together are every input
            // Caer reads.
            normal = arriba;
            rotacionrueda = rotacion;


            // The axis is normalized because Caer passes it to CreateFromAxisAngle, which works
            // with a unit axis.
            angulocaida = ejecaida;
            angulocaida.Normalize();
            
            posicion = Posicion;
        }
        
        //Constructor via aerea
        public Edificios(Vector3 posicion, float rotacion, float tamano, Vector3 arriba)
        {
            Matrix auxit = Matrix.CreateRotationY(rotacion);
            arriba.Normalize();
            auxit.Up = arriba;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);
            

            // Thin 0.04 cross-section with a Z length proportional to tamano; for example, tamano
            // 50000 gives a Z scale of 5.
            transform = Matrix.CreateScale(new Vector3(0.04f, 0.04f, tamano / 10000f)) * auxit * Matrix.CreateTranslation(posicion);
        }


        //Constructor via aerea
        public Edificios(Vector3 posicion, float rotacion, float tamano, Vector3 arriba, float altura)
        {
            Matrix auxit = Matrix.CreateRotationY(rotacion);
            arriba.Normalize();
            auxit.Up = arriba;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);

            // Like the previous constructor, but 0.14 wide in X and with a caller-chosen Y scale,
            // altura.
            transform = Matrix.CreateScale(new Vector3(0.14f, altura, tamano / 10000f)) * auxit * Matrix.CreateTranslation(posicion);
        }

        //Coloca el objeto en su posicion,rotacion y a la normal a su lado
        public Edificios(Vector3 posicion2, float rotacion, Vector3 arriba,float tamano2)
        {
            Matrix auxit = Matrix.CreateRotationY(rotacion);
            arriba.Normalize();
            auxit.Up = arriba;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);
            // The tilt normal also serves as the spin axis for girarpuertasb, so the part turns
            // about its own up direction.
            angulocaida = arriba;
            angulocaida.Normalize();

            
            // Stored size matches the matrix scale below, so girarpuertasb keeps the initial size.
            tamano = new Vector3(tamano2 / 54000f, 0.02f, 0.025f);
            // The frame and position are kept so the spin can be recomposed each call.
            // rotacionrueda is not set here, so it starts at zero.
            orientacion = auxit;
            posicion = posicion2;

            transform = Matrix.CreateScale(new Vector3(tamano2 / 54000f,0.02f,0.025f)) * auxit * Matrix.CreateTranslation(posicion2);
        }

        //Coloca el objeto en su posicion con tamano, rotacion y normal aleatorios segun la variedad
        public Edificios(Vector3 Posicion, int variedad, float rotac)
        {
            posicion = Posicion;
            // Each variety adds random amounts to a base of 10 per axis, and the upper bound of
            // Next is exclusive. For variety 0, X is 10 plus 10 to 24, so 20 to 34, which the
            // final 0.007 factor turns into 0.14 to 0.238.
            tamano = new Vector3(10, 10, 10);
            // Drawn for every variety, including those that replace it below, so every object
            // consumes this value from the shared sequence.
            float alea = MathHelper.ToRadians(random.Next(0, 360));

            if (variedad == 0)
            {

                tamano.X += random.Next(10, 25);
                tamano.Y += random.Next(10, 25);
                tamano.Z += random.Next(10, 25);
            }
            else if (variedad == 1)
            {
                tamano.X += random.Next(5, 30);
                tamano.Y += random.Next(5, 30);
                tamano.Z += random.Next(5, 30);
            }
            else if (variedad == 2)
            {
                tamano.X += random.Next(10, 30);
                tamano.Y += random.Next(10, 27);
                tamano.Z += random.Next(10, 30);
            }
            else if (variedad == 3)
            {
                tamano.X += random.Next(10, 35);
                tamano.Y += random.Next(10, 28);
                tamano.Z += random.Next(10, 35);
            }
            else if (variedad == 4)
            {
                tamano.X += random.Next(40, 70);
                tamano.Y += random.Next(10, 100);
                tamano.Z += random.Next(40, 70);
                // Halving the wider ranges gives an X of (50 to 79) / 2, which is 25 to 39.5
                // before the 0.007 factor.
                tamano /= 2;
            }
			else if (variedad == 5)
            {
                tamano.X += random.Next(240, 280);
                tamano.Y += random.Next(220, 450);
                tamano.Z += random.Next(240, 280);
            }
            else if (variedad == 100)
            {

                tamano.X += random.Next(5, 30);
                tamano.Y += random.Next(5, 50);
                tamano.Z += random.Next(5, 30);
                tamano /= 1.5f;
                // Replaces the random heading: faces opposite rotac with -15 to 14 degrees of
                // jitter.
                alea = rotac + MathHelper.Pi + MathHelper.ToRadians(random.Next(-15, 15));
            }
            else if (variedad == 101)
            {
                tamano.X += random.Next(5, 30);
                tamano.Y += random.Next(5, 50);
                tamano.Z += random.Next(5, 30);
                tamano /= 1.5f;
                // Faces along rotac with the same jitter as variety 100.
                alea = rotac +  MathHelper.ToRadians(random.Next(-15, 15));
            }
            // Varieties not handled above keep the base of 10, which becomes 0.07 per axis here.
            tamano *= 0.007f;
            // Mostly upward normal. Y is at least 300 and X and Z are at most 100, so the lean is
            // at most about 25 degrees (atan of 141 over 300).
            normal = new Vector3(random.Next(-100, 101), random.Next(300, 1001), random.Next(-100, 101));
            
            if (variedad == 102) //torre grua
            {
                // Replaces the normal with one that points mostly along +Z, so the up axis lies
                // nearly horizontal, and adds a heading offset of -125 to 154 degrees. The three
                // draws just above are still consumed.
                normal = new Vector3(random.Next(500, 601), random.Next(-200, -190), random.Next(1000, 1201));
                alea = rotac + MathHelper.ToRadians(random.Next(-125, 155));
            }
            else if (variedad == 103) //torre grua pila
            {
                normal = new Vector3(random.Next(500, 601), random.Next(800, 1000), random.Next(1000, 1201));
                alea = rotac +  MathHelper.ToRadians(random.Next(-25, 25));
            }
            else if (variedad == 104) //torre grua pila
            {
                normal = new Vector3(random.Next(-1000, -900), random.Next(800, 1000), random.Next(100, 120));
                tamano *=2;
                alea = rotac +  MathHelper.ToRadians(random.Next(-25, 25));
            }
            else if (variedad == 105) //torre grua pila
            {
                // The random normal is drawn and then replaced by Up. Dropping the draw would
                // shift every later value from the shared generator.
                normal = new Vector3(random.Next(100, 1200), random.Next(800, 1000), random.Next(900, 1000));
                normal = Vector3.Up;
                tamano *= 2;
                alea = rotac +  MathHelper.ToRadians(random.Next(-25, 25));
            }

            rotacionrueda = alea;
            Matrix auxit = Matrix.CreateRotationY(alea);

            // Every branch leaves a non-zero Y component, so the normal is never zero or
            // horizontal and the cross products below cannot vanish.
            normal.Normalize();
            auxit.Up = normal;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);
            
            transform = Matrix.CreateScale(tamano) * auxit * Matrix.CreateTranslation(posicion);
            
            
        }

        //Coloca el objeto en su posicion con tamano, rotacion y normal aleatorios segun la variedad
        //arboles
        public Edificios(Vector3 Posicion, int variedad)
        {
            posicion = Posicion;
            // Uses the same base-plus-random sizing. Varieties 5, 6, 7 and 10 also scale the whole
            // size by a random factor.
            tamano = new Vector3(10,10,10);
            float alea = MathHelper.ToRadians(random.Next(0,360));

            if (variedad == 0)
            {
                
                tamano.X += random.Next(10, 25);
                tamano.Y += random.Next(10, 25);
                tamano.Z += random.Next(10, 25);
            }
            else if (variedad == 1)
            {
                tamano.X += random.Next(5, 30);
                tamano.Y += random.Next(5, 30);
                tamano.Z += random.Next(5, 30);
            }
            else if (variedad == 2)
            {
                tamano.X += random.Next(10, 30);
                tamano.Y += random.Next(10, 27);
                tamano.Z += random.Next(10, 30);
            }
            else if (variedad == 3)
            {
                tamano.X += random.Next(10, 35);
                tamano.Y += random.Next(10, 28);
                tamano.Z += random.Next(10, 35);
            }
            else if (variedad == 4)
            {
                tamano.X += random.Next(40, 70);
                tamano.Y += random.Next(10, 100);
                tamano.Z += random.Next(40, 70);
                tamano /= 2;
            }
			else if (variedad == 5)
            {
                tamano.X += random.Next(240, 280);
                tamano.Y += random.Next(220, 450);
                tamano.Z += random.Next(240, 280);
                // sube ranges from -30 to 29, so the size is multiplied by 0.70 to 1.29.
                int sube = random.Next(-30,30);
				tamano *= (1f+(sube/100f));
            }
            else if (variedad == 6)
            {
                tamano.X += random.Next(140, 180);
                tamano.Y += random.Next(220, 450);
                tamano.Z += random.Next(140, 180);
				int sube = random.Next(-30,30);
				tamano *= (1f+(sube/100f));
            }
            else if (variedad == 7)
            {
                tamano.X += random.Next(240, 380);
                tamano.Y += random.Next(170, 190);
                tamano.Z += random.Next(240, 380);
                int sube = random.Next(-30,30);
				tamano *= (1f+(sube/100f));
            }
            
            else if (variedad == 10)
            {
                tamano.X += random.Next(240, 280);
                tamano.Y += random.Next(220, 450);
                tamano.Z += random.Next(240, 280);
                int sube = random.Next(-30,30);
				tamano *= (1f+(sube/100f));
                // Variety 10 uses variety 5's ranges at one third of the size.
                tamano /= 3;
            }
            else if (variedad == 100)
            {
                
                tamano.X += random.Next(5, 30);
                tamano.Y += random.Next(25, 50);
                tamano.Z += random.Next(5, 30);
                tamano /= 1.5f;
                // A nearly fixed heading of -10 to 9 degrees instead of a random one; variety 101
                // adds Pi to face the other way.
                alea = MathHelper.ToRadians(random.Next(-10, 10));
            }
            else if (variedad == 101)
            {
                tamano.X += random.Next(5, 30);
                tamano.Y += random.Next(25, 50);
                tamano.Z += random.Next(5, 30);
                tamano /= 1.5f;
                alea = MathHelper.Pi + MathHelper.ToRadians(random.Next(-10, 10));
            }
            tamano *= 0.007f;
            rotacionrueda = alea;
            Matrix auxit = Matrix.CreateRotationY(alea);
            // angulocaida is left at Forward, so sway from movimientoarboles tilts these trees
            // about that axis.
            normal = new Vector3(random.Next(-100, 101), random.Next(300, 1001), random.Next(-100,101));
            normal.Normalize();
            auxit.Up = normal;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);

            transform = Matrix.CreateScale(tamano) * auxit * Matrix.CreateTranslation(posicion);


        }

        #endregion

        #region movimientos


        //movimiento arboles
        public void vientoarboles(Vector3 ejemovimiento,float mov, bool tronco)
        {
            // The trunk keeps its heading while the crown also twists by mov, so the two parts
            // separate as mov changes.
            if (tronco)
            {
                orientation = Matrix.CreateRotationY(rotacionrueda);
            }
            else
            {
                orientation = Matrix.CreateRotationY(rotacionrueda+mov);
            }

            // Leans the stored normal about ejemovimiento by half of mov; for example, mov 0.2
            // leans it 0.1 rad. The axis should be unit length.
            orientation.Up = Vector3.Transform(normal,Matrix.CreateFromAxisAngle(ejemovimiento,mov*0.5f));
            orientation.Right = Vector3.Cross(orientation.Forward, orientation.Up);
            orientation.Right = Vector3.Normalize(orientation.Right);
            orientation.Forward = Vector3.Cross(orientation.Up, orientation.Right);
            orientation.Forward = Vector3.Normalize(orientation.Forward);


            // Relies on tamano, normal, rotacionrueda and posicion set by a tree constructor.
            transform = Matrix.CreateScale(tamano) * orientation * Matrix.CreateTranslation(posicion);
        }
        //Getter de la transformada
        public Matrix Transform
        {
            get
            {
                return transform;
            }
        }
        
      
        public void movimientoarboles()
        {
            // Each call has a 1 in 301 chance of adding 100 gust frames. During a gust the tilt
            // grows by 0.0003 and shrinks by 0.0002 per call, a net gain of 0.0001; afterwards it
            // falls by 0.0002 per call. A lone gust peaks near 0.01 rad after 100 calls and
            // returns near zero about 50 calls later, and overlapping gusts stack.
            int valor = random.Next(0, 301);
            if (valor == 0)
            {
                direccion += 100;
            }

            if (direccion > 0)
            {
                direccion--;
                rotacioncaida += 0.0003f;
            }
            if (rotacioncaida > 0)
            {
                rotacioncaida -= 0.0002f;
            }
            // The heading swings back by three times the tilt, for example 0.03 rad at a tilt of
            // 0.01.
            orientation = Matrix.CreateRotationY(rotacionrueda - rotacioncaida*3);

            Vector3 arribainclinado= Vector3.Transform(normal, Matrix.CreateFromAxisAngle(angulocaida, rotacioncaida));
            arribainclinado.Normalize();
            orientation.Up = arribainclinado;
            orientation.Right = Vector3.Cross(orientation.Forward, orientation.Up);
            orientation.Right = Vector3.Normalize(orientation.Right);
            orientation.Forward = Vector3.Cross(orientation.Up, orientation.Right);
            orientation.Forward = Vector3.Normalize(orientation.Forward);
            


            transform = Matrix.CreateScale(tamano) * orientation * Matrix.CreateTranslation(posicion);
        }

        
        public void girarpuertasb()
        {
            // Each call turns a further 0.1 rad in the negative sense, about 63 calls per full
            // turn. The saved frame is applied before the spin about angulocaida, which equals
            // that frame's up, so the part stays upright while it turns.
            rotacionrueda -= 0.1f;
            transform = Matrix.CreateScale(tamano) * orientacion* Matrix.CreateFromAxisAngle(angulocaida,rotacionrueda) * Matrix.CreateTranslation(posicion);

        }
        //Update del movimiento de las ruedas (provisional) ,esta sería una clase igual pero para enemgios aereos si hubiera
        public void Update(int tipo)
        {
            if (tipo == 0)
            {
                // Rolls 0.01 rad about X per call at half scale, then moves to posicion plus
                // recolocar; posicion itself is not changed.
                rotacionrueda += 0.01f;

                transform = Matrix.CreateScale(0.5f) * Matrix.CreateRotationX(rotacionrueda) * Matrix.CreateTranslation(posicion) * Matrix.CreateTranslation(recolocar);
            }
            else if (tipo == 1)
            {
                // Stages 1, 2, 4 and 5 head straight for fixed waypoints, and stage 3 turns in
                // place. direccionmov points from the target to posicion, so subtracting it below
                // moves toward the target. This branch expects direccion to be 1 to 5, as set
                // through the first constructor.
                Vector3 direccionmov = Vector3.Zero;
                if (direccion == 1)
                {
                    direccionmov = posicion - new Vector3(600000, 0, 1500000);
                    // The check uses the position before this call's step. Each step cuts the
                    // distance by 1000, so from more than 1500 away the next distance is at least
                    // 500 and the target is never passed before the switch.
                    if (Vector3.Distance(posicion, new Vector3(600000, 0, 1500000)) < 1500)
                        direccion = 2;
                    rotacionrueda = MathHelper.PiOver2;
                }
                else if (direccion == 2)
                {
                    direccionmov = posicion - new Vector3(1555000, 0, 1500000);
                    if (Vector3.Distance(posicion, new Vector3(1555000, 0, 1500000)) < 1500)
                        direccion = 3;
                    rotacionrueda = MathHelper.PiOver2;
                }
                else if (direccion == 3)
                {
                    // Turns 0.01 rad per call from PiOver2 until it is within 0.01 of Pi, about
                    // 157 calls. This stage skips the 1000 factor, so posicion drifts only 1 unit
                    // in -X per call, and the snap below discards that drift.
                    rotacionrueda += 0.01f;
                    direccionmov = new Vector3(1, 0, 0);
                    if (rotacionrueda > MathHelper.Pi - 0.01f && rotacionrueda < MathHelper.Pi + 0.01f)
                    {
                        rotacionrueda = MathHelper.Pi;
                        posicion = new Vector3(1555000, 0, 1500000);
                        direccion = 4;
                    }

                }
                else if(direccion == 4)
                {
                    direccionmov = posicion - new Vector3(1555000, 0, 600000);
                    if (Vector3.Distance(posicion, new Vector3(1555000, 0, 600000)) < 1500)
                        direccion = 5;
                    rotacionrueda = MathHelper.Pi;
                }
                else if (direccion == 5)
                {
                    direccionmov = posicion - new Vector3(1300000, 720000, -2200000);
                    rotacionrueda = MathHelper.Pi;
                    if (Vector3.Distance(posicion, new Vector3(1300000, 720000, -2200000)) < 1500)
                    {
                        // Reaching the last waypoint jumps back to the route start and restarts at
                        // stage 1, so the route loops.
                        posicion = new Vector3(-2200000, 720000, 1500000);
                        direccion = 1;
                    }
                }

                direccionmov.Normalize();
                if (direccion == 3)
                    posicion -= direccionmov;
                else
                    posicion -= direccionmov * 1000;
                // Unlike tipo 0, no scale term is applied.
                transform = Matrix.CreateRotationY(rotacionrueda) * Matrix.CreateTranslation(posicion);

            }


        }

        //Update del movimiento de las ruedas (provisional) ,esta sería una clase igual pero para enemgios aereos si hubiera
        public void Update(Vector3 posicion,float giro, Vector3 normalmedio)
        {
            // The heading is the negated giro minus a quarter turn. normalmedio becomes Up without
            // normalizing, so its length scales the model along its up axis. The posicion argument
            // is used directly, and the field keeps its old value.
            Matrix auxit = Matrix.CreateRotationY(giro*-1 - MathHelper.PiOver2);
            auxit.Up = normalmedio;
            auxit.Right = Vector3.Cross(auxit.Forward, auxit.Up);
            auxit.Right = Vector3.Normalize(auxit.Right);
            auxit.Forward = Vector3.Cross(auxit.Up, auxit.Right);
            auxit.Forward = Vector3.Normalize(auxit.Forward);
            transform =  auxit *Matrix.CreateTranslation(posicion);
        }

        public void Caer()
        {
            // The tilt steps by -0.02 per call until it passes -1.4137167 rad (81 degrees).
            // Starting from 0, it stops after 71 calls at about -1.42.
            if (rotacioncaida > -1.4137167f)
            {
                rotacioncaida -= 0.02f;
            }

            // The heading stays fixed while only the up axis falls about angulocaida.
            orientation = Matrix.CreateRotationY(rotacionrueda);

            Vector3 arribainclinado = Vector3.Transform(normal, Matrix.CreateFromAxisAngle(angulocaida, rotacioncaida));
            arribainclinado.Normalize();
            orientation.Up = arribainclinado;
            orientation.Right = Vector3.Cross(orientation.Forward, orientation.Up);
            orientation.Right = Vector3.Normalize(orientation.Right);
            orientation.Forward = Vector3.Cross(orientation.Up, orientation.Right);
            orientation.Forward = Vector3.Normalize(orientation.Forward);

            transform = Matrix.CreateScale(1) * orientation * Matrix.CreateTranslation(posicion);
        }

        public void rotar()
        {
            // Spins by r about angulocaida and then by 2r about world Up, where r grows 0.02 per
            // call. The Up spin completes a turn about every 157 calls and the axis spin about
            // every 314. Reads the posicion and angulocaida set by the constructor that takes a
            // single arriba.
            rotacionrueda += 0.02f;

            transform = Matrix.CreateScale(1) * Matrix.CreateFromAxisAngle(angulocaida, rotacionrueda) * Matrix.CreateFromAxisAngle(Vector3.Up, rotacionrueda *2f) * Matrix.CreateTranslation(posicion);
        }

        public void billboard(Vector3 poscamara,Vector3 adelante)
        {
            // CreateBillboard faces the object toward poscamara using world Up, and uses adelante
            // as the facing when the camera sits at posicion. The scale comes first, so tamano
            // sizes the billboard along its own axes.
            transform = Matrix.CreateScale(tamano)* Matrix.CreateBillboard(posicion, poscamara, Vector3.Up, adelante);
        }


        #endregion
    }
}
