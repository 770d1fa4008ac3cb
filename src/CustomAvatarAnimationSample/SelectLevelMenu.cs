/*
 * Lets the first player pick a level or go back, offering only levels the save data has unlocked.
 * Reset reloads the save through SaveGameClass.OpenGame, so SaveGameClass.Level is current for
 * both Update and Draw2D. Index 0 is Back and indices 1 to Level + 1 are levels. An A press sets
 * Return or Selecciono, which stay set until the next Reset, and in trial mode only level 1 can be
 * chosen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO.IsolatedStorage;

namespace CustomAvatarAnimationSample
{
    public class SelectLevelMenu
    {
        Texture2D _background;

        public int SelOption
        {
            get { return _selOption; }
        }

        public bool Selecciono = false;
        public bool Return = false;
        int _selOption = 0;

        public void LoadContent(ContentManager content)
        {
            _background = content.Load<Texture2D>("selectlevel");
        }

        public void Reset()
        {
            Selecciono = false;
            Return = false;
            if (!SoundManager.Instance.IsPlaying("MainMenu"))
            {
                SoundManager.Instance.StopAll();
                SoundManager.Instance.PlayMusic("MainMenu");
            }

            SaveGameClass.OpenGame();
        }

        public void Update(GameTime gameTime)
        {
            if (XNAInput.VP1.Down || XNAInput.VP1.LSDown)
            {
                SoundManager.Instance.Play("MenuSelect");
                _selOption++;
                // Wraps between 0 and Level + 1. With Level 2 the cursor cycles through Back, 1, 2
                // and 3, then returns to Back.
                if (_selOption > SaveGameClass.Level + 1)
                    _selOption = 0;
            }
            if (XNAInput.VP1.Up || XNAInput.VP1.LSUp)
            {
                SoundManager.Instance.Play("MenuSelect");
                _selOption--;
                if (_selOption < 0)
                    _selOption = SaveGameClass.Level + 1;
            }
            if (XNAInput.VP1.A)
            {
                // In trial mode any level above 1 shows a message and sets no flag, so the caller
                // sees no change for that press.
                if (_selOption == 0)
                    Return = true;
                else
                    if (Guide.IsTrialMode && _selOption > 1)
                    {
                        Guide.BeginShowMessageBox("Info", "Only level 1 it is available in Trial Mode, to play the next level you need to buy the full version.", new string[] { "Ok" }, 0, MessageBoxIcon.Error, null, null);
                    }
                    else
                        Selecciono = true;
            }
        }

        public void Draw2D(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(_background, new Vector2(0, 0), Color.White);
            // Always draws six slots, Back and levels 1 to 5, whether unlocked or not. Locked
            // levels, those above Level + 1, are drawn in red.
            for (int i = 0; i <= 5; i++)
            {

                // i/3 picks the horizontal column (300 pixels apart) and i%3 the vertical row (123
                // pixels apart).
                int _col = i / 3;
                int _renglon = i % 3;

                // The selected slot shifts 10 pixels left and turns white. For i = 4 that is
                // column 1, row 1, drawn at (490, 403) instead of (500, 403).
                int offsetX = 0;
                Color color = Color.Green;
                if (i == _selOption)
                {
                    offsetX = -10;
                    color = Color.White;
                }

                if (i == 0)
                    XNAFont.DrawFontWithShadow("Arial30", "Back", new Vector2(200 + (_col * 300) + offsetX, _renglon * 123 + 280), color, Color.Azure, spriteBatch);
                else
                    if (i <= SaveGameClass.Level + 1)
                        XNAFont.DrawFontWithShadow("Arial30", "Level " + i, new Vector2(200 + (_col * 300) + offsetX, _renglon * 123 + 280), color, Color.Azure, spriteBatch);
                    else
                        XNAFont.DrawFontWithShadow("Arial30", "Level " + i, new Vector2(200 + (_col * 300) + offsetX, _renglon * 123 + 280), Color.Red, Color.Azure, spriteBatch);
            }
        }

    }
}
