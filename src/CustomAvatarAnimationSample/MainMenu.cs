/*
 * Runs the title menu. The cursor moves with the first player's pad, an A press sets one of
 * several public flags for the caller to act on, and the entries are drawn as shadowed text over a
 * background. There are six entries, plus a purchase entry at index 6 only in trial mode. The
 * flags stay set until Reset, which keeps the cursor where it was and restarts the menu music only
 * when it isn't already playing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CustomAvatarAnimationSample
{
    public class MainMenu
    {
        Texture2D _background;

        public int SelOption
        {
            get { return _selOption; }
        }

        /// <summary>
        /// Selecciono is set for entry 0, Gallery for 1, SwitchControl for 2, GamesByDALDAREL for
        /// 3, Credits for 4 and Exit for 5.
        /// </summary>
        public bool Selecciono = false;
        public bool GamesByDALDAREL = false;
        public bool Exit = false;
        public bool SwitchControl = false;
        public bool Credits = false;
        public bool Gallery = false;
        int _selOption = 0;

        public void LoadContent(ContentManager content)
        {
            _background = content.Load<Texture2D>("generalmenu");
        }

        public void Reset()
        {
            Selecciono = false;
            GamesByDALDAREL = false;
            Exit = false;
            Credits = false;
            SwitchControl = false;
            Gallery = false;
            // Checking IsPlaying first keeps the track running without a restart when coming back
            // from a screen that already plays it.
            if (!SoundManager.Instance.IsPlaying("MainMenu"))
            {
                SoundManager.Instance.StopAll();
                SoundManager.Instance.PlayMusic("MainMenu");
            }
        }

        public void Update(GameTime gameTime)
        {
            // Re-enabled on every frame the menu updates.
            SoundManager.Instance.SoundEffectsOn = true;
            if (XNAInput.VP1.Down || XNAInput.VP1.LSDown)
            {
                SoundManager.Instance.Play("MenuSelect");
                // Wraps past the last entry back to 0. The last index is 6 in trial mode and 5
                // otherwise, so Down on Exit in the full game lands on Play.
                _selOption++;
                if (Guide.IsTrialMode)
                {
                    if (_selOption > 6)
                        _selOption = 0;
                }
                else
                {
                    if (_selOption > 5)
                        _selOption = 0;
                }
            }
            if (XNAInput.VP1.Up || XNAInput.VP1.LSUp)
            {
                SoundManager.Instance.Play("MenuSelect");
                _selOption--;
                // Up from Play wraps to the last entry: Buy Full Version in trial mode, Exit
                // otherwise.
                if (_selOption < 0)
                {
                    if (!Guide.IsTrialMode)
                        _selOption = 5;
                    else
                        _selOption = 6;
                }
            }
            // Each check is separate, but only one matches a given _selOption, so one press sets
            // at most one flag or opens one dialog.
            if (XNAInput.VP1.A)
            {
                if (_selOption == 0)
                    Selecciono = true;
                if (_selOption == 3)
                {
                    GamesByDALDAREL = true;
                }

                if (_selOption == 1)
                {
                    // The gallery stays closed while SaveGameClass.Level is 0. The message box
                    // call is asynchronous with no callback, so nothing else happens on this
                    // press.
                    if (SaveGameClass.Level == 0)
                        Guide.BeginShowMessageBox("Info", "You need to complete at least one level to see the gallery", new string[] { "Ok" }, 0, MessageBoxIcon.Error, null, null);
                    else
                        Gallery = true;
                }

                if (_selOption == 2)
                {
                    SwitchControl = true;
                }
                if (_selOption == 4)
                {
                    Credits = true;
                }
                if (Guide.IsTrialMode)
                {
                    if (_selOption == 6)
                    {
                        // The || chain short-circuits, so the null check on the signed-in gamer
                        // runs before any property is read. Opening the marketplace also needs
                        // Live sign-in, a non-guest profile and purchase privileges.
                        if (Gamer.SignedInGamers[XNAInput.PIndexOfVP1] == null ||
                            !Gamer.SignedInGamers[XNAInput.PIndexOfVP1].IsSignedInToLive ||
                            Gamer.SignedInGamers[XNAInput.PIndexOfVP1].IsGuest ||
                            !Gamer.SignedInGamers[XNAInput.PIndexOfVP1].Privileges.AllowPurchaseContent)
                        {
                            Guide.BeginShowMessageBox(
                            "Sign In With a valid profile",           // Title
                            "In order to buy this game you need to be signed in with a valid XBOX Live account,(no guest), be online, and have purchase Privileges",           // Text
                            new string[] { "OK" },                    // Buttons
                            0,                                        // Focus button
                            MessageBoxIcon.Error,                     // Icon
                            null, null);
                        }
                        else
                            Guide.ShowMarketplace(XNAInput.PIndexOfVP1);
                    }
                }

                if (_selOption == 5)
                    Exit = true;
            }
        }

        public void Draw2D(SpriteBatch spriteBatch)
        {
            // Entries start at y 250 and step down 40 pixels: Play at 250, Exit at 450 and Buy
            // Full Version at 490. The selected entry is drawn 10 pixels left, at x 290, in white,
            // except Play, which turns green.
            int y = 250;
            int renglon = 40;

            spriteBatch.Draw(_background, new Vector2(0, 0), Color.White);
            if (_selOption == 0)
                XNAFont.DrawFontWithShadow("Arial30", "Play", new Vector2(290, y), Color.Green, Color.Azure, spriteBatch);
            else
                XNAFont.DrawFontWithShadow("Arial30", "Play", new Vector2(300, y), Color.Black, Color.Azure, spriteBatch);

            y += renglon;
            if (_selOption == 1)
                XNAFont.DrawFontWithShadow("Arial30", "Gallery", new Vector2(290, y), Color.White, Color.Azure, spriteBatch);
            else
                XNAFont.DrawFontWithShadow("Arial30", "Gallery", new Vector2(300, y), Color.Black, Color.Azure, spriteBatch);

            y += renglon;
            if (_selOption == 2)
                XNAFont.DrawFontWithShadow("Arial30", "Switch Control", new Vector2(290, y), Color.White, Color.Azure, spriteBatch);
            else
                XNAFont.DrawFontWithShadow("Arial30", "Switch Control", new Vector2(300, y), Color.Black, Color.Azure, spriteBatch);

            y += renglon;
            if (_selOption == 3)
                XNAFont.DrawFontWithShadow("Arial30", "Games By BelsaVex", new Vector2(290, y), Color.White, Color.Azure, spriteBatch);
            else
                XNAFont.DrawFontWithShadow("Arial30", "Games By BelsaVex", new Vector2(300, y), Color.Black, Color.Azure, spriteBatch);

            y += renglon;
            if (_selOption == 4)
                XNAFont.DrawFontWithShadow("Arial30", "Credits", new Vector2(290, y), Color.White, Color.Azure, spriteBatch);
            else
                XNAFont.DrawFontWithShadow("Arial30", "Credits", new Vector2(300, y), Color.Black, Color.Azure, spriteBatch);

            y += renglon;
            if (_selOption == 5)
                XNAFont.DrawFontWithShadow("Arial30", "Exit", new Vector2(290, y), Color.White, Color.Azure, spriteBatch);
            else
                XNAFont.DrawFontWithShadow("Arial30", "Exit", new Vector2(300, y), Color.Black, Color.Azure, spriteBatch);

            if (Guide.IsTrialMode)
            {
                y += renglon;
                if (_selOption == 6)
                    XNAFont.DrawFontWithShadow("Arial30", "Buy Full Version", new Vector2(290, y), Color.White, Color.Azure, spriteBatch);
                else
                    XNAFont.DrawFontWithShadow("Arial30", "Buy Full Version", new Vector2(300, y), Color.Black, Color.Azure, spriteBatch);
            }
        }

    }
}
