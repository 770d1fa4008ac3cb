/*
 * Simulates, networks and draws one rider on a bike, with an avatar animated on top. `cargar`
 * resets per-race state and loads the model, the eight avatar animations and a seeded random
 * source. `fisica` then advances velocity (`totalfuerzas`), heading (`rotacion`), lean, stamina
 * and the fall state once per frame, from either gamepad input or an AI that follows a target
 * across the road. `avatar` rebuilds `orientation`, which the next `fisica` call reads back
 * through `orientation.Forward`, steps the animation frame, and draws the bike and avatar. Remote
 * riders are instead fed through `ReadNetworkPacket` and `UpdateRemote`, and `avatar` copies
 * `displayState` into the live fields. The collision methods change velocity in place or start a
 * 60-frame fall.
 */
using System;
using System.Collections.Generic;
using NetworkPrediction;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using CustomAvatarAnimation;

namespace carrera
{
    /// <summary>
    /// Nearly all state is public mutable fields with no validation. Several of them persist across
    /// frames and are shared between methods, notably `stamina`, `caida`, `tiemposincolision`,
    /// `cabeceo`, `orientation` and `totalfuerzas`.
    /// </summary>
    public class coche
    {
        public Model modelobici;
        public Vector3 posicioncoche;
        public Vector3 posicionanterior;
        public Vector3 eje1;
        public Vector3 eje2;
        public Vector3 ejeemisor;

        public bool adelantado = false;
        public int tiempolider = 0;
        public int puntoslider = 0;
        public int rankingpuntos = 0;
        /// <summary>
        /// Rolling history of `stamina`, appended once per `fisica` call and trimmed to the most
        /// recent 20 values.
        /// </summary>
        public List<float> listastamina = new List<float>();
        public float diftemp = 10;
        public bool dibujoframe = true;
        public bool tiempocalc = false;
        public Vector3 norm = Vector3.Up;
        
        /// <summary>
        /// Tilt angle applied about `orientation.Left` when `avatar` rebuilds the orientation.
        /// `fisica` decays it by 5% per frame, and its magnitude times 30 also lifts the model.
        /// </summary>
        public float wheelie = 0;
        public Vector3 alturawheel = Vector3.Zero;
        public int puntoterreno = 0;
        public int inicioterreno = 0;
        public int variabilidad = 0;
        public int ranking = 0;

        /// <summary>
        /// Frames of AI tree avoidance still remaining. `desvio` picks which way the target shifts
        /// while this counts down.
        /// </summary>
        public int esquibararbol = 0;
        public bool desvio = false;
        public int esquibarroca = 0;

        public float velocimetro = 0;
        /// <summary>
        /// Cosine between the last collision normal and the travel direction, written by
        /// `choquevalla` and `choquearbol`.
        /// </summary>
        public float incidencia = 0;
        public float dif = 0;
        public float rotacionfuerzas = 0;
        public Vector3 altura = Vector3.Zero;
        /// <summary>
        /// Frames of fall still remaining. A crash sets it to 60, and while it is above zero normal
        /// movement stops and the rider and bike drift apart.
        /// </summary>
        public int caida = 0;
        /// <summary>
        /// Frames left without car-to-car or tree collisions. Every falling frame resets it to 90,
        /// and while it is nonzero the bike and avatar blink.
        /// </summary>
        public int tiemposincolision = 0;

        /// <summary>
        /// Rest transforms of the wheel and crank bones, captured in `cargar`. `avatar` multiplies
        /// spins onto these each frame instead of compounding the bone transforms.
        /// </summary>
        private Matrix eje1vent;
        private Matrix eje2vent;
        private Matrix eje3vent;

        /// <summary>
        /// Accumulated pedal rotation. `avatar` turns every pi/30 of growth into one step of the
        /// pedalling animation.
        /// </summary>
        private float giropedal = 0;
        private float giroruedas = 0;
        public bool salta = false;

        /// <summary>
        /// Boost resource, capped at 600 by regeneration. Each boosted frame costs 6 and needs more
        /// than 4 available.
        /// </summary>
        public float stamina = 0;
        public bool crecimientostamina = false;
        /// <summary>
        /// Frames left in a stamina growth burst. The burst restarts from 25 when it ends.
        /// </summary>
        public int aumentostamina = 25;
        public Vector3 inercia = Vector3.Zero;
        Vector3 inerciaparcial = Vector3.Zero;
        /// <summary>
        /// Heading in radians. `fisica` wraps it into [0, 2π], and `orientation` is built from its
        /// negation minus π/2.
        /// </summary>
        public float rotacion = 0;
        Vector3 velocidadvectorial = Vector3.Zero;
        public Vector3[] emisor = new Vector3[2];
        public Vector3 direccionparticulas = Vector3.Zero;
        /// <summary>
        /// True when steering comes from the built-in AI rather than the gamepad. `fisica` forces
        /// it true whenever `puntocercano` is under 190.
        /// </summary>
        public bool IA = true;
        /// <summary>
        /// When false, `fisica` skips its whole simulation block, and `avatar` takes position and
        /// pose from `displayState` when a network session is supplied.
        /// </summary>
        public bool local = true;
        public Vector3 direccion = Vector3.Forward;
        System.Random aleatorio;
        /// <summary>
        /// Lateral position across the road as a fraction between the two edge points given to
        /// `cargar`. Leaving [-0.1, 1.1] starts a fall.
        /// </summary>
        public float factorcamino = 0.5f;
        public float cambiofactor = 0;
        /// <summary>
        /// Index of the nearest road point. `fisica` reads `carretera[puntocercano - 2]`, so local
        /// riders need it to be at least 2.
        /// </summary>
        public int puntocercano = 0;
        public int puntoanterior = 0;
        public int numerovueltas = 0;
        TimeSpan tiempocambio;
        Vector3 normal1 = Vector3.Up;
        Vector3 normal2 = Vector3.Up;
        public Vector3 normalmedio = Vector3.Up;
        public Vector3 normafuturo = Vector3.Up;
        public Vector3 normaprevio = Vector3.Up;
        /// <summary>
        /// Counter that `avatar` cycles through 0..6.
        /// </summary>
        public float blend = 10;
        public bool cambiopunto = false;
        public Vector3 direccionluz = Vector3.Zero;
        public float buffereje = 0;
        /// <summary>
        /// Drift offset added to the heading used for drawing. It feeds back into steering and
        /// stamina, and decays by 5% per frame for AI riders and 3% for players.
        /// </summary>
        public float cabeceo = 0;
        public Vector3 normalorientado = Vector3.Up;
        public bool bajando = false;
        public float desnivel = 0;
        public float dist = 0;

        public bool teamorders = false;

        Vector3 impacto = Vector3.Zero;
        public Vector3 ruedadelantera = Vector3.Zero;
        public Vector3 ruedatrasera = Vector3.Zero;
        /// <summary>
        /// Vertical velocity. A jump adds 22 times the smoothed normal's Y, and `fisica` subtracts
        /// 2 per 33.33 ms while airborne.
        /// </summary>
        public Vector3 fuerzagravedad = new Vector3(0, -2.5f,0);
        public Vector3 fuerzarozamiento = Vector3.Zero;
        public Vector3 fuerzanormal = Vector3.Zero;
        public Vector3 fuerzaimpulso = Vector3.Zero;
        /// <summary>
        /// Velocity per 33.33 ms frame. `fisica` zeroes its Y and rebuilds it from the slope, so
        /// the X/Z length is the speed that steering and drag work on.
        /// </summary>
        public Vector3 totalfuerzas = Vector3.Zero;
        Vector3 normalsuelo = Vector3.Zero;
        Vector3 direccionbici = new Vector3(1, 0,0);
        Vector3 direccionbase = new Vector3(1, 0, 0);
        public int suelodelante = 0;
        /// <summary>
        /// The forward impulse is only applied while this is 0.
        /// </summary>
        public int sueloatras = 0;
        public float pendiente = 0;
        public float angfuerzas = 0;
        public float aceleracionbase = 1.3f;
        /// <summary>
        /// `fisica` scales the pedal impulse by this value. `cargar` only lowers `aceleracionbase`.
        /// </summary>
        public float aceleracion = 1.3f;
        public float inclinacion = 0;
        float rotacionanterior = 0;
        InstancedModelSample.fuerzas dibujadorfuerzas = new InstancedModelSample.fuerzas();
        int numero = 0;
        public int tiempoobjetos = 0;

        /// <summary>
        /// Built in `avatar` from `rotacion`, `cabeceo` and the smoothed ground normal. `fisica`
        /// reads its Forward on the following frame.
        /// </summary>
        public Matrix orientation;
        public Color nuevo;
        public Color nuevo2;

        public Vector3 posicionavatar = Vector3.Zero;
        Vector3 posicionbici = Vector3.Zero;
        Vector3 fuerzaavatar = Vector3.Zero;
        Vector3 fuerzabici = Vector3.Zero;
        Vector3 ultimomovimiento = Vector3.Zero;
        public string nombre = " ";
        public int tipoanimacion = 0;
        public bool fin = false;
        public int animationIndex = 1;
        public int animationIndexanterior = 0;
        public bool avatarrecibido = false;
        /// <summary>
        /// Per-frame replay recordings, indexed by `framerepeticion` in `avatar`: animation type
        /// here and animation frame in `listatiempos`.
        /// </summary>
        public List<int> listaanimacion = new List<int>();
        public List<int> listatiempos = new List<int>();
        int posicionlista = 0;

        /// <summary>
        /// Spin angles of a fall. They grow each `fisica` frame by random rates chosen at the crash
        /// and are reset to zero when not falling.
        /// </summary>
        float caidarot1 = 0;
        float caidarot2 = 0;
        float fuerzacaidarot1 = 0;
        float fuerzacaidarot2 = 0;

        private GamePadState oldpad;
        private IAvatarAnimation[] animations;
        public AvatarRenderer avatarRenderer;

        public AvatarDescription avatarDescription = null;

        public TimeSpan tiempoanimacion = new TimeSpan(1);
        public float alturaavatar=0;
        /// <summary>
        /// Race time, accumulated only while `puntocercano` is above 200.
        /// </summary>
        public TimeSpan tiemporraly = new TimeSpan(0);

        
        /// <summary>
        /// Set when the current animation has reached a point where `avatar` may pick a new
        /// animation type.
        /// </summary>
        bool cambioanimacion = false;
        /// <summary>
        /// Dot product of the unit travel direction with the road's sideways axis. It is 0 when
        /// moving along the road and ±1 when moving straight across it.
        /// </summary>
        public float deriva = 0;

        private float ultimogiropedal = 0;
        /// <summary>
        /// Frames left in an AI boost.
        /// </summary>
        int tiempoboost = 0;
        /// <summary>
        /// AI target for `factorcamino`. Avoidance and other riders nudge it, and `fisica` resets
        /// it to 0.5 right after reading it, so each nudge lasts one frame.
        /// </summary>
        public float factorobjetivo = 0.5f;
        public bool ordenador = false;
        public bool llegada = false;
        public Vector3 atrascamara = Vector3.Zero;

        Vector3 uno;
        Vector3 dos;
        public int parcial = 0;
        Matrix orientationb;
        TimeSpan tiempoprevio;
        Matrix[] transforms;
        public TimeSpan tiempoparcial;
        /// <summary>
        /// Rolling average over the last 100 measured send-to-receive times.
        /// </summary>
        NetworkPrediction.RollingAverage clockDelta = new RollingAverage(100);
        /// <summary>
        /// Resets per-race state and must run before `fisica` or `avatar`, since it creates the
        /// model, the animations, the renderer and the random source. `i` is the rider index,
        /// indices below `numerojug` are human, and `uno`/`dos` are the road edges used to place
        /// the rider. The animation slot order fixes the meaning of `tipoanimacion`: 0 pedal, 1 and
        /// 2 drift, 3 jump, 4 celebration, 5 and 6 reversed drifts, 7 fall.
        /// </summary>
        public void cargar(ContentManager Content, int i, Vector3 uno, Vector3 dos, int punto, GraphicsDevice graphics, int numerojug)
        {
            // A description already set, for example through `iniciaravatar`, is kept; otherwise a
            // random avatar is generated.
            if (avatarDescription == null)
            {
                avatarDescription = AvatarDescription.CreateRandom();
            }

            tipoanimacion = 0;
            fin = false;
            animationIndex = 1;
            animationIndexanterior = 0;
            posicionavatar = Vector3.Zero;
            posicionbici = Vector3.Zero;
            fuerzaavatar = Vector3.Zero;
            fuerzabici = Vector3.Zero;
            ultimomovimiento = Vector3.Zero;
            posicionavatar = Vector3.Zero;
            posicionbici = Vector3.Zero;
            // Uses the same test as `IA` below, but `ordenador` is not changed again here, while
            // `fisica` can later switch `IA` on.
            if (i < numerojug) ordenador = false; else ordenador = true;

            numero = i;
            dibujadorfuerzas.iniciar(graphics,Matrix.Identity,Matrix.Identity);
            avatarRenderer = new AvatarRenderer(avatarDescription);

            // Eight slots, indexed directly by `tipoanimacion` in `avatar`, so every type used
            // there must stay below 8.
            animations = new IAvatarAnimation[8];


            CustomAvatarAnimationData fichero = Content.Load<CustomAvatarAnimationData>("animaciones\\pedal0");
            animations[0] = new CustomAvatarAnimationPlayer(fichero.Name,
                                                            fichero.Length,
                                                            fichero.Keyframes,
                                                            fichero.ExpressionKeyframes);

            fichero = Content.Load<CustomAvatarAnimationData>("animaciones\\derrapeizq");
            animations[1] = new CustomAvatarAnimationPlayer(fichero.Name,
                                                            fichero.Length,
                                                            fichero.Keyframes,
                                                            fichero.ExpressionKeyframes);

            fichero = Content.Load<CustomAvatarAnimationData>("animaciones\\derrapeder");
            animations[2] = new CustomAvatarAnimationPlayer(fichero.Name,
                                                            fichero.Length,
                                                            fichero.Keyframes,
                                                            fichero.ExpressionKeyframes);

            fichero = Content.Load<CustomAvatarAnimationData>("animaciones\\salto");
            animations[3] = new CustomAvatarAnimationPlayer(fichero.Name,
                                                            fichero.Length,
                                                            fichero.Keyframes,
                                                            fichero.ExpressionKeyframes);

            fichero = Content.Load<CustomAvatarAnimationData>("animaciones\\celebracion");
            animations[4] = new CustomAvatarAnimationPlayer(fichero.Name,
                                                            fichero.Length,
                                                            fichero.Keyframes,
                                                            fichero.ExpressionKeyframes);

            fichero = Content.Load<CustomAvatarAnimationData>("animaciones\\derrapeizqinv");
            animations[5] = new CustomAvatarAnimationPlayer(fichero.Name,
                                                            fichero.Length,
                                                            fichero.Keyframes,
                                                            fichero.ExpressionKeyframes);

            fichero = Content.Load<CustomAvatarAnimationData>("animaciones\\derrapederinv");
            animations[6] = new CustomAvatarAnimationPlayer(fichero.Name,
                                                            fichero.Length,
                                                            fichero.Keyframes,
                                                            fichero.ExpressionKeyframes);

            fichero = Content.Load<CustomAvatarAnimationData>("animaciones\\caida");
            animations[7] = new CustomAvatarAnimationPlayer(fichero.Name,
                                                            fichero.Length,
                                                            fichero.Keyframes,
                                                            fichero.ExpressionKeyframes);
            
            

            // A single space marks that no name has been assigned yet. Only indices 1 to 11
            // receive a fixed first name chosen by body type; any other index keeps the space.
            if (nombre == " ")
            {
                if (avatarDescription.BodyType == AvatarBodyType.Male)
                {
                    if (i == 1) {nombre = "James"; }
                    if (i == 2){nombre = "John";}
                    if (i == 3){nombre = "Robert";}
                    if (i == 4){nombre = "Michael"; }
                    if (i == 5){nombre = "William"; }
                    if (i == 6){nombre = "David"; }
                    if (i == 7){nombre = "Richard"; }
                    if (i == 8){nombre = "Charles"; }
                    if (i == 9){nombre = "Joseph"; }
                    if (i == 10){nombre = "Mark";}
                    if (i == 11){nombre = "Paul";}
                }
                else
                {
                    if (i == 1) { nombre = "Helen"; }
                    if (i == 2) { nombre = "Patricia"; }
                    if (i == 3) { nombre = "Linda"; }
                    if (i == 4) { nombre = "Barbara"; }
                    if (i == 5) { nombre = "Elizabeth"; }
                    if (i == 6) { nombre = "Jennifer"; }
                    if (i == 7) { nombre = "Maria"; }
                    if (i == 8) { nombre = "Susan"; }
                    if (i == 9) { nombre = "Margaret"; }
                    if (i == 10){ nombre = "Lisa"; }
                    if (i == 11) { nombre = "Nancy"; }
                }
            }
            modelobici = Content.Load<Model>("coche1");
            
            
            
            if (i < numerojug)
            {
                IA = false;
            }

            
            // These lookups require bones named exactly `eje1`, `eje2` and `eje3` in the loaded
            // model.
            eje1vent = modelobici.Bones["eje1"].Transform;
            eje2vent = modelobici.Bones["eje2"].Transform;
            eje3vent = modelobici.Bones["eje3"].Transform;
            

            // Staggers the grid across the road. Index 3 starts 40% of the way from `uno` to
            // `dos`, and index 4 starts at 60%.
            if (i == 1 || i == 3 || i == 5 || i == 7 || i == 9 || i == 11) factorcamino = 0.4f; else factorcamino = 0.6f;
            cambiofactor = factorcamino;
            // Seeding with the rider index gives each rider the same random sequence on every
            // load.
            aleatorio = new Random(i);
            tiempocambio = new TimeSpan(0, 0, 0, 0, aleatorio.Next(0, 10000));
            posicioncoche = Vector3.Lerp(uno, dos, factorcamino);
            puntocercano = punto;
            inercia = Vector3.Zero;
            // With `direccion` at its default Forward of (0,0,-1), Atan2(0, -1) is π, so
            // `rotacion` becomes -π + 1.5π = π/2.
            rotacion = -1 * (float)Math.Atan2(direccion.X, direccion.Z) + 1.5f * MathHelper.Pi;

            direccionbici = Vector3.Transform(direccionbici, Matrix.CreateRotationY(rotacion + MathHelper.PiOver2));

            if (i < numerojug)
            {
                // Human riders only. `Next(20, 70)` returns 20..69, so the base drops from 1.3 to
                // somewhere between 0.61 and 1.10.
                aceleracionbase -= aleatorio.Next(20, 70) / 100f;
            }
            // Every animation starts at the same position, so switching types in `avatar` starts
            // from a consistent time.
            for(int v=0;v< animations.Length; v++)
            {
                animations[v].CurrentPosition = tiempoanimacion;
            }

            // Seeds all three network states with the spawn pose, so smoothing has nothing to
            // interpolate until the first packet arrives.
            simulationState.Posicion = posicioncoche;
            simulationState.inclinacion = inclinacion;
            simulationState.rotacion = rotacion;
            simulationState.wheelie = wheelie;
            // Start out with only the simulated value (no predictions yet).
            previousState = simulationState;
            displayState = simulationState;

            posicionanterior = posicioncoche;
        }

        /// <summary>
        /// One simulation step. Motion is scaled by elapsed milliseconds / 33.33, so every
        /// per-frame constant assumes 30 updates per second. Local riders run input or AI steering,
        /// boost, drag and heading correction; every rider then runs the gravity, integration and
        /// fall handling below.
        /// </summary>
        public void fisica(GamePadState pad, Vector3 adelante, float anguloactual, GameTime time, List<BoundingSphere> bandera, List<int> punto, List<Vector3> carretera)
        {
            double elapsedTime = time.ElapsedGameTime.TotalMilliseconds;
            if (tiempoobjetos > 0) tiempoobjetos--;
            alturaavatar = avatarDescription.Height;
            // Nothing in this method sets `IA` back to false, so a human rider who goes under
            // point 190 stays AI-driven until `cargar` runs again.
            if (puntocercano < 190) IA = true;
            // Saved before moving. `avatar` turns the difference into wheel spin, and `backup`
            // teleports relative to it.
            posicionanterior = posicioncoche;

            if (local)
            {
                // A burst adds 2 stamina per frame. The counter goes 25 down to -1, so the burst
                // lasts 26 frames and adds up to 52, unless the cap of 600 ends it sooner.
                if (crecimientostamina)
                {
                    aumentostamina--;
                    stamina += 2;
                    if (aumentostamina < 0)
                    {
                        crecimientostamina = false;
                        aumentostamina = 25;
                    }
                    if (stamina > 600)
                    {
                        crecimientostamina = false;
                        aumentostamina = 25;
                        stamina = 600;
                    }
                }

                if (IA)
                { cabeceo *= 0.95f;
                }
                else cabeceo *= 0.97f;
                rotacionanterior = rotacion;
                inclinacion *= 0.98f;

                // While falling, lean, drift and wheelie are held at zero, and the two spin angles
                // grow at the rates chosen by the collision.
                if (caida > 0)
                {
                    cabeceo = 0;
                    inclinacion = 0;
                    wheelie = 0;
                    caidarot1 += fuerzacaidarot1;
                    caidarot2 += fuerzacaidarot2;
                }
                else
                {
                    caidarot1 = 0;
                    caidarot2 = 0;
                    fuerzacaidarot1 = 0;
                    fuerzacaidarot2 = 0;
                }
                // Reads the orientation built by the previous `avatar` call, so the impulse
                // direction lags the drawn pose by one frame.
                direccionbici = orientation.Forward;
                direccion = Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(rotacion));

                direccionbici.Normalize();

                // Wheel contact points lie 25 units ahead of and 30 behind the centre along the
                // bike's forward axis.
                ruedadelantera = posicioncoche + (direccionbici * 25);
                ruedatrasera = posicioncoche - (direccionbici * 30);


                fuerzanormal = Vector3.Zero;


                if (!IA)
                {
                    // Turn rate is stick X divided by 50 - 30·leftTrigger + speed/3. At full
                    // stick, speed 150, no trigger and no drift, a 33.33 ms frame turns by 1/100
                    // rad; with the trigger fully held it turns by 1/70. The velocity is rotated
                    // by the same angle with the opposite sign, matching the negated heading used
                    // to build `orientation`.
                    rotacion += (pad.ThumbSticks.Left.X * (float)elapsedTime / 33.33333f - cabeceo * 2) / (-pad.Triggers.Left * 30 + 50 + (totalfuerzas.Length() / 3));
                    totalfuerzas = Vector3.Transform(totalfuerzas, Matrix.CreateRotationY((-pad.ThumbSticks.Left.X * (float)elapsedTime / 33.33333f + cabeceo * 2) / (-pad.Triggers.Left * 30 + 50 + (totalfuerzas.Length() / 3))));
                    inclinacion += pad.ThumbSticks.Left.X / 60;
                    // Above speed 50, holding the left trigger while steering past ±0.2 builds
                    // drift. Any drift refills stamina by 3 times its magnitude per frame, up to
                    // 600.
                    if (totalfuerzas.Length() > 50)
                    {
                        if (pad.ThumbSticks.Left.X > 0.2f || pad.ThumbSticks.Left.X < -0.2f)
                        {
                            cabeceo += -pad.Triggers.Left * pad.ThumbSticks.Left.X / 20;
                        }
                        if (cabeceo < -0.1f || cabeceo > 0.1f)
                        {
                            // While the rider leans past ±0.1 above speed 50, this divides by the
                            // same factor that the damping below multiplies by, so the left trigger's
                            // horizontal damping cancels out in that state.
                            totalfuerzas.X /= 1-(pad.Triggers.Left*0.04f);
                            totalfuerzas.Z /= 1 - (pad.Triggers.Left * 0.04f);
                        }

                        if (stamina < 600)
                        {
                            if (cabeceo > 0)
                            {
                                stamina += cabeceo * 3;
                            }
                            else stamina -= cabeceo * 3;
                        }

                    }


                    // Pulling the stick back while on the throttle makes `wheelie` more negative.
                    // The 5% decay further down pulls it back toward zero.
                    if (pad.ThumbSticks.Left.Y < 0)
                    {
                        wheelie += (pad.ThumbSticks.Left.Y * pad.Triggers.Right / 24f);
                    }

                    if (sueloatras == 0)
                    {
                        // At `aceleracion` 1.3 and full right trigger, the impulse is 0.91 per
                        // frame, or 3.64 while X boosts.
                        fuerzaimpulso = direccionbici * pad.Triggers.Right * aceleracion * 0.7f;
                        if (stamina > 4)
                        {
                            if (pad.Buttons.X == ButtonState.Pressed)
                            {
                                fuerzaimpulso = fuerzaimpulso * 4;
                                stamina -= 6;
                            }
                        }
                        if (stamina < 600)
                        {
                            stamina += 0.4f;
                        }
                        // Left-trigger braking takes up to 4% of horizontal speed per frame.
                        totalfuerzas.X *= 1-(pad.Triggers.Left * 0.04f);
                        totalfuerzas.Z *= 1 - (pad.Triggers.Left * 0.04f);
                        // A jump is only allowed when exactly on the ground. The player's jump
                        // also pushes the velocity 22 units along the ground normal's X/Z.
                        if (altura.Y == 0)
                        {
                            if (pad.IsButtonDown(Buttons.A))
                            {
                                fuerzagravedad.Y += normalmedio.Y * 22;
                                totalfuerzas.X += normalmedio.X * 22;
                                totalfuerzas.Z += normalmedio.Z * 22;
                            }
                        }

                    }


                    giropedal += 0.15f * pad.Triggers.Right;

                    // Above speed 200, the pedal rotation speeds up in proportion to speed, for
                    // example by an extra 0.225 per frame at speed 300.
                    if (totalfuerzas.Length() > 200)
                    {
                        giropedal += 0.15f * totalfuerzas.Length() / 200;
                    }

                    // `sitio` is the road direction two points back, turned 90° about Y, giving a
                    // sideways axis across the road. A zero velocity falls back to the bike's
                    // forward axis before normalising.
                    Vector3 sitio = Vector3.Transform(carretera[puntocercano - 2], Matrix.CreateRotationY(MathHelper.PiOver2));
                    Vector3 dirtotalfuerzas = totalfuerzas;
                    if (dirtotalfuerzas == Vector3.Zero) dirtotalfuerzas = orientation.Forward;
                                   
                    sitio.Normalize();
                    dirtotalfuerzas.Normalize();
                    deriva = Vector3.Dot(dirtotalfuerzas, sitio);
                }
                else
                {
                    // Each frame of tree avoidance shifts the target by 0.45 to the side chosen by
                    // `desvio`.
                    if (esquibararbol > 0)
                    {
                        esquibararbol--;
                        if (desvio)
                        {
                            factorobjetivo -= 0.45f;
                        }
                        else
                        {
                            factorobjetivo += 0.45f;
                        }
                    }

                    // Rock avoidance shifts the target by 0.05 past the centre line, away from the
                    // side the rider is currently on.
                    if (esquibarroca > 0)
                    {
                        esquibarroca--;
                        if (factorcamino > 0.5f)
                        {
                            factorobjetivo -= 0.05f;
                        }
                        if (factorcamino < 0.5f)
                        {
                            factorobjetivo += 0.05f;
                        }
                    }

                    // This local shadows the field of the same name. Example: at `factorcamino`
                    // 0.6 with the default target 0.5 and no sideways drift, dif = -0.1 × 3 =
                    // -0.3.
                    float dif = factorobjetivo - factorcamino;
                    factorobjetivo = 0.5f;

                    dif *= 3;

                    Vector3 sitio = Vector3.Transform(carretera[puntocercano - 2], Matrix.CreateRotationY(MathHelper.PiOver2));

                    Vector3 dirtotalfuerzas = totalfuerzas;
                    if (dirtotalfuerzas == Vector3.Zero) dirtotalfuerzas = orientation.Forward;

                    sitio.Normalize();
                    dirtotalfuerzas.Normalize();
                    deriva = Vector3.Dot(dirtotalfuerzas, sitio);
                    // Travelling sideways across the road adds up to ±10, so correcting drift can
                    // outweigh the lateral target.
                    dif += deriva*10;
                    
                    // Same steering law as the player but with divisor 20 + speed/3. With dif -0.3
                    // at speed 150, one frame turns by -0.3/70 ≈ -0.0043 rad.
                    rotacion += (dif * (float)elapsedTime / 33.33333f - cabeceo * 2) / (20 + (totalfuerzas.Length() / 3));
                    totalfuerzas = Vector3.Transform(totalfuerzas, Matrix.CreateRotationY((-dif * (float)elapsedTime / 33.33333f) / (20 + (totalfuerzas.Length() / 3))));
                    inclinacion += dif / 60;

                    // Large corrections (|dif| > 1) build drift in the direction opposite to dif
                    // and cost 1% of speed per frame.
                    if (dif > 1)
                    {
                        cabeceo -= 0.05f;
                        totalfuerzas *= 0.99f;
                    }
                    else if (dif < -1)
                    {
                        cabeceo += 0.05f;
                        totalfuerzas *= 0.99f;
                    }


                    if (totalfuerzas.Length() > 50)
                    {
                        if (stamina < 600)
                        {
                            if (cabeceo > 0)
                            {
                                stamina += cabeceo * 3;
                            }
                            else stamina -= cabeceo * 3;
                        }

                    }

                    // AI riders always pedal at full throttle. With no boost running and stamina
                    // above 400, a boost of 30..59 frames is scheduled; each boosted frame
                    // multiplies the impulse by 4 and costs 6 stamina, so a 45-frame boost spends
                    // up to 270.
                    if (sueloatras == 0)
                    {
                        fuerzaimpulso = direccionbici * aceleracion * 0.7f;
                        if (stamina > 4)
                        {
                            if (tiempoboost > 0)
                            {
                                fuerzaimpulso = fuerzaimpulso * 4;
                                stamina -= 6;
                            }
                            else
                            {
                                if (stamina > 400)
                                {
                                    tiempoboost = aleatorio.Next(30, 60);
                                }
                            }
                        }
                        if (tiempoboost > 0)
                        {
                            tiempoboost--;

                        }
                        if (stamina < 600)
                        {
                            stamina += 0.4f;
                        }
                    }

                    giropedal += 0.15f;

                    if (totalfuerzas.Length() > 200)
                    {
                        giropedal += 0.15f * totalfuerzas.Length() / 200;
                    }
                    // `salta` is set by `salto` and consumed here, and only while on the ground.
                    if (altura.Y == 0)
                    {
                        if (salta)
                        {
                            fuerzagravedad.Y += normalmedio.Y * 22;
                            salta = false;
                        }
                    }
                }

                wheelie *= 0.95f;


                // Before road point 195, speed is scaled by 0.98 - 0.01·(195 - point) each frame:
                // 0.93 at point 190, 0.73 at point 170.
                if (puntocercano < 195)
                {
                    velocimetro *= 0.98f - (0.01f * (195 - puntocercano));

                    totalfuerzas *= 0.98f - (0.01f * (195 - puntocercano));               
                }

                // Before point 170 the rider is held still.
                if (puntocercano <170)
                {
                    velocimetro = 0;
                    totalfuerzas = Vector3.Zero;
                }

                fuerzanormal = Vector3.Zero;
                // Drag grows with the cube of speed: at 200 it removes 0.0096 × 200 = 1.92 per
                // frame. With `aceleracion` 1.3 the 0.91 impulse balances it near speed 156, and a
                // ×4 boost balances near 248.
                fuerzarozamiento = totalfuerzas * -0.0024f * totalfuerzas.Length()* totalfuerzas.Length()/10000;

                totalfuerzas += fuerzaimpulso + fuerzarozamiento;

                // `rotacionfuerzas` is the travel direction expressed in the same convention as
                // `rotacion`, then brought into [0, 2π).
                Vector3 normavector = totalfuerzas;
                normavector.Normalize();
                rotacionfuerzas = Vector3.Dot(normavector, new Vector3(0, 0, 1));
                rotacionfuerzas = (float)-Math.Atan2(normavector.X, normavector.Z);
                rotacionfuerzas += MathHelper.PiOver2;
                if (rotacionfuerzas < 0)rotacionfuerzas += MathHelper.TwoPi;

                // Heading is wrapped into [0, 2π] and the comparison uses the difference wrapped
                // into [-π, π], so the 0.01-per-frame drift toward the travel direction does not
                // turn the long way round.
                if (rotacion > MathHelper.TwoPi) rotacion -= MathHelper.TwoPi;
                if (rotacion < 0) rotacion += MathHelper.TwoPi;
                if (MathHelper.WrapAngle(rotacionfuerzas - rotacion) > 0) rotacion += 0.01f;
                if (MathHelper.WrapAngle(rotacionfuerzas - rotacion) < 0) rotacion -= 0.01f;

                // Players snap straight to the travel direction, so their heading is corrected by
                // the velocity rotation above. The range check limits the snap to a heading
                // strictly inside (0, 2π).
                if (!IA)
                {
                    if (rotacionfuerzas > 0 && rotacionfuerzas < MathHelper.TwoPi)
                    {
                        rotacion = rotacionfuerzas;
                    }
                }
            }

            // Runs for every rider, local or not. With the ground normal pointing straight up, a
            // jump from rest rises 22, 20, 18… per frame, peaks at 132 after 11 frames, and lands
            // 11 frames later; the step that goes below zero is clamped to the ground on the next
            // frame.
            if (altura.Y < 0)
            {
                fuerzagravedad.Y = 0;
                altura.Y = 0;
            }
            else if(altura.Y>0)
            {
                fuerzagravedad.Y -= 2 * (float)elapsedTime / 33.33333f;
            }
            // Apply gravity.
            altura += fuerzagravedad * ((float)elapsedTime / 33.33333f);
            // Speed on the slope is taken from the horizontal speed only. Above 10, Y becomes the
            // normalised `orientation.Forward.Y` times that speed, so a forward Y of 0.1 at speed
            // 150 climbs 15 per frame.
            totalfuerzas.Y=0;
            if (caida == 0)
            {
                if (totalfuerzas.Length() > 10)
                {
                    orientationb = Matrix.CreateRotationY(rotacion - MathHelper.PiOver2);
                    orientationb.Up = normalmedio;
                    orientationb.Right = Vector3.Cross(orientation.Forward, orientation.Up);
                    orientationb.Right = Vector3.Normalize(orientation.Right);
                    orientationb.Forward = Vector3.Cross(orientation.Up, orientation.Right);
                    orientationb.Forward = Vector3.Normalize(orientation.Forward);
                    
                    float currentSpeed = totalfuerzas.Length();

                    totalfuerzas.Y = orientationb.Forward.Y * currentSpeed;
                }
                // The rider and bike offsets used while falling are cleared as soon as the fall
                // ends.
                posicionavatar = Vector3.Zero;
                posicionbici = Vector3.Zero;
                fuerzaavatar = Vector3.Zero;
                fuerzabici = Vector3.Zero;
                posicioncoche += totalfuerzas * (float)elapsedTime / 33.33333f;
            }
            else
            {
                // Each falling frame resets the collision grace to 90, so the rider is protected
                // for 90 frames after getting back up. The rider offset gains 0.8 of downward
                // speed per frame, while the bike keeps the reversed crash velocity it was given.
                tiemposincolision = 90;
                caida--;
                velocimetro = 0;
                fuerzagravedad = new Vector3(0, -2.5f, 0);
                fuerzarozamiento = Vector3.Zero;
                fuerzanormal = Vector3.Zero;
                fuerzaimpulso = Vector3.Zero;
                totalfuerzas = Vector3.Zero;
                fuerzaavatar.Y -= 0.8f;
                posicionbici += fuerzabici * (float)elapsedTime / 33.33333f;
                posicionavatar += fuerzaavatar * (float)elapsedTime / 33.33333f;
            }

            if (tiemposincolision > 0) tiemposincolision--;

            // Outside the road band the fall counter is reset to 60 on every frame, so the fall
            // cannot end until the rider is back inside.
            if (factorcamino < -0.1f || factorcamino > 1.1f)
            {
                caida = 60;
            }
            listastamina.Add(stamina);
            if (listastamina.Count > 20) listastamina.RemoveAt(0);
            oldpad = pad;
        }




        /// <summary>
        /// Fields must be read in this exact order: send time, position, heading, lean, wheelie,
        /// road point. With smoothing on, the display restarts from the last displayed state
        /// (`currentSmoothing` 1) and eases toward the new state in `UpdateRemote`.
        /// </summary>
        public void ReadNetworkPacket(PacketReader packetReader,
                                    GameTime gameTime, TimeSpan latency,
                                    bool enablePrediction,
                                    bool enableSmoothing)
        {
            // Smoothing is implemented by keeping track of both the previous and
            // current simulation states, and then rendering an interpolation
            // between these two points. If smoothing wasn't enabled, we would
            // want to just copy the latest simulation state directly without
            // bothering to keep track of the old simulation or interpolating.
            if (enableSmoothing)
            {
                // Save the previous simulation state.
                previousState = displayState;

                currentSmoothing = 1f;
            }
            else
            {
                // Smoothing is not enabled, so we can just hard-set the display
                // state to be the latest simulation state.
                currentSmoothing = 0;
            }

            // Read the new simulation state from the network.
            float packetSendTime = packetReader.ReadSingle();

            simulationState.Posicion = packetReader.ReadVector3();
            simulationState.rotacion = packetReader.ReadSingle();
            simulationState.inclinacion = packetReader.ReadSingle();
            simulationState.wheelie = packetReader.ReadSingle();
            simulationState.punto = packetReader.ReadInt32();

            if (enablePrediction)
            {
                ApplyPrediction(gameTime, latency, packetSendTime);
            }
        }


        private void ApplyPrediction(GameTime gameTime, TimeSpan latency, float packetSendTime)
        {
            // Sender and receiver times are compared directly as game-clock seconds.
            float currentTime = (float)gameTime.TotalGameTime.TotalSeconds;

            // How much time has passed since the remote Xbox sent this packet?
            float timeSinceSend = currentTime - packetSendTime;

            // Track changes in the estimated clock delta over time, so we can
            // identify situations where this remote Xbox's clock is running fast
            // or slow compared to the local clock. If we didn't make any
            // adjustment for this, the latency estimate would slowly drift out of
            // sync as the two Xbox clocks moved forward at different speeds.
            clockDelta.AddValue(timeSinceSend);

            // Example: a send-to-receive time of 0.12 s against an average of 0.10 s gives a drift
            // of +0.02 s added to the latency.
            float drift = timeSinceSend - clockDelta.AverageValue;

            latency += TimeSpan.FromSeconds(drift);

            TimeSpan simulationTime = TimeSpan.FromSeconds(1.0 / 30);

            // Strips whole 1/30 s steps, leaving the remainder below one step: 0.05 s becomes
            // about 0.0167 s.
            while (latency >= simulationTime)
            {
                latency -= simulationTime;
            }
        }

        /// <summary>
        /// Called once per display frame for remote riders. `currentSmoothing` drops by
        /// 1/framesBetweenPackets per call: with 4, it goes 0.75, 0.5, 0.25, 0, and the fourth call
        /// shows `simulationState` exactly. A value of 0 makes the float division infinite, which
        /// the clamp turns into 0.
        /// </summary>
        public void UpdateRemote(int framesBetweenPackets, bool enablePrediction)
        {
            // How long until the next packet is expected to arrive?
            float timeToNextPacket = 1f / framesBetweenPackets;

            // The local display state will approach the latest simulation state at
            // a fixed rate. It may take several display frames to catch up before
            // the next network packet arrives. If another network packet does
            // arrive, we will switch to chasing some new target position instead.
            currentSmoothing -= timeToNextPacket;

            if (currentSmoothing < 0)
                currentSmoothing = 0;

            if (enablePrediction)
            {
                if (currentSmoothing > 0)
                {
                    // While still smoothing, `previousState` is overwritten with the live fields,
                    // which for a remote rider were copied from `displayState` in the last
                    // `avatar` call.
                    UpdateState(ref previousState);
                }
            }

            // There is no point applying smoothing if this is the last frame
            // in the sequence before we expect to receive some new network data.
            if (currentSmoothing > 0)
            {
                // Draw at a point somewhere in between the previous and current
                // simulation state.
                ApplySmoothing();
            }
            else
            {
                // Not enough time left to smooth, so just immediately use the
                // latest data received from the network.
                displayState = simulationState;
            }
        }


        /// <summary>
        /// Interpolates between the previous and current simulation states, so the
        /// motion will appear smooth even if the network update rate is slow
        /// compared to the local frame rate.
        /// </summary>
        private void ApplySmoothing()
        {
            // The Lerp arguments run from the new state to the old one, so a smoothing of 1 shows
            // `previousState` and 0 shows `simulationState`.
            displayState.Posicion = Vector3.Lerp(simulationState.Posicion, previousState.Posicion,
                                          currentSmoothing);
            displayState.rotacion = MathHelper.Lerp(simulationState.rotacion,
                                            previousState.rotacion,
                                            currentSmoothing);
            displayState.inclinacion = MathHelper.Lerp(simulationState.inclinacion,
                                            previousState.inclinacion,
                                            currentSmoothing);
            displayState.wheelie = MathHelper.Lerp(simulationState.wheelie,
                               previousState.wheelie,
                               currentSmoothing);
            // The interpolated road point is truncated toward zero.
            displayState.punto = (int)MathHelper.Lerp(simulationState.punto,
                                                      previousState.punto,
                                                      currentSmoothing);
        }
        /// <summary>
        /// Captures the live pose into a state snapshot. The state is passed by ref so the caller's
        /// field itself is written.
        /// </summary>
        private void UpdateState(ref TankState state)
        {
            state.inclinacion = inclinacion;
            state.Posicion = posicioncoche;
            state.punto = puntocercano;
            state.rotacion = rotacion;
            state.wheelie = wheelie;
        }

        /// <summary>
        /// Alternative AI mover that follows the road direction at `puntocercano` with its own
        /// speed model instead of force steering. It sets the heading straight from `anguloactual`
        /// and returns `adelante` unchanged.
        /// </summary>
        private Vector3 IAanterior(Vector3 adelante, float anguloactual, List<BoundingSphere> bandera, List<int> punto, List<Vector3> carretera, double elapsedTime)
        {
            fuerzaimpulso = Vector3.Zero;
            totalfuerzas *= 0.7f;
            rotacion = MathHelper.PiOver2 + anguloactual * -1;
            float desplazamiento = 0;
            // Outside the 0.3..0.7 band, the heading turns 0.01 rad back and a sideways push is
            // prepared. At 0.8 the push is 0.3; at 0.2 it is -0.2.
            if (factorcamino > 0.7f)
            {
                rotacion += 0.01f;
                desplazamiento = -0.5f + factorcamino;
            }
            if (factorcamino < 0.3f)
            {
                rotacion -= 0.01f;
                desplazamiento = 0 - factorcamino;
            }

            if (esquibararbol > 0)
            {
                esquibararbol--;
                if (desvio)
                {
                    desplazamiento += 0.6f;
                }
                else
                {
                    desplazamiento -= 0.6f;
                }
            }

            if (esquibarroca > 0)
            {
                esquibarroca--;
                if (factorcamino > 0.5f)
                {
                    rotacion += 0.01f;
                    desplazamiento = -0.5f + factorcamino;
                }
                if (factorcamino < 0.5f)
                {
                    rotacion -= 0.01f;
                    desplazamiento = 0 - factorcamino;
                }
            }

            // The sideways push is 10 per unit of displacement, applied along the road direction
            // turned 90° about Y, and it also leans the rider.
            totalfuerzas += Vector3.Transform(carretera[puntocercano], Matrix.CreateRotationY(MathHelper.PiOver2)) * 10 * desplazamiento;
            inclinacion += desplazamiento / -10;

            // The displacement is reused as an angle: `factorcamino` 0.7 aims the bike (0.2 × π/2)
            // ≈ 0.31 rad off the reversed `adelante` direction.
            desplazamiento = factorcamino - 0.5f;
            desplazamiento *= MathHelper.PiOver2;
            direccionbici = adelante * -1;
            direccionbici.Normalize();
            direccionbici = Vector3.Transform(direccionbici, Matrix.CreateRotationY(desplazamiento));
            direccionbici.Normalize();
            fuerzaimpulso = direccionbici * aceleracion * 0.7f;

            for (int e = bandera.Count - 1; e > 0; e--)
            {
                if (punto[e] < puntocercano)
                {
                    Vector3 haciabandera = bandera[e].Center - posicioncoche;
                    haciabandera.Normalize();
                    break;
                }
            }

            // Speed decays 1.5% per frame, loses a further 1% per unit of lean, and gains
            // 2·aceleracion. With no lean and `aceleracion` 1.3 it settles near 2.6/0.015 ≈ 173.
            velocimetro *= 0.985f;
            if (inclinacion > 0)
            {
                velocimetro *= 1 - inclinacion * 0.01f;
            }
            else
            {
                velocimetro *= 1 + inclinacion * 0.01f;
            }
            velocimetro += aceleracion * 2;
            posicioncoche += carretera[puntocercano] * velocimetro * (float)elapsedTime / 33.33333f;

            if (altura.Y == 0)
            {
                if (salta)
                {
                    fuerzagravedad.Y += normalmedio.Y * 22;
                    salta = false;
                }
            }
            return adelante;
        }

        /// <summary>
        /// Reflects the velocity off the surface, keeps 70% of it and pushes the rider 10 units
        /// out. `Reflect` keeps the speed only for a unit-length normal.
        /// </summary>
        public void choque(Vector3 normal)
        {
            totalfuerzas = Vector3.Reflect(totalfuerzas, normal);
            totalfuerzas *= 0.7f;
            posicioncoche += normal * 10;
        }

        /// <summary>
        /// Fence hit. The normal is flattened before the angle test, but the tangent comes from the
        /// unflattened normal. Modifying `normal` only changes this method's copy.
        /// </summary>
        public void choquevalla(Vector3 normal)
        {
            if (caida == 0)
            {
                Vector3 tangente = Vector3.Cross(Vector3.Up, normal);
                tangente.Normalize();
                float sentido = Vector3.Dot(tangente, totalfuerzas);
                if (sentido < 0)
                {
                    tangente *= -1;
                }
                Vector3 dirfuerzas = totalfuerzas;
                dirfuerzas.Y = 0;
                normal.Y = 0;
                normal.Normalize();
                dirfuerzas.Normalize();
                incidencia = Vector3.Dot(normal, dirfuerzas);
                float velocidad = totalfuerzas.Length();
                // |cos| above 0.65 means the travel direction is within about 49° of the normal,
                // i.e. close to head-on. Together with speed above 100, that starts a fall in
                // which the rider flies off at a quarter of the velocity plus 30 upward, and the
                // bike takes the reversed velocity.
                if ((incidencia > 0.65f || incidencia < -0.65f) && velocidad > 100)
                {
                    caida = 60;
                    fuerzaavatar = totalfuerzas / 4;
                    fuerzaavatar.Y += 30;
                    fuerzabici = totalfuerzas * -1;
                    fuerzacaidarot1 = aleatorio.Next(-100, 100) / 3000f;
                    fuerzacaidarot2 = aleatorio.Next(-100, 100) / 3000f;
                }
                else
                {
                    // Otherwise the rider slides along the fence at the same speed, with 2
                    // outward, then keeps 80%: at speed 150 that is about 120 along the fence and
                    // 1.6 out.
                    totalfuerzas = tangente * velocidad;
                    totalfuerzas += normal * 2;
                    posicioncoche += normal * 10;
                    totalfuerzas *= 0.8f;
                }
            }
        }

        /// <summary>
        /// Tree hit, ignored during collision grace. The angle test uses the full 3D direction and
        /// a looser 0.15 threshold, about 81° from the normal.
        /// </summary>
        public void choquearbol(Vector3 normal)
        {
            if (tiemposincolision == 0)
            {
                if (caida == 0)
                {
                    Vector3 tangente = Vector3.Cross(Vector3.Up, normal);
                    tangente.Normalize();
                    float sentido = Vector3.Dot(tangente, totalfuerzas);
                    if (sentido < 0)
                    {
                        tangente *= -1;
                    }
                    Vector3 dirfuerzas = totalfuerzas;
                    dirfuerzas.Normalize();
                    incidencia = Vector3.Dot(normal, dirfuerzas);
                    float velocidad = totalfuerzas.Length();
                    // AI riders are treated as doing 150, so for them the angle alone decides a
                    // fall, and a glancing hit leaves them sliding at 150 × 0.8.
                    if (IA) velocidad = 150;
                    if ((incidencia > 0.15f || incidencia < -0.15f) && velocidad > 100)
                    {
                        caida = 60;
                        fuerzaavatar = totalfuerzas / 4;
                        fuerzaavatar.Y += 30;
                        fuerzabici = totalfuerzas * -1;
                        fuerzacaidarot1 = aleatorio.Next(-100, 100) / 3000f;
                        fuerzacaidarot2 = aleatorio.Next(-100, 100) / 3000f;
                    }
                    else
                    {
                        totalfuerzas = tangente * velocidad;
                        totalfuerzas += normal * 2;
                        posicioncoche += normal * 10;
                        totalfuerzas *= 0.8f;
                    }
                }
            }
        }

        /// <summary>
        /// Teleports the rider 150 units back from its previous position against the normal,
        /// derives `impacto` from `inercia`, and picks a new lane between 0.40 and 0.59.
        /// </summary>
        public void backup(Vector3 normal)
        {
            normal.Normalize();
            posicioncoche = posicionanterior - normal * 150;
            if (inercia.Length() > 50)
            {
                impacto = Vector3.Reflect(inercia, normal) * 0.7f;
                inercia *= 0.02f;
            }
            else
            {
                impacto = Vector3.Reflect(inercia, normal);
                inercia *= 0.1f;
            }
            factorcamino = aleatorio.Next(40, 60) / 100f;
            direccionluz = normal * -5;
        }

        /// <summary>
        /// Tests four point pairs per call: each rider's centre and a point 25 units ahead, both
        /// offset along this rider's `orientation.Forward`. A close pair can therefore apply the
        /// push below up to four times in one call.
        /// </summary>
        public void colisionentrecoches(coche otrocoche)
        {
            uno = posicioncoche;
            dos = otrocoche.posicioncoche;
            for (int a = 0; a < 2; a++)
            {
                for (int b = 0; b < 2; b++)
                {
                    uno = posicioncoche + (25 * a) * orientation.Forward;
                    dos = otrocoche.posicioncoche + (25 * b) * orientation.Forward;
                    if (Vector3.Distance(uno, dos) < 80)
                    {
                        // Contact is skipped between two AI riders and while either rider is in
                        // collision grace.
                        if (!IA || !otrocoche.IA)
                        {
                            if (tiemposincolision == 0 && otrocoche.tiemposincolision == 0)
                            {
                                Vector3 diferencia = otrocoche.inercia - inercia;
                                impacto = diferencia * 0.95f;
                                otrocoche.impacto = -diferencia * 0.95f;
                                diferencia.Normalize();
                                direccionluz = diferencia * -5;
                                otrocoche.direccionluz = diferencia * 5;
                                // Each velocity takes a quarter of the centre offset, and each
                                // rider is moved apart by 100 minus the sampled distance. At 60
                                // apart, each moves 40, so the centres separate by 80 more along
                                // their joining line.
                                Vector3 separacion = otrocoche.posicioncoche - posicioncoche;
                                otrocoche.totalfuerzas += separacion / 4;
                                totalfuerzas -= separacion / 4;
                                separacion.Normalize();
                                otrocoche.posicioncoche += separacion * (100 - Vector3.Distance(uno, dos));
                                posicioncoche -= separacion * (100 - Vector3.Distance(uno, dos));
                            }
                        }
                    }
                    else if (Vector3.Distance(uno, dos) < 200)
                    {
                        // Riders within 200 and within 0.1 of each other across the road spread
                        // their AI targets 0.1 apart for one frame.
                        if (factorcamino - otrocoche.factorcamino < 0.1f && factorcamino - otrocoche.factorcamino > -0.1f)
                        {
                            if (factorcamino > otrocoche.factorcamino)
                            {
                                factorobjetivo += 0.1f;
                                otrocoche.factorobjetivo -= 0.1f;
                            }
                            else
                            {
                                factorobjetivo -= 0.1f;
                                otrocoche.factorobjetivo += 0.1f;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Schedules an AI jump with an 80% chance (`Next(0, 100)` below 80), only while grounded
        /// and when no jump is already pending. `fisica` performs it.
        /// </summary>
        public void salto()
        {
            if (!salta && altura.Y == 0)
            {
                int suerte = aleatorio.Next(0, 100);
                if (suerte < 80) salta = true;
            }
        }

        public void gravedad0()
        {
        }

        /// <summary>
        /// The race clock starts counting only once the rider passes road point 200.
        /// </summary>
        public void actualizartiempo(GameTime time)
        {
            if (puntocercano > 200)
            {
                tiemporraly += time.ElapsedGameTime;
            }
        }


        /// <summary>
        /// Network snapshot of a rider's pose. It is a struct, so the assignments between the three
        /// states below copy values.
        /// </summary>
        public struct TankState
        {
            public Vector3 Posicion;

            public float rotacion;

            public float inclinacion;
            public float wheelie;
            public int punto;
        }


        /// <summary>
        /// The TankState at the last time the local simulation ran.
        /// </summary>
        public TankState simulationState;


        /// <summary>
        /// The older state the display interpolates from.
        /// </summary>
        public TankState previousState;


        /// <summary>
        /// The state used for rendering a remote rider.
        /// </summary>
        public TankState displayState;


        /// <summary>
        /// Remaining smoothing time, where 0 means no smoothing is occurring.
        /// </summary>
        public float currentSmoothing;

        /// <summary>
        /// Per-frame visual update and draw. It first copies the remote pose in, then picks and
        /// steps the animation, rebuilds `orientation` (except in replay), and finally draws the
        /// bike and avatar with blinking during collision grace. `posicionanterior` must still hold
        /// the value from the last `fisica` call for the wheel spin to be correct.
        /// </summary>
        public void avatar(Matrix vista, Matrix proyeccion, GameTime time, GraphicsDevice graphics, bool activo, bool replay, bool menu, Vector3 poscamara, int tipocarrera,int framerepeticion,bool dib, bool dibujarAvatar, NetworkSession net)
        {
            // The remote pose replaces the live fields, and any fall or airborne offsets are
            // cleared. The road point is taken only above 150.
            if (net != null && !local)
            {
                posicioncoche = displayState.Posicion;
                rotacion = displayState.rotacion;
                inclinacion = displayState.inclinacion;
                wheelie = displayState.wheelie;
                if (displayState.punto > 150)
                {
                    puntocercano = displayState.punto;
                }
                
                totalfuerzas = Vector3.Zero;
                posicionavatar =Vector3.Zero;
                altura = Vector3.Zero;
                alturawheel = Vector3.Zero;
                caidarot1 = 0;
                caidarot2 = 0;
                caida = 0;
            }

            if (replay)
            {
                caida = 0;
            }

            // This block runs once per true value of `dibujoframe` and clears it, so the caller
            // has to set it again for each frame that should animate.
            if (dibujoframe)
            {
                dibujoframe = false;
                // Priority order: airborne jump, then drift right (`cabeceo` > 0.3), then drift
                // left, then pedalling; a fall overrides all of them. The frame only restarts when
                // the type actually changes, and the pedalling branch leaves the flag set so it is
                // re-evaluated every frame.
                if (cambioanimacion)
                {
                    if (altura.Y > 0)
                    {
                        if(tipoanimacion!=3)animationIndex = 0;
                        tipoanimacion = 3;
                        cambioanimacion = false;
                    }
                    else if (cabeceo > 0.3f)
                    {
                        if (tipoanimacion != 1) animationIndex = 0;
                        tipoanimacion = 1;
                        cambioanimacion = false;
                    }
                    else if (cabeceo < -0.3f)
                    {
                        if (tipoanimacion != 2) animationIndex = 0;
                        tipoanimacion = 2;
                        cambioanimacion = false;
                    }
                    else
                    {
                        tipoanimacion = 0;
                    }

                    if(caida > 0)
                    {
                        cambioanimacion = false;
                        animationIndex = 0;
                        tipoanimacion = 7;

                    }
                }
                if (activo)
                {
                    
                    if (blend > 5)
                    {
                        blend = 0;
                    }
                    else blend++;
                    // Wheels spin 0.008 rad per unit moved: a 150-unit step turns them 1.2 rad.
                    Vector3 mov = posicioncoche - posicionanterior;

                    giroruedas += (0.008f * mov.Length());

                    // For remote riders `fisica` skips its input block, so pedalling is derived
                    // from distance moved instead.
                    if(!local)
                    {
                        giropedal += (0.01f * mov.Length());
                    }

                    modelobici.Bones["eje1"].Transform = Matrix.CreateRotationZ(giroruedas) * eje1vent;

                    modelobici.Bones["eje2"].Transform = Matrix.CreateRotationZ(giroruedas) * eje2vent;

                    // The crank turns π/30 per animation frame, so 60 frames make one full turn,
                    // in step with the pedalling loop.
                    modelobici.Bones["eje3"].Transform = Matrix.CreateRotationZ((float)Math.PI * (animationIndex) / 30) * eje3vent;

                    tiempoprevio = tiempoanimacion;
                    // Each π/30 of pedal rotation advances the pedalling animation by one frame.
                    // At full throttle (+0.15 per frame) that averages about 1.43 frames per
                    // update.
                    while (giropedal - ultimogiropedal > (1f/ 30) * (float)Math.PI)
                    {
                        ultimogiropedal += (1f/30) * (float)Math.PI;
                        
                        if (tipoanimacion == 0)
                        {
                            animationIndex += 1;
                        }
                    }

                    if (tipoanimacion == 0)
                    {
                        // Pedalling loops through frames 1..60.
                        if (animationIndex > 60) animationIndex -= 60;
                        cambioanimacion = true;
                    }
                    else if (tipoanimacion == 3)
                    {
                        // A jump plays up to frame 30 while airborne, then advances 3 per frame
                        // after landing and frees the type once it passes 60.
                        if (altura.Y > 0)
                        {
                            if (animationIndex < 30)
                            {
                                animationIndex += 2;
                            }
                        }
                        else animationIndex += 3;
                        if (animationIndex > 60)
                        {
                            cambioanimacion = true;
                        }
                    }
                    else if (tipoanimacion == 1)
                    {
                        // A drift advances by 3 up to about 61 while held past ±0.3. Once released
                        // it unwinds by 4 per frame, and only on reaching 1 does it allow
                        // switching.
                        if (cabeceo < 0.3f)
                        {
                            if (animationIndex > 1)
                            {
                                animationIndex -= 4;
                            }
                            else
                            {
                                animationIndex = 1;
                                cambioanimacion = true;
                            }
                        }
                        else
                        {
                            if (animationIndex < 59)
                            {
                                animationIndex += 3;
                            }
                        }
                    }
                    else if (tipoanimacion == 2)
                    {
                        if (cabeceo > -0.3f)
                        {
                            if (animationIndex > 1)
                            {
                                animationIndex -= 4;
                            }
                            else
                            {
                                animationIndex = 1;
                                cambioanimacion = true;
                            }                           
                            
                        }
                        else
                        {
                            if (animationIndex < 59)
                            {
                                animationIndex += 3;
                            }
                        }
                    }
                    else if (tipoanimacion == 4)
                    {
                        // The celebration plays through once, then loops between 60 and 119.
                        if (animationIndex < 119)
                        {
                            animationIndex += 5;
                        }
                        else
                        {
                            animationIndex -= 60;
                        }
                    }
                    else if (tipoanimacion == 6)
                    {
                        if (animationIndex < 59)
                        {
                            animationIndex += 1;
                        }
                        else
                        {
                            cambioanimacion = true;
                        }
                    }
                    else if (tipoanimacion == 7)
                    {
                        // The fall animation plays fast to 59, slower to 119, then loops back 60
                        // frames. It is released only when `caida` reaches 0.
                        if (animationIndex < 59)
                        {
                            animationIndex += 6;
                        }
                        else if (animationIndex < 119)
                        {
                            animationIndex += 3;
                        }
                        else
                        {
                            animationIndex -= 60;
                        }
                        if (caida == 0)
                        {
                            cambioanimacion = true;
                        }
                    }
                    
                    if (!replay)
                    {
                        // Each frame the ground normal moves a quarter of the way toward `norm`.
                        // It is then tilted by wheelie about the current Left axis and by lean
                        // about Forward, including the fall spin.
                        normalmedio = (norm + normaprevio * 3) / 4;

                        normaprevio = normalmedio;

                        normalmedio = Vector3.Transform(normalmedio, Matrix.CreateFromAxisAngle(orientation.Left, wheelie + caidarot1));
                        normalmedio = Vector3.Transform(normalmedio, Matrix.CreateFromAxisAngle(orientation.Forward, inclinacion + caidarot2));

                        // A version of the normal tilted by only one thirtieth of the lean.
                        normalorientado = Vector3.Transform(normalmedio, Matrix.CreateFromAxisAngle(orientation.Forward, inclinacion / 30));


                        // The frame is built twice from the same up vector, rebuilding Right and
                        // then Forward so the axes stay perpendicular. The first pass leaves out
                        // drift and supplies the camera's backward axis; the second adds `cabeceo`
                        // for drawing and for the next `fisica`.
                        orientation = Matrix.CreateRotationY(rotacion * -1 - MathHelper.PiOver2);
                        orientation.Up = normalmedio;
                        orientation.Right = Vector3.Cross(orientation.Forward, orientation.Up);
                        orientation.Right = Vector3.Normalize(orientation.Right);
                        orientation.Forward = Vector3.Cross(orientation.Up, orientation.Right);
                        orientation.Forward = Vector3.Normalize(orientation.Forward);
                    
                        atrascamara = orientation.Backward;
                    

                        orientation = Matrix.CreateRotationY(cabeceo + rotacion * -1 - MathHelper.PiOver2);
                        orientation.Up = normalmedio;
                        orientation.Right = Vector3.Cross(orientation.Forward, orientation.Up);
                        orientation.Right = Vector3.Normalize(orientation.Right);
                        orientation.Forward = Vector3.Cross(orientation.Up, orientation.Right);
                        orientation.Forward = Vector3.Normalize(orientation.Forward);
                    }

                    if (dibujarAvatar)
                    { 
                        if (replay)
                        {
                            // Replay values override the live ones. A frame index outside the
                            // recordings throws, the exception is discarded, and the live values
                            // are kept.
                            try
                            {
                                tipoanimacion = listaanimacion[framerepeticion];
                                animationIndex = listatiempos[framerepeticion];
                            }
                            catch
                            {

                            }
                        }

                        // Frame 30 maps to 500 ms, since 60 frames make one second of animation.
                        if (animationIndex < 1) animationIndex = 1;
                        tiempoanimacion = new TimeSpan(0, 0, 0, 0, (1000 * animationIndex) / 60);
                        float distcamara = Vector3.Distance(posicioncoche, poscamara);
                        if (menu)
                        {
                            distcamara = distcamara / 10;
                        }

                        // In race type 3 only rider 0 is animated, and only within 4000 units of
                        // the camera. Otherwise `dib` sets the animation position directly, and
                        // without `dib` only riders within 1000 units are advanced, by a tenth of
                        // the frame's time, with looping.
                        if(tipocarrera != 3)
                        {
                            if (dib)
                            {
                                animations[tipoanimacion].CurrentPosition = tiempoanimacion;
                                animationIndexanterior = animationIndex;

                            }
                            else
                            {
                                if (distcamara < 1000 )
                                {
                                    tiempoanimacion = new TimeSpan(0, 0, 0, 0, (1000 * animationIndex) / 600);

                                    animations[tipoanimacion].Update(tiempoanimacion, true);
                                    animationIndexanterior = animationIndex;
                                }
                            }
                        }
                        else
                        {
                            if (numero == 0)
                            {
                                if (distcamara < 4000 )
                                {
                                    animations[tipoanimacion].CurrentPosition = tiempoanimacion;
                                    animationIndexanterior = animationIndex;
                                }
                            }
                        }
                    }
                }
            }
            if (dibujarAvatar)
            {
                // Wheelie in either direction lifts the model by 30 units per radian.
                if (wheelie < 0)
                {
                    alturawheel.Y = wheelie * -30;
                }
                else
                {
                    alturawheel.Y = wheelie * 30;
                }

                // During collision grace the bike shows on 2 frames out of every 4, and the avatar
                // below on 4 out of every 8.
                if (tiemposincolision % 4 < 2)
                {if(dib) dibujarbici(vista, proyeccion, menu, modelobici);}

                if (!menu)
                {
                    // The avatar scale is 65 in races and 165 in menus, matching the bike's larger
                    // menu scale in `dibujarbici`.
                    avatarRenderer.World = Matrix.CreateScale(65) * orientation * Matrix.CreateTranslation(posicioncoche + altura + posicionavatar + alturawheel);
                }
                else
                {
                    avatarRenderer.World = Matrix.CreateScale(165) * orientation * Matrix.CreateTranslation(posicioncoche + altura + posicionavatar + alturawheel);
                }
                avatarRenderer.View = vista;
                avatarRenderer.Projection = proyeccion;

                if (tiemposincolision % 8 < 4)
                {
                    if (avatarRenderer != null)
                    {
                        if (tipocarrera != 3)
                        {
                            avatarRenderer.Draw(animations[tipoanimacion]);
                        }
                        else
                        {
                            if (numero == 0)
                            {
                                avatarRenderer.Draw(animations[tipoanimacion]);
                            }
                        }

                    }
                }
            }
            // Movement over this frame, measured from the position saved by `fisica`.
            ultimomovimiento = posicioncoche - posicionanterior;
        }
        

        /// <summary>
        /// Draws the bike with every mesh's `BasicEffect` placed at the rider's pose. The bone
        /// array is sized from the first model passed in and reused on later calls. While falling,
        /// the bike is offset by `posicionbici`.
        /// </summary>
        public void dibujarbici(Matrix vista, Matrix proyeccion, bool men, Model modelousado)
        {

            if (transforms == null)
            {
                transforms = new Matrix[modelousado.Bones.Count];
            }

            modelousado.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in modelousado.Meshes)
            {
                foreach (BasicEffect efecto in mesh.Effects)
                {
                    float escala = 0.1f;
                    // Menus scale the bike by the fixed menu factor on top of the 0.1 base scale.
                    if (men) escala *=  25.384615384615384615384615384615f/10;

                    // A nonzero avatar height scales the bike in proportion to the height divided
                    // by the constant below: a height of 1.6 enlarges it by about 8%.
                    if(avatarDescription.Height == 0)
                    {
                        if (caida == 0)
                        {
                            efecto.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(escala) * orientation * Matrix.CreateTranslation(posicioncoche + altura  +alturawheel);
                        }
                        else
                        {
                            efecto.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(escala) * orientation * Matrix.CreateTranslation(posicioncoche + altura + posicionbici + alturawheel);
                        }
                    }
                    else
                    {
                        if (caida == 0)
                        {
                            efecto.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(escala* avatarDescription.Height/1.481991f) * orientation * Matrix.CreateTranslation(posicioncoche + altura + alturawheel);
                        }
                        else
                        {
                            efecto.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(escala * avatarDescription.Height/1.481991f) * orientation * Matrix.CreateTranslation(posicioncoche + altura + posicionbici + alturawheel);
                        }
                    }
                    
                    efecto.View = vista;
                    efecto.Projection = proyeccion;
                    // Default lighting is enabled for each effect on every draw.
                    efecto.PreferPerPixelLighting = true;
                    efecto.EnableDefaultLighting();
                }
                mesh.Draw();
            }

            return;
        }



        /// <summary>
        /// Applies an avatar received as bytes. An invalid description is ignored. A valid,
        /// different one disposes the old renderer, replaces it, and marks the avatar as received.
        /// </summary>
        public void iniciaravatar(byte[] descr)
        {
            AvatarDescription des = new AvatarDescription(descr);

            if (des.IsValid)
            {
                if (avatarDescription != des)
                {
                    avatarDescription = des;
                    if (avatarRenderer != null) avatarRenderer.Dispose();
                    avatarRenderer = new AvatarRenderer(avatarDescription);
                    avatarrecibido = true;
                }
            }
        }


        public void prediccion()
        {

        }
    }



}
