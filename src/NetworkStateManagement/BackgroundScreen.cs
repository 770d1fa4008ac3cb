using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement
{
    /// <summary>
    /// The menu backdrop: the mountain model ScreenManager loads as terreno and, back from a race
    /// or a quit, the players' avatars, the winner celebrating. It sits at the bottom of the stack
    /// and is never covered, so it keeps drawing under the menus. On its first update it brings the
    /// menus back: the main menu for the loaded profile when ScreenManager says the player comes
    /// back from a race (saliendosingleplayer / saliendomultiplayer), the title screen otherwise,
    /// as after a profile change. Beside the lobby it only draws.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields

        bool menuspuestos = false;
        /// <summary>
        /// Copies of the ScreenManager flags and winner, which are cleared once read so that a
        /// later backdrop does not take them for its own.
        /// </summary>
        bool vueltasingle = false;
        bool vueltamulti = false;
        int ganador = 0;

        Matrix vista = Matrix.CreateLookAt(new Vector3(1550, 300, -1400), new Vector3(1550, 150, 100), Vector3.Up);
        Matrix proyeccion = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 16.0f / 9.0f, 1f, 20000000f);

        #endregion

        #region Initialization


        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Passes false for coveredByOtherScreen, so the menus on top never hide the backdrop.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);

            if (!menuspuestos && !IsExiting)
            {
                menuspuestos = true;

                bool conlobby = false;
                foreach (GameScreen screen in ScreenManager.GetScreens())
                {
                    if (screen is LobbyScreen)
                        conlobby = true;
                }
                if (conlobby)
                    return;

                vueltasingle = ScreenManager.saliendosingleplayer;
                vueltamulti = ScreenManager.saliendomultiplayer;
                ganador = vueltamulti ? ScreenManager.ganador : 0;
                ScreenManager.saliendosingleplayer = false;
                ScreenManager.saliendomultiplayer = false;
                ScreenManager.ganador = 0;

                if (vueltasingle || vueltamulti)
                {
                    ScreenManager.AddScreen(new MainMenuScreen(), ScreenManager.Datos.jugadorbase);
                }
                else
                {
                    ScreenManager.AddScreen(new newsplash(), null);
                }
            }
        }


        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = ScreenManager.GraphicsDevice;

            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
            device.SamplerStates[0] = SamplerState.LinearWrap;

            // The same placing the race gives the mountains on its horizon.
            Model modelo = ScreenManager.terreno;
            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in modelo.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateScale(0.1f) * Matrix.CreateTranslation(0, -100000, 0);
                    effect.View = vista;
                    effect.Projection = proyeccion;
                    effect.EnableDefaultLighting();
                }
                mesh.Draw();
            }

            // dibujaravatar takes 0 for idle, 1 for the victory and anything else for the defeat.
            if (vueltasingle || vueltamulti)
            {
                ScreenManager.Datos.dibujaravatar(true, vista, proyeccion, gameTime, ganador == 0 ? 0 : (ganador == 1 ? 1 : 2));
            }
            if (vueltamulti)
            {
                ScreenManager.Datos2.dibujaravatar(false, vista, proyeccion, gameTime, ganador == 0 ? 0 : (ganador == 2 ? 1 : 2));
            }

            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        #endregion
    }
}
