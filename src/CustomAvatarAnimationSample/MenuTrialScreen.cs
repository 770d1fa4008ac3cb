/*
 * Shows the trial screen image full screen and raises Return when the first player presses A.
 * Return stays true until Reset, and Draw needs LoadContent to have loaded the texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CustomAvatarAnimationSample
{
    public class MenuTrialScreen
    {
        Texture2D _TrialScreenTexture;
        public bool Return = false;

        public void LoadContent(ContentManager content)
        {
            _TrialScreenTexture = content.Load<Texture2D>("TrialScreen");
        }

        public void Reset()
        {
            Return = false;
        }

        public void Update(GameTime gameTime)
        {
            // No other input is read here, so A is the only way to set Return.
            if (XNAInput.VP1.A)
                Return = true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(_TrialScreenTexture, new Vector2(0, 0), Color.White);
        }
    }
}
