/*
 * Loads and keeps one signed-in player's profile: whether they are signed in, their controller
 * defaults, their avatar and their saved progress and settings. cargarperfil checks the sign-in
 * and starts two asynchronous requests, one for the avatar description and one for the storage
 * selector. The selector's callback, GetDevice, reads the save through LoadGame, and SaveGame
 * writes the same line-by-line layout back. cambioperfil watches for a sign-out or gamertag change
 * and wipes the state with reiniciar. dibujaravatar draws the avatar once its description has
 * arrived, and the public flags cargando, cargandoperfil and partidacargada let callers follow how
 * far loading has got.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.IO;
using CustomAvatarAnimationSample;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;
using EasyStorage;

namespace NetworkStateManagement
{
    public class perfil
    {

        public Texture2D avatar;
        public AvatarDescription descripcion;
        public GamerProfile gamerProfile;
        /// <summary>
        /// Holds the handle returned by BeginShowSelector; GetDevice receives the same handle as
        /// its own parameter.
        /// </summary>
        IAsyncResult result;
        public StorageDevice device;
        AvatarRenderer avatarRenderer;
        AvatarAnimation animacionreposo;

        AvatarAnimation animacionvictoria;
        AvatarAnimation animacionderrota;
        AnimationType currentType;

        /// <summary>
        /// Container and file names passed to the static SaveDevice by both SaveGame and LoadGame,
        /// so a save is only found if both use these same values.
        /// </summary>
        static public string fileName_game = "AvatarDownhill";
        static public string containerName = "AvatarDownhill_Save";
        private object stateobj;
        /// <summary>
        /// Shared by every perfil instance and must be assigned before LoadGame or SaveGame runs,
        /// because both call it without a null check.
        /// </summary>
        public static IAsyncSaveDevice SaveDevice;
        
        public enum AnimationType
        {
            Idle1,
            Idle2,
            Idle3,
            Idle4,
            Walk,
            Jump,
            Kick,
            Punch,
            Faint
        };
        public bool perfilcambiado = false;
        bool renderizadoron = false;
        public bool cargandoperfil = false;
        public bool perfilcargado=false;
        public bool partidacargada = false;
        public string gamertag="not signed";
        /// <summary>
        /// Its length of 100 fixes the save layout: SaveGame writes 100 boolean lines first and
        /// LoadGame reads back exactly that many before the five integer lines.
        /// </summary>
        public bool[] eventosterminados = new bool[100];
        public int XP = 0;
        public int aumentoXP = 0;
        public int volumensonido = 5;
        public int volumenmusica = 7;
        public int tipodia=0;
        /// <summary>
        /// Keeps cargarperfil from opening a second storage selector while one is open; GetDevice
        /// and reiniciar clear it.
        /// </summary>
        bool ShowingStorageDeviceGuide = false;
        public bool cargando = false;
        public PlayerIndex jugadorbase=PlayerIndex.One;
        public bool botonacel = false;
        public bool botonfreno = false;
        public RacingCameraAngle camara = RacingCameraAngle.DriverInside;
        public bool errorcarga = false;
        public int camaraescogida=0;

        /// <summary>
        /// Expected to be called with the controlling player's index, possibly more than once while
        /// loading. Each call re-checks sign-in state, so calling it again after the sign-in guide
        /// closes picks up the new gamer.
        /// </summary>
        public void cargarperfil(PlayerIndex jugador)
        {
            // The three avatar animations are built on the first call only, and dibujaravatar
            // relies on them existing, so this method must run before any draw of a signed-in
            // avatar.
            if (animacionreposo == null)
            {
                animacionreposo = new AvatarAnimation(AvatarAnimationPreset.Idle1);
                animacionvictoria = new AvatarAnimation(AvatarAnimationPreset.Taunt);
                animacionderrota = new AvatarAnimation(AvatarAnimationPreset.Sit);
            }
            cargando = true;
            if(Gamer.SignedInGamers[jugador]!=null)
            {
                perfilcargado=true;
            }
            else
            {
                perfilcargado=false;
            }
            // The indexer already returns null for an empty slot; this also clears the flag when
            // nobody at all is signed in.
            if (Gamer.SignedInGamers.Count == 0)
                perfilcargado= false;
            if (perfilcargado)
            {
                
                    // Guests get no controller defaults or avatar, only their gamertag, which
                    // cambioperfil compares. They are marked partidacargada straight away and skip
                    // loading a save.
                    if (Gamer.SignedInGamers[jugador].IsGuest == false)
                    {
                        gamertag = Gamer.SignedInGamers[jugador].Gamertag;
                        if (Gamer.SignedInGamers[jugador].GameDefaults.AccelerateWithButtons)
                            botonacel = true;
                        if (Gamer.SignedInGamers[jugador].GameDefaults.BrakeWithButtons)
                            botonfreno = true;
                        camara = Gamer.SignedInGamers[jugador].GameDefaults.RacingCameraAngle;

                        LoadAvatar(Gamer.SignedInGamers[jugador]);
                        jugadorbase = jugador;
                        cargandoperfil = false;
                        // The save is loaded in GetDevice once a storage device is chosen; the
                        // selector is asked for once until it answers.
                        if (!ShowingStorageDeviceGuide)
                        {
                            ShowingStorageDeviceGuide = true;
                            result = StorageDevice.BeginShowSelector(jugador, GetDevice, null);
                        }
                    }
                    else
                    {
                        gamertag = Gamer.SignedInGamers[jugador].Gamertag;
                        cargandoperfil = false;
                        partidacargada = true;
                        jugadorbase = jugador;
                    }             
                
            }
            else if (Guide.IsVisible == false)
            {
                // Opens the sign-in guide for one pane, with online-only off, and clears cargando
                // so the caller can try loading again once someone signs in.
                Guide.ShowSignIn(1, false);
                cargando = false;
                
            }
        }
        /// <summary>
        /// Meant to be polled: a sign-out at jugadorbase, or a different gamertag there, counts as
        /// a change. reiniciar does not clear perfilcambiado, so the flag stays true after the
        /// reset.
        /// </summary>
        public void cambioperfil()
        {
            
            if (perfilcargado)
            {
                if (Gamer.SignedInGamers[jugadorbase] == null)
                {
                    
                    perfilcambiado = true;
                }
                else if (Gamer.SignedInGamers[jugadorbase].Gamertag != gamertag)
                {
                    perfilcambiado = true; 
                }
                if (perfilcambiado)
                {
                    reiniciar();           
                }
            }
        }
        /// <summary>
        /// Runs as the callback of BeginShowSelector. A null device means the selector was
        /// dismissed without a choice, so loading stops with cargando false. A chosen device marks
        /// partidacargada even when it is not connected, in which case nothing is read and the
        /// defaults stay.
        /// </summary>
        void GetDevice(IAsyncResult result)
        {
            device = Microsoft.Xna.Framework.Storage.StorageDevice.EndShowSelector(result);

            if (result != null)
            {
                if (result.IsCompleted == true)
                {
                    ShowingStorageDeviceGuide = false;
                    if (device != null)
                    {
                        if (device.IsConnected)
                            LoadGame();
                        partidacargada = true;
                       
                    }
                    else
                        cargando = false;
                }
            }
        }
        /// <summary>
        /// Fetches the avatar asynchronously; descripcion stays null until LoadAvatarDescription
        /// runs, and dibujaravatar waits for that before building a renderer.
        /// </summary>
        private void LoadAvatar(Gamer gamer)
        {
            AvatarDescription.BeginGetFromGamer(gamer, LoadAvatarDescription, null);
        }
        private void LoadAvatarDescription(IAsyncResult result)
        {

            descripcion = AvatarDescription.EndGetFromGamer(result);
        }
        private static void DoLoadGame(StorageDevice device, perfil perfil)
        {

            // Open a storage container.
            IAsyncResult result = device.BeginOpenContainer("AvatarDownhill", null, null);

            // Wait for the WaitHandle to become signaled.
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // Close the wait handle.
            result.AsyncWaitHandle.Close();
            string filename = perfil.gamertag + ".sav";
            // Check to see whether the save exists.
            if (!container.FileExists(filename))
            {
                // Dispose the container, for safety.
                container.Dispose();
                return;
            }

            // Open the file.
            Stream stream = container.OpenFile(filename, FileMode.Open);

            // Read the data from the file.
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            SaveGameData data = (SaveGameData)serializer.Deserialize(stream);
            // Close the file.
            stream.Close();

            // Dispose the container, to commit changes.
            container.Dispose();
            perfil.eventosterminados=data.eventos;
            perfil.volumenmusica = data.musica;
            perfil.volumensonido = data.sonido;
            perfil.XP = data.XP;
            perfil.tipodia = data.dia;
            perfil.camaraescogida = data.camarapreferida;
            
        }
    
        /// <summary>
        /// Any exception while opening, deleting or writing closes the file and the container and
        /// then reaches the caller, so a failed save is not taken for a done one.
        /// </summary>
        static void DoSaveGame(StorageDevice device, bool[] eventos, int musica, int sonido, string gamertag, int exp, int tipo,int cam)
        {
            StorageContainer container = null;
            Stream stream = null;
            try
            {
                // Create the data to save.
                SaveGameData dataToSave;
                dataToSave.eventos = eventos;
                dataToSave.musica = musica;
                dataToSave.sonido = sonido;
                dataToSave.XP = exp;
                dataToSave.dia = tipo;
                dataToSave.camarapreferida = cam;
                // Open a storage container.
                IAsyncResult result = device.BeginOpenContainer("AvatarDownhill", null, null);

                // Wait for the WaitHandle to become signaled.
                result.AsyncWaitHandle.WaitOne();

                container = device.EndOpenContainer(result);

                // Close the wait handle.
                result.AsyncWaitHandle.Close();

                string filename = gamertag + ".sav";

                // Check to see whether the save exists.
                if (container.FileExists(filename))
                    // Delete it so that we can create one fresh.
                    container.DeleteFile(filename);

                // Create the file.
                stream = container.CreateFile(filename);

                XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                serializer.Serialize(stream, dataToSave);

                // Close the file.
                stream.Close();

                // Dispose the container, to commit changes.
                container.Dispose();
                
            }
            catch
            {
                if (stream != null)
                    stream.Close();
                if (container != null)
                    container.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Reads Gamer.SignedInGamers at jugadorbase without a null check, so the gamer who loaded
        /// the profile must still be signed in.
        /// </summary>
        public void SaveGame()
        {
            // Make sure we are not signed in as a guest
            if (!Gamer.SignedInGamers[jugadorbase].IsGuest)
            {
                // Save using the Save Device
                SaveDevice.Save(containerName, fileName_game, stream =>
                {
                    // One value per line, in the order LoadGame reads them: 100 booleans, then
                    // music volume, sound volume, XP, tipodia and camaraescogida. Changing the
                    // order or count here without changing LoadGame breaks every existing save.
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        // Save whatever you'd like
                        for (int i = 0; i < eventosterminados.Length; i++)
                        {
                            writer.WriteLine(eventosterminados[i]);
                        }
                        writer.WriteLine(volumenmusica);
                        writer.WriteLine(volumensonido);
                        writer.WriteLine(XP);
                        writer.WriteLine(tipodia);
                        writer.WriteLine(camaraescogida);
                    }
                });
            }
        }

        /// <summary>
        /// Returns the fields to their initial values so cargarperfil can start over for a
        /// different gamer. Clearing descripcion and renderizadoron makes dibujaravatar build a
        /// fresh renderer for the next avatar, and the "not signed" tag stops drawing until then.
        /// </summary>
        public void reiniciar()
        {
            cargandoperfil = false;
            perfilcargado=false;
            partidacargada = false;
            gamertag = "not signed";
            eventosterminados=new bool[100];
            // Reset puts sound at 5 and music at 7, the same as the field initialisers.
            volumensonido = 5;
            volumenmusica = 7;
            XP = 0;
            tipodia = 0;
            ShowingStorageDeviceGuide = false;
            cargando = false;
            jugadorbase = PlayerIndex.One;
            botonacel = false;
            botonfreno = false;
            camara = RacingCameraAngle.DriverInside;
            errorcarga = false;
            descripcion = null;
            renderizadoron = false;
        }
        // Conocer si existe el archivo de guardado del juego
        public void LoadGame()
        {
            // Guests skip the file entirely and are marked loaded at once, so their settings stay
            // at the defaults.
            if (!Gamer.SignedInGamers[jugadorbase].IsGuest)
            {
                
                if (SaveDevice.FileExists(containerName, fileName_game))
                {
                    SaveDevice.Load(containerName, fileName_game, stream =>
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            //The stream can be read here and is passed into the lambda
                            //as a variable named stream.
                            for (int i = 0; i < eventosterminados.Length; i++)
                            {
                                // Boolean.Parse and int.Parse throw on a missing or malformed
                                // line, for example a file with fewer than 105 lines, and nothing
                                // here catches that.
                                eventosterminados[i] = Boolean.Parse(reader.ReadLine());
                            }
                            volumenmusica = int.Parse(reader.ReadLine());
                            volumensonido = int.Parse(reader.ReadLine());
                            XP = int.Parse(reader.ReadLine());
                            tipodia = int.Parse(reader.ReadLine());
                            camaraescogida = int.Parse(reader.ReadLine());
                        }

                    });
                    // Set right after the Load call returns, whichever values were read.
                    partidacargada = true;
                    

                }
                else//si no existe el archivo los iniciamos todos a false
                {
                    // With no save file every event starts as not finished; volumes, XP and the
                    // rest keep their current values.
                    for (int i = 0; i < eventosterminados.Length; i++)
                    {
                        eventosterminados[i] = false;
                    }
                }
                // Set only for non-guests, whether or not a file was found.
                cargandoperfil = true;
            }
            else//Si es un invitado iniciamos todo a false
            {
                partidacargada = true;
            }
        }

        /// <summary>
        /// Meant to be called every frame. unodos picks one of two fixed stage positions, and
        /// ganador picks the animation: 0 idle, 1 the taunt, and any other value, such as 2 or -1,
        /// the sitting pose.
        /// </summary>
        public void dibujaravatar(bool unodos,Matrix vista, Matrix proyeccion,GameTime tiempo,int ganador)
        {
            // The renderer is built once per description; renderizadoron blocks rebuilding it on
            // later frames until reiniciar clears it.
            if ((descripcion != null)&&(renderizadoron==false))
            {
                if (avatarRenderer != null) avatarRenderer.Dispose();
                avatarRenderer = new AvatarRenderer(descripcion);
                renderizadoron = true;
            }
            // "not signed" is the sentinel set by the initialiser and by reiniciar. Guests load no
            // avatar description, so theirs is never drawn.
            if (gamertag != "not signed")
            {
                // All three animations advance every frame, looping, so switching ganador shows
                // one already in motion rather than restarting it.
                animacionreposo.Update(tiempo.ElapsedGameTime, true);
                animacionderrota.Update(tiempo.ElapsedGameTime, true);
                animacionvictoria.Update(tiempo.ElapsedGameTime, true);
                if (avatarRenderer != null)
                {
                    Vector3 posicion;
                    if (unodos)
                    {
                        // The offset (300, 0, 0) rotated by 5π/6 about Y becomes about (-259.8, 0,
                        // -150), so the avatar stands near (1240.2, 30, -50), scaled 165 times and
                        // turned half a turn.
                        posicion = new Vector3(1300+200, 30f, 100f) + Vector3.Transform(new Vector3(300f, 0, 0), Matrix.CreateRotationY(MathHelper.PiOver2 + MathHelper.Pi / 3f));
                        avatarRenderer.World = Matrix.CreateScale(165) * Matrix.CreateRotationY(MathHelper.Pi) * Matrix.CreateTranslation(posicion);
                    }
                    else
                    {
                        // Here the offset is rotated by -π/6, giving about (259.8, 0, 150), so the
                        // avatar stands near (1859.8, 30, 250), turned by π/2 + π/6.
                        posicion = new Vector3(1400+200, 30f, 100f) + Vector3.Transform(new Vector3(300f, 0, 0), Matrix.CreateRotationY(-1f * (MathHelper.PiOver2 / 3f)));
                        avatarRenderer.World = Matrix.CreateScale(165) * Matrix.CreateRotationY(MathHelper.PiOver2 + (MathHelper.PiOver2 / 3f)) * Matrix.CreateTranslation(posicion);
                    }
                    avatarRenderer.View = vista;
                    avatarRenderer.Projection = proyeccion;
                    // View and projection are copied every frame, so the avatar follows whatever
                    // camera the caller passes in.
                    if (ganador == 0)
                        avatarRenderer.Draw(animacionreposo);
                    else if (ganador == 1)
                        avatarRenderer.Draw(animacionvictoria);
                    else
                        avatarRenderer.Draw(animacionderrota);
                }
            }
        }

        public struct SaveGameData
        {
            public bool[] eventos;
            public int sonido;
            public int musica;
            public int XP;
            public int dia;
            public int camarapreferida;
        }
    }
}
