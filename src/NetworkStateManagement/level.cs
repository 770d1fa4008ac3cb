using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NetworkStateManagement
{
    /// <summary>
    /// The host's choice of race in the lobby, opened with X: track (1 to 25, the last being
    /// "Random"), time of day (1 to 6, the last random) and track obstacles. Up and down pick the
    /// row, left and right change it; A stores the choice in ScreenManager (nivel, tipocielo,
    /// obstaculos) and sets cambionivel so the lobby sends it, and B leaves it as it was.
    /// </summary>
    class level : GameScreen
    {
        int pista;
        int hora;
        bool obstaculos;

        /// <summary>
        /// Same names and order as the lobby's, indexed by tipocielo - 1.
        /// </summary>
        string[] nombrehora = { "Morning", "Afternoon", "Sunset", "Noon", "Night", "random" };

        Random aleatorio = new Random();

        public level()
        {
            // The lobby stays drawn beneath, darkened.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            pista = ScreenManager.nivel;
            hora = ScreenManager.tipocielo;
            obstaculos = ScreenManager.obstaculos;
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // ScreenManager.fila keeps the row: 0 track, 1 time, 2 obstacles.
            if (input.IsMenuUp(ControllingPlayer))
                ScreenManager.fila = (ScreenManager.fila + 2) % 3;
            if (input.IsMenuDown(ControllingPlayer))
                ScreenManager.fila = (ScreenManager.fila + 1) % 3;

            int cambio = 0;
            if (input.IsNewKeyPress(Keys.Left, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.DPadLeft, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickLeft, ControllingPlayer, out playerIndex))
                cambio = -1;
            if (input.IsNewKeyPress(Keys.Right, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.DPadRight, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.LeftThumbstickRight, ControllingPlayer, out playerIndex))
                cambio = 1;

            // Both lists wrap at the ends.
            if (cambio != 0)
            {
                int pistas = ScreenManager.nombrecircuito.Length;

                if (ScreenManager.fila == 0)
                    pista = (pista - 1 + cambio + pistas) % pistas + 1;
                else if (ScreenManager.fila == 1)
                    hora = (hora - 1 + cambio + nombrehora.Length) % nombrehora.Length + 1;
                else
                    obstaculos = !obstaculos;
            }

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // A random choice is made here, on the host, so that every machine gets the same
                // track and time; "Random" itself has no track file.
                if (pista == ScreenManager.nombrecircuito.Length)
                    pista = aleatorio.Next(1, ScreenManager.nombrecircuito.Length);
                if (hora == nombrehora.Length)
                    hora = aleatorio.Next(1, nombrehora.Length);

                ScreenManager.nivel = pista;
                ScreenManager.tipocielo = hora;
                ScreenManager.obstaculos = obstaculos;
                ScreenManager.cambionivel = true;

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            float alpha = TransitionAlpha / 255f;

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            string[] titulos = { "Track", "Time", "Track obstacles" };
            string[] valores =
            {
                ScreenManager.nombrecircuito[pista - 1],
                nombrehora[hora - 1],
                obstaculos ? "YES" : "NO",
            };

            Vector2 posicion = new Vector2(400, 200);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, "Select level", new Vector2(400, 120), Color.White * alpha, 0, Vector2.Zero, 1.25f, SpriteEffects.None, 0);

            for (int i = 0; i < titulos.Length; i++)
            {
                Color color = (i == ScreenManager.fila) ? Color.Yellow : Color.White;

                spriteBatch.DrawString(font, titulos[i], posicion, color * alpha);
                spriteBatch.DrawString(font, "< " + valores[i] + " >", posicion + new Vector2(20, font.LineSpacing), Color.Red * alpha);

                posicion.Y += font.LineSpacing * 2.5f;
            }

            spriteBatch.End();
        }
    }
}
