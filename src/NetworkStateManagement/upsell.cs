#region File Description
//-----------------------------------------------------------------------------
// upsell.cs
//
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;


#endregion

namespace NetworkStateManagement
{
    /// <summary>
    /// Trial mode screen that invites the player to buy the full game.
    /// </summary>
    class upsell : GameScreen
    {
       /// <summary>
       /// Background art and the X-button icon shown beside the purchase prompt, both loaded in
       /// LoadContent.
       /// </summary>
       Texture2D credit;
        Texture2D boton;

        /// <summary>
        /// Created on the first LoadContent from the game's services, rooted at Content.
        /// </summary>
        ContentManager content;
        /// <summary>
        /// Current and previous pad state; a button counts as pressed only on the frame it goes
        /// from up to down.
        /// </summary>
        GamePadState pad;
        GamePadState oldpad;

        #region Draw
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            credit = content.Load<Texture2D>("upsell");
            boton = content.Load<Texture2D>("menu/X");

        }


        /// <summary>
        /// Handles input only while the system guide is closed, so nothing is read while it is open
        /// and oldpad keeps its last value. ControllingPlayer must be set, since .Value throws when
        /// it is null. B closes the screen, X opens the marketplace only for a signed-in profile
        /// allowed to buy, and A offers sign-in when no profile is signed in. The screen also
        /// closes itself once the game is no longer in trial mode.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (!Guide.IsVisible)
            {



                // Get the state of the game pad for player one.
                pad = GamePad.GetState(ControllingPlayer.Value);
                // Check for the player pressing the B button.
                if (pad.IsButtonDown(Buttons.B) &&
                    oldpad.IsButtonUp(Buttons.B))
                {
                    
                    this.ScreenManager.RemoveScreen(this);
                }



                if (Gamer.SignedInGamers[ControllingPlayer.Value] != null)
                {
                    if (Gamer.SignedInGamers[ControllingPlayer.Value].Privileges.AllowPurchaseContent)
                    {
                        if (pad.IsButtonDown(Buttons.X) &&
                        oldpad.IsButtonUp(Buttons.X))
                        {
                            Guide.ShowMarketplace(ControllingPlayer.Value);

                        }

                    }
                }
                else
                {
                    if (pad.IsButtonDown(Buttons.A) &&
                    oldpad.IsButtonUp(Buttons.A))
                    {
                        if (!Guide.IsVisible)
                        {
                            // Shows a single sign-in pane that is not restricted to online
                            // profiles.
                            Guide.ShowSignIn(1, false);
                        }


                    }

                }

                if (!Guide.IsTrialMode)
                {
                    this.ScreenManager.RemoveScreen(this);
                }




                // Stored only on frames when the guide is hidden, so a press made just before the
                // guide opens is still seen as held afterwards.
                oldpad = pad;
            }
        }

        /// <summary>
        /// Picks the prompt text from sign-in state and purchase privilege, the same way Update
        /// does. Each string is drawn in black at offsets of 0 and 3 pixels, then once in yellow at
        /// the base position, giving a drop shadow.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(credit, new Vector2(140, 60), Color.White);

            for (int a = 0; a < 2; a++)
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.venta, new Vector2(360 + a * 3, 170 + a * 3), Color.Black);


                if (Gamer.SignedInGamers[ControllingPlayer.Value] != null)
                {
                    if (Gamer.SignedInGamers[ControllingPlayer.Value].Privileges.AllowPurchaseContent)
                    {
                        ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.compra, new Vector2(360 + a * 3, 280 + a * 3), Color.Black);
                    }
                    else
                    {
                        ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.nocompres, new Vector2(360 + a * 3, 280 + a * 3), Color.Black);
                    }
                }
                else
                {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.nocompres, new Vector2(360 + a * 3, 280 + a * 3), Color.Black);
                }

            }
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.venta, new Vector2(360, 170), Color.Yellow);


            if (Gamer.SignedInGamers[ControllingPlayer.Value] != null)
            {
                if (Gamer.SignedInGamers[ControllingPlayer.Value].Privileges.AllowPurchaseContent)
                {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.compra, new Vector2(360, 280), Color.Yellow);
                    // The X icon appears only where pressing X actually opens the marketplace.
                    ScreenManager.SpriteBatch.Draw(boton, new Rectangle(465, 285, 30, 30), Color.White);
                }
                else
                {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.nocompres, new Vector2(360, 280), Color.Yellow);
                }
            }
            else
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.nocompres, new Vector2(360, 280), Color.Yellow);
            }
            ScreenManager.SpriteBatch.End();
        }
        #endregion
    }
}
