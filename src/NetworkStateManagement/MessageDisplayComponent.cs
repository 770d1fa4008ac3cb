using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement
{
    /// <summary>
    /// Shows short notices (a gamer joined or left, a session ended) in the top right corner for a
    /// few seconds each, over every screen. It registers itself as a game service, so other
    /// components find it through Game.Services.
    /// </summary>
    public class MessageDisplayComponent : DrawableGameComponent
    {
        #region Fields

        /// <summary>
        /// A notice fades in, stays, and fades out over this time.
        /// </summary>
        static readonly TimeSpan duracion = TimeSpan.FromSeconds(3);
        static readonly TimeSpan fundido = TimeSpan.FromSeconds(0.25);

        class Mensaje
        {
            public string Texto;
            public TimeSpan Edad;
        }

        List<Mensaje> mensajes = new List<Mensaje>();

        SpriteBatch spriteBatch;
        SpriteFont font;

        #endregion

        #region Initialization


        public MessageDisplayComponent(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(MessageDisplayComponent), this);
        }


        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("screens//menufont");
        }


        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime)
        {
            for (int i = mensajes.Count - 1; i >= 0; i--)
            {
                mensajes[i].Edad += gameTime.ElapsedGameTime;

                if (mensajes[i].Edad >= duracion)
                    mensajes.RemoveAt(i);
            }
        }


        public override void Draw(GameTime gameTime)
        {
            if (mensajes.Count == 0)
                return;

            Vector2 posicion = new Vector2(GraphicsDevice.Viewport.Width - 100, 80);

            spriteBatch.Begin();

            foreach (Mensaje mensaje in mensajes)
            {
                float alpha = 1;

                if (mensaje.Edad < fundido)
                    alpha = (float)(mensaje.Edad.TotalSeconds / fundido.TotalSeconds);
                else if (mensaje.Edad > duracion - fundido)
                    alpha = (float)((duracion - mensaje.Edad).TotalSeconds / fundido.TotalSeconds);

                // Right-aligned: the origin is the right edge of the text.
                Vector2 origen = new Vector2(font.MeasureString(mensaje.Texto).X, 0);

                spriteBatch.DrawString(font, mensaje.Texto, posicion + new Vector2(2, 2), Color.Black * alpha, 0, origen, 0.8f, SpriteEffects.None, 0);
                spriteBatch.DrawString(font, mensaje.Texto, posicion, Color.White * alpha, 0, origen, 0.8f, SpriteEffects.None, 0);

                posicion.Y += font.LineSpacing * 0.8f;
            }

            spriteBatch.End();
        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Queues a notice; the text is formatted with the given parameters.
        /// </summary>
        public void ShowMessage(string message, params object[] parameters)
        {
            mensajes.Add(new Mensaje { Texto = string.Format(message, parameters) });
        }


        #endregion
    }
}
