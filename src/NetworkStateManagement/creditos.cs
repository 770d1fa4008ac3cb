using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using CustomAvatarAnimationSample;

namespace NetworkStateManagement
{
    /// <summary>
    /// The credits, opened from the main menu, drawn over the backdrop of the track select. B or
    /// Escape goes back to the menu.
    /// </summary>
    class creditos : GameScreen
    {
        Texture2D fondo;
        string[] lineas =
        {
            "FS Racing",
            "",
            "Microsoft XNA Game Studio samples:",
            "Network State Management, Particles 3D,",
            "Bloom Postprocess, Instanced Model,",
            "Custom Avatar Animation",
            "EasyStorage",
        };

        public creditos()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            fondo = ScreenManager.Game.Content.Load<Texture2D>("2");
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Color color = Color.White * (TransitionAlpha / 255f);

            // The text slides in from the left and out to the right, as the menus do.
            float desplazamiento = (float)Math.Pow(TransitionPosition, 2);
            Vector2 posicion = new Vector2(200, 120);
            if (ScreenState == ScreenState.TransitionOn)
                posicion.X -= desplazamiento * 256;
            else
                posicion.X += desplazamiento * 512;

            spriteBatch.Begin();
            spriteBatch.Draw(fondo, new Rectangle(0, 0, 1280, 720), color);

            Escribir(spriteBatch, font, Resources.Credits, posicion, Color.Yellow, 1.25f);
            posicion.Y += font.LineSpacing * 2;

            foreach (string linea in lineas)
            {
                Escribir(spriteBatch, font, linea, posicion, Color.White, 1);
                posicion.Y += font.LineSpacing;
            }

            Escribir(spriteBatch, font, Resources.Back, new Vector2(posicion.X, 600), Color.White, 1);
            spriteBatch.End();
        }

        /// <summary>
        /// Text with a black shadow, so it reads on any backdrop, faded with the transition.
        /// </summary>
        void Escribir(SpriteBatch spriteBatch, SpriteFont font, string texto, Vector2 posicion, Color color, float escala)
        {
            float alpha = TransitionAlpha / 255f;

            spriteBatch.DrawString(font, texto, posicion + new Vector2(2, 2), Color.Black * alpha, 0, Vector2.Zero, escala, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, texto, posicion, color * alpha, 0, Vector2.Zero, escala, SpriteEffects.None, 0);
        }
    }
}
