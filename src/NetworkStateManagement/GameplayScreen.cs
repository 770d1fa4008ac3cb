/*
 * Holds the state of a game screen that can run over a network session: loaded content, cameras,
 * viewports and gamepad state for two pads, per-car sound cues and lists, instanced scenery, and
 * render states. The constructor does little: it stores the session, sets the screen's transition
 * times, creates both cameras and gives every instanced-model and tree slot an empty list. Every
 * other field keeps its initializer or default value until other members of the class load or
 * build it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using EasyStorage;
using MTDF2;
using Microsoft.Xna.Framework.Content;
using carrera;
using InstancedModelSample;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using System.Xml.Serialization;

namespace NetworkStateManagement
{
    public partial class GameplayScreen : GameScreen
    {
        #region Fields

        Model cubo;

        Texture2D interA, interB, interC;

        Model SkySphere;
        Effect SkySphereEffect;


        Viewport defaultViewport;
        Viewport upViewport;
        Viewport downViewport;
        Matrix halfprojectionMatrix1;
        Matrix halfprojectionMatrix2;

        Cue pitido;
        Cue viento;
        Texture2D cuadrofin;

        NetworkSession networkSession;

        SpriteBatch spriteBatch;
        ContentManager content;
        /// <summary>
        /// Each pad has a current and an old state, the usual pair for telling a fresh button press
        /// from a held one.
        /// </summary>
        GamePadState pad1;
        GamePadState oldpad1;

        GamePadState pad2;
        GamePadState oldpad2;
        /// <summary>
        /// With no network session this defers to the base screen's own activity rule; with a
        /// session the screen counts as active until it starts exiting.
        /// </summary>
        bool IsActive { get { return networkSession == null ? base.IsActive : !IsExiting; } }

        camara camera1, camera2;

        Texture2D meta, veloz;
        Texture2D aguja;


        Matrix[] instanceTransforms;
        Matrix[] instanceTransformsarbol;
        Matrix[] instancedModelBones;


        // Store the current frame rate and time between frame counter resets.
        int framesBetweenPackets = 3;
        int frameespera = 0;
        int frameRate;
        int frameCounter;

        int lidpuntos = 0;
        int lidtiempo = 0;
        TimeSpan elapsedTime;
        WaterI[] water;


        List<Vector3> posicionesterreno = new List<Vector3>();
        List<Vector3> izquierda = new List<Vector3>();
        List<Vector3> derecha = new List<Vector3>();
        bool todosok = false;

        // Render target where the active scene will be sketched as rendered normally.
        RenderTarget2D sceneRenderTarget;
        RenderTarget2D normalDepthRenderTarget;

        List<int> puntosterreno = new List<int>();

        float giroX = 0;
        float giroY = 0;
        float giroXF = 0;
        float giroYF = 0;

        PacketReader packetReader = new PacketReader();
        PacketWriter packetWriter = new PacketWriter();
        terreno terrenohierba = new terreno();

        Vector3 calculovector;
        bool fin = false;
        camara camaraactual;

        Vector3 luz1 = new Vector3(1, -1, 1);

        float fuera = -300;
        float giroluz = 0;

        Vector3 adelante;
        Vector3 circuitoadelante;

        /// <summary>
        /// Each of these six arrays has 12 slots, the same as Coche, cue, choque and numero, so a
        /// single index lines up across all of them; the arrays start with every slot null.
        /// </summary>
        List<Vector3>[] listaA = new List<Vector3>[12];
        List<float>[] listaB = new List<float>[12];
        List<Vector3>[] listaC = new List<Vector3>[12];

        List<Matrix>[] listaE = new List<Matrix>[12];
        List<Vector3>[] listaF = new List<Vector3>[12];
        List<int>[] listaG = new List<int>[12];

        int ultimadiferencia = 0;

        objetos Colisionobjetos = new objetos();

        bool interfazon = false;

        List<Matrix> poster = new List<Matrix>();
        List<int> poster2 = new List<int>();

        AudioEmitter emitter = new AudioEmitter();
        AudioListener listener = new AudioListener();

        /// <summary>
        /// Sized 12 to match the Coche array, so each index pairs one cue, one crash cue and one
        /// number with one entry of Coche.
        /// </summary>
        Cue[] cue = new Cue[12];
        Cue[] choque = new Cue[12];
        int[] numero = new int[12];


        Cue[] pajaros = new Cue[3];

        /// <summary>
        /// Three parallel bird slots: pajaros, posicionpajaro and puntopajaro share an index,
        /// starting at the zero vector and 10000 respectively.
        /// </summary>
        Vector3[] posicionpajaro = new Vector3[3] { Vector3.Zero, Vector3.Zero, Vector3.Zero };
        int[] puntopajaro = new int[3] { 10000, 10000, 10000 };

        List<float> altura = new List<float>();

        List<int> listaflecha = new List<int>();
        List<bool> listaflechab = new List<bool>();

        /// <summary>
        /// Fixed seeds make both generators produce the same sequence on every run.
        /// </summary>
        Random random = new Random(10);
        Random aleatorio = new Random(1);
        interfaz Interfaz = new interfaz();
        carrera.coche[] Coche = new carrera.coche[12];
        colisiones colision = new colisiones();

        Vector3 direccionhierba;

        Vector3[] posicionhierba = new Vector3[3];
        Matrix[] matrizhierba = new Matrix[3];


        /// <summary>
        /// instances, instancedModel, Modelinstanced and objetos all have eight slots and share an
        /// index.
        /// </summary>
        List<Edificios>[] instances = new List<Edificios>[8];

        Edificios[] instancedModel = new Edificios[8];
        Model[] Modelinstanced = new Model[8];

        List<int>[] objetos = new List<int>[8];



        /// <summary>
        /// Twenty-one slots each, which together with the eight of instancedModel make up the 29
        /// entries of instanceVertexBuffer.
        /// </summary>
        List<Edificios>[] arboles = new List<Edificios>[21];
        Model[] Modelinstancedarbol = new Model[21];
        List<int>[] objetosarbol = new List<int>[21];



        /// <summary>
        /// Parallel arrays of 11 entries, the same count as the densidadtipo1 to densidadtipo11
        /// fields.
        /// </summary>
        int[] ordenarboles = new int[11];
        bool[] ordeninterno = new bool[11];

        List<int> listaarboles = new List<int>();


        // Store instance transform matrices in a vertex buffer.
        DynamicVertexBuffer[] instanceVertexBuffer = new DynamicVertexBuffer[29];

        int densidadtipo1 = 0;
        int densidadtipo2 = 0;
        int densidadtipo3 = 0;
        int densidadtipo4 = 0;
        int densidadtipo5 = 0;
        int densidadtipo6 = 0;
        int densidadtipo7 = 0;
        int densidadtipo8 = 0;
        int densidadtipo9 = 0;
        int densidadtipo10 = 0;
        int densidadtipo11 = 0;

        int plantas1 = 2100;
        int helechos1 = 3150;
        int rocas1 = 3310;
        int rocas2 = 3470;
        int densidadtunel = 5;
        int densidadrocasIzq = 10;
        int densidadrocasDer = 10;
        int densidadrocasdoslados = 20;
        int densidadprado = 10;

        int numerotunel = 2;
        int numerorocasIzq = 5;
        int numerorocasDer = 5;
        int numerorocasdoslados = 5;
        int numeroprado = 5;

        List<bool> listatunel = new List<bool>();

        bool cambio = true;

        /// <summary>
        /// Nine seconds.
        /// </summary>
        TimeSpan inicio = new TimeSpan(0, 0, 9);

        bool iniciofase = true;

        float movhierba = 0f;
        float vistacamara = 0;


        bool orden = true;

        bool replay = false;
        int replayframeA = 0;
        int replayframeB = 0;

        bool ladovib1 = false;
        bool salto1 = false;

        int saltoframe = 0;
        int saltoframeB = 0;

        bool[] listo = new bool[1];

        float rondaparticulas = 0;
        int piniciocarrera = 286;
        int vibsalto = 0;


        /// <summary>
        /// Created once as fields so they are not reallocated on every frame.
        /// </summary>
        DepthStencilState estado1 = new DepthStencilState();
        SamplerState estado2 = new SamplerState();
        RasterizerState estado4 = new RasterizerState();
        RasterizerState sincull = new RasterizerState();

        DepthStencilState est = new DepthStencilState();

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs the gameplay screen.
        /// </summary>
        public GameplayScreen(NetworkSession networkSession)
        {
            // Must be stored before anything reads IsActive, which switches behaviour on whether
            // this is null.
            this.networkSession = networkSession;
     
            // The screen takes 1.5 seconds to transition in and 0.5 seconds to transition out.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            camera1 = new camara();
            camera2 = new camara();

            // The loop bound comes from instancedModel but fills instances; both have eight slots,
            // so every entry gets a list. If one size changed without the other, some entries
            // would stay null or the loop would throw IndexOutOfRangeException.
            for (int i = 0; i < instancedModel.Length; i++)
            {
                instances[i] = new List<Edificios>();
            }

            // Gives each of the 21 tree slots an empty list, so later code can add to them without
            // null checks.
            for (int i = 0; i < arboles.Length; i++)
            {
                arboles[i] = new List<Edificios>();

            }



        }




        #endregion
    }
}
