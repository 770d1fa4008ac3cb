/*
 * Shows one of five loaded pictures centred on a 1280x720 screen, with the gallery button image
 * drawn over it. The virtual player one pad's B press steps forward and A steps back through the
 * pictures unlocked by the saved level. Back sets Return for the caller to act on. LoadContent
 * must run before Draw, because Draw indexes the loaded list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace CustomAvatarAnimationSample {

    public class MenuGallery {

        List<Texture2D> _chicas = new List<Texture2D>();
        private Texture2D _botones = null;
        private int _curImg = 0;
        public bool Return = false;

        public void LoadContent(ContentManager content) {
            _chicas.Add(content.Load<Texture2D>("pet01_grande"));
            _chicas.Add(content.Load<Texture2D>("pet02_grande"));
            _chicas.Add(content.Load<Texture2D>("pet03_grande"));
            _chicas.Add(content.Load<Texture2D>("pet04_grande"));
            _chicas.Add(content.Load<Texture2D>("pet05_grande"));
            _botones = content.Load<Texture2D>("gallery");
        }

        public void DrawImageCentered(Texture2D texture, SpriteBatch spriteBatch) {
            // Centring assumes a fixed 1280x720 screen: a 400x300 texture lands at (440, 210).
            int x = (1280 - texture.Width) / 2;
            int y = (720 - texture.Height) / 2;

            spriteBatch.Draw(texture, new Vector2(x, y), Color.White);
        }
        public void Reset() {
            Return = false;
            _curImg = 0;
        }

        public void Update(GameTime gameTime) {

            if (XNAInput.VP1.B) {
                _curImg++;
                // The last reachable index is the smaller of 4 and Level - 1. With Level 3,
                // pressing B at index 2 makes 3 > 2, so it wraps to 0.
                if (_curImg > 4 || _curImg > (SaveGameClass.Level - 1))
                    _curImg = 0;
            }
            if (XNAInput.VP1.A) {
                _curImg--;
                // Wraps to the last picture, index 4 or Level - 1, whichever comes first.
                if (_curImg < 0)
                    _curImg = System.Math.Min(4, SaveGameClass.Level - 1);
            }
            if (XNAInput.VP1.Back) {
                Return = true;
            }


        }

        public void Draw(SpriteBatch spriteBatch) {
            DrawImageCentered(_chicas[_curImg], spriteBatch);
            // Drawn after the picture so the buttons sit on top of it.
            spriteBatch.Draw(_botones, new Vector2(100, 100),Color.White);
        }
    }

}
