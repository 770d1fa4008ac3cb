/*
 * Shows the credits image full screen and raises Return when the first player presses A. The flag
 * stays set until Reset clears it, and LoadContent must run before Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CustomAvatarAnimationSample
{
    public class MenuCredits
    {
        Texture2D _CreditsTexture;
        public bool Return = false;

        public void LoadContent(ContentManager content)
        {
            _CreditsTexture = content.Load<Texture2D>("Credits");
        }

        public void Reset()
        {
            Return = false;
        }

        public void Update(GameTime gameTime)
        {
            // Checked every Update, so Return becomes true on the first frame that A reads as
            // pressed.
            if (XNAInput.VP1.A)
                Return = true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(_CreditsTexture, new Vector2(0, 0), Color.White);
        }

    }
}
