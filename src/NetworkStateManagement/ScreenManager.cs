/*
 * Keeps an ordered stack of game screens and, as an XNA drawable component, updates them from top
 * to bottom each frame, gives input only to the topmost screen that is transitioning on or active,
 * and then draws them from bottom to top. It also holds state that the screens share: two perfil
 * objects, race and menu settings, the point lists of the loaded track, particle systems and the
 * music cue. LoadContent must run before Update, because it creates the perfil objects, the audio
 * categories and the current cue that Update reads every frame. During loading it fills fixed
 * tables for 85 events, each with an event kind and one or more circuit numbers, and renders each
 * event's labelled cards and XP value into off-screen render targets. cargarnivel reads a track
 * file into the public per-point lists that the screens use.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;


using System.Xml;
using System.Xml.Serialization;
using Particle3DSample;
using BloomPostprocess;

namespace NetworkStateManagement
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        public Texture2D mando;
        public Texture2D linea;

        public Model terreno;

        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;

        /// <summary>
        /// Returns datosjugador, which stays null until LoadContent creates it, and that happens
        /// only after the screens already on the stack have loaded their content.
        /// </summary>
        public perfil Datos
        {
            get { return datosjugador; }
        }

        public perfil Datos2
        {
            get { return datosjugador2; }
        }

        /// <summary>
        /// Swaps in a fresh perfil; any reference obtained earlier through Datos2 keeps pointing at
        /// the old object.
        /// </summary>
        public void reiniciarperfil2()
        {
            datosjugador2 = new perfil();
        }
        /// <summary>
        /// Set once Initialize has run; AddScreen and RemoveScreen check it to decide whether to
        /// load or unload a screen's content straight away, because before then LoadContent handles
        /// the screens already on the stack.
        /// </summary>
        bool isInitialized;

        public AudioEngine engine;
        public SoundBank soundBank;
        WaveBank waveBank;
        Cue musica;
        Random aleatorio;

        bool traceEnabled;

        public SpriteFont Font
        {
            get { return font; }
        }

        perfil datosjugador;
        perfil datosjugador2;

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        /// <summary>
        /// cargarnivel replaces these lists for each track. Except for tipoterreno, izquierda and
        /// derecha, which come straight from the file, they hold one entry per track point;
        /// posicionesterrenocambio holds ten slots per point.
        /// </summary>
        public List <int> tipoterreno = new List<int>();
        public List <Vector3> posicionesterrenocambio = new List<Vector3>();
        public List<int> parbol = new List<int>();
        public List<int> ptronco = new List<int>();
        public List<int> psalto = new List<int>();
        public List<float> farbol = new List<float>();
        public List<int> prampa = new List<int>();
        public List<Vector3> izquierda = new List<Vector3>();
        public List<Vector3> derecha = new List<Vector3>();
        /// <summary>
        /// Reset to zero at the start of each Draw and incremented for every screen, hidden ones
        /// included, so while a screen draws it holds that screen's 1-based position in the stack.
        /// </summary>
        public int contador = 0;
        /// <summary>
        /// The last screen in the list is the topmost one. screensToUpdate is a per-frame copy, so
        /// screens can be added or removed while Update walks the stack.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        public int numerojugadores = 1;

        AudioCategory musicCategory, efectsCategory;

        InputState input = new InputState();

        public int nivel = 1;
        public int[] listanivel = {2, 0, 3};
        
        public int[] clasificacion = new int[12];
        public int[] clasificacionorden = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        public int serie = 0;

        public int tiempo = 55;
        public int distancia = 650;
        public int tipocarrera = 0;
        public bool direccion = false;
        int cancionactual = 0;

        public BloomComponent bloom;
        public int elegido = 100;
        public int estadomenu = 0;
        public int coche = 0;
        public int colormenu = 0;
        public int eventoelegido = 0;
        public int tipohierba = 0;
        public int tipobosque = 0;
        public int tipocielo = 1;
        public int tiposuelo1 = 1;
        public int tiposuelo2 = 1;
        public int tipocircuito = 0;
        public bool saliendosingleplayer = false;
        public bool saliendomultiplayer = false;
        public bool saliendoonline = false;
        public bool lobby = false;
        public bool lobbyjugadores = false;
        /// <summary>
        /// Twelve random avatar descriptions, filled on the first Update and refilled by
        /// nuevosavatares.
        /// </summary>
        public AvatarDescription[] avataresonline = new AvatarDescription[12];
        bool iniciar=false;
        public bool cambionivel = false;
        public bool nuevosjugadores = true;
        Texture2D fondoeventos;

        public Texture2D fondopausa;
        
        /// <summary>
        /// Each ParticleSystem is paired with the Projectile at the same index of the array below
        /// it; LoadContent creates both and registers the system with the game.
        /// </summary>
        public ParticleSystem[] particulasambiente = new ParticleSystem[6];
        public Projectile[] ambiente = new Projectile[6];

        public ParticleSystem[] particulasambienteA = new ParticleSystem[4];
        public Projectile[] ambienteA = new Projectile[4];

        public ParticleSystem[] projectileTrailParticles = new ParticleSystem[12];
        public Projectile[] projectiles = new Projectile[12];


       /// <summary>
       /// One render target per event index, matching the 85 entries of tipoevento and
       /// numerocircuito; all three arrays are drawn by recalculareventos.
       /// </summary>
       public RenderTarget2D[] nombreevento1=new RenderTarget2D[85];
       public RenderTarget2D[] nombreevento2=new RenderTarget2D[85];
       public RenderTarget2D[] nombreevento3=new RenderTarget2D[85];

       /// <summary>
       /// Filled by texturasmulti; cards i and i + 12 are drawn from the same event.
       /// </summary>
       public RenderTarget2D[] tipocarrera1 = new RenderTarget2D[24];

       /// <summary>
       /// Per event: numerocircuito holds 1-based circuit numbers, and tipoevento holds the event
       /// kind in element 0, which is the only element the shown code reads or writes.
       /// </summary>
       public List<int>[] numerocircuito=new List<int>[85];
       public List<int>[] tipoevento = new List<int>[85];
       /// <summary>
       /// XP value shown for each event; LoadContent fills it as a running total whose step grows.
       /// </summary>
       public int[] XPnecesaria = new int[85];
       /// <summary>
       /// Indexed by circuit number minus one, so the circuit numbers 1 to 25 map to the 25 names.
       /// </summary>
       public string[] nombrecircuito = { "Jungfrau", "Redoubt", "Aneto", "Spurr", "Perdido", "Weisshorn", "Tuca", "Anboto", "Gorbea", "Augusta", "Debauch", "Atlas", "Aizkorri", "Red ridge", "Blackburn", "Foraker", "Teide", "Sanford", "manaslu", "Hubbard", "Alverstone", "Oratia", "Nordend", "Matterhorn", "Random" };
       public bool multi = false;
       public bool obstaculos = true;
       public int bicis=12;
       public int ganador = 0;

       public string primero=" ";
       public string segundo=" ";
       public string tercero = " ";

       public int fila = 0;

       public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Runs the base initialization, which in XNA triggers LoadContent, and only then marks the
        /// manager as initialized.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }

        protected override void LoadContent()
        {
            // A fixed seed gives the same random circuit filler and the same song order on every
            // run.
            aleatorio = new Random(1);

            ContentManager content = Game.Content;

            fondoeventos = content.Load<Texture2D>("textures//Oak1");
            fondopausa= content.Load<Texture2D>("fin");
            mando = content.Load<Texture2D>("fin");


            // Creates the list for every slot first, because the loops below write through the
            // lists at index 0.
            for (int i = 0; i < tipoevento.Length; i++)
            {
                tipoevento[i] = new List<int>();
                numerocircuito[i] = new List<int>();
            }
            // Gives each event kind 5 and a random circuit from 1 to 24, since the upper bound of
            // Next is exclusive; the assignments below then set every entry explicitly.
            for (int i = 0; i < numerocircuito.Length; i++)
            {
                tipoevento[i].Add(5);
                numerocircuito[i].Add(aleatorio.Next(1,25));
            }
            // Lays the kinds out in blocks of 13 starting at i * 13. Within a block, offsets 0, 5
            // and 7 get kind 0, offsets 1 and 8 get 5, offsets 2 and 9 get 2, offsets 3 and 10 get
            // 4, offsets 4 and 11 get 3, and offsets 6 and 12 get 1. The last block, at 78, only
            // reaches offset 6, which ends at index 84.
            for (int i = 0; i < 7; i++)
            {
                tipoevento[i * 13][0] = 0;
                tipoevento[i * 13 + 5][0] = 0;

                tipoevento[i * 13 + 1][0] = 5;
                tipoevento[i * 13 + 2][0] = 2;
                tipoevento[i * 13 + 3][0] = 4;
                tipoevento[i * 13 + 4][0] = 3;
                tipoevento[i * 13 + 6][0] = 1;
                if (i < 6)
                {
                    tipoevento[i * 13 + 7][0] = 0;
                    tipoevento[i * 13 + 8][0] = 5;
                    tipoevento[i * 13 + 9][0] = 2;
                    tipoevento[i * 13 + 10][0] = 4;
                    tipoevento[i * 13 + 11][0] = 3;
                    tipoevento[i * 13 + 12][0] = 1;
                }
            }
            // Sets the circuit of every event. The kind-1 events (6, 12, 19, 25, 32 and so on
            // every 6 or 7 up to 84) get extra entries, so their list length is the number of
            // races shown on their card.
            numerocircuito[0][0] = 9;
            numerocircuito[1][0] = 10;
            numerocircuito[2][0] = 23;
            numerocircuito[3][0] = 24;
            numerocircuito[4][0] = 1;
            numerocircuito[5][0] = 2;
            numerocircuito[6][0] = 19;
            numerocircuito[6].Add(22);
            numerocircuito[6].Add(21);
            numerocircuito[7][0] = 18;
            numerocircuito[8][0] = 17;
            numerocircuito[9][0] = 3;
            numerocircuito[10][0] = 4;
            numerocircuito[11][0] = 6;
            numerocircuito[12][0] = 5;
            numerocircuito[12].Add(8);
            numerocircuito[12].Add(9);
            numerocircuito[13][0] = 19;
            numerocircuito[14][0] = 20;
            numerocircuito[15][0] = 21;
            numerocircuito[16][0] = 22;
            numerocircuito[17][0] = 11;
            numerocircuito[18][0] = 12;
            numerocircuito[19][0] = 23;
            numerocircuito[19].Add(2);
            numerocircuito[19].Add(15);
            numerocircuito[19].Add(13);
            numerocircuito[20][0] = 6;
            numerocircuito[21][0] = 15;
            numerocircuito[22][0] = 14;
            numerocircuito[23][0] = 16;
            numerocircuito[24][0] = 7;
            numerocircuito[25][0] = 4;
            numerocircuito[25].Add(3);
            numerocircuito[25].Add(17);
            numerocircuito[25].Add(18);
            numerocircuito[26][0] = 8;
            numerocircuito[27][0] = 1;
            numerocircuito[28][0] = 4;
            numerocircuito[29][0] = 13;
            numerocircuito[30][0] = 23;
            numerocircuito[31][0] = 10;
            numerocircuito[32][0] = 6;
            numerocircuito[32].Add(12);
            numerocircuito[32].Add(20);
            numerocircuito[32].Add(22);
            numerocircuito[33][0] = 21;
            numerocircuito[34][0] = 24;
            numerocircuito[35][0] = 5;
            numerocircuito[36][0] = 18;
            numerocircuito[37][0] = 3;
            numerocircuito[38][0] = 7;
            numerocircuito[38].Add(9);
            numerocircuito[38].Add(11);
            numerocircuito[38].Add(2);
            numerocircuito[38].Add(19);
            numerocircuito[39][0] = 22;
            numerocircuito[40][0] = 11;
            numerocircuito[41][0] = 7;
            numerocircuito[42][0] = 14;
            numerocircuito[43][0] = 8;
            numerocircuito[44][0] = 1;
            numerocircuito[45][0] = 10;
            numerocircuito[45].Add(15);
            numerocircuito[45].Add(16);
            numerocircuito[45].Add(17);
            numerocircuito[45].Add(23);
            numerocircuito[46][0] = 12;
            numerocircuito[47][0] = 2;
            numerocircuito[48][0] = 16;
            numerocircuito[49][0] = 6;
            numerocircuito[50][0] = 20;
            numerocircuito[51][0] = 1;
            numerocircuito[51].Add(7);
            numerocircuito[51].Add(13);
            numerocircuito[51].Add(21);
            numerocircuito[51].Add(24);
            numerocircuito[52][0] = 3;
            numerocircuito[53][0] = 9;
            numerocircuito[54][0] = 18;
            numerocircuito[55][0] = 15;
            numerocircuito[56][0] = 13;
            numerocircuito[57][0] = 4;
            numerocircuito[58][0] = 6;
            numerocircuito[58].Add(5);
            numerocircuito[58].Add(2);
            numerocircuito[58].Add(20);
            numerocircuito[58].Add(14);
            numerocircuito[59][0] = 11;
            numerocircuito[60][0] = 8;
            numerocircuito[61][0] = 22;
            numerocircuito[62][0] = 19;
            numerocircuito[63][0] = 17;
            numerocircuito[64][0] = 16;
            numerocircuito[64].Add(10);
            numerocircuito[64].Add(9);
            numerocircuito[64].Add(12);
            numerocircuito[64].Add(23);
            numerocircuito[64].Add(1);
            numerocircuito[65][0] = 14;
            numerocircuito[66][0] = 5;
            numerocircuito[67][0] = 13;
            numerocircuito[68][0] = 1;
            numerocircuito[69][0] = 16;
            numerocircuito[70][0] = 20;
            numerocircuito[71][0] = 4;
            numerocircuito[71].Add(3);
            numerocircuito[71].Add(7);
            numerocircuito[71].Add(24);
            numerocircuito[71].Add(18);
            numerocircuito[71].Add(19);
            numerocircuito[72][0] = 15;
            numerocircuito[73][0] = 21;
            numerocircuito[74][0] = 10;
            numerocircuito[75][0] = 3;
            numerocircuito[76][0] = 12;
            numerocircuito[77][0] = 1;
            numerocircuito[77].Add(24);
            numerocircuito[77].Add(17);
            numerocircuito[77].Add(6);
            numerocircuito[77].Add(11);
            numerocircuito[77].Add(8);
            numerocircuito[78][0] = 23;
            numerocircuito[79][0] = 19;
            numerocircuito[80][0] = 5;
            numerocircuito[81][0] = 2;
            numerocircuito[82][0] = 12;
            numerocircuito[83][0] = 24;
            numerocircuito[84][0] = 18;
            numerocircuito[84].Add(14);
            numerocircuito[84].Add(13);
            numerocircuito[84].Add(22);
            numerocircuito[84].Add(20);
            numerocircuito[84].Add(21);

            // Created and initialized here with one of the preset settings and kept in the public
            // bloom field.
            bloom=new BloomComponent(Game);
            bloom.Settings = BloomSettings.PresetSettings[6];
            bloom.Initialize();

            // Each system is added to Game.Components, so the framework drives it as a game
            // component; the loop index is passed to the system's constructor.
            for (int i = 0; i < particulasambiente.Length; i++)
            {
                particulasambiente[i] = new ProjectileTrailParticleSystem(Game, content, i);
                ambiente[i] = new Projectile(particulasambiente[i]);
                Game.Components.Add(particulasambiente[i]);
            }

            for (int i = 0; i < particulasambienteA.Length; i++)
            {
                // Passes 2001 to 2004 for i from 0 to 3.
                particulasambienteA[i] = new ProjectileTrailParticleSystem(Game, content, 2000+i+1);
                ambienteA[i] = new Projectile(particulasambienteA[i]);
                Game.Components.Add(particulasambienteA[i]);
            }

            for (int i = 0; i < projectileTrailParticles.Length; i++)
            {
                // All twelve of these systems are built with the same value, 100.
                projectileTrailParticles[i] = new ProjectileTrailParticleSystem(Game, content, 100);
                projectiles[i] = new Projectile(projectileTrailParticles[i]);
                Game.Components.Add(projectileTrailParticles[i]);
            }

            terreno = content.Load<Model>("cuadrados//montana");
            


            GraphicsDevice.PresentationParameters.MultiSampleCount = 2;

            // The shared SpriteBatch that screens reach through the SpriteBatch property, and that
            // texturasmulti and FadeBackBufferToBlack draw with.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("screens//menufont");
            blankTexture = content.Load<Texture2D>("screens//blank");

            mando = content.Load<Texture2D>("mando");
            linea = content.Load<Texture2D>("linea");

            // Loads the XACT engine, its sound and wave banks, and the Music and Default
            // categories that Update scales every frame; the first cue starts playing at once.
            engine = new AudioEngine("Content\\efecto.xgs");
            soundBank = new SoundBank(engine, "Content\\Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content\\Wave Bank.xwb");
            musica = soundBank.GetCue("good-times-ahead-previewwav");
            musicCategory = engine.GetCategory("Music");
            efectsCategory = engine.GetCategory("Default");
            musica.Play();

            // Loads content for screens added before initialization; at this point Datos and
            // Datos2 still return null.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
            datosjugador = new perfil();
            datosjugador2 = new perfil();
            // Entries 0 and 1 stay 0. From index 2 the value is the running total: 0, 75, 160,
            // 255, and so on. The step starts at 75 and grows by 10 while under 190, reaching 195,
            // then by 5 while under 250, and stays at 250 from then on.
            int xp=0;
            int sumador=75;
            for (int i = 2; i < XPnecesaria.Length; i++)
            {
                XPnecesaria[i] = xp;
                xp += sumador;
                if (sumador < 190)
                {
                    sumador += 10;
                }
                else if (sumador < 250)
                {
                    sumador += 5;
                }
            }
            // Must come after the tables, XPnecesaria, the font and fondoeventos are ready,
            // because both card builders read them.
            recalculareventos(content);
            texturasmulti();
        }
        /// <summary>
        /// Renders three cards per event into 85-entry render-target arrays, using a temporary
        /// SpriteBatch that is disposed at the end.
        /// </summary>
        private void recalculareventos(ContentManager content)
        {
            Texture2D textura1 = content.Load<Texture2D>("menu/blanco");
            SpriteBatch sprite = new SpriteBatch(GraphicsDevice);
            Color nuevo = new Color(new Vector3(248f / 255f, 112f / 255f, 38f / 255f));
            nuevo = Color.Gold;
            Color otro;
            // First set: the background is tinted by event kind, a white inner panel is drawn over
            // it, and then the outlined label is drawn.
            for (int i = 0; i < nombreevento1.Length; i++)
            {
                
                nombreevento1[i] = new RenderTarget2D(GraphicsDevice, 175, 100, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
                GraphicsDevice.SetRenderTarget(nombreevento1[i]);
                GraphicsDevice.BlendState=BlendState.AlphaBlend;
                sprite.Begin();
               
                otro=new Color(new Vector3(38f / 255f, 161f / 255f, 219f / 255f));
                // Kinds 0 to 5 map to Blue, Yellow, Green, SteelBlue, Purple and Orange; any other
                // kind keeps the colour set just above.
                if (tipoevento[i][0] == 0)
                    otro = Color.Blue;
                else if (tipoevento[i][0] == 1)
                    otro = Color.Yellow;
                else if (tipoevento[i][0] == 2)
                    otro = Color.Green;
                else if (tipoevento[i][0] == 3)
                    otro = Color.SteelBlue;
                else if (tipoevento[i][0] == 4)
                    otro = Color.Purple;
                else if (tipoevento[i][0] == 5) otro = Color.Orange;
                sprite.Draw(fondoeventos, new Rectangle(0, 0, 175, 100), otro);
                sprite.Draw(textura1, new Rectangle(10, 10, 155, 80), Color.White);

                if (tipoevento[i][0] == 0) {
                   
                    escribircarteles("RACE", nuevo,i,sprite);
                }
                else if (tipoevento[i][0] == 1)
                {
                    
                    escribircarteles("SERIE", nuevo, i, sprite);
                }
                else if (tipoevento[i][0] == 3)
                {
                    escribircarteles("RALLY", nuevo, i, sprite);
                }
                else if (tipoevento[i][0] == 2)
                {
                    escribircarteles("TIME ATTACK", nuevo, i, sprite);
                }
                else if (tipoevento[i][0] == 4)
                {
                   
                    escribircarteles("OVERTAKE", nuevo, i, sprite);
                   
                }
                else if (tipoevento[i][0] == 5)
                {
                    
                    escribircarteles("LEADER", nuevo, i, sprite);
                }

                sprite.End();

            }
            nuevo = Color.White;
            // Second set: the same tinted background and label, without the white inner panel.
            for (int i = 0; i < nombreevento2.Length; i++)
            {

                nombreevento2[i] = new RenderTarget2D(GraphicsDevice, 175, 100, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
                GraphicsDevice.SetRenderTarget(nombreevento2[i]);
                sprite.Begin();
                otro=new Color(new Vector3(38f / 255f, 161f / 255f, 59f / 255f));
                otro=Color.White;
                if (tipoevento[i][0] == 0)
                    otro = Color.Blue;
                else if (tipoevento[i][0] == 1)
                    otro = Color.Yellow;
                else if (tipoevento[i][0] == 2)
                    otro = Color.Green;
                else if (tipoevento[i][0] == 3)
                    otro = Color.SteelBlue;
                else if (tipoevento[i][0] == 4)
                    otro = Color.Purple;
                else if (tipoevento[i][0] == 5) otro = Color.Orange;
                sprite.Draw(fondoeventos, new Rectangle(0, 0, 175, 100), otro);


               
                if (tipoevento[i][0] == 0)
                {
                    escribircarteles("RACE", nuevo, i, sprite);
                }
                else if (tipoevento[i][0] == 1)
                {
                    escribircarteles("SERIE", nuevo, i, sprite);
                }
                else if (tipoevento[i][0] == 3)
                {
                    escribircarteles("RALLY", nuevo, i, sprite);
                }
                else if (tipoevento[i][0] == 2)
                {
                    escribircarteles("TIME ATTACK", nuevo, i, sprite);
                }
                else if (tipoevento[i][0] == 4)
                {
                    escribircarteles("OVERTAKE", nuevo, i, sprite);
                }
                else if (tipoevento[i][0] == 5) escribircarteles("LEADER", nuevo, i, sprite);

                sprite.End();
                
            }
            // Third set: a red-tinted background showing "XP" and the event's XPnecesaria value,
            // for example 160 for event 4.
            for (int i = 0; i < nombreevento3.Length; i++)
            {

                nombreevento3[i] = new RenderTarget2D(GraphicsDevice, 125, 100, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
                GraphicsDevice.SetRenderTarget(nombreevento3[i]);
                sprite.Begin();

                otro = new Color(new Vector3(38f / 255f, 161f / 255f, 219f / 255f));
               
                sprite.Draw(fondoeventos, new Rectangle(0, 0, 125, 100), Color.Red);

                sprite.DrawString(Font, "XP", new Vector2(40,20), nuevo);
                sprite.DrawString(Font, Convert.ToString(XPnecesaria[i]), new Vector2(8, 40), nuevo, 0, Vector2.Zero, 1.2f, SpriteEffects.None, 0);

                sprite.End();

            }
            // Sends later drawing back to the back buffer; without this the frame would keep
            // rendering into the last card.
            GraphicsDevice.SetRenderTarget(null);
            sprite.Dispose();
        }
        /// <summary>
        /// Draws the event's label in black at the four diagonal one-pixel offsets, then in yellow
        /// on top, which gives outlined text.
        /// </summary>
        private void escribircarteles(string texto1, Color nuevo, int i, SpriteBatch sprite)
        {
            for (int x = -1; x < 2; x+=2)
            {
                for (int y = -1; y < 2; y+=2)
                {
                    Color colorcontorno = Color.Black;

                    // A kind-1 event shows the length of its circuit list (event 6 has three
                    // entries, giving "3 races"); any other kind shows its first circuit's name
                    // (event 0 has circuit 9, which gives nombrecircuito[8], "Gorbea"). A circuit
                    // number outside 1 to 25 throws IndexOutOfRangeException.
                    if(tipoevento[i][0]!=1)
                        sprite.DrawString(Font, nombrecircuito[numerocircuito[i][0]-1], new Vector2(10 + x, 25 + y), colorcontorno, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);
                    else
                            sprite.DrawString(Font, Convert.ToString(numerocircuito[i].Count)+" races", new Vector2(15 + x, 25 + y), colorcontorno, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);
                    
                }
            }
            Color colortexto = Color.Yellow;
            if (tipoevento[i][0] != 1)
                sprite.DrawString(Font, nombrecircuito[numerocircuito[i][0] - 1], new Vector2(10, 25), colortexto, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);
            else
                sprite.DrawString(Font, Convert.ToString(numerocircuito[i].Count) + " races", new Vector2(15, 25), colortexto, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0);

        }
       
        /// <summary>
        /// Renders the 24 tipocarrera1 cards with the shared SpriteBatch over an untinted
        /// background.
        /// </summary>
        private void texturasmulti()
        {
            
            for (int i = 0; i < tipocarrera1.Length; i++)
            {

                tipocarrera1[i] = new RenderTarget2D(GraphicsDevice, 175, 100, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
                GraphicsDevice.SetRenderTarget(tipocarrera1[i]);
                SpriteBatch.Begin();
                Color col1 = new Color(new Vector3(38f / 255f, 161f / 255f, 219f / 255f));
                SpriteBatch.Draw(fondoeventos, new Rectangle(0, 0, 175, 100), Color.White);
                Color otro = new Color(new Vector3(248f / 255f, 112f / 255f, 38f / 255f));
                otro = Color.Yellow;
                // The first half uses event i + 20 and the second half event i - 12 + 20, so both
                // halves cover events 20 to 31; card 0 and card 12 both come from event 20,
                // circuit 6, "Weisshorn".
                if (i < tipocarrera1.Length / 2)
                {
                    escribircarteles("Day", otro, i+20, spriteBatch);                  
                }
                else if (i >= tipocarrera1.Length/2){
                    escribircarteles("Night", otro, i-tipocarrera1.Length/2 + 20, spriteBatch);
                }
                SpriteBatch.End();

            }
            // Switches drawing back to the back buffer after the last card.
            GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Releases the content of every screen still on the stack.
        /// </summary>
        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }
    
        /// <summary>
        /// On the first call it fills avataresonline; on every call it reads input, keeps the music
        /// going, applies the two volume settings and then updates the screens.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (!iniciar)
            {
                for (int i = 0; i < avataresonline.Length; i++)
                {
                    avataresonline[i] = AvatarDescription.CreateRandom();
                }
                iniciar = true;
            }
            input.Update();
            gestionmusica();
            // Divides each perfil setting by 7, so a setting of 7 gives full category volume and 0
            // gives silence.
            musicCategory.SetVolume(datosjugador.volumenmusica / 7f);
            efectsCategory.SetVolume(datosjugador.volumensonido / 7f);
            // Works on a copy so that screens added or removed during their own Update don't
            // disturb this loop.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // When the game window is inactive, no screen gets input this frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Pops from the end of the copy, so screens are visited from the topmost down.
            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only a screen that is transitioning on or active can take input or hide the
                // screens below it. The first such screen takes the input and marks focus as taken
                // for all lower screens.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // A popup leaves the screens below it uncovered, so they keep transitioning
                    // normally.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
            if (traceEnabled)
                TraceScreens();
        }
        /// <summary>
        /// Collects the type name of each screen, from the bottom of the stack to the top.
        /// </summary>
        private void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);
        }

        /// <summary>
        /// Draws from the bottom of the stack up, so higher screens paint over lower ones; hidden
        /// screens are skipped but still counted in contador.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            contador = 0;
            foreach (GameScreen screen in screens)
            {
                contador++;
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }
        /// <summary>
        /// Called every frame. When the cue has stopped and isn't preparing, it steps to another of
        /// the six songs and starts it.
        /// </summary>
        public void gestionmusica()
        {
            if (musica.IsStopped)
            {
                if (!musica.IsPreparing)
                {
                    // Adds 1 to 5 and wraps past 5, so the index stays between 0 and 5 and never
                    // repeats the current song: for example 4 plus 3 gives 7, which becomes 1.
                    int n = aleatorio.Next(1, 6);
                    cancionactual += n;
                    if (cancionactual > 5) cancionactual -= 6;

                    if (cancionactual == 0)
                    {
                        musica = soundBank.GetCue("good-times-ahead-previewwav");
                    }
                    else if (cancionactual == 1)
                    {
                        musica = soundBank.GetCue("bold-strategies-preview");
                    }else if (cancionactual == 2)
                    {
                        musica = soundBank.GetCue("shove-it-preview");
                    }else if (cancionactual == 3){
                        musica = soundBank.GetCue("blood-&-ashes-preview");
                    }else if (cancionactual == 4)
                    {
                        musica = soundBank.GetCue("on-my-way-complete-preview");
                    }
                    else if (cancionactual == 5)
                    {
                        musica = soundBank.GetCue("purging-demons-preview");
                    }
                    musica.Play();
                }
            }
        }
        /// <summary>
        /// Stops the current song at once if it is playing and starts another one, chosen with the
        /// same stepping as gestionmusica.
        /// </summary>
        public void cambiomusica()
        {
            if (musica.IsPlaying)
            {
                musica.Stop(AudioStopOptions.Immediate);
            }
            int n = aleatorio.Next(1, 6);
            cancionactual += n;
            if (cancionactual > 5) cancionactual -= 6;

            if (cancionactual == 0)
            {
                musica = soundBank.GetCue("good-times-ahead-previewwav");
            }
            else if (cancionactual == 1)
            {
                musica = soundBank.GetCue("bold-strategies-preview");
            }
            else if (cancionactual == 2)
            {
                musica = soundBank.GetCue("shove-it-preview");
            }
            else if (cancionactual == 3)
            {
                musica = soundBank.GetCue("blood-&-ashes-preview");
            }
            else if (cancionactual == 4)
            {
                musica = soundBank.GetCue("on-my-way-complete-preview");
            }
            else if (cancionactual == 5)
            {
                musica = soundBank.GetCue("purging-demons-preview");
            }
            musica.Play();
        }
        /// <summary>
        /// Attaches the screen to this manager and pushes it on top. Content is loaded now only if
        /// the manager is initialized; otherwise LoadContent loads it later.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;
            if (isInitialized)
            {
                screen.LoadContent();
            }
            screens.Add(screen);
        }

        /// <summary>
        /// Also removes the screen from the per-frame copy, so a screen removed during Update isn't
        /// updated later in the same frame.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }
            screens.Remove(screen);
            screensToUpdate.Remove(screen);

        }

        /// <summary>
        /// Returns a copy, so callers can't change the stack through the array.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Covers the whole viewport with the blank texture in black at the given alpha, using the
        /// shared SpriteBatch.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();
            // The cast keeps only the low byte of alpha, so 255 gives full black, and in an
            // unchecked context 300 becomes 44.
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, (int)(byte)alpha));
            spriteBatch.End();
        }
        public void reiniciarperfil()
        {
            datosjugador = new perfil();
        }
        public void reset()
        {

        }
        /// <summary>
        /// Replaces all twelve avatar descriptions with new random ones.
        /// </summary>
        public void nuevosavatares()
        {

            for (int i = 0; i < avataresonline.Length; i++)
            {
                avataresonline[i] = AvatarDescription.CreateRandom();
            }
        }

        /// <summary>
        /// Deserializes a track file with XmlSerializer into OrderedItem, copies its settings and
        /// point lists into the public fields, and rebuilds the per-point lists of markers.
        /// </summary>
        public void cargarnivel(int nivel)
        {
            for (int a = 0; a < 1; a++)
            {

                XmlSerializer serial = new XmlSerializer(typeof(OrderedItem));
                // For example, nivel 3 opens "Content//terreno//track3.ter".
                string ficheroterreno = "track" + Convert.ToString(nivel+a) + ".ter";
                // A missing file throws from the FileStream constructor, and a malformed file
                // throws from Deserialize.
                System.IO.FileStream fs = new System.IO.FileStream("Content//terreno//" + ficheroterreno, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                XmlReader reader = XmlReader.Create(fs);
                OrderedItem datosterreno = (OrderedItem)serial.Deserialize(reader);
                fs.Close();

                // tiposuelo1 takes ladoderecho and tiposuelo2 takes ladoizquierdo.
                tiposuelo1 = datosterreno.ladoderecho;
                tiposuelo2 = datosterreno.ladoizquierdo;
                tipohierba = datosterreno.tipohierba;
                tipobosque = datosterreno.tipobosque;
                tipocircuito = datosterreno.tipocircuito;
                if (a == 0)
                {
                    // These public fields now refer to the deserialized object's lists themselves.
                    izquierda = datosterreno.izquierda;
                    derecha = datosterreno.derecha;
                    tipoterreno = datosterreno.tipoterreno;
                }
                else
                {
                    Vector3 diferencialdedistancias = izquierda[0] - datosterreno.izquierda[izquierda.Count - 1];
                    Vector3 diferencialdedistancias2 = derecha[0] -datosterreno.derecha[derecha.Count - 1];
                    for (int i = datosterreno.izquierda.Count-1; i >0; i--)
                    {

                        izquierda.Insert(0, datosterreno.izquierda[i] + diferencialdedistancias);
                        derecha.Insert(0, datosterreno.derecha[i] + diferencialdedistancias2);
                        tipoterreno.Insert(0, datosterreno.tipoterreno[i]);
                    }
 
                }

                // Makes new lists rather than clearing the old ones, so references taken earlier
                // keep the previous track's data. Every point starts at -10, and each
                // posicionesterrenocambio slot starts at zero.
                posicionesterrenocambio = new List<Vector3>();
                parbol = new List<int>();
                farbol = new List<float>();
                prampa = new List<int>();
                ptronco = new List<int>();
                psalto = new List<int>();
                for (int i = 0; i < izquierda.Count; i++)
                {
                    for (int j = 0; j < 10; j++)
                    {
                        posicionesterrenocambio.Add(Vector3.Zero);
                    }
                    parbol.Add(-10);
                    farbol.Add(-10);
                    prampa.Add(-10);
                    ptronco.Add(-10);
                    psalto.Add(-10);
                }
                
                // posicterreno and punterreno are parallel lists: entry i puts height
                // posicterreno[i] at slot punterreno[i]. Each slot must be below ten times the
                // point count, or an ArgumentOutOfRangeException is thrown.
                for (int i = 0; i < datosterreno.posicterreno.Count; i++)
                {
                    posicionesterrenocambio[datosterreno.punterreno[i]] = new Vector3(0, datosterreno.posicterreno[i], 0);
                }
                // Marked entries hold their distance from the end of the track. With 500 points, a
                // tree at index 120 gives parbol[120] = 380 and farbol[120] = factarbol[i]. The
                // same applies to prampa, ptronco and psalto below.
                for (int i = 0; i < datosterreno.puntarbol.Count; i++)
                {

                    farbol[datosterreno.puntarbol[i]] = datosterreno.factarbol[i];
                    parbol[datosterreno.puntarbol[i]] = izquierda.Count-datosterreno.puntarbol[i];
                }
                for (int i = 0; i < datosterreno.puntrampa.Count; i++)
                {
                    prampa[datosterreno.puntrampa[i]] = izquierda.Count - datosterreno.puntrampa[i];
                }
                for (int i = 0; i < datosterreno.punttronco.Count; i++)
                {
                    ptronco[datosterreno.punttronco[i]] = izquierda.Count - datosterreno.punttronco[i];
                }
                for (int i = 0; i < datosterreno.puntsalto.Count; i++)
                {
                    psalto[datosterreno.puntsalto[i]] = izquierda.Count - datosterreno.puntsalto[i];
                }
            }
        }
        /// <summary>
        /// Ends the game through the framework's Exit.
        /// </summary>
        public void fin()
        {
            this.Game.Exit();
        }
        /// <summary>
        /// Shape of a track file. XmlSerializer maps its public fields to XML elements and needs
        /// the implicit public parameterless constructor.
        /// </summary>
        public class OrderedItem
        {

            public List<int> punterreno;
            public List<float> posicterreno;
            public List<int> puntarbol;
            public List<float> factarbol;
            public List<int> puntrampa;
            public List<int> punttronco;
            public List<int> puntsalto;
            public List<Microsoft.Xna.Framework.Vector3> izquierda;
            public List<Microsoft.Xna.Framework.Vector3> derecha;

            public int ladoderecho;
            public int ladoizquierdo;

            public int tipohierba;
            public int tipocielo;
            public int tipocircuito;
            public int tipobosque;
            public System.Collections.Generic.List<int> tipoterreno;
 
        }
    }
}
