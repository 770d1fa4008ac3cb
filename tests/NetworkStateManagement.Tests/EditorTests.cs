using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NetworkStateManagement.Tests
{
    /// <summary>
    /// The track editor, opened in a fresh working folder (its tracks go to 270512 there) and
    /// driven from Mando's controller a frame at a time: Y steps the mode (0 course, 1 styles,
    /// 2 sculpt and props, 3 save and load), and in mode 3 A saves and Start loads.
    /// </summary>
    public class EditorTests : IDisposable
    {
        static readonly GameTime paso = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));
        readonly string carpeta = Path.Combine(Path.GetTempPath(), "editor-" + Guid.NewGuid().ToString("N"));
        readonly string anterior = Environment.CurrentDirectory;
        readonly editor pantalla = new editor();

        public EditorTests()
        {
            Directory.CreateDirectory(carpeta);
            Environment.CurrentDirectory = carpeta;
            ScreenManager manager = new ScreenManager(TestGame.Instance);
            manager.Initialize();
            manager.AddScreen(pantalla, PlayerIndex.One);
        }

        public void Dispose()
        {
            Gatillo(4, 0);
            Gatillo(5, 0);
            Mando.Pulsar();
            Environment.CurrentDirectory = anterior;
            Directory.Delete(carpeta, true);
        }

        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        /// <summary>Sets a trigger of Mando's controller from 0 to 1: SDL's axis 4 left, 5 right.</summary>
        static void Gatillo(int eje, float valor)
        {
            Mando.Pulsar();
            IntPtr joystick = (IntPtr)typeof(Mando).GetField("joystick", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            SDL_JoystickSetVirtualAxis(joystick, eje, (short)(-32768 + valor * 65535));
            Mando.Pulsar();
        }

        /// <summary>Frames with no drawing while buttons or a trigger stay held.</summary>
        void Mantener(int frames, params Buttons[] botones)
        {
            Mando.Pulsar(botones);
            for (int i = 0; i < frames; i++)
                pantalla.Update(paso, false, false);
        }

        void Frame(params Buttons[] botones)
        {
            Mando.Pulsar(botones);
            pantalla.Update(paso, false, false);
            pantalla.Draw(paso);
        }

        /// <summary>A press: a frame with the button down, then one with it up.</summary>
        void Pulsar(params Buttons[] botones)
        {
            foreach (Buttons boton in botones)
            {
                Frame(boton);
                Frame();
            }
        }

        T Campo<T>(string nombre)
        {
            return (T)typeof(editor).GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pantalla);
        }

        /// <summary>Where the last marker of each kind (tree, ramp, trunk, jump) was drawn.</summary>
        Vector3[] Marcadores()
        {
            Vector3[] sitios = new Vector3[4];
            for (int i = 0; i < 4; i++)
                sitios[i] = ((BasicEffect)Campo<Model>("ed" + (i + 1)).Meshes[0].Effects[0]).World.Translation;
            return sitios;
        }

        [Fact]
        public void PropsPlacedOnTheStartCourseAreSavedAndLoadBackWithTheSameGroundAndMarkers()
        {
            // Mode 2 on the 300-point start course: the camera is on point 150, props go on 155.
            Pulsar(Buttons.Y, Buttons.Y);
            Pulsar(Buttons.X, Buttons.A, Buttons.B, Buttons.RightShoulder);
            Vector3[] puestos = Marcadores();
            List<Vector3> suelo = new List<Vector3>(Campo<List<Vector3>>("posiciones"));

            Pulsar(Buttons.Y, Buttons.A);
            string fichero = Path.Combine(carpeta, "270512", "track1.ter");
            ScreenManager.OrderedItem pista;
            using (FileStream f = File.OpenRead(fichero))
                pista = (ScreenManager.OrderedItem)new XmlSerializer(typeof(ScreenManager.OrderedItem)).Deserialize(f);
            // The race seeds its left side's heights from ladoderecho.
            Assert.Equal(Campo<int>("terizq"), pista.ladoderecho);
            Assert.Equal(Campo<int>("terder"), pista.ladoizquierdo);
            Assert.Equal(new List<int> { 155 }, pista.puntarbol);

            Pulsar(Buttons.Start, Buttons.Y, Buttons.Y, Buttons.Y);
            Assert.Equal(suelo, Campo<List<Vector3>>("posiciones"));
            Assert.Equal(puestos, Marcadores());
        }

        [Fact]
        public void WithNoTrackSavedStartLoadsNothingAndAfterBackTheFirstSavedTrackLoads()
        {
            Pulsar(Buttons.Y, Buttons.Y, Buttons.Y);
            Pulsar(Buttons.Start, Buttons.Back, Buttons.Start);
            Assert.Empty(Directory.GetFiles(Path.Combine(carpeta, "270512")));

            Pulsar(Buttons.A);
            List<Vector3> suelo = new List<Vector3>(Campo<List<Vector3>>("posiciones"));
            // In mode 0 the left shoulder changes the left side's seed and so the ground.
            Pulsar(Buttons.Y, Buttons.LeftShoulder);
            Assert.NotEqual(suelo, Campo<List<Vector3>>("posiciones"));
            Pulsar(Buttons.Y, Buttons.Y, Buttons.Y, Buttons.Start);
            Assert.Equal(suelo, Campo<List<Vector3>>("posiciones"));
        }

        [Fact]
        public void TheTriggersGrowAndTrimTheCourseAtItsHeadAndTreesKeepToTheirPoints()
        {
            Pulsar(Buttons.Y, Buttons.Y);
            Pulsar(Buttons.X, Buttons.Y, Buttons.Y);
            Vector3 arbol = Marcadores()[0];

            // The right trigger lays a segment every fourth frame; DPad down goes to the far end.
            Gatillo(5, 1);
            Mantener(250);
            Gatillo(5, 0);
            Assert.Equal(362, Campo<List<Vector3>>("izquierda").Count);
            Mantener(400, Buttons.DPadDown);
            Pulsar(Buttons.Y, Buttons.Y);
            Assert.Equal(arbol, Marcadores()[0]);
            Pulsar(Buttons.X, Buttons.Y, Buttons.Y);
            arbol = Marcadores()[0];

            Gatillo(4, 1);
            Mantener(300);
            Gatillo(4, 0);
            Assert.Equal(100, Campo<List<Vector3>>("izquierda").Count);
            Pulsar(Buttons.Y, Buttons.Y);
            Assert.Equal(arbol, Marcadores()[0]);
        }
    }
}
