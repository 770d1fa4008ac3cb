using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement
{
    /// <summary>
    /// The first screen: the logo fades in, stays a moment, and fades out while the title screen
    /// (newsplash) takes its place.
    /// </summary>
    class logoscreen : GameScreen
    {
        Texture2D logo;
        TimeSpan tiempo = TimeSpan.Zero;
        /// <summary>
        /// How long the logo stays before the title screen is added, fade in included.
        /// </summary>
        TimeSpan duracion = TimeSpan.FromSeconds(2.5);

        public logoscreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            logo = ScreenManager.Game.Content.Load<Texture2D>("logo");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            tiempo += gameTime.ElapsedGameTime;

            if (!IsExiting && tiempo >= duracion)
            {
                ExitScreen();
                ScreenManager.AddScreen(new newsplash(), null);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 posicion = new Vector2((viewport.Width - logo.Width) / 2, (viewport.Height - logo.Height) / 2);

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(logo, posicion, Color.White * (TransitionAlpha / 255f));
            ScreenManager.SpriteBatch.End();
        }
    }
}
