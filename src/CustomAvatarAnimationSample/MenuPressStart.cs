/*
 * Title screen that draws one full-screen image and waits until XNAInput has bound a pad to
 * virtual player one. Once bound, it sets OprimioStart and calls SaveGameClass.OpenGame; Reset
 * clears the flag and makes sure the MainMenu track is playing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CustomAvatarAnimationSample {

    public class MenuPressStart {
        
        Texture2D _pressStart;
        public bool OprimioStart = false;

        public void LoadContent(ContentManager content) {
            _pressStart = content.Load<Texture2D>("PressStart");
        }

        public void Update(GameTime gameTime) {

            // VP1Asigned stays true until XNAInput.ResetAsignations, so this branch and OpenGame
            // repeat on each Update until the caller leaves the screen.
            if (XNAInput.VP1Asigned) {
                
                OprimioStart = true;

                //save Game
                SaveGameClass.OpenGame();

            }

        
        }

        public void Reset() {
            OprimioStart = false;
            // Checking first keeps the track from restarting on repeated Reset calls; any other
            // playing sound is stopped before it starts.
            if (!SoundManager.Instance.IsPlaying("MainMenu")) {
                SoundManager.Instance.StopAll();
                SoundManager.Instance.Play("MainMenu");
            }
        }

        public void Draw2D(SpriteBatch spriteBatch) {
            spriteBatch.Draw(_pressStart,new Vector2(0,0),Color.White);
        }

    }
}
