/*
 * Draws a player-join screen: a background image, the avatars of assigned players seen from a
 * slowly orbiting camera, and prompt text chosen by how many players have joined. Update turns the
 * camera and sets Return when either pad presses A. Draw rebuilds the view matrix from that angle
 * before drawing the avatars. LoadContent must run before Draw because it loads the background
 * texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CustomAvatarAnimationSample
{
    public class PlayerSelectionMenu
    {
        private Matrix _view;
        private Texture2D _otherMenuTex;
        /// <summary>
        /// Orbit settings read by CalculateView: tilt about X, distance from the focus, and angle
        /// about Y. Only cameraRotation changes, and only in Update.
        /// </summary>
        private float cameraArc = 0;
        private float cameraDistance = 4;
        private float cameraRotation = MathHelper.Pi;

        /// <summary>
        /// The caller reads this to leave the menu. It stays true until Reset.
        /// </summary>
        public bool Return = false;

        public void LoadContent(ContentManager content)
        {
            _otherMenuTex = content.Load<Texture2D>("AvatarSnakeOtherMenus");
            CalculateView();
        }

        public void Reset()
        {
            Return = false;

            XNAInput.ResetAsignations();
        }

        public void Update(GameTime gameTime)
        {
            if (XNAInput.VP1.A || XNAInput.VP2.A)
                Return = true;

            // Adds 0.01 radians per Update call, so a full turn takes about 628 calls. The value
            // is never wrapped.
            cameraRotation += 0.01f;
        }

        private void CalculateView()
        {
            Matrix focus = Matrix.Identity;

            // With arc 0 and rotation Pi, (0,4,4) becomes about (0,4,-4), looking at (0,1.2,0).
            Vector3 cameraPosition = new Vector3(0, cameraDistance, cameraDistance);
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationX(cameraArc));
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationY(cameraRotation));
            cameraPosition += focus.Translation;

            _view = Matrix.CreateLookAt(cameraPosition, 
                focus.Translation + new Vector3(0, 1.2f, 0),
                Vector3.Up);
        }

        public void Draw(SpriteBatch spriteBatch, Matrix Projection)
        {
            spriteBatch.Draw(_otherMenuTex, new Vector2(0, 0), Color.White);
            
            // Rebuilt every frame so that the rotation Update adds shows on screen.
            CalculateView();

            if (XNAInput.VP1Asigned && XNAInput.VP1Avatar != null)
            {
                // Places the avatars 0.5 on either side of the origin the camera looks at.
                XNAInput.VP1Avatar.Position = new Vector3(0.5f, 0, 0); 

                XNAInput.VP1Avatar.Draw(_view, Projection);
            }

            if (XNAInput.VP2Asigned && XNAInput.VP2Avatar != null)
            {
                XNAInput.VP2Avatar.Position = new Vector3(-0.5f, 0, 0);
                
                XNAInput.VP2Avatar.Draw(_view, Projection);
            }

            // Three prompt states: player 1 not joined; only player 1 joined, offering versus or
            // single-player mode; both players joined.
            if (!XNAInput.VP1Asigned)
                XNAFont.DrawFontWithShadow("Arial30", "Player 1 Press Start...",
                    new Vector2(150, 100),
                    Color.White, Color.Red, spriteBatch);
            else if (!XNAInput.VP2Asigned)
            {
                XNAFont.DrawFontWithShadow("Arial30", "Player 2 Press Start",
                    new Vector2(150, 100),
                    Color.White, Color.Red, spriteBatch);

                XNAFont.DrawFontWithShadow("Arial23", "(2 Player Vs Mode)",
                    new Vector2(150, 140),
                    Color.White, Color.Red, spriteBatch);

                XNAFont.DrawFontWithShadow("Arial30", "Player 1 Press A",
                    new Vector2(150, 200),
                    Color.White, Color.Blue, spriteBatch);

                XNAFont.DrawFontWithShadow("Arial23", "(Single Player Mode)",
                    new Vector2(150, 240),
                    Color.White, Color.Blue, spriteBatch);
            }
            else
                XNAFont.DrawFontWithShadow("Arial30", "Press A to Start ",
                    new Vector2(150, 100),
                    Color.White, Color.Red, spriteBatch);
        }
    }
}
