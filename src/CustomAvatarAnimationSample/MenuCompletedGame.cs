/*
 * Shows a full-screen completion banner and raises the public Return flag when player one presses
 * A, for a state manager to read. LoadContent must run before Draw, and Reset clears the flag
 * before the screen is shown again.
 */
namespace CustomAvatarAnimationSample
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;

    public class MenuCompletedGame
    {
                // Textures
        private Texture2D _completedGameTexture;
        // Return variable for StateManager
        public bool Return = false;

                public void LoadContent(ContentManager content)
        {
            _completedGameTexture = content.Load<Texture2D>("FinishGame");


        }

        public void Reset()
        {
            // Change return to false
            Return = false;
        }

        public void Update(GameTime gameTime)
        {
            // Once set, Return stays true until Reset is called.
            if (XNAInput.VP1.A)
                Return = true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {           
            // Draw banner
            spriteBatch.Draw(_completedGameTexture, new Vector2(0, 0), Color.White);
        }
    }
}
