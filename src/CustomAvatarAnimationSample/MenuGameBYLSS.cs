/*
 * Loads one full-screen texture and draws it at the top-left corner. Reset clears Return before
 * the screen is shown again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CustomAvatarAnimationSample {
    /// <summary>
    /// "Games By" screen; B sets Return so the caller can leave it.
    /// </summary>
    public class MenuGameBYLSS {

        Texture2D _gamesByDALDAREL;
        public bool Return = false;

        public void LoadContent(ContentManager content) {
            _gamesByDALDAREL = content.Load<Texture2D>("GamesByMiteVo");
        }

        public void Reset() {
            Return = false;
        }

        public void Update(GameTime gameTime) {
            
            // Uses the just-pressed B flag from XNAInput.VP1, so only the pad bound to virtual
            // player one leaves this screen.
            if (XNAInput.VP1.B) {
                Return = true;
            }
        }
        public void Draw2D(SpriteBatch spriteBatch) {
            spriteBatch.Draw(_gamesByDALDAREL, new Vector2(0,0),Color.White);
        }
    }
}
