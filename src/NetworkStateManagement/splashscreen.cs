/*
 * Title screen that polls players One to Four each frame and acts on a fresh press of A, one that
 * is down now but was up in the previous Update. With Datos.partidacargada set it stacks a
 * MainMenuScreen for that player; otherwise it calls Datos.cargarperfil for that player, and it
 * never removes itself. The press test is skipped while another screen has focus, but states are
 * still read and stored, so a button held since then does not fire when focus returns.
 * PlayerIndexEventArgs carries a player index to event handlers such as the quit box callbacks.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// Title screen that waits for a controller to press A, then either
    /// opens the main menu or loads that player's profile.
    /// </summary>
    class splashscreen : GameScreen
    {
        #region Fields

        ContentManager content;

        /// <summary>
        /// Update writes only entries 0 to 3; any further entries up to MaxInputs keep their
        /// default state.
        /// </summary>
        GamePadState[] pad = new GamePadState[InputState.MaxInputs];
        GamePadState[] oldpad = new GamePadState[InputState.MaxInputs];

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public splashscreen()
        {
        }


        /// <summary>
        /// Creates the content manager for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // The null check keeps a repeated LoadContent call from creating a second manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Checks each controller for a new press of A while no other screen, such as the main
        /// menu it opens, has the focus.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
          
                // Only i from 0 to 3 matches a branch. Each pad is handled on its own, so two
                // players pressing A in one frame while partidacargada is set stack two
                // MainMenuScreens.
                for (int i = 0; i < InputState.MaxInputs; i++)
                {
                    if (i == 0)
                    {
                        pad[i] = GamePad.GetState(PlayerIndex.One);
                        if (!otherScreenHasFocus && pad[i].IsButtonDown(Buttons.A) && oldpad[i].IsButtonUp(Buttons.A))
                        {

                            // The screen stays on the stack, so each later fresh press made while
                            // it has focus runs this again.
                            if (this.ScreenManager.Datos.partidacargada)
                            {
                                this.ScreenManager.AddScreen(new MainMenuScreen(), PlayerIndex.One);
                            }
                            else
                            {
                                // No flag is set, so a second press before the profile is loaded
                                // calls cargarperfil again.
                                this.ScreenManager.Datos.cargarperfil(PlayerIndex.One);
                            }
                        }
                    }
                    if (i == 1)
                    {
                        pad[i] = GamePad.GetState(PlayerIndex.Two);
                        if (!otherScreenHasFocus && pad[i].IsButtonDown(Buttons.A) && oldpad[i].IsButtonUp(Buttons.A))
                        {
                            
                            if (this.ScreenManager.Datos.partidacargada)
                            {
                                this.ScreenManager.AddScreen(new MainMenuScreen(), PlayerIndex.Two);
                            }
                            else
                            {
                                this.ScreenManager.Datos.cargarperfil(PlayerIndex.Two);
                            }
                        }
                    }
                    if (i == 2)
                    {
                        pad[i] = GamePad.GetState(PlayerIndex.Three);
                        if (!otherScreenHasFocus && pad[i].IsButtonDown(Buttons.A) && oldpad[i].IsButtonUp(Buttons.A))
                        {

                            if (this.ScreenManager.Datos.partidacargada)
                            {
                                this.ScreenManager.AddScreen(new MainMenuScreen(), PlayerIndex.Three);
                            }
                            else
                            {
                                this.ScreenManager.Datos.cargarperfil(PlayerIndex.Three);
                            }
                        }
                    }
                    if (i == 3)
                    {
                        pad[i] = GamePad.GetState(PlayerIndex.Four);
                        if (!otherScreenHasFocus && pad[i].IsButtonDown(Buttons.A) && oldpad[i].IsButtonUp(Buttons.A))
                        {

                            if (this.ScreenManager.Datos.partidacargada)
                            {
                                this.ScreenManager.AddScreen(new MainMenuScreen(), PlayerIndex.Four);
                            }
                            else
                            {
                                this.ScreenManager.Datos.cargarperfil(PlayerIndex.Four);
                            }
                        }
                    }

                }
              

            // Clone gives oldpad its own array, and because GamePadState is a struct the elements
            // are copied, so next frame's writes to pad leave oldpad unchanged. Assigning pad
            // directly would make both names refer to one array, and no press would ever look
            // fresh.
            oldpad = (GamePadState[])pad.Clone();
            
        }

        /// <summary>
        /// Draws the title text.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.SpriteBatch.Begin();
            // Drawn at pixel position 600, 150 with the font's normal scale.
            this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font , "FS racing", new Vector2(600,150), Color.White);

            this.ScreenManager.SpriteBatch.End();
        }

        #endregion
        private void IrAMenuPrincipal(object sender, PlayerIndexEventArgs e)
        {
        }
        
       
    }

    /// <summary>
    /// Holds one PlayerIndex that is set in the constructor and read through a get-only property,
    /// so it cannot change after creation.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        private PlayerIndex playerIndex;
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }



}
