/*
 * Title screen that polls all four gamepads and acts on fresh presses, meaning a button that is
 * down this frame but was up in the previous one. A or Start records the pressing player in usado
 * and sets the shared Datos.cargando flag. From then on, each Update either opens the main menu
 * for that player and removes this screen, once Datos.partidacargada is true, or calls
 * Datos.cargarperfil for that player again. Back opens a quit confirmation box and sets saliendo,
 * which holds the load step until the box is cancelled; accepting calls ScreenManager.fin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace NetworkStateManagement
{
    class newsplash : GameScreen
    {
        /// <summary>
        /// True until the first Update that runs while the Guide is hidden; that Update seeds
        /// oldpad from the live states.
        /// </summary>
        bool inicio = true;
        
        
        /// <summary>
        /// Indexed by player, 0 for One up to 3 for Four. Update writes indices 0 to 3 directly, so
        /// InputState.MaxInputs must be at least 4.
        /// </summary>
        GamePadState[] pad = new GamePadState[InputState.MaxInputs];
        GamePadState[] oldpad = new GamePadState[InputState.MaxInputs];
        /// <summary>
        /// Player whose A, Start or Back press was seen last. When several pads press in the same
        /// frame the loop runs from 0 upward, so the highest index wins: One and Three pressing
        /// together leave Three.
        /// </summary>
        PlayerIndex usado = PlayerIndex.One;

        /// <summary>
        /// Set by a Back press and cleared only by the no handler, so a pending load does not go
        /// ahead while the quit box is up.
        /// </summary>
        bool saliendo = false;

        public override void LoadContent()
        {
            // Clears both flags so that entering this screen starts with no pending load and no
            // loaded game. Without a Datos object the reset is skipped.
            if (ScreenManager.Datos != null)
            {
                ScreenManager.Datos.cargando = false;
                ScreenManager.Datos.partidacargada = false;            
            }
            for (int i = 0; i < pad.Length; i++)
            {
                pad[i] = new GamePadState();
                oldpad[i] = new GamePadState();
            }
            



        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While the Guide is shown nothing is read and oldpad is not moved forward, so a press
            // made under it is compared with the last state seen before it opened.
            if (!Guide.IsVisible)
            {
                pad[0] = GamePad.GetState(PlayerIndex.One);
                pad[1] = GamePad.GetState(PlayerIndex.Two);
                pad[2] = GamePad.GetState(PlayerIndex.Three);
                pad[3] = GamePad.GetState(PlayerIndex.Four);

                int i;
                // The first frame's state is copied into oldpad, so a button already held on entry
                // does not count. So is every frame another screen, such as the quit box, has the
                // focus, so its presses do not count here.
                if (inicio || otherScreenHasFocus)
                {
                    for (i = 0; i < pad.Length; i++)
                    {
                        oldpad[i] = pad[i];
                    }
                    inicio = false;
                }
                for (i = 0; i < pad.Length; i++)
                {
                    if (pad[i].Buttons.A == ButtonState.Pressed && oldpad[i].Buttons.A == ButtonState.Released)
                    {
                        ScreenManager.Datos.cargando = true;
                        if (i == 0) usado = PlayerIndex.One;
                        else if (i == 1) usado = PlayerIndex.Two;
                        else if (i == 2) usado = PlayerIndex.Three;
                        else if (i == 3) usado = PlayerIndex.Four;
                    }
                    if (pad[i].Buttons.Start == ButtonState.Pressed && oldpad[i].Buttons.Start == ButtonState.Released)
                    {
                        ScreenManager.Datos.cargando = true;
                        if (i == 0) usado = PlayerIndex.One;
                        else if (i == 1) usado = PlayerIndex.Two;
                        else if (i == 2) usado = PlayerIndex.Three;
                        else if (i == 3) usado = PlayerIndex.Four;
                    }
                    if (pad[i].Buttons.Back == ButtonState.Pressed && oldpad[i].Buttons.Back== ButtonState.Released)
                    {
                        if (i == 0) usado = PlayerIndex.One;
                        else if (i == 1) usado = PlayerIndex.Two;
                        else if (i == 2) usado = PlayerIndex.Three;
                        else if (i == 3) usado = PlayerIndex.Four;

                        saliendo = true;

                        MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(CustomAvatarAnimationSample.Resources.ConfirmQuitGame);

                        confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
                        confirmQuitMessageBox.Cancelled += no;

                        // The box is opened for ControllingPlayer, not for usado, the pad that
                        // pressed Back.
                        ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
                    }

                    // oldpad is moved forward per pad after that pad's checks, so each press is
                    // seen once: holding A fires on the first frame only.
                    oldpad[i] = pad[i];
                }
                if (!saliendo)
                {
                    // cargando stays set after the press, so this branch runs on every frame until
                    // partidacargada turns true.
                    if (ScreenManager.Datos.cargando)
                    {
                        if (ScreenManager.Datos.partidacargada)
                        {
                            this.ScreenManager.AddScreen(new MainMenuScreen(), usado);
                            this.ScreenManager.RemoveScreen(this);
                        }
                        else
                        {
                            // Repeated each frame while partidacargada stays false; this screen
                            // stays in place until then.
                            this.ScreenManager.Datos.cargarperfil(usado);
                        }
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.SpriteBatch.Begin();
            this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, "FS Racing", new Vector2(100, 100), Color.White, 0, Vector2.Zero, 1.2f, SpriteEffects.None, 1);
            this.ScreenManager.SpriteBatch.End();
        }

        private void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.fin();
        }
        /// <summary>
        /// Cancelling only clears saliendo and leaves cargando as it was, so a load started before
        /// Back resumes on the next Update.
        /// </summary>
        private void no(object sender, PlayerIndexEventArgs e)
        {
            saliendo = false;
        }

    }
}
