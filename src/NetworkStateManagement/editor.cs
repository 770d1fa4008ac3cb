/*
 * Lets one gamepad player build, shape, decorate, save and load a course. The course is two edge
 * lists, izquierda and derecha, that grow at index 0; a terrain type list and five marker lists
 * are kept at the same length and order. Update reads the pad once per frame and acts by mode: 0
 * builds, 1 sets sky, grass, forest and circuit style, 2 sculpts hillsides and toggles props, and
 * 3 saves and loads. oldpad1 turns held buttons into single presses. Every change to the course or
 * its style calls calculararboles, which rebuilds the terrain rows, collision data, lakes and all
 * instanced scenery. Draw renders the sky, terrain, water and the instances in a window of points
 * around poseditor, then the text for the current mode.
 */
#region Using Statements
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
using MTDF2;

using EasyStorage; using System.IO.IsolatedStorage; using Microsoft.Xna.Framework.Storage; using System.IO; using System.Xml.Serialization; using System.Xml; using InstancedModelSample; using carrera;
#endregion

namespace NetworkStateManagement 
{
    public class editor : GameScreen
    {
        /// <summary>
        /// Height offsets from sculpting, one per terrain vertex in posiciones order, ten per row.
        /// calculararboles adds them back after it regenerates posiciones. The save keeps only the
        /// entries whose Y is not 0, as index and value pairs.
        /// </summary>
        private List<Vector3> posicionesterrenocambio = new List<Vector3>();
        /// <summary>
        /// Tree markers for each course point. -10 means empty; any other value turns the marker
        /// on. Draw places a marker at its list index, as the race does.
        /// </summary>
        private List<int> parbol = new List<int>();
        /// <summary>
        /// Trunk markers follow the same rule as parbol, as do jumps and ramps below: one entry per
        /// course point, with -10 meaning empty. This class only tests an entry against -10. The
        /// stored value is the point's own index after a toggle in mode 2, and Count minus index
        /// after a load.
        /// </summary>
        private List<int> ptronco = new List<int>();
        private List<int> psalto = new List<int>();
        /// <summary>
        /// Sideways place of each tree marker, taken from the negated left stick X at toggle time,
        /// so it lies in -1..1, or -10 when empty. Draw maps it to (f+1)/2 between the left and
        /// right edges: -1 lands on the left edge, 0 in the middle and 1 on the right.
        /// </summary>
        private List<float> farbol = new List<float>();
        private List<int> prampa = new List<int>();
        /// <summary>
        /// Terrain type per course point, an index into terrenos, kept parallel to izquierda. New
        /// points get terrenoselecciondado. The scenery rebuild reads it for tunnels (1), side
        /// rocks (2, 3, 4, 6) and open field (5).
        /// </summary>
        private List<int> tipoterreno = new List<int>();
        /// <summary>
        /// Terrain type given to newly built points. B steps it up and X steps it down, wrapping
        /// within terrenos.
        /// </summary>
        private int terrenoselecciondado = 0;
        private int previo = 0;
        
        /// <summary>
        /// Bloom post-process. Draw renders all the 3D work between its BeginDraw and Draw calls.
        /// </summary>
        BloomPostprocess.BloomComponent bloom;
        /// <summary>
        /// Terrain mesh built from posiciones. It is reloaded after every rebuild, and every frame
        /// in mode 2.
        /// </summary>
        terreno terreno = new terreno();
        /// <summary>
        /// Left road edge, one point per course segment. Index 0 is the head where new segments are
        /// inserted, and higher indexes lie further back. derecha, tipoterreno and the marker lists
        /// must keep the same length so that one index means one point in all of them.
        /// </summary>
        List<Vector3> izquierda = new List<Vector3>();
        List<Vector3> derecha = new List<Vector3>();
        
        /// <summary>
        /// Terrain vertices in rows of ten: four left hillside points from far to near, then the
        /// left and right road edges, then four right hillside points from near to far.
        /// calculararboles appends the rows starting at the tail of the course and ending near the
        /// head.
        /// </summary>
        List<Vector3> posiciones = new List<Vector3>();
        
        /// <summary>
        /// Marker models drawn in mode 2 for the tree, ramp, trunk and jump markers, in that order.
        /// </summary>
        Model ed1, ed2, ed3, ed4;
        /// <summary>
        /// Camera yaw in radians, turned by the right stick X. Building steers new segments toward
        /// it. The start value π rotates Forward (-Z) to +Z, away from the initial points.
        /// </summary>
        float roteditor = MathHelper.Pi;
        float angulo = MathHelper.Pi;
        /// <summary>
        /// Heading of the last built segment. The next heading may differ from it by at most 0.3
        /// rad.
        /// </summary>
        float anguloanterior = MathHelper.Pi;
        /// <summary>
        /// Height step of the last built segment. The next step may differ from it by at most 20
        /// units.
        /// </summary>
        float alturaanterior = 0;
        /// <summary>
        /// Index of the course point the camera stands on. Modes 0 and 2 clamp it. The camera also
        /// reads point poseditor - 1, so it must stay at least 1.
        /// </summary>
        int poseditor = 150;
        Random random = new Random();
        /// <summary>
        /// Running sum of right-trigger values since the last built segment. A segment is built
        /// once the sum exceeds 3.
        /// </summary>
        float margenmov = 0;
        /// <summary>
        /// Road width. Each new right edge point is placed this far from the left one, at right
        /// angles to the heading.
        /// </summary>
        int anchura = 1000;
        /// <summary>
        /// Bank amount, clamped to ±500 when building. It lowers the new left point and raises the
        /// new right point by this much.
        /// </summary>
        float peralte = 0;
        float peralteanterior = 0;
        /// <summary>
        /// Index into niveles of the track that Start loads.
        /// </summary>
        int select = 0;
        /// <summary>
        /// Editor mode, 0 to 3, stepped by Y: build, style options, sculpt and props, then save and
        /// load.
        /// </summary>
        int menu = 0;
        int posmenu = 0;
        /// <summary>
        /// Sky runs 1..4 and picks the cube map sunsetN. Grass runs 0..2, and forest and circuit
        /// run 0..4. All four wrap in mode 1 and are saved with the track.
        /// </summary>
        int tipocielo = 1;
        int tipohierba = 0;
        int tipobosque = 0;
        int tipocircuito = 0;
        /// <summary>
        /// Row labels for mode 1, in the order posmenu indexes them.
        /// </summary>
        String[] opciones = { "Sky", "grass", "forest type", "circuit type" };
        /// <summary>
        /// Terrain type names shown in mode 0. The position of each name is its tipoterreno value.
        /// </summary>
        String[] terrenos = { "Forest", "Tunnel", "Left rocks", "Right rocks", "Rocks both sides", "Field", "RockField",
                "Bridge","Lake","campohelechos", };
        /// <summary>
        /// Chooses which hillside seed the shoulder buttons change: true for terizq, false for
        /// terder.
        /// </summary>
        Boolean lado = true;
        ContentManager content;
        SpriteBatch spriteBatch;
        Matrix vista;
        Matrix proyeccion;
        /// <summary>
        /// Pad state this frame and last frame. A button counts as pressed only when it is down now
        /// and was up before.
        /// </summary>
        GamePadState pad1;
        GamePadState oldpad1;
        Model SkySphere;
        Effect SkySphereEffect;
        /// <summary>
        /// Full paths of the .ter files in path. The list is read at load and read again after each
        /// save.
        /// </summary>
        string[] niveles;
        string path;
        /// <summary>
        /// Seeds for the left and right hillside height walks. Both start random in 0..999, and
        /// each shoulder press moves one of them by 1, which gives a different hill profile.
        /// </summary>
        int terizq;
        int terder;
        Random aleatoriolados = new Random();
        /// <summary>
        /// For each course point, visited from the tail toward the head, the number of terrain rows
        /// made before it. Mode 2 uses it to find the terrain row at the camera.
        /// </summary>
        List<int> puntoterreno = new List<int>();
        /// <summary>
        /// Prop instances per model slot 0..6, matching Modelinstanced. instancedModel only
        /// supplies the slot count.
        /// </summary>
        private List<Edificios>[] instances = new List<Edificios>[7];
        private Edificios[] instancedModel = new Edificios[7];
        private Model[] Modelinstanced = new Model[7];
        /// <summary>
        /// For each slot, the running instance count after each course point. Draw takes two
        /// entries as the first and end index of the instances that belong to a window of points.
        /// </summary>
        private List<int>[] objetos = new List<int>[7];
        /// <summary>
        /// Instances for the 20 Modelinstancedarbol slots. Slots 0..10 are chosen by the tipoarbol
        /// bands, 11..17 hold rocks and ground plants, and 18 holds the edge barriers.
        /// </summary>
        private List<Edificios>[] arboles = new List<Edificios>[20];
        private Model[] Modelinstancedarbol = new Model[20];
        private List<int>[] objetosarbol = new List<int>[20];
        int[] ordenarboles = new int[11];
        Boolean[] ordeninterno = new Boolean[11];
        List<int> listaarboles = new List<int>();
        /// <summary>
        /// One growable instance buffer per draw slot: 0..6 for Modelinstanced and 7..26 for
        /// Modelinstancedarbol, which Draw passes as its slot plus 7.
        /// </summary>
        private DynamicVertexBuffer[] instanceVertexBuffer = new DynamicVertexBuffer[27];
        /// <summary>
        /// Per-instance vertex layout: the four rows of a world matrix as Vector4s, 16 bytes apart
        /// and 64 bytes per instance, tagged as blend weights 0..3 for the instancing shader.
        /// </summary>
        private static VertexDeclaration instanceVertexDeclaration = new VertexDeclaration(
        new VertexElement(0,VertexElementFormat.Vector4,VertexElementUsage.BlendWeight, 0),
        new VertexElement(4 * 4, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
        new VertexElement(2 * 4 * 4, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
        new VertexElement(3 * 4 * 4, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3));
        /// <summary>
        /// Scratch arrays that Draw resizes every frame to the number of visible instances before
        /// uploading them.
        /// </summary>
        Matrix[] instanceTransforms;
        Matrix[] instanceTransformsarbol;
        Matrix[] instancedModelBones;
        /// <summary>
        /// Collision data rebuilt by calculararboles. It holds the left and right edge polys, a
        /// heading angle and a road direction for each point except the last.
        /// </summary>
        carrera.colisiones colision = new carrera.colisiones();
        /// <summary>
        /// One water surface per lake found by the rebuild. Update and Draw walk all of them.
        /// </summary>
        WaterI[] water;

        /// <summary>
        /// Cumulative thresholds on tipoarbol (0..100) for the 11 tree types. seleccion sets them.
        /// </summary>
        private int densidadtipo1 = 0;
        private int densidadtipo2 = 0;
        private int densidadtipo3 = 0;
        private int densidadtipo4 = 0;
        private int densidadtipo5 = 0;
        private int densidadtipo6 = 0;
        private int densidadtipo7 = 0;
        private int densidadtipo8 = 0;
        private int densidadtipo9 = 0;
        private int densidadtipo10 = 0;
        private int densidadtipo11 = 0;
        /// <summary>
        /// Thresholds out of 32000 for ground scatter: below plantas1 come flowers or bushes, then
        /// ferns up to helechos1, then two rock kinds. seleccion sets them.
        /// </summary>
        private int plantas1 = 2100;
        private int helechos1 = 3150;
        private int rocas1 = 3310;
        private int rocas2 = 3470;
        /// <summary>
        /// Percentage of points and number of stretches for each region kind. seleccion sets them
        /// from tipocircuito, and the region loop in calculararboles counts the number fields down.
        /// </summary>
        private int densidadtunel = 5;
        private int densidadrocasIzq = 10;
        private int densidadrocasDer = 10;
        private int densidadrocasdoslados = 20;
        private int densidadprado = 10;
        private int numerotunel = 2;
        private int numerorocasIzq = 5;
        private int numerorocasDer = 5;
        private int numerorocasdoslados = 5;
        private int numeroprado = 5;
        /// <summary>
        /// One flag per point visited by the prop loop, telling whether that point is in a tunnel.
        /// </summary>
        private List<bool> listatunel = new List<bool>();
        /// <summary>
        /// Collision objects for flags and scattered rocks, filled during the scenery rebuild.
        /// </summary>
        private InstancedModelSample.objetos Colisionobjetos = new InstancedModelSample.objetos();

        public override void LoadContent()
        {
            // Content comes from a ContentManager owned by this screen. It is made only once, even
            // if LoadContent runs again.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            terizq = aleatoriolados.Next(0, 1000);
            terder = aleatoriolados.Next(0, 1000);
            for (int i = 0; i < instancedModel.Length; i++)
            {
                instances[i] = new List<Edificios>();            
            }
            for (int i = 0; i < arboles.Length; i++)
            {
                arboles[i] = new List<Edificios>();
            }
            for (int i = 0; i < objetos.Length; i++)
            {
                objetos[i] = new List<int>();
            }
            for (int i = 0; i < objetosarbol.Length; i++)
            {
                objetosarbol[i] = new List<int>();
            }
            bloom = new BloomPostprocess.BloomComponent(ScreenManager.Game);
            bloom.Settings = BloomPostprocess.BloomSettings.PresetSettings[6];
            bloom.Initialize();



            ed1 = content.Load<Model>("editor//arboled");
            ed2 = content.Load<Model>("editor//rampaed");
            ed3 = content.Load<Model>("editor//troncoed");
            ed4 = content.Load<Model>("editor//salto");

            // These slot numbers are the ones calculararboles fills: 1 flags, 3 side rocks, 4 and
            // 6 tunnel pieces, and 5 trunk bases.
            Modelinstanced[0] = content.Load<Model>("edificios//rampa");
            Modelinstanced[1] = content.Load<Model>("edificios//banderas");
            Modelinstanced[2] = content.Load<Model>("edificios//arbolcaido");
            Modelinstanced[3] = content.Load<Model>("edificios//rocas");
            Modelinstanced[4] = content.Load<Model>("edificios//tunel");
            Modelinstanced[5] = content.Load<Model>("edificios//troncobase");
            Modelinstanced[6] = content.Load<Model>("edificios//tunelroca");
            // Tree slots 0..10 match the tipoarbol bands. Slots 11..19 hold two rocks, the ground
            // plants, the edge barrier and a jump model.
            Modelinstancedarbol[0] = content.Load<Model>("edificios//tree1");
            Modelinstancedarbol[1] = content.Load<Model>("edificios//tree2");
            Modelinstancedarbol[2] = content.Load<Model>("edificios//tree3");
            Modelinstancedarbol[3] = content.Load<Model>("edificios//tree4");
            Modelinstancedarbol[4] = content.Load<Model>("edificios//tree5");
            Modelinstancedarbol[5] = content.Load<Model>("edificios//tree6");
            Modelinstancedarbol[6] = content.Load<Model>("edificios//tree7");
            Modelinstancedarbol[7] = content.Load<Model>("edificios//arbol3d");
            Modelinstancedarbol[8] = content.Load<Model>("edificios//arbol3d2");
            Modelinstancedarbol[9] = content.Load<Model>("edificios//tree8");
            Modelinstancedarbol[10] = content.Load<Model>("edificios//arbolseco");
            Modelinstancedarbol[11] = content.Load<Model>("edificios//roca");
            Modelinstancedarbol[12] = content.Load<Model>("edificios//roca2");
            Modelinstancedarbol[13] = content.Load<Model>("edificios//flor1");
            Modelinstancedarbol[14] = content.Load<Model>("edificios//flor2");
            Modelinstancedarbol[15] = content.Load<Model>("edificios//planta3");
            Modelinstancedarbol[16] = content.Load<Model>("edificios//arbustos2");
            Modelinstancedarbol[17] = content.Load<Model>("edificios//arbustos");
            Modelinstancedarbol[18] = content.Load<Model>("edificios//barrerab");
            Modelinstancedarbol[19] = content.Load<Model>("edificios//salto");
            // Saved tracks live in a fixed subfolder of the working directory, made here if it
            // does not exist yet.
            path = Directory.GetCurrentDirectory() + "/270512";
            // CreateDirectory does nothing when the folder already exists, so the listing below
            // always has a folder to read.
            Directory.CreateDirectory(path);
            niveles = Directory.GetFileSystemEntries(path, "*.ter");

            float altura = 0; float objetivo = 0;
            // Builds the 300-point starting course. With i running from 300 down to 1, index 0
            // sits at z 0 and y 45000, and each later index is 500 further along -Z and 1 unit
            // higher, ending at z -149500 and y 45299. Every point gets terrain type 0 and empty
            // markers, so all the parallel lists start at the same length.
            for (int i = 300; i > 0; i--)
            {
                if (altura == objetivo)
                {
                    int tirada = random.Next(0, 25);
                    if (tirada == 0)
                    {
                        objetivo = 0;
                        objetivo *= 100;
                    }
                }
                else if (altura < objetivo)
                {
                    altura += 100;
                }
                else
                {
                    altura -= 100;
                }
                // The edges sit at x -500 and +500, half the road width on each side of the centre
                // line.
                izquierda.Add(new Vector3(-anchura / 2, 45000+(300-i), -150000 + (500 * i)));
                derecha.Add(new Vector3(anchura / 2, 45000 + (300 - i), -150000 + (500 * i)));
                tipoterreno.Add(0);
                parbol.Add(-10); farbol.Add(-10); prampa.Add(-10); ptronco.Add(-10);
                psalto.Add(-10);
            }


            // First full rebuild of terrain, collision and scenery for the starting course.
            calculararboles();
           


            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);



            SkySphereEffect = content.Load<Effect>("SkySphere");
            TextureCube t = content.Load<TextureCube>("sunset3");

            // Load the SkySphere Model
            SkySphere = content.Load<Model>("SphereHighPoly");

            // Set the Effect parameters
            SkySphereEffect.Parameters["ViewMatrix"].SetValue(vista);
            SkySphereEffect.Parameters["ProjectionMatrix"].SetValue(proyeccion);
            SkySphereEffect.Parameters["SkyboxTexture"].SetValue(t);

            // set the Model effect to the loaded effect
            foreach (ModelMesh mesh in SkySphere.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                    part.Effect = SkySphereEffect;

        }
        public override void UnloadContent()
        {
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Reads player one's pad once. Every mode below works from this snapshot.
            pad1 = GamePad.GetState(PlayerIndex.One);
            angulo += pad1.ThumbSticks.Left.X / -10;
            if (menu == 0)
            {
                if (pad1.Triggers.Right > .2f)
                {
                    // At full trigger the sum goes 1, 2, 3, 4, so the first segment is built on
                    // the fifth frame and one more every four frames after that.
                    if (margenmov > 3)
                    {
                        // The new heading follows the camera yaw but turns at most 0.3 rad per
                        // segment. From 3.14 toward a yaw of 4.14, the next headings are 3.44,
                        // 3.74, 4.04 and then 4.14.
                        float angulonuevo = roteditor;
                        angulonuevo = MathHelper.Clamp(angulonuevo, anguloanterior - .3f, anguloanterior + .3f);
                        if (peralte > 500)
                        {
                            peralte = 500;
                        }
                        else if (peralte < -500)
                        {
                            peralte = -500;
                        }
                        anguloanterior = angulonuevo;
                        // The right stick Y sets a height step of up to ±250 per segment, reached
                        // 20 units per segment. From 0 with the stick fully up, the steps go 20,
                        // 40, ... 240, then 250 on the thirteenth segment.
                        float alturanueva = 250 * pad1.ThumbSticks.Right.Y;
                        alturanueva = MathHelper.Clamp(alturanueva, alturaanterior - 20, alturaanterior + 20);
                        alturaanterior = alturanueva;
                        // The new head's left point is 600 units from the old head along the
                        // heading, raised by the height step and lowered by the bank.
                        izquierda.Insert(0, izquierda[0] +
                Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(angulonuevo)) * 600
                            + new Vector3(0, alturanueva - peralte, 0));

                        // The right point is built from the new left point, because izquierda[0]
                        // is already the inserted one. It is one road width along the heading
                        // turned by π/2; for the starting heading π that direction is +X, the same
                        // side as the first right edge.
                        derecha.Insert(0, izquierda[0] +
                            Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(angulonuevo + MathHelper.PiOver2))
                            * (anchura) + new Vector3(0, alturanueva + peralte, 0));
                        tipoterreno.Insert(0, terrenoselecciondado);
                        // So must the marker lists, so each marker keeps to its point.
                        parbol.Insert(0, -10); farbol.Insert(0, -10); prampa.Insert(0, -10);
                        ptronco.Insert(0, -10); psalto.Insert(0, -10);
                        // Rebuilds all terrain and scenery for the longer course, once per added
                        // segment.
                        calculararboles();
                        // Inserting at 0 moves every old point up one index, so this decrement
                        // shifts the view two points toward the head. Repeated building brings the
                        // camera down to the floor of 10 set below.
                        poseditor--;
                        margenmov = 0;
                    }
                    // The trigger value is added after the test, which produces the four-frame
                    // rhythm traced above.
                    margenmov += pad1.Triggers.Right;
                }
                // Holding the left trigger removes one head segment per frame, not once per press.
                // It stops at 100 points, the least that mode 2's 50-point margins need.
                if (pad1.Triggers.Left > .5f && izquierda.Count > 100)
                {
                    // RemoveAt(0) moves every remaining point down one index, so this decrement
                    // keeps the camera on the same point. anguloanterior is reset to the camera
                    // yaw, so the removed segment's heading no longer limits the next one.
                    poseditor--;
                    anguloanterior = roteditor;
                    izquierda.RemoveAt(0);
                    derecha.RemoveAt(0);
                    tipoterreno.RemoveAt(0);
                    parbol.RemoveAt(0); farbol.RemoveAt(0); prampa.RemoveAt(0); ptronco.RemoveAt(0);
                    psalto.RemoveAt(0);
                    calculararboles();
             
                }
                // B and X step the type for new points once per press. The two checks below wrap
                // it within terrenos.
                if (pad1.IsButtonDown(Buttons.B) && oldpad1.IsButtonUp(Buttons.B))
                {
                    terrenoselecciondado++;
                }
                if (pad1.IsButtonDown(Buttons.X) && oldpad1.IsButtonUp(Buttons.X))
                {
                    terrenoselecciondado--;
                }
                if (terrenoselecciondado < 0) terrenoselecciondado = terrenos.Length - 1;
                if (terrenoselecciondado > terrenos.Length - 1) terrenoselecciondado = 0;
                // The D-pad sides pick which seed the shoulder buttons change. These checks act
                // while the button is held, not once per press.
                if (pad1.IsButtonDown(Buttons.DPadLeft))
                {
                    lado = false;
                }
                if (pad1.IsButtonDown(Buttons.DPadRight))
                {
                    lado = true;
                }
                // Each shoulder press moves the chosen seed by 1 and rebuilds, so the hillside
                // heights on that side are regenerated from the new seed.
                if (pad1.IsButtonDown(Buttons.LeftShoulder) && oldpad1.IsButtonUp(Buttons.LeftShoulder))
                {
                    if (lado) { terizq--; } else
                    { terder--; }
                    calculararboles();
                }
                if (pad1.IsButtonDown(Buttons.RightShoulder) && oldpad1.IsButtonUp(Buttons.RightShoulder))
                {
                    if (lado) { terizq++; } else { terder++; }
                    calculararboles();
                }
                // Up and down move the camera one point per frame while held.
                if (pad1.IsButtonDown(Buttons.DPadUp))
                {
                    poseditor--;

                }
                if (pad1.IsButtonDown(Buttons.DPadDown))
                {
                    poseditor++;
                }
                // The camera stays between point 10 and the last point. The low bound keeps
                // poseditor - 1 valid for the view.
                if (poseditor > izquierda.Count - 1)
                {
                    poseditor = izquierda.Count - 1;
                }
                if (poseditor<10)
                poseditor = 10;
            }
            else if (menu == 1)
            {
                // Up and down move the highlighted row once per press. The checks at the end of
                // this mode wrap it.
                if (pad1.IsButtonDown(Buttons.DPadDown) && oldpad1.IsButtonUp(Buttons.DPadDown))
                {
                    posmenu++;
                }

                if (pad1.IsButtonDown(Buttons.DPadUp) && oldpad1.IsButtonUp(Buttons.DPadUp))
                {
                    posmenu--;

                }
                if (pad1.IsButtonDown(Buttons.DPadRight) && oldpad1.IsButtonUp(Buttons.DPadRight))
                {
                    if (posmenu == 0)
                    {
                        // Right steps the sky through 1..4 and swaps in the matching sunset cube
                        // map, loaded through the content manager.
                        tipocielo++;
                        if (tipocielo > 4) tipocielo = 1;
                        TextureCube t = content.Load<TextureCube>("sunset" + Convert.ToString(tipocielo));
                        // Set the Effect parameters
                        SkySphereEffect.Parameters["SkyboxTexture"].SetValue(t);

                    }
                    else if (posmenu == 1)
                    {
                        tipohierba++;
                        if (tipohierba > 2) tipohierba = 0;
                        // A grass change only re-creates the terrain effect with the new grass
                        // index. The mesh itself is not rebuilt.
                        terreno.InitializeEffect(content, tipohierba,ScreenManager.GraphicsDevice);
                    }
                    else if (posmenu == 2)
                    {
                        // Forest and circuit changes alter seleccion's thresholds, so the whole
                        // scenery is rebuilt.
                        tipobosque++;
                        if (tipobosque > 4) tipobosque = 0;
                        calculararboles();
                    }
                    else if (posmenu == 3)
                    {
                        tipocircuito++;
                        if (tipocircuito > 4) tipocircuito = 0;
                        calculararboles();                        
                    }
      
                }
                // Left mirrors the right-press handling above, wrapping the other way.
                if (pad1.IsButtonDown(Buttons.DPadLeft) && oldpad1.IsButtonUp(Buttons.DPadLeft))
                {

                    if (posmenu == 0)
                    {
                        tipocielo--;
                        if (tipocielo < 1) tipocielo = 4;
                        TextureCube t = content.Load<TextureCube>("sunset" + Convert.ToString(tipocielo));
                        // Set the Effect parameters
                        SkySphereEffect.Parameters["SkyboxTexture"].SetValue(t);
                    }
                    else if (posmenu == 1)
                    {
                        tipohierba--;
                        if (tipohierba < 0) tipohierba = 2;
                        terreno.InitializeEffect(content, tipohierba, ScreenManager.GraphicsDevice);
                   }
                    else if (posmenu == 2)
                    {
                        tipobosque--;
                        if (tipobosque < 0) tipobosque = 4;
                        calculararboles();
                    }
                    else if (posmenu == 3)
                    {
                        tipocircuito--;
                        if (tipocircuito < 0) tipocircuito = 4;
                        calculararboles();
                     

                    }
                
                }
                // Wraps the highlighted row after both presses have been handled.
                if (posmenu > opciones.Length - 1) posmenu = 0;
                if (posmenu < 0) posmenu = opciones.Length - 1;
            }

            else if (menu == 2)
            {
                // Moves the camera one point per frame while held, as in mode 0.
                if (pad1.IsButtonDown(Buttons.DPadUp))
                {
                    poseditor--;

                }
                if (pad1.IsButtonDown(Buttons.DPadDown))
                {
                    poseditor++;
                }
                // Clamped to 50..Count-50, which keeps the marker index poseditor + 5 inside the
                // lists.
                if (poseditor > izquierda.Count - 50)
                {
                    poseditor = izquierda.Count - 50;
                }
               if (poseditor<50)
               poseditor = 50;

               // Finds the terrain row near the camera. With 300 points and poseditor 60, this
               // reads entry 240, recorded when the rebuild visited point 59, which holds the
               // index of the row made at or after that point.
               int ptofondo = puntoterreno[izquierda.Count - poseditor];

                // The yaw is also turned after the mode handling, so in this mode the right stick
                // turns the camera at twice the rate.
                roteditor += pad1.ThumbSticks.Right.X / -10;       
         
                // X toggles a tree marker five points past the camera, storing the current negated
                // left stick X as its sideways place. A second press clears both values back to
                // -10.
                if (pad1.IsButtonDown(Buttons.X) && oldpad1.IsButtonUp(Buttons.X))
                {
                    if (parbol[poseditor + 5] == -10)
                    {
                        farbol[poseditor + 5] = -pad1.ThumbSticks.Left.X;                        
                        parbol[poseditor + 5] = poseditor+5;
                    }
                    else 
                    {
                        farbol[poseditor + 5] = -10f;                        
                        parbol[poseditor + 5] = -10; 
                    }
                }
                // A toggles a ramp, B a trunk and the right shoulder a jump, all at the same point
                // as the tree marker.
                if (pad1.IsButtonDown(Buttons.A) && oldpad1.IsButtonUp(Buttons.A))
                {
                    if (prampa[poseditor+5] == -10) prampa[poseditor+5] = poseditor+5; else { prampa[poseditor+5] = -10; }
                }
                if (pad1.IsButtonDown(Buttons.B) && oldpad1.IsButtonUp(Buttons.B))
                {
                    if (ptronco[poseditor+5] == -10) ptronco[poseditor+5] = poseditor+5; else { ptronco[poseditor+5] = -10; }
                }
                if (pad1.IsButtonDown(Buttons.RightShoulder) && oldpad1.IsButtonUp(Buttons.RightShoulder))
                {
                    if (psalto[poseditor+5] == -10) psalto[poseditor+5] = poseditor+5; else { psalto[poseditor+5] = -10; }
                }

                // Sculpts 21 rows, from ten before to ten after the camera row. A row's weight is
                // 11 minus its distance, so 11 at the centre and 1 at the ends. With a full right
                // trigger at distance 3 (weight 8), left vertices 0..3 rise by 32, 24, 16 and 8.
                // Holding the left shoulder makes every step negative.
                for (int i = -10; i < 11; i++)
                {
                    int h = i;
                    if (h < 0) h *= -1;
                    float fuerza = 4;
                    if (pad1.IsButtonDown(Buttons.LeftShoulder)) fuerza *= -1;
                    for (int j = (ptofondo+i) * 10; j < ((ptofondo+i) * 10) + 4; j++)
                    {
                        // Rows before the first one have negative indexes, and those are skipped.
                        if (j < 0) { break; }
                        posiciones[j] = posiciones[j] + new Vector3(0, pad1.Triggers.Right * fuerza * (11-h), 0);
                        // The same change goes into the offset list, so a later rebuild or a save
                        // keeps the sculpt.
                        posicionesterrenocambio[j] = posicionesterrenocambio[j] + new Vector3(0, pad1.Triggers.Right * fuerza * (11 - h), 0);
                        if (fuerza < 0) fuerza++;else fuerza--;
                      } 
                    fuerza = 1;
                    if (pad1.IsButtonDown(Buttons.LeftShoulder)) fuerza *= -1;
                    // The right side uses the left trigger, with weights growing outward: vertices
                    // 6..9 get 1, 2, 3 and 4 times the row weight.
                    for (int j = ((ptofondo+i) * 10) + 6; j < ((ptofondo+i) * 10) + 10; j++)
                    {
                        if (j < 0) { break; }
                        posiciones[j] = posiciones[j] + new Vector3(0, pad1.Triggers.Left * fuerza * (11 - h), 0);
                        posicionesterrenocambio[j] = posicionesterrenocambio[j] + new Vector3(0, pad1.Triggers.Left * fuerza * (11 - h), 0);
                        if (fuerza < 0) fuerza--;else fuerza++;
                    }                 
                }     
    
                // Reloads only the terrain mesh from the edited vertices, every frame in this
                // mode, using the screen manager's grass type. Props and collision are not
                // recomputed.
                terreno.LoadContent(content, ScreenManager.GraphicsDevice, posiciones, ScreenManager.tipohierba,null);

            }
            else if (menu == 3)
            {
                if (pad1.IsButtonDown(Buttons.A) && oldpad1.IsButtonUp(Buttons.A))
                {

                    // The on-screen keyboard opens only when the Guide is not already showing, and
                    // its result arrives in GetTypedChars. The default name is "track" plus one
                    // more than the number of saved tracks, for example track3 when two files
                    // exist.
                    if (!Guide.IsVisible) 
                    { 
                        string nuevonivel = "track" + Convert.ToString(niveles.Length + 1);
                        Guide.BeginShowKeyboardInput(PlayerIndex.One, nuevonivel, "Track Name", nuevonivel, GetTypedChars, null);
                    }
                }
                
                if (pad1.IsButtonDown(Buttons.Back) && oldpad1.IsButtonUp(Buttons.Back))
                {
                    // Back cycles through the saved tracks and wraps at niveles.Length. With no
                    // saved files, select stays 0.
                    select++;
                    if (select >= niveles.Length) { select = 0; }

                }
                if (pad1.IsButtonDown(Buttons.Start) && oldpad1.IsButtonUp(Buttons.Start))
                {
                    // Start loads nothing while no track is saved.
                    if (select < niveles.Length) cargar();
                }
            }
            // Y steps the mode after this frame's handling, so the new mode starts on the next
            // frame.
            if (pad1.IsButtonDown(Buttons.Y) && oldpad1.IsButtonUp(Buttons.Y))
            {
                menu++;
                if (menu > 3) { menu = 0; }
      
            }
            // Advances every lake surface, whatever the mode.
            for (int i = 0; i < water.Length; i++)
            {
                water[i].Update(gameTime);
            }
            // The snapshot is kept only after all press tests, so each test compares against the
            // previous frame.
            oldpad1 = pad1;
            roteditor += pad1.ThumbSticks.Right.X / -10;
            // The eye is 800 above the road midpoint at the camera point. It looks one unit along
            // the yaw, tilted by the right stick Y and by the height change to the point before,
            // divided by 1000.
            vista = Matrix.CreateLookAt(new Vector3(0, 800, 0) + (izquierda[poseditor] + derecha[poseditor]) / 2, 
                new Vector3(0, 800 + (pad1.ThumbSticks.Right.Y), 0) + (izquierda[poseditor] + derecha[poseditor]) / 2 + Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(roteditor))
                + new Vector3(0,(izquierda[poseditor].Y-izquierda[poseditor-1].Y)/1000,0), Vector3.Up);
            // On tunnel points the eye drops to 200 above the road and the stick tilt is left out.
            if (tipoterreno[poseditor] == 1)
            {

                vista = Matrix.CreateLookAt(new Vector3(0, 200, 0) + (izquierda[poseditor] + derecha[poseditor]) / 2,
                    new Vector3(0, 200, 0) + (izquierda[poseditor] + derecha[poseditor]) / 2 + Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(roteditor))
                    + new Vector3(0, (izquierda[poseditor].Y - izquierda[poseditor - 1].Y) / 1000, 0), Vector3.Up);

            }
            // Vertical field of view π/2 ÷ 1.5, which is 60°, at 16:9, drawing from 1 to 100000
            // units. Only the backdrop model in Draw uses a farther plane.
            proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2 / 1.5f, 16.0f / 9.0f, 1f, 100000f);
        }
        /// <summary>
        /// Keyboard callback for saving. It packs the course into an OrderedItem and writes it as
        /// XML to path/name.ter.
        /// </summary>
        public void GetTypedChars(IAsyncResult result)
        {
            XmlSerializer serial = new XmlSerializer(typeof(OrderedItem));
            OrderedItem datosterreno = new OrderedItem();
            List<int> punterreno = new List<int>();
            List<float> posicterreno = new List<float>();

            List<int> puntarbol = new List<int>();
            List<float> factarbol = new List<float>();
            List<int> puntrampa = new List<int>();
            List<int> punttronco = new List<int>();
            List<int> puntsalto = new List<int>();


            // Only sculpted vertices are stored. An offset of 44 at vertex 123 becomes 123 in
            // punterreno and 44 in posicterreno, at the same list position.
            for (int j = 0; j < posicionesterrenocambio.Count; j++)
            {
                if (posicionesterrenocambio[j].Y != 0)
                {
                    punterreno.Add(j);
                    posicterreno.Add(posicionesterrenocambio[j].Y);
                }
            }
            // Markers are stored as the indexes whose entry is not -10. The tree's sideways place
            // goes into factarbol at the same list position. cargar rebuilds the full lists from
            // these indexes.
            for (int j = 0; j < parbol.Count; j++)
            {
                if (parbol[j] != -10)
                {
                    puntarbol.Add(j);
                    factarbol.Add(farbol[j]);
                }
            }
            for (int j = 0; j < prampa.Count; j++)
            {
                if (prampa[j] != -10)
                {
                    puntrampa.Add(j);
                }
            }
            for (int j = 0; j < ptronco.Count; j++)
            {
                if (ptronco[j] != -10)
                {
                    punttronco.Add(j);
                }
            }
            for (int j = 0; j < psalto.Count; j++)
            {
                if (psalto[j] != -10)
                {
                    puntsalto.Add(j);
                }
            }
            datosterreno.punterreno = punterreno;
            datosterreno.posicterreno = posicterreno;
            datosterreno.puntarbol = puntarbol;
            datosterreno.factarbol = factarbol;
            datosterreno.puntrampa = puntrampa;
            datosterreno.punttronco = punttronco;
            datosterreno.puntsalto = puntsalto;

            // The edge lists and the terrain type list are stored whole, one entry per point.
            datosterreno.izquierda = izquierda;
            datosterreno.derecha = derecha;
            // The race seeds its left side from ladoderecho and its right side from
            // ladoizquierdo, as cargar does.
            datosterreno.ladoderecho = terizq;
            datosterreno.ladoizquierdo = terder;
            datosterreno.tipohierba = tipohierba;
            datosterreno.tipocielo = tipocielo;
            datosterreno.tipocircuito = tipocircuito;
            datosterreno.tipobosque = tipobosque;
            datosterreno.tipoterreno = tipoterreno;

            // EndShowKeyboardInput returns null if the prompt was cancelled, and then nothing is
            // saved.
            string nombre = Guide.EndShowKeyboardInput(result);
            if (nombre == null) return;
            // The file goes into the fixed folder. FileMode.Create replaces an existing file of
            // the same name.
            string filename = Path.Combine(path, nombre + ".ter");


                Stream fs = new FileStream(filename, FileMode.Create);
                serial.Serialize(fs, datosterreno);
                fs.Close();
                // The list is read again so the new file can be picked with Back and loaded with
                // Start.
                path = Directory.GetCurrentDirectory() + "/270512";
                niveles = Directory.GetFileSystemEntries(path, "*.ter");
        }
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.CornflowerBlue);
            // Everything drawn up to bloom.Draw goes through the bloom component.
            bloom.BeginDraw();
            #region cielo
            // The sky gets this frame's view and projection before its meshes are drawn.
            SkySphereEffect.Parameters["ViewMatrix"].SetValue(vista);
            SkySphereEffect.Parameters["ProjectionMatrix"].SetValue(proyeccion);


            foreach (ModelMesh mesh in SkySphere.Meshes)
                mesh.Draw();
            #endregion
    
            // Draws the screen manager's terrain model at a tenth of its size, moved 100000 units
            // down, with a far plane of 20000000 so it stays visible.
            dibujarnormal(vista, Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2/1.5f, 16.0f / 9.0f, 1F, 20000000f), ScreenManager.terreno);
            
            ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
            ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;            


    
            // Base pass of the terrain mesh over all its vertices.
            terreno.Draweditor(gameTime, ScreenManager.GraphicsDevice, vista, proyeccion, Matrix.CreateTranslation(Vector3.Zero), 0, 0, posiciones.Count, 1f, true, false);
            // Draws the terrain eight more times, slightly raised each time. The offset uses i
            // before the bump and the draw uses i after it, giving pairs (offset, i) of (0, 2),
            // (1.8, 5), (3.6, 8), (5.4, 11), (7.2, 14), (9.0, 17), (10.8, 18) and (11.4, 19).
            for (int i = 0; i < 20;i++ )
            {
                Vector3 po = new Vector3(0, 0, 0);
                float vmagnitud = po.Length();
                po.Y += (0.4f * i - vmagnitud) * 1.5f;
               if (i < 18)i += 2;
                terreno.Draweditor(gameTime, ScreenManager.GraphicsDevice, vista, proyeccion, Matrix.CreateTranslation(po), i, 0, posiciones.Count, 28f, true, false);
            }
            for (int i = 0; i < water.Length; i++)
            {
                // Each lake gets the camera's distance in points from the tail, Count - poseditor.
                water[i].Draw(gameTime, vista,proyeccion, (izquierda.Count - poseditor));
            }
        

            int izqedit = 0; int derecedit = 0;
            int izqed = 0; int derecb = 0;
            // Large props and trees use the points from 30 before to 230 after the camera. Rocks,
            // plants and barriers use 110 on each side. Both windows are clamped to 0 and Count -
            // 3, the last index of the count lists, which have one entry per point except the last
            // two.
            izqedit = poseditor - 30;
            derecedit = poseditor + 230;
            if (izqedit < 0)
                izqedit = 0;
            if (derecedit > izquierda.Count - 3)
                derecedit = izquierda.Count - 3;
            izqed = poseditor - 110;
            derecb = poseditor + 110;
            if (izqed < 0)
                izqed = 0;
            if (derecb > izquierda.Count - 3)
                derecb = izquierda.Count - 3;

            // An exception anywhere in this block skips the remaining instanced draws for this
            // frame.
            try 
            {

            for (int i = 0; i < instances.Length; i++)
            {
                // The range comes from the running counts. If objetos[3] holds 12 at izqedit and
                // 40 at derecedit, 28 transforms are copied, from instances 12 to 39.
                Array.Resize<Matrix>(ref instanceTransforms,objetos[i][derecedit] - objetos[i][izqedit]);
                for (int j = objetos[i][izqedit]; j < objetos[i][derecedit]; j++)
                {
                    
                    instanceTransforms[j - objetos[i][izqedit]] = instances[i][j].Transform;
                }


                // Each model's absolute bone transforms become the World matrix of every one of
                // its instances.
                instancedModelBones =new Matrix[Modelinstanced[i].Bones.Count];
                Modelinstanced[i].CopyAbsoluteBoneTransformsTo(instancedModelBones);
                DrawModelHardwareInstancing(Modelinstanced[i], instancedModelBones, instanceTransforms, vista, proyeccion, i,1f);

            }
   // Slots 11..19 use the narrower window and are drawn at 0.8 transparency, in buffers 18..26.
   for (int i = 11;i<arboles.Length;i++)
   {
                Array.Resize<Matrix>(ref instanceTransformsarbol,objetosarbol[i][derecb] - objetosarbol[i][izqed]);
                for (int j = objetosarbol[i][izqed]; j < objetosarbol[i][derecb]; j++)
                {
                    instanceTransformsarbol[j - objetosarbol[i][izqed]] = arboles[i][j].Transform;
                }


                instancedModelBones = new Matrix[Modelinstancedarbol[i].Bones.Count];
                Modelinstancedarbol[i].CopyAbsoluteBoneTransformsTo(instancedModelBones);
                DrawModelHardwareInstancing(Modelinstancedarbol[i], instancedModelBones, instanceTransformsarbol, vista, proyeccion, i + instancedModel.Length, .8f);

            }
               
                    // Trees come last, with alpha blending and depth testing but no depth writes,
                    // and they are skipped in mode 2.
                    ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                    ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
                    if (menu != 2)
                    {
                        for (int i = 0; i < 11; i++)
                        {
                            // Slot 10 alone switches back to normal depth writes.
                            if (i == 10)
                            {
                                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

                            }

                            Array.Resize<Matrix>(ref instanceTransformsarbol, objetosarbol[i][derecedit] - objetosarbol[i][izqedit]);
                            for (int j = objetosarbol[i][izqedit]; j < objetosarbol[i][derecedit]; j++)
                            {
                                // Types 1 to 5 are turned to face the camera position and heading
                                // before their transforms are copied.
                                if (i != 0 && i < 6)
                                {
                                    arboles[i][j].billboard(new Vector3(0, 800, 0) + (izquierda[poseditor] + derecha[poseditor]) / 2, Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(roteditor)));
                                }
                                instanceTransformsarbol[j - objetosarbol[i][izqedit]] = arboles[i][j].Transform;
                            }


                            instancedModelBones = new Matrix[Modelinstancedarbol[i].Bones.Count];
                            Modelinstancedarbol[i].CopyAbsoluteBoneTransformsTo(instancedModelBones);
                            DrawModelHardwareInstancing(Modelinstancedarbol[i], instancedModelBones, instanceTransformsarbol, vista, proyeccion, i + instancedModel.Length, 1f);

                        }
                    }
            }
            catch { }
            // Finishes the bloom pass. The text below is drawn after it.
            bloom.Draw(gameTime);            




            spriteBatch.Begin();
            if (menu == 0)
            {
                // Mode 0 shows the name of the terrain type that new points will get.
                spriteBatch.DrawString(ScreenManager.Font, terrenos[terrenoselecciondado], new Vector2(100, 50), Color.Yellow);
            }
            else if (menu == 1)
            {
                for (int i = 0; i < opciones.Length; i++)
                {
                    // The highlighted row is drawn yellow and the rest aquamarine.
                    if (posmenu == i)
                    {
                        spriteBatch.DrawString(ScreenManager.Font, opciones[i], new Vector2(100, 50 + 50 * i), Color.Yellow);
                    }
                    else
                    {
                        spriteBatch.DrawString(ScreenManager.Font, opciones[i], new Vector2(100, 50 + 50 * i), Color.Aquamarine);
                    }
                }
            }
            else if (menu == 2)
            {
                // Sculpt-mode markers: each active prop is drawn at its own course point, the list
                // index, as the race places it, between the left edge (containedPolys) and right
                // edge (containedPolys2) of that point.
                for (int i = 0; i < parbol.Count; i++)
                {
                    if (parbol[i] != -10)
                    {
                        // farbol 0.5 gives a = 0.75, three quarters of the way from the left edge
                        // to the right.
                        float a = (farbol[i] + 1) / 2;
                         dibujareditor(vista, proyeccion, ed1, colision.containedPolys[i].verts + ((colision.containedPolys2[i].verts - colision.containedPolys[i].verts) * a), 0);
                    }

                }
                for (int i = 0; i < prampa.Count; i++)
                {
                    if (prampa[i] != -10)
                    {
                        dibujareditor(vista, proyeccion, ed2, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2, 0);
                    }

                }
                for (int i = 0; i < ptronco.Count; i++)
                {
                    if (ptronco[i] != -10)
                    {
                        // Trunk and jump markers are turned to the heading angle stored for their
                        // point.
                        dibujareditor(vista, proyeccion, ed3, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2, colision.angulos[i]);
                    }

                }
                for (int i = 0; i < psalto.Count; i++)
                {
                    if (psalto[i] != -10)
                    {
                        dibujareditor(vista, proyeccion, ed4, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2, colision.angulos[i]);
                    }

                }
            }
            else if (menu == 3)
            {
                // The list is shifted by 50 per step of select, so the selected entry always sits
                // at y 100 and the others stack 50 apart from it.
                for (int i = 0; i < niveles.Length; i++)
                {
                    if (i == select)
                    {
                        spriteBatch.DrawString(ScreenManager.Font, niveles[i], new Vector2(-1600 , 100 + 50 * i - (select * 50)), Color.Red);
                    }
                    else
                    {
                        spriteBatch.DrawString(ScreenManager.Font, niveles[i], new Vector2(-1600 , 100 + 50 * i - (select * 50)), Color.Aquamarine);
                    }
                }
            }
            // Shows the camera point, the point count and the number of lakes.
            spriteBatch.DrawString(ScreenManager.Font, Convert.ToString(poseditor), new Vector2(1000, 100), Color.Aquamarine);
            spriteBatch.DrawString(ScreenManager.Font, Convert.ToString(izquierda.Count), new Vector2(1000, 150), Color.Aquamarine);
            spriteBatch.DrawString(ScreenManager.Font, Convert.ToString(water.Length), new Vector2(1000, 200), Color.Aquamarine);
            spriteBatch.End();
            base.Draw(gameTime);
        }
        /// <summary>
        /// Regenerates only posiciones and the terrain mesh. It walks the points from the head
        /// toward the tail, seeds the hill walks with 1 and 2, and applies no sculpt offsets, no
        /// bridge lowering and no props. The count lists get one 0 per point, so no instanced props
        /// fall into any Draw window.
        /// </summary>
        public void calcterreno()
        {
            for (int i = 0; i < instancedModel.Length; i++)
            {
                instances[i] = new List<Edificios>();
            }
            for (int i = 0; i < arboles.Length; i++)
            {
                arboles[i] = new List<Edificios>();
            }
            for (int i = 0; i < objetos.Length; i++)
            {
                objetos[i] = new List<int>();
            }
            for ( int i = 0; i < objetosarbol.Length; i++)
            {
                objetosarbol[i] = new List<int>();
            }


            if (posiciones.Count != 0)
            {
                posiciones = new List<Vector3>();
            }
            int[] contp = new int[instances.Length];
            int[] conta = new int[arboles.Length];
            for (int i = 0; i < contp.Length; i++)
            {
                contp[i] = 0;
            }
            for (int i = 0; i < conta.Length; i++)
            {
                conta[i] = 0;
            }

            Vector3 ptoanterior = Vector3.Zero;

            Random alturabarra;
            Random factoralturabarra;
            float objetivoizq = 100;
            float alturaizq = 100;

            float objetivoder = 100;
            float alturader = 100;

            alturabarra = new Random(1);
            factoralturabarra = new Random(2);
            for (int i = 0; i < izquierda.Count; i++)
            {

                // A row is made only when the left edge is more than 1200 units from the last
                // row's point. With the starting 500-unit spacing that is every third point.
                if (Vector3.Distance(ptoanterior, izquierda[i]) > 1200)
                {
                    // Each side's height walks 100 per row toward its target. Once it arrives,
                    // each row has a 1 in 25 chance of drawing a new target from -1100 to 3000 in
                    // steps of 100.
                    if (alturaizq == objetivoizq)
                    {
                        int tirada = alturabarra.Next(0, 25);
                        if (tirada == 0)
                        {
                            objetivoizq = alturabarra.Next(-11, 31);
                            objetivoizq *= 100;
                        }
                    }
                    else if (alturaizq < objetivoizq)
                    {
                        alturaizq += 100;
                    }
                    else
                    {
                        alturaizq -= 100;
                    }
                    if (alturader == objetivoder)
                    {
                        int tirada = factoralturabarra.Next(0, 25);
                        if (tirada == 0)
                        {
                            objetivoder = factoralturabarra.Next(-11, 31);
                            objetivoder *= 100;
                        }
                    }
                    else if (alturader < objetivoder)
                    {
                        alturader += 100;
                    }
                    else
                    {
                        alturader -= 100;
                    }
                
                    ptoanterior = izquierda[i];
                    // Hillside step: 1.7 road widths outward, but at least 2600. The starting
                    // width of 1000 gives 1700, so it is raised to 2600.
                    Vector3 precalc = derecha[i] - izquierda[i];
                    precalc *= 1.7f;
                    if (precalc.Length() < 2600)
                    {
                        precalc.Normalize();
                        precalc *= 2600;
                    }


                    // Left hill points lie j^1.5 steps out: 2600, about 7354, 13510 and 20800
                    // units for j = 1..4. They rise by the height times j, except j = 4, which
                    // stays at times 3.
                    for (int j = 4; j > 0; j--)
                    {
                        Vector3 a = izquierda[i] - (precalc * (float)Math.Pow(j, 1.5)) + new Vector3(0, alturaizq * j, 0);
                        if (j == 4)
                        {
                            a = izquierda[i] - (precalc * (float)Math.Pow(j, 1.5)) + new Vector3(0, alturaizq * 3, 0);
                        }
                        posiciones.Add(a);
                    }
                    posiciones.Add(izquierda[i]);
                    posiciones.Add(derecha[i]);
                    // The right hill is placed the same way, but the height is subtracted, so a
                    // positive walk value lowers that side.
                    for (int j = 1; j < 5; j++)
                    {
                        Vector3 a = derecha[i] + (precalc * (float)Math.Pow(j, 1.5)) - new Vector3(0, alturader * j, 0);
                        if (j == 4)
                        {
                            a = derecha[i] + (precalc * (float)Math.Pow(j, 1.5)) - new Vector3(0, alturader * 3, 0);
                        }
                        posiciones.Add(a);
                    }
                }

                for (int j = 0; j < instances.Length; j++)
                {
                    objetos[j].Add(contp[j]);
                }
                for (int j = 0; j < objetosarbol.Length; j++)
                {
                    objetosarbol[j].Add(conta[j]);
                }
            }
            terreno.LoadContent(content, ScreenManager.GraphicsDevice, posiciones, tipohierba,null);
        }
        /// <summary>
        /// Full rebuild after any course or style change. It rebuilds the collision edges, region
        /// layout, terrain rows with bridge lowering, sculpt offsets and lakes, then every prop,
        /// tree, flag, barrier and ground plant, and finally reloads the terrain mesh. Its random
        /// generators get fixed seeds here, so unchanged inputs give the same placement.
        /// </summary>
        public void calculararboles()
        {
            Edificios.random =new Random(0);
            for (int i = 0; i < instancedModel.Length; i++)
            {
                instances[i] = new List<Edificios>();
            }
            for (int i = 0; i < arboles.Length; i++)
            {
                arboles[i] = new List<Edificios>();
            }
            for (int i = 0; i < objetos.Length; i++)
            {
                objetos[i] = new List<int>();
            }
            for (int i = 0; i < objetosarbol.Length; i++)
            {
                objetosarbol[i] = new List<int>();
            }

            posiciones = new List<Vector3>();
            Random random5 = new Random(0);
            random = new Random(1);

            int filaplantas = 0;

            // seleccion must run first: it sets the thresholds and region counts that the loops
            // below read, and the region loop counts the number fields down.
            seleccion();
            bool arbpos = true;
            // Race types 2 and 3 get no scattered road rocks.
            if (ScreenManager.tipocarrera == 2 || ScreenManager.tipocarrera == 3)
            {
                arbpos = false;
            }

            // One collision entry per point except the last, because each entry needs the next
            // point.
            colision = new colisiones();
            for (int i = 0; i < izquierda.Count - 1; i++)
            {
                colision.containedPolys.Add(new colisiones.Poly(izquierda[i], Vector3.Up));
                colision.containedPolys2.Add(new colisiones.Poly(derecha[i], Vector3.Up));
                float angulo = 0;
                Vector2 precalcv = new Vector2(izquierda[i].X, izquierda[i].Z);
                Vector2 precalcv2 = new Vector2(izquierda[i + 1].X, izquierda[i + 1].Z);
                Vector2 angulocircuito = (precalcv - precalcv2);
                // The heading angle is wrapped into [0, 2π). For a segment built at heading θ it
                // comes out as θ - π, so both the starting course and heading π give 0.
                angulo = (float)Math.Atan2(angulocircuito.X, angulocircuito.Y);
                if (angulo < 0) angulo += MathHelper.TwoPi;
                colision.angulos.Add(angulo);
                // Unit direction from the next point's road midpoint to this one's.
                Vector3 direccioncarretera = ((izquierda[i] + derecha[i]) / 2) - ((izquierda[i + 1] + derecha[i + 1]) / 2);
                direccioncarretera.Normalize();
                colision.carretera.Add(direccioncarretera);
            }

            #region coordenadas de cada objeto

            int[] contp = new int[instances.Length];
            int[] conta = new int[arboles.Length];


            // Each region stretch takes Count × density ÷ (100 × number) points. With circuit 1
            // and 299 entries, a tunnel stretch is 1495 ÷ 200 = 7 points, and the two together
            // take 14.
            int tunel = (colision.containedPolys.Count * densidadtunel) / (100 * numerotunel);
            int rantuneles = tunel * numerotunel;
            int[] stunel = new int[numerotunel];
            int[] rtunel = new int[numerotunel];

            int rocad = (colision.containedPolys.Count * densidadrocasDer) / (100 * numerorocasDer);
            int rarocasd = rocad * numerorocasDer;
            int[] srocasd = new int[numerorocasDer];
            int[] rrocasd = new int[numerorocasDer];

            int rocai = (colision.containedPolys.Count * densidadrocasIzq) / (100 * numerorocasIzq);
            int rarocasi = rocai * numerorocasIzq;
            int[] srocasi = new int[numerorocasIzq];
            int[] rrocasi = new int[numerorocasIzq];

            int rocas = (colision.containedPolys.Count * densidadrocasdoslados) / (100 * numerorocasdoslados);
            int rarocas = rocas * numerorocasdoslados;
            int[] srocas = new int[numerorocasdoslados];
            int[] rrocas = new int[numerorocasdoslados];


            int prado = (colision.containedPolys.Count * densidadprado) / (100 * numeroprado);
            int raprado = prado * numeroprado;
            int[] sprado = new int[numeroprado];
            int[] rprado = new int[numeroprado];

            List<Vector3> lagoderecha = new List<Vector3>();
            List<Vector3> lagoizquierda = new List<Vector3>();
            List<int> puntolagoderecha = new List<int>();
            List<int> puntolagoizquierda = new List<int>();

            int tamito = colision.containedPolys.Count;
            int espac = 0;
            // Lays out the region stretches at random. A draw below the remaining tunnel points
            // starts a tunnel at i and jumps past it, and the next bands do the same for right
            // rocks, left rocks, rocks on both sides and field. Taken stretches shrink the draw
            // range.
            for (int i = 0; i < colision.containedPolys.Count; i++)
            {
                int s = 0;
                // After a tunnel, espac is 20 and draws skip the tunnel band until the other
                // stretches have brought espac below 1.
                if (espac < 1)
                {
                    s = random.Next(0, tamito);
                }
                else
                {
                    s = random.Next(rantuneles, tamito);
                }
                if (s < rantuneles)
                {
                    stunel[numerotunel - 1] = i;//ptos aleatorios de tunel
                    rtunel[numerotunel - 1] = i + tunel;
                    i += tunel;//incremento
                    tamito -= tunel;//no disponibles a partir de ellos
                    rantuneles -= tunel;//num ptos aleatorios de tunel
                    numerotunel--;
                    espac = 20;//disponibilidad
                }
                else if (s < rantuneles + rarocasd)
                {
                    srocasd[numerorocasDer - 1] = i;//ptos aleatorios de rocasd
                    rrocasd[numerorocasDer - 1] = i + rocad;
                    i += rocad;//incremento
                    espac -= rocad;//disponibilidad
                    tamito -= rocad;//no disponibles a partir de ellos
                    rarocasd -= rocad;//num ptos aleatorios de rocasd
                    numerorocasDer--;
                }
                else if (s < rantuneles + rarocasd + rarocasi)
                {
                    srocasi[numerorocasIzq - 1] = i;//ptos aleatorios de rocasi
                    rrocasi[numerorocasIzq - 1] = i + rocai;
                    i += rocai;//incremento
                    espac -= rocai;//disponibilidad
                    tamito -= rocai;//no disponibles a partir de ellos
                    rarocasi -= rocai;//num ptos aleatorios de rocasi
                    numerorocasIzq--;
                }
                else if (s < rantuneles + rarocasd + rarocasi + rarocas)
                {
                    srocas[numerorocasdoslados - 1] = i;//ptos aleatorios de rocas
                    rrocas[numerorocasdoslados - 1] = i + rocas;
                    i += rocas;//incremento
                    espac -= rocas;//disponibilidad
                    tamito -= rocas;//no disponibles a partir de ellos
                    rarocas -= rocas;//num ptos aleatorios de rocas
                    numerorocasdoslados--;
                }
                else if (s < rantuneles + rarocasd + rarocasi + rarocas + raprado)
                {
                    sprado[numeroprado - 1] = i;//ptos aleatorios de prado
                    rprado[numeroprado - 1] = i + prado;
                    i += prado;//incremento
                    espac -= prado;//disponibilidad
                    tamito -= prado;//no disponibles a partir de ellos
                    raprado -= prado;//num ptos aleatorios de prado
                    numeroprado--;
                }


            }


            #endregion
            bool roca = false; bool roci = false; bool entunel = false; bool banderaderecha = false; bool enprado = false;
            Vector3 ptoanterior = Vector3.Zero; int indiceanterior = 0;
            Vector3 posbarreraderecha = Vector3.Zero; Vector3 posbarreraizquierda = Vector3.Zero; Vector3 posbandera = Vector3.Zero;
            int filaarboles = 0; Vector3 posarb = Vector3.Zero;
            Vector3 ptoadd;
            for (int f = 0; f < contp.Length; f++)
            {
                contp[f] = 0;
            }
            for (int f = 0; f < conta.Length; f++)
            {
                conta[f] = 0;
            }
            Vector3 posplantas = Vector3.Zero;
            float objetivoizq = 100;
            float alturaizq = 100;
            float objetivoder = 100; 
            float alturader= 100;
            // The hillside height walks are seeded from the two side seeds, so the same seeds give
            // the same hills.
            Random alturaplantas = new Random(terizq);
            Random alturaplantas2 = new Random(terder);
            puntoterreno = new List<int>();
            int separinicio = 0;
            Vector3 ajusteterreno = new Vector3(0, -1, 0);
            // Visits the points from the tail toward the head, so the rows in posiciones run in
            // that order.
            for (int i = izquierda.Count - 1; i > 0; i--)
            {
                // Bridge lowering uses the screen manager's terrain type list. When the point five
                // indexes higher is a bridge, the offset grows ×1.5 per point until it passes
                // -4000; after 21 steps it is about -4987. Once the point fifteen higher is not a
                // bridge, the offset shrinks ÷1.5 per point back toward -1. An index past the end
                // throws and leaves the offset unchanged.
                try
                {
                    if (this.ScreenManager.tipoterreno[i + 5] == 7)
                    {
                        if (ajusteterreno.Y > -4000)
                        {
                            ajusteterreno *= 1.5f;
                        }
                    }
                    else
                    {
                        if (this.ScreenManager.tipoterreno[i + 15] != 7)
                        {
                            if (ajusteterreno.Y < -1)
                            {
                                ajusteterreno /= 1.5f;
                            }
                        }
                    }
                }
                catch { }
                // Stores the row count before this point's possible row, which is the index that
                // row will get.
                puntoterreno.Add(separinicio);//guarda el puntero anterior
                
                // A new row starts when the left edge is more than 1200 units from the last row's
                // point.
                if (Vector3.Distance(posplantas, izquierda[i]) > 1200)
                {
                    separinicio++;
                    #region sumadorplantas

                    // Same height walk as in calcterreno, with targets from -1100 to 3000.
                    if (alturaizq == objetivoizq)
                    {
                        int tirada = alturaplantas.Next(0, 25);
                        if (tirada == 0)
                        {
                            objetivoizq = alturaplantas.Next(-11, 31);
                            objetivoizq *= 100;
                        }
                    }
                    else if (alturaizq < objetivoizq)
                    {
                        alturaizq += 100;
                    }
                    else
                    {
                        alturaizq -= 100;
                    }
                    if (alturader == objetivoder)
                    {
                        int tirada = alturaplantas2.Next(0, 25);
                        if (tirada == 0)
                        {
                            objetivoder = alturaplantas2.Next(-11, 31);
                            objetivoder *= 100;
                        }
                    }
                    else if (alturader < objetivoder)
                    {
                        alturader += 100;
                    }
                    else
                    {
                        alturader -= 100;
                    }
                    #endregion


                    posplantas = izquierda[i];
                    Vector3 precalc = derecha[i] - izquierda[i];
                    precalc *= 1.7f;
                    if (precalc.Length() < 2600)
                    {
                        precalc.Normalize();
                        precalc *= 2600;
                    }
                    #region desdobladora y creadora de barras altas
                    // Lake edges are checked only at row points, against the screen manager's
                    // terrain types: a right edge point where type 8 begins relative to i - 1, and
                    // a left edge point where it ends relative to i + 1. An index past the end is
                    // caught.
                    try
                    {
                        if (i < izquierda.Count - 1)
                        {
                            if (i > 0)
                            {
                                if (this.ScreenManager.tipoterreno[i] == 8 && this.ScreenManager.tipoterreno[i - 1] != 8)
                                {
                                    ptoadd = derecha[i];
                                    lagoderecha.Add(ptoadd);
                                    puntolagoderecha.Add(i);
                                }
                            }
                        }
                        if (i < izquierda.Count - 1)
                        {
                            if (this.ScreenManager.tipoterreno[i + 1] != 8 && this.ScreenManager.tipoterreno[i] == 8)
                            {
                                ptoadd = izquierda[i];
                                lagoizquierda.Add(ptoadd);
                                puntolagoizquierda.Add(i);
                            }
                        }
                    }
                    catch { }
                    #endregion
    
                    #region plantas por terreno
                    // Same ten-vertex row as in calcterreno, with every vertex moved by the bridge
                    // lowering.
                    for (int j = 4; j > 0; j--)
                    {

                        Vector3 a = izquierda[i] - (precalc * (float)Math.Pow(j, 1.5)) + new Vector3(0, alturaizq * j, 0);
                        if (j == 4)
                        {
                            a = izquierda[i] - (precalc * (float)Math.Pow(j, 1.5)) + new Vector3(0, alturaizq * 3, 0);
                        }
                        posiciones.Add(a + ajusteterreno);

                    }


                    posiciones.Add(izquierda[i] + ajusteterreno);

                    posiciones.Add(derecha[i] + ajusteterreno);
                    for (int j = 1; j < 5; j++)
                    {

                        Vector3 a = derecha[i] + (precalc * (float)Math.Pow(j, 1.5)) - new Vector3(0, alturader * j, 0);
                        if (j == 4)
                        {
                            a = derecha[i] + (precalc * (float)Math.Pow(j, 1.5)) - new Vector3(0, alturader * 3, 0);
                        }
                        posiciones.Add(a + ajusteterreno);
                    }
                    #endregion
                }
            }

            // Adds one zero per new vertex, then applies the sculpt offsets by vertex index. After
            // a load the saved offsets already sit at their indexes.
            for (int i = 0; i < posiciones.Count; i++)
            {
                posicionesterrenocambio.Add(Vector3.Zero);
            }
            if (posicionesterrenocambio.Count != 0)
            {
                for (int i = 0; i < posiciones.Count; i++)
                {
                    posiciones[i] = posiciones[i] + posicionesterrenocambio[i];
                }
            }

            #region lagos
            // One water surface per lake entry. lagoizquierda and puntolagoizquierda are read at the
            // same index, which assumes each entry has a matching exit.
            water = new WaterI[lagoderecha.Count];
            for (int i = 0; i < water.Length; i++)
            {
                water[i] = new WaterI(ScreenManager.Game, "Sunset4");
                water[i].WaterAmount = 0.6f;
                water[i].WaveFrequency = 0;
                water[i].WaveAmplitude = 0;
                water[i].punto = puntolagoizquierda[i];
                water[i].DeepWaterColor = Color.SkyBlue;
                // Sky type 5 tints the lake deep and shallow colours the same.
                if (ScreenManager.tipocielo == 5)
                {
                    Color colorlago = new Color(5, 85, 105);
                    water[i].DeepWaterColor = colorlago;
                    water[i].ShallowWaterColor = colorlago;
                }
                // The water is placed at the midpoint of the lake's entry and exit points, shifted
                // by -15000 in X and Z and by -300 in Y.
                water[i].Position = new Vector3(-15000, -300, -15000) + (lagoderecha[i] + lagoizquierda[i]) / 2;
                water[i].LoadContent("sunset" + ScreenManager.tipocielo);
            }
            #endregion

            // The prop pass reseeds so its draws do not depend on the region loop above.
            random = new Random(0);
            // Starting tree band, from 0 to 100.
            int tipoarbol = random.Next(0, 101);
            // One pass per collision entry except the last, since the normal needs the next point.
            // Each pass ends by appending the running counts for Draw's windows.
            for (int i = 0; i < colision.containedPolys.Count - 1; i++)
            {
                float angulo = colision.angulos[i];
                // Surface normal from the forward and sideways edge vectors, flipped to point up.
                Vector3 normal = Vector3.Cross(colision.containedPolys[i].verts - colision.containedPolys[i + 1].verts, colision.containedPolys[i].verts - colision.containedPolys2[i].verts);
                if (normal.Y < 0) normal *= -1;
                normal.Normalize();
                bool noanadirlado = true;

                #region tuneles
                // Tunnel points get both tunnel models at the road midpoint. Next(0, 2) gives 0 or
                // 1, which picks the yaw, turned by π or not.
                if (tipoterreno[i] == 1)
                {
                    Vector3 centro = (colision.containedPolys[i].verts + colision.containedPolys2[i].verts) / 2;
                    // Piece length is three quarters of the distance to the next left edge point.
                    float largo = Vector3.Distance(colision.containedPolys[i].verts, colision.containedPolys[i + 1].verts) * 0.75f;
                    int tipotunel = random.Next(0, 2);
                    if (tipotunel == 0)
                    {
                        instances[4].Add(new Edificios(centro, angulo + MathHelper.Pi, largo, normal));
                        contp[4]++;
                        instances[6].Add(new Edificios(centro, angulo + MathHelper.Pi, largo, normal));
                        contp[6] += 1;
                    }
                    else if (tipotunel == 1)
                    {
                        instances[4].Add(new Edificios(centro, angulo, largo, normal));
                        contp[4]++;
                        instances[6].Add(new Edificios(centro, angulo, largo, normal));
                        contp[6] += 1;
                    }
                    else if (tipotunel == 2)
                    {
                        instances[4].Add(new Edificios(centro, angulo + MathHelper.Pi, largo, normal));
                        contp[4]++;
                    }
                    listatunel.Add(true);
                    entunel = true;
                    noanadirlado = false;
                }
                if (noanadirlado)
                {
                    listatunel.Add(false);
                    entunel = false;
                }
                #endregion

                #region rocas
                noanadirlado = true;
                // Side rocks are spaced about 1200 units apart. They take terrain vertex 3 (left
                // side) or 6 (right side) of the row found through filaarboles, counted back from
                // the end of posiciones.
                if (Vector3.Distance(posarb, colision.containedPolys2[i].verts) > 1200)
                {
                    if (tipoterreno[i] == 3)
                    {
                        instances[3].Add(new Edificios(posiciones[posiciones.Count - 1 - (filaarboles * 10) - 6], 100));
                        contp[3]++;
                        noanadirlado = false;
                        roca = true;
                    }
                    if (noanadirlado)
                    {
                        roca = false;
                    }

                    noanadirlado = true;
                    if (tipoterreno[i] == 2)
                    {
                        instances[3].Add(new Edificios(posiciones[posiciones.Count - 1 - (filaarboles * 10) - 3], 100));
                        contp[3]++;
                        noanadirlado = false;
                        roci = true;
                    }
                    if (noanadirlado)
                    {
                        roci = false;
                    }

                    if (tipoterreno[i] == 4)
                    {
                        instances[3].Add(new Edificios(posiciones[posiciones.Count - 1 - (filaarboles * 10) - 3], 100));
                        contp[3]++;
                        instances[3].Add(new Edificios(posiciones[posiciones.Count - 1 - (filaarboles * 10) - 6], 100));
                        contp[3] += 1;
                        noanadirlado = false;
                        roci = true;
                        roca = true;
                    }
                    // Rock field places rocks on both sides, as type 4 does, but passes 102
                    // instead of 100.
                    if (tipoterreno[i] == 6)
                    {
                        instances[3].Add(new Edificios(posiciones[posiciones.Count - 1 - (filaarboles * 10) - 3], 102));
                        contp[3]++;
                        instances[3].Add(new Edificios(posiciones[posiciones.Count - 1 - (filaarboles * 10) - 6], 102));
                        contp[3] += 1;
                        noanadirlado = false;
                        roci = true;
                        roca = true;
                    }
                }
                noanadirlado = true;
                // Open field sets enprado, which limits trees to the outer rows.
                if (tipoterreno[i] == 5)
                {
                    noanadirlado = false;
                    enprado = true;
                }
                if (noanadirlado)
                {
                    enprado = false;
                }
                #endregion

                #region arboles
                if (tipoarbol < densidadtipo1) listaarboles.Add(0);
                else if (tipoarbol < densidadtipo2) listaarboles.Add(1);
                else if (tipoarbol < densidadtipo3) listaarboles.Add(2);
                else if (tipoarbol < densidadtipo4) listaarboles.Add(3);
                else if (tipoarbol < densidadtipo5) listaarboles.Add(4);
                else if (tipoarbol < densidadtipo6) listaarboles.Add(5);
                else if (tipoarbol < densidadtipo7) listaarboles.Add(6);
                else if (tipoarbol < densidadtipo8) listaarboles.Add(7);
                else if (tipoarbol < densidadtipo9) listaarboles.Add(8);
                else if (tipoarbol < densidadtipo10) listaarboles.Add(9);
                else if (tipoarbol < densidadtipo11) listaarboles.Add(10);

                // Tree rows use the same 1200-unit spacing on the right edge as the side rocks
                // above, and the same row of posiciones.
                if (Vector3.Distance(posarb, colision.containedPolys2[i].verts) > 1200)
                {
                    // Each row has a 1 in 5 chance of moving the tree band up by one, wrapping
                    // from 100 to 0, so the forest type drifts slowly along the course.
                    if (random.Next(0, 5) == 0)
                    {
                        tipoarbol++;
                        if (tipoarbol > 100) tipoarbol = 0;
                    }
                    posarb = colision.containedPolys2[i].verts;

                    int vertice = 0;
                    bool noanadir = false;
                    // Walks the row from its last vertex, the outer right hill point, so vertice 0
                    // is vertex 9 of the row and vertice 9 is vertex 0.
                    for (int j = posiciones.Count - 1 - (filaarboles * 10); j > posiciones.Count - 1 - (filaarboles * 10) - 10; j--)
                    {
                        if (j >= 0)
                        {
                            Vector3 posa = posiciones[j];
                            // Inner vertices are shifted toward a neighbour by up to half the gap.
                            // A draw of -20 moves the point 20% toward j + 1, and 30 moves it 30%
                            // toward j - 1.
                            if (vertice != 0 && vertice != 9)
                            {
                                float desplazamiento = random.Next(-50, 50);
                                if (desplazamiento < 0)
                                {
                                    posa = (posiciones[j + 1] * -desplazamiento + posiciones[j] * (100 + desplazamiento)) / 100;
                                }
                                else
                                {
                                    posa = (posiciones[j - 1] * desplazamiento + posiciones[j] * (100 - desplazamiento)) / 100;
                                }
                            }
                            // Bands above 5 are sunk 200 units.
                            if (tipoarbol > 5) posa.Y -= 200;
                            // With rocks on this side, the first four walked vertices are blocked,
                            // except the border one, which the test below still allows.
                            if (vertice < 4)
                            {
                                if (roca)
                                {
                                    noanadir = true;
                                }
                            }
                            else if (vertice == 4 || vertice == 5)
                            {
                                vertice++;
                                continue;
                            }
                            // One vertex in four is left empty, except the borders.
                            if (random.Next(0, 4) == 0) noanadir = true;

                            bool borde = vertice == 0 || vertice == 9;
                            // A tree is placed when the point is not in a tunnel, and in field
                            // only on vertices 0, 1, 8 and 9. Skips and rocks can block only the
                            // inner vertices.
                            if (!entunel && (!enprado || borde || vertice == 1 || vertice == 8) && (!noanadir || borde) && (!roca || borde) && (!roci || borde))
                            {
                                // The tree type is the first band whose threshold is above
                                // tipoarbol. With forest 0 the thresholds are 7, 13, 19, 34, 49,
                                // 64, 70, 80, 90, 100 and 110, so 15 gives slot 2. Some bands also
                                // add a trunk base in slot 5.
                                if (tipoarbol < densidadtipo1)
                                {
                                    arboles[0].Add(new Edificios(posa, 5));
                                    conta[0]++;
                                    instances[5].Add(new Edificios(posa, 5));
                                    contp[5] += 1;
                                }
                                else if (tipoarbol < densidadtipo2)
                                {
                                    arboles[1].Add(new Edificios(posa, 1));
                                    conta[1]++;
                                }
                                else if (tipoarbol < densidadtipo3)
                                {
                                    arboles[2].Add(new Edificios(posa, 2));
                                    conta[2]++;
                                }
                                else if (tipoarbol < densidadtipo4)
                                {
                                    arboles[3].Add(new Edificios(posa, 3));
                                    conta[3]++;
                                }
                                else if (tipoarbol < densidadtipo5)
                                {
                                    arboles[4].Add(new Edificios(posa, 4));
                                    conta[4]++;
                                }
                                else if (tipoarbol < densidadtipo6)
                                {
                                    arboles[5].Add(new Edificios(posa, 3));
                                    conta[5]++;
                                }
                                else if (tipoarbol < densidadtipo7)
                                {
                                    arboles[6].Add(new Edificios(posa, 5));
                                    conta[6]++;
                                    instances[5].Add(new Edificios(posa, 5));
                                    contp[5] += 1;
                                }
                                else if (tipoarbol < densidadtipo8)
                                {
                                    arboles[7].Add(new Edificios(posa, 5));
                                    conta[7]++;
                                    instances[5].Add(new Edificios(posa, 5));
                                    contp[5] += 1;
                                }
                                else if (tipoarbol < densidadtipo9)
                                {
                                    arboles[8].Add(new Edificios(posa, 5));
                                    conta[8]++;
                                    instances[5].Add(new Edificios(posa, 5));
                                    contp[5] += 1;
                                }
                                else if (tipoarbol < densidadtipo10)
                                {
                                    arboles[9].Add(new Edificios(posa, 5));
                                    conta[9]++;
                                    instances[5].Add(new Edificios(posa, 5));
                                    contp[5] += 1;
                                }
                                else if (tipoarbol < densidadtipo11)
                                {
                                    arboles[10].Add(new Edificios(posa, 5));
                                    conta[10]++;
                                }
                            }
                        }
                        noanadir = false;
                        vertice++;
                    }
                    filaarboles++;
                }
                #endregion

                #region banderas
                // A flag comes after more than 10000 units of right edge. Without rocks it
                // alternates between 20% and 80% of the way from the left edge to the right; with
                // rocks it sits in the middle. Each flag is also registered for collision.
                if (Vector3.Distance(posbandera, colision.containedPolys2[i].verts) > 10000)
                {
                    Vector3 puntobandera;
                    if (!roca && !roci)
                    {
                        if (banderaderecha)
                        {
                            puntobandera = (colision.containedPolys[i].verts * 20 + colision.containedPolys2[i].verts * 80) / 100;
                            Colisionobjetos.anadirbandera(puntobandera, i);
                            banderaderecha = false;
                        }
                        else
                        {
                            puntobandera = (colision.containedPolys[i].verts * 80 + colision.containedPolys2[i].verts * 20) / 100;
                            Colisionobjetos.anadirbandera(puntobandera, i);
                            banderaderecha = true;
                        }
                    }
                    else
                    {
                        puntobandera = (colision.containedPolys[i].verts * 50 + colision.containedPolys2[i].verts * 50) / 100;
                        Colisionobjetos.anadirbandera(puntobandera, i);
                    }
                    instances[1].Add(new Edificios(puntobandera, angulo + MathHelper.Pi, normal, 2000f));
                    contp[1]++;
                    posbandera = colision.containedPolys2[i].verts;
                }
                #endregion

                #region bordes
                // A barrier piece is added on each edge every time that edge has moved more than
                // 600 units. It sits at the current point, faces back to the previous piece, and
                // gets the gap length times 1.67.
                if (Vector3.Distance(posbarreraderecha, colision.containedPolys2[i].verts) > 600)
                {
                    float angulobarrera = 0;

                    Vector3 pos = (posbarreraderecha - colision.containedPolys2[i].verts);
                    // The angle comes from the gap's X and Z, turned a further quarter turn.
                    angulobarrera = ((float)Math.Atan2(pos.X, pos.Z)) + (MathHelper.PiOver2);
                    arboles[18].Add(new Edificios(colision.containedPolys2[i].verts, angulobarrera, normal, Vector3.Distance(posbarreraderecha, colision.containedPolys2[i].verts) * 1.67f));
                    conta[18]++;
                    posbarreraderecha = colision.containedPolys2[i].verts;
                }
                if (Vector3.Distance(posbarreraizquierda, colision.containedPolys[i].verts) > 600)
                {
                    float angulobarrera = 0;

                    Vector3 pos = (posbarreraizquierda - colision.containedPolys[i].verts);
                    angulobarrera = ((float)Math.Atan2(pos.X, pos.Z)) + (MathHelper.PiOver2);
                    arboles[18].Add(new Edificios(colision.containedPolys[i].verts, angulobarrera, normal, Vector3.Distance(posbarreraizquierda, colision.containedPolys[i].verts) * 1.67f));
                    conta[18]++;
                    posbarreraizquierda = colision.containedPolys[i].verts;
                }
                #endregion

                #region plantas en el suelo
                // Ground plants use their own 1200-unit spacing and their own row counter.
                if (Vector3.Distance(ptoanterior, colision.containedPolys2[i].verts) > 1200)
                {
                    int vertice = 0;
                    int tipoplanta = random.Next(0, 11);

                    // filaplantas counts the rows consumed here, separately from filaarboles, so each
                    // row is read back from the end of posiciones.
                    int poscontp = (posiciones.Count - 1 - (filaplantas * 10));
                    for (int j = poscontp; j > poscontp - 10; j--)
                    {
                        // Rows are spanned toward the row ten vertices before, so the first row is
                        // skipped.
                        if (j < 10) { break; }
                        // Each vertex spans a 40 by 10 grid: dx steps a fortieth of the way to the
                        // same vertex in the neighbouring row, and dz a tenth of the way to the
                        // next vertex in the row.
                        Vector3 dx = posiciones[j - 10] - posiciones[j];
                        Vector3 dz = posiciones[j - 1] - posiciones[j];
                        dx /= 40;
                        dz /= 10;
                        if (vertice != 0 && vertice != 9)
                        {
                            random.Next(-50, 50);
                        }

                        // Vertices 0 and 4 and those from 9 on get no plants, and vertices 3 and 5
                        // trim the grid near the road.
                        if (!entunel && vertice != 0 && vertice != 4 && vertice < 9)
                        {
                            int hasta = 10;
                            int desde = 1;
                            if (vertice == 3) { hasta = 9; }
                            if (vertice == 5) { desde = 2; }

                            for (int o = 0; o < 40; o++)
                            {
                                for (int d = desde; d < hasta; d++)
                                {
                                    // Each grid cell draws 0..31999. With plantas1 at 100, one
                                    // cell in 320 gets a bush, and the next ten values give a
                                    // small rock.
                                    int r = 32000;
                                    int rand = random5.Next(0, r);
                                    if (rand < plantas1)
                                    {
                                        if (this.ScreenManager.tipohierba != 1)
                                        {
                                            // Grass type 1 or two players turn plants off, here
                                            // and in the road scatter below.
                                            if (this.ScreenManager.numerojugadores != 2)
                                            {
                                                int rand2 = random.Next(0, 2);
                                                float altura = random.Next(30, 170);
                                                Vector3 relleno = dx + dz;
                                                // The divisor is never 0: a float vector divided
                                                // by 0 would give infinities, not an exception.
                                                relleno /= (random5.Next(2) * 2 - 1) * random5.Next(1, 11);
                                                Vector3 normalplanta = Vector3.Cross(dx, dz);
                                                altura /= 100;
                                                float angulo1 = MathHelper.ToRadians(random.Next(0, 360));
                                                if (tipoplanta < 11)
                                                {
                                                    arboles[17].Add(new Edificios(altura, posiciones[j] + dx * o + dz * d + relleno, angulo, normalplanta));
                                                    conta[17]++;
                                                }
                                                else
                                                {
                                                    altura = random.Next(30, 120);
                                                    altura /= 100;
                                                    arboles[16].Add(new Edificios(new Vector3(altura, (altura * 1.7f), altura), posiciones[j] + dx * o + dz * d + relleno, angulo, normalplanta));
                                                    conta[16]++;
                                                }
                                            }
                                        }
                                    }
                                    else if (rand < plantas1 + 10)
                                    {
                                        if (this.ScreenManager.tipohierba != 1)
                                        {
                                            if (this.ScreenManager.numerojugadores != 2)
                                            {
                                                int rand2 = random.Next(2, 4);
                                                float altura = random.Next(80, 120);
                                                Vector3 relleno = dx + dz;
                                                relleno /= random5.Next(1, 25);
                                                Vector3 normalplanta = Vector3.Cross(dx, dz);
                                                altura /= 100;
                                                float angulo1 = MathHelper.ToRadians(random.Next(0, 360));
                                                if (rand2 == 0)
                                                {
                                                    arboles[15].Add(new Edificios(altura, posiciones[j] + dx * o + dz * d + relleno, angulo1, normalplanta));
                                                    conta[15]++;
                                                }
                                                else if (rand2 == 1)
                                                {
                                                    arboles[16].Add(new Edificios(altura, posiciones[j] + dx * o + dz * d + relleno, angulo1, normalplanta));
                                                    conta[16]++;
                                                }
                                                if (rand2 == 2)
                                                {
                                                    altura = random.Next(1, 90);
                                                    altura /= 150f;
                                                    arboles[11].Add(new Edificios(altura, posiciones[j] + dx * o + dz * d + relleno, angulo1, normalplanta));
                                                    conta[11]++;
                                                }
                                                else if (rand2 == 3)
                                                {
                                                    altura = random.Next(1, 90);
                                                    altura /= 150f;
                                                    arboles[12].Add(new Edificios(altura, posiciones[j] + dx * o + dz * d + relleno, angulo1, normalplanta));
                                                    conta[12]++;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        vertice++;
                    }
                    filaplantas++;
                    // Outside tunnels, a 40 by 9 grid across the road between the last plant row
                    // and this point. Flowers come first, then ferns, then rocks. Rocks need rocks
                    // on one side of the road and avoid the middle cells 4 to 7.
                    if (!entunel)
                    {
                        Vector3 relleno = (colision.containedPolys[indiceanterior].verts - colision.containedPolys[i].verts);
                        Vector3 relleno2 = (colision.containedPolys2[i].verts - colision.containedPolys[i].verts);
                        relleno /= 40;
                        relleno2 /= 10;
                        for (int o = 0; o < 40; o++)
                        {
                            for (int d = 1; d < 10; d++)
                            {
                                int r = 32000;
                                int rand = random5.Next(0, r);

                                if (rand < plantas1)
                                {
                                    if (this.ScreenManager.tipohierba != 1)
                                    {
                                        if (this.ScreenManager.numerojugadores != 2)
                                        {
                                            int rand2 = random.Next(0, 2);
                                            float altura = random.Next(60, 140);
                                            Vector3 precalc2 = relleno + relleno2;
                                            precalc2 /= random5.Next(1, 50);

                                            altura /= 100;
                                            float angulo1 = MathHelper.ToRadians(random.Next(0, 360));
                                            if (rand2 == 0)
                                            {
                                                arboles[13].Add(new Edificios(altura, colision.containedPolys[i].verts + relleno * o + relleno2 * d + precalc2, angulo1, normal));
                                                conta[13]++;
                                            }
                                            else
                                            {
                                                arboles[14].Add(new Edificios(altura, colision.containedPolys[i].verts + relleno * o + relleno2 * d + precalc2, angulo1, normal));
                                                conta[14]++;
                                            }
                                        }
                                    }
                                }
                                else if (rand < helechos1)
                                {
                                    if (this.ScreenManager.tipohierba != 1)
                                    {
                                        if (this.ScreenManager.numerojugadores != 2)
                                        {
                                            float altura = random.Next(80, 120);
                                            Vector3 precalc2 = relleno + relleno2;
                                            precalc2 /= random5.Next(1, 50);

                                            altura /= 100;
                                            float angulo1 = MathHelper.ToRadians(random.Next(0, 360));

                                            arboles[15].Add(new Edificios(altura, colision.containedPolys[i].verts + relleno * o + relleno2 * d + precalc2, angulo1, normal));
                                            conta[15]++;
                                        }
                                    }
                                }
                                else if (rand < rocas1)
                                {
                                    if (arbpos)
                                    {
                                        if (roca || roci)
                                        {
                                            if (d < 4 || d > 7)
                                            {
                                                float angulo1 = MathHelper.ToRadians(random.Next(0, 360));
                                                float altura = random.Next(80, 240);
                                                Vector3 precalc2 = relleno + relleno2;
                                                precalc2 /= random5.Next(1, 50);
                                                altura /= 1200;
                                                // The rock's random height from 80 to 239 is divided
                                                // by 80 to give its collision size. A draw of 160
                                                // gives height 0.133, factor 2 and a sphere of
                                                // radius 44, centred 20 units below.
                                                float factoraltura = (altura * 1200 / 80);
                                                arboles[11].Add(new Edificios(altura, colision.containedPolys[i].verts + relleno * o + relleno2 * d + precalc2, angulo1, normal));
                                                conta[11]++;
                                                Colisionobjetos.anadirrocas(new BoundingSphere((colision.containedPolys[i].verts + relleno * o + relleno2 * d + precalc2) - new Vector3(0, 20, 0), 22 * factoraltura), i);
                                            }
                                        }
                                    }
                                }
                                else if (rand < rocas2)
                                {
                                    if (arbpos)
                                    {
                                        if (roca || roci)
                                        {
                                            if (d < 4 || d > 7)
                                            {
                                                float angulo1 = MathHelper.ToRadians(random.Next(0, 360));
                                                float altura = random.Next(80, 240);
                                                Vector3 precalc2 = relleno + relleno2;
                                                precalc2 /= random5.Next(1, 50);

                                                altura /= 1200;
                                                float factoraltura = (altura * 1200 / 80);
                                                arboles[12].Add(new Edificios(altura, colision.containedPolys[i].verts + relleno * o + relleno2 * d + precalc2, angulo1, normal));
                                                conta[12]++;
                                                Colisionobjetos.anadirrocas(new BoundingSphere((colision.containedPolys[i].verts + relleno * o + relleno2 * d + precalc2) - new Vector3(0, 20, 0), 22 * factoraltura), i);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    ptoanterior = colision.containedPolys2[i].verts;
                    indiceanterior = i;
                }
                #endregion
                previo = poseditor;
                // Running counts after this point. Draw's windows index these lists by point.
                for (int j = 0; j < objetos.Length; j++)
                {
                    objetos[j].Add(contp[j]);
                }
                for (int j = 0; j < objetosarbol.Length; j++)
                {
                    objetosarbol[j].Add(conta[j]);
                }
            }

            // Reloads the terrain mesh with the rebuilt and sculpted vertices.
            terreno.LoadContent(content, ScreenManager.GraphicsDevice, posiciones, ScreenManager.tipohierba, null);

        }
        /// <summary>
        /// Draws a marker model with each mesh's bone transform, then a yaw of rot, then a move to
        /// pos. Every mesh effect must be a BasicEffect, or the foreach cast throws.
        /// </summary>
        public void dibujareditor(Matrix vista, Matrix proyeccion, Model modelo, Vector3 pos, float rot)
        {
            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in modelo.Meshes)

            {

                foreach (BasicEffect effect in mesh.Effects)
                {
                   effect.World = transforms[mesh.ParentBone.Index]
                        * Matrix.CreateRotationY(rot) * Matrix.CreateTranslation(pos);
                    effect.View = vista;
                    effect.Projection = proyeccion;

                }
                mesh.Draw();
            }            
        }
        /// <summary>
        /// Draws every instance in one call per mesh part. The transforms are uploaded to this
        /// slot's buffer, which is bound as a second vertex stream alongside the model's geometry.
        /// </summary>
        private void DrawModelHardwareInstancing(Model model, Matrix[] modelBones, Matrix[] instances, Matrix view, Matrix projection,int i,float trans)
        {
            // No instances means nothing to upload or draw.
            if (instances.Length == 0) return;
            // The buffer only grows. A slot that held 50 instances reuses it for 30 and replaces
            // it for 60, disposing the old one.
            if (instanceVertexBuffer[i] == null || instances.Length > instanceVertexBuffer[i].VertexCount)
            {
                if (instanceVertexBuffer[i] != null) instanceVertexBuffer[i].Dispose();
                instanceVertexBuffer[i] = new DynamicVertexBuffer(ScreenManager.GraphicsDevice, instanceVertexDeclaration, instances.Length, BufferUsage.WriteOnly);
            }
            // Discard lets the whole buffer be rewritten every frame without waiting on the
            // previous draw.
            instanceVertexBuffer[i].SetData(instances, 0, instances.Length, SetDataOptions.Discard);



            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Stream 0 is the mesh with frequency 0, and stream 1 gives one matrix per
                    // instance.
                    ScreenManager.GraphicsDevice.SetVertexBuffers(new VertexBufferBinding(part.VertexBuffer, part.VertexOffset, 0),
                          new VertexBufferBinding(instanceVertexBuffer[i], 0, 1));
                    ScreenManager.GraphicsDevice.Indices = part.IndexBuffer;

                    Effect effect = part.Effect;
                    // Each part's effect must have a HardwareInstancing technique and the
                    // parameters set below.
                    effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];
                    effect.Parameters["World"].SetValue(modelBones[mesh.ParentBone.Index]);
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projection);
                    effect.Parameters["transparencia"].SetValue(trans);
                    effect.Parameters["distancia"].SetValue(100000000000f);
                    foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                    {
                        pass.Apply();

                        // One instanced draw per pass, repeating the part once for each transform.
                        ScreenManager.GraphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0,
                               part.NumVertices, part.StartIndex, part.PrimitiveCount, instances.Length);
                    }
                }
            }
        }
        /// <summary>
        /// Draws a backdrop model at a tenth of its size, 100000 units down, using its BasicEffect
        /// meshes.
        /// </summary>
        public void dibujarnormal(Matrix vista, Matrix proyeccion, Model modelo)
        {
            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);
            foreach (ModelMesh mesh in modelo.Meshes)
            {

                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(.1f)
                       * Matrix.CreateTranslation(0, -100000, 0);
                    effect.View = vista;
                    effect.Projection = proyeccion;

                }
                mesh.Draw();
            }
        }
        /// <summary>
        /// Loads the selected .ter file, rebuilds the full marker and offset lists from its sparse
        /// indexes, and then runs a full rebuild.
        /// </summary>
        public void cargar()
        {

            XmlSerializer serial = new XmlSerializer(typeof(OrderedItem));
            // Reads niveles[select], so Start checks select against the list first.
            FileStream fs = new FileStream(niveles[select], FileMode.Open, FileAccess.Read);
            XmlReader reader = XmlReader.Create(fs);
            OrderedItem datosterreno = (OrderedItem)serial.Deserialize(reader);
            fs.Close();
            izquierda = new List<Vector3>();
            derecha = new List<Vector3>();
            izquierda = datosterreno.izquierda;
            derecha = datosterreno.derecha;
            // The saved ladoderecho is copied into terizq and ladoizquierdo into terder, as the
            // race reads them. Save writes them crosswise too, so the values round-trip.
            terizq = datosterreno.ladoderecho;
            terder = datosterreno.ladoizquierdo;
            tipohierba = datosterreno.tipohierba;
            tipobosque = datosterreno.tipobosque;
            tipocielo = datosterreno.tipocielo;
            tipocircuito = datosterreno.tipocircuito;
            tipoterreno = datosterreno.tipoterreno;
            tipohierba = datosterreno.tipohierba;
            tipobosque = datosterreno.tipobosque;
            tipocielo = datosterreno.tipocielo;
            tipocircuito = datosterreno.tipocircuito;
            


            izquierda = datosterreno.izquierda;
            derecha = datosterreno.derecha;
            tipoterreno = datosterreno.tipoterreno;

            // Makes ten zero offsets and one empty marker per point. That is more offsets than
            // there are vertices, because rows come only every few points, and saved offsets land
            // at their vertex index.
            posicionesterrenocambio = new List<Vector3>();
            parbol = new List<int>();
            farbol = new List<float>();
            prampa = new List<int>();
            ptronco = new List<int>();
            psalto = new List<int>();
            for (int j = 0; j < izquierda.Count; j++)
            {
                for (int k = 0; k < 10; k++)
                {
                    posicionesterrenocambio.Add(Vector3.Zero);
                }
                parbol.Add(-10); farbol.Add(-10); prampa.Add(-10);ptronco.Add(-10);
                psalto.Add(-10);
            }
            // Puts each saved offset back at its saved vertex index.
            for (int j = 0; j < datosterreno.posicterreno.Count; j++)
            {
                posicionesterrenocambio[datosterreno.punterreno[j]] = new Vector3(0, datosterreno.posicterreno[j], 0);
            }
            // Markers come back as Count minus the index, which is never -10, so each counts as
            // set.
            for (int j = 0; j < datosterreno.puntarbol.Count; j++)
            {
                farbol[datosterreno.puntarbol[j]] = datosterreno.factarbol[j]; 
                parbol[datosterreno.puntarbol[j]] = izquierda.Count-datosterreno.puntarbol[j];
            }
            for (int j = 0; j < datosterreno.puntrampa.Count; j++)
            {
                prampa[datosterreno.puntrampa[j]] = izquierda.Count - datosterreno.puntrampa[j];
            }
            for (int j = 0; j < datosterreno.punttronco.Count; j++)
            {
                ptronco[datosterreno.punttronco[j]] = izquierda.Count - datosterreno.punttronco[j];
            }
            try
            {
                // If the file has no jump list, the list is null and this loop throws; the empty
                // catch lets the load go on to the rebuild.
                for (int j = 0; j < datosterreno.puntsalto.Count; j++)
                {
                    psalto[datosterreno.puntsalto[j]] = izquierda.Count - datosterreno.puntsalto[j];
                }
            }
            catch { }
            
            // Rebuilds terrain and scenery for the loaded course.
            calculararboles();


        }
        /// <summary>
        /// Sets the tree bands and plant thresholds from tipobosque, then the region densities and
        /// counts from tipocircuito.
        /// </summary>
        public void seleccion()
        {
            #region bosque
            if (tipobosque == 0)
            {
                // Thresholds add up: forest 0 gives 7, 13, 19, 34, 49, 64, 70, 80, 90, 100 and
                // 110, so every tipoarbol from 0 to 100 finds a band.
                densidadtipo1 = 7;
                densidadtipo2 = densidadtipo1 + 6;
                densidadtipo3 = densidadtipo2 + 6;
                densidadtipo4 = densidadtipo3 + 15;
                densidadtipo5 = densidadtipo4 + 15;
                densidadtipo6 = densidadtipo5 + 15;
                densidadtipo7 = densidadtipo6 + 6;
                densidadtipo8 = densidadtipo7 + 10;
                densidadtipo9 = densidadtipo8 + 10;
                densidadtipo10 = densidadtipo9 + 10;
                densidadtipo11 = densidadtipo10 + 10;

                plantas1 = 2100;
                helechos1 = 3150;
                rocas1 = 3250;
                rocas2 = 3350;
            }
            else if (tipobosque == 1)
            {
                densidadtipo1 = 5;
                densidadtipo2 = densidadtipo1 + 15;
                densidadtipo3 = densidadtipo2 + 10;
                densidadtipo4 = densidadtipo3 + 6;
                densidadtipo5 = densidadtipo4 + 6;
                densidadtipo6 = densidadtipo5 + 6;
                densidadtipo7 = densidadtipo6 + 1;
                densidadtipo8 = densidadtipo7 + 5;
                densidadtipo9 = densidadtipo8 + 5;
                densidadtipo10 = densidadtipo9 + 1;
                // Forest 1 ends at exactly 100, so tipoarbol 100 gets no tree. Forest 4 ends at
                // 100 as well.
                densidadtipo11 = densidadtipo10 + 40;
                plantas1 = 1100;
                helechos1 = 4150;
                rocas1 = 4210;
                rocas2 = 4270;
            }
            else if (tipobosque == 2)
            {
                densidadtipo1 = 20;
                densidadtipo2 = densidadtipo1 + 5;
                densidadtipo3 = densidadtipo2 + 4;
                densidadtipo4 = densidadtipo3 + 5;
                densidadtipo5 = densidadtipo4 + 6;
                densidadtipo6 = densidadtipo5 + 6;
                densidadtipo7 = densidadtipo6 + 5;
                densidadtipo8 = densidadtipo7 + 19;
                densidadtipo9 = densidadtipo8 + 17;
                densidadtipo10 = densidadtipo9 + 12;
                densidadtipo11 = densidadtipo10 + 1;
                plantas1 = 2100;
                helechos1 = 3150;
                rocas1 = 3250;
                rocas2 = 3350;
            }
            else if (tipobosque == 3)
            {
                densidadtipo1 = 15;
                densidadtipo2 = densidadtipo1 + 15;
                densidadtipo3 = densidadtipo2 + 10;
                densidadtipo4 = densidadtipo3 + 16;
                densidadtipo5 = densidadtipo4 + 6;
                densidadtipo6 = densidadtipo5 + 16;
                densidadtipo7 = densidadtipo6 + 1;
                densidadtipo8 = densidadtipo7 + 10;
                densidadtipo9 = densidadtipo8 + 5;
                densidadtipo10 = densidadtipo9 + 1;
                densidadtipo11 = densidadtipo10 + 5;
                plantas1 = 2100;
                helechos1 = 3150;
                rocas1 = 3250;
                rocas2 = 3350;
            }
            else
            {
                densidadtipo1 = 9;
                densidadtipo2 = densidadtipo1 + 9;
                densidadtipo3 = densidadtipo2 + 9;
                densidadtipo4 = densidadtipo3 + 9;
                densidadtipo5 = densidadtipo4 + 9;
                densidadtipo6 = densidadtipo5 + 9;
                densidadtipo7 = densidadtipo6 + 9;
                densidadtipo8 = densidadtipo7 + 9;
                densidadtipo9 = densidadtipo8 + 9;
                densidadtipo10 = densidadtipo9 + 9;
                densidadtipo11 = densidadtipo10 + 10;
                plantas1 = 4100;
                helechos1 = 5150;
                rocas1 = 5250;
                rocas2 = 5350;
            }

            #endregion
            #region circuito
            if (tipocircuito == 0)
            {
                // Circuit 0 gives tunnels 15% of the points in 15 stretches, and right rocks 40%
                // in 10.
                densidadtunel = 15;               
                densidadrocasIzq = 10;
                densidadrocasDer = 40;
                densidadrocasdoslados = 20;
                densidadprado = 10;
                numerotunel = 15;                
                numerorocasIzq = 5;
                numerorocasDer = 10;
                numerorocasdoslados=5;
                numeroprado = 5;


            }
            else if (tipocircuito == 1)
            {                                
                densidadtunel = 5;                
                densidadrocasIzq = 10;
                densidadrocasDer = 10;
                densidadrocasdoslados = 20;
                densidadprado = 10;
                numerotunel = 2;                
                numerorocasIzq = 5;
                numerorocasDer = 5;
                numerorocasdoslados = 5;
                numeroprado = 5;

            }
            else if (tipocircuito == 2)
            {
                densidadtunel = 1;                
                densidadrocasIzq = 1;
                densidadrocasDer = 1;
                densidadrocasdoslados = 5;
                densidadprado = 20;
                numerotunel = 2;
                numerorocasIzq = 5;
                numerorocasDer = 5;
                numerorocasdoslados = 2;
                numeroprado = 5;


            }
            else if (tipocircuito == 3)
            {
                densidadtunel = 5;
                densidadrocasIzq = 1;
                densidadrocasDer = 1;
                densidadrocasdoslados = 15;
                densidadprado = 20;
                numerotunel = 10;                
                numerorocasIzq =5;
                numerorocasDer = 5;
                numerorocasdoslados = 25;
                numeroprado = 5;


            }
            else if (tipocircuito == 4)
            {
                densidadtunel = 45;
                densidadrocasIzq = 15;
                densidadrocasDer = 15;
                densidadrocasdoslados = 15;
                densidadprado = 10;
                numerotunel = 10;
                numerorocasIzq = 5;
                numerorocasDer = 5;
                numerorocasdoslados = 25;
                numeroprado = 5;


            }
            // These four run after every forest and circuit branch, so they are the plant
            // thresholds the rebuild reads.
            plantas1 = 100;
            helechos1 = 200;
            rocas1 = 310;
            rocas2 = 370;
            #endregion
        }
        /// <summary>
        /// Adds 200 segments at once with the same turn and height limits as building, but without
        /// bank. It changes only the two edge lists and tipoterreno.
        /// </summary>
        public void extender()
        {
            for (int i = 0; i < 200; i++)
            {
                float angulonuevo = roteditor;
                angulonuevo = MathHelper.Clamp(angulonuevo, anguloanterior - .3f, anguloanterior + .3f);
                anguloanterior = angulonuevo;
                float alturanueva = 250 * pad1.ThumbSticks.Right.Y;
                alturanueva = MathHelper.Clamp(alturanueva, alturaanterior - 20, alturaanterior + 20);
                alturaanterior = alturanueva;
                izquierda.Insert(0, izquierda[0] +
        Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(angulonuevo)) * 600
                    + new Vector3(0, alturanueva, 0));

                derecha.Insert(0, izquierda[0] +
                    Vector3.Transform(Vector3.Forward, Matrix.CreateRotationY(angulonuevo + MathHelper.PiOver2))
                    * (anchura) + new Vector3(0, alturanueva, 0));
                tipoterreno.Insert(0, terrenoselecciondado);
            }

        }

        /// <summary>
        /// Shape of a .ter file as written by XmlSerializer. Sculpt offsets and markers are stored
        /// as index lists, with values in parallel lists.
        /// </summary>
        public class OrderedItem
        {
            /// <summary>
            /// Vertex indexes with a sculpt offset. posicterreno holds the offset Y at the same
            /// list position.
            /// </summary>
            public List<int> punterreno;
            public List<float> posicterreno;
            /// <summary>
            /// Tree marker indexes. factarbol holds each tree's sideways place at the same list
            /// position.
            /// </summary>
            public List<int> puntarbol;
            public List<float> factarbol;
            public List<int> puntrampa;
            public List<int> punttronco;
            public List<int> puntsalto;
            /// <summary>
            /// Full left and right edges, one entry per point, head first.
            /// </summary>
            public List<Vector3> izquierda;
            public List<Vector3> derecha;
            public List<int> tipoterreno;
            /// <summary>
            /// Side seeds, stored crosswise: ladoderecho holds terizq and ladoizquierdo holds
            /// terder.
            /// </summary>
            public int ladoderecho;
            public int ladoizquierdo;
            public int tipohierba;
            public int tipocielo;
            public int tipocircuito;
            public int tipobosque;
        }
    }
}
