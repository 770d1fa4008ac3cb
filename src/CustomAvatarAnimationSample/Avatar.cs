/*
 * Drives one avatar's position, facing and animation state. Stand uses a built-in preset clip,
 * while Run and Faint use keyframe clips loaded from content. A caller first calls one LoadContent
 * overload. Each frame it then calls Update, which advances only the clip matching CurrentAnim,
 * and Draw, which rebuilds the world matrix and renders that same clip. MoveFoward and FaceAngle
 * change where and how the avatar is placed, and take effect at the next Draw.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using CustomAvatarAnimation;

namespace CustomAvatarAnimationSample
{
    /// <summary>
    /// Controls the avatar using standard avatar animations together with animations from the custom animation sample
    /// </summary>
    public class Avatar
    {
        //avatar rendering
        private AvatarRenderer _renderer;
        private AvatarDescription _description;

        //animations
        private CustomAvatarAnimationPlayer _walkAnim;
        private CustomAvatarAnimationPlayer _faintAnim;

        // Animations
        public enum AvatarAnimationEnum { Stand, Run, Faint };
        /// <summary>
        /// Public field behind CurrentAnim; assigning it directly skips the faint restart done in
        /// the property setter.
        /// </summary>
        public AvatarAnimationEnum _currentAnim;
        private AvatarAnimation _standAnimation;

        //Position and Rotation
        public Vector3 Position = new Vector3(0, 0, 0);
        public double FaceAngle = 0;
        private Matrix _world;
        private double _playSpeed;

        /// <summary>
        /// Moves along the facing direction turned by 180 degrees in the XZ plane. For FaceAngle 0
        /// the angle is 180 degrees, so sin is about 0 and cos is -1: a distance of 2 leaves X
        /// unchanged and lowers Z by 2, and a negative distance moves the other way.
        /// </summary>
        public void MoveFoward(double distance)
        {
            var sX = (float)(distance * Math.Sin(MathHelper.ToRadians((float)FaceAngle + 180)));
            var sZ = (float)(distance * Math.Cos(MathHelper.ToRadians((float)FaceAngle + 180)));
            Position.X += sX;
            Position.Z += sZ;
        }

        public double PlaySpeed
        {
            get { return _playSpeed; }
            set { _playSpeed = value; }
        }

        public Avatar()
        {
            //make sure we play the animation at normal speed (because we generate the timespan from gametime)
            PlaySpeed = 1;
        }

        /// <summary>
        /// Set the animation to play
        /// </summary>
        public AvatarAnimationEnum CurrentAnim
        {
            get { return _currentAnim; }

            set
            {
                // Restarts the faint clip only when entering Faint from another state, so setting
                // Faint again while fainting doesn't replay it. The null check covers a switch to
                // Faint before LoadContent has created the player.
                if (_currentAnim != value && value == AvatarAnimationEnum.Faint)
                {
                    if (_faintAnim != null)
                    {
                        _faintAnim.CurrentPosition = new TimeSpan(0, 0, 0);
                    }

                }
                _currentAnim = value;
            }
        }

        public Matrix GetWorld()
        {
            return _world;
        }

        public void LoadContent(ContentManager Content)
        {
            CurrentAnim = AvatarAnimationEnum.Stand;
            //load avatar appearance, renderer, and animations
            _description = AvatarDescription.CreateRandom();
            _renderer = new AvatarRenderer(_description);

            //load run animation
            CustomAvatarAnimationData runData = Content.Load<CustomAvatarAnimationData>(@"run");
            _walkAnim = new CustomAvatarAnimationPlayer(runData.Name,
                runData.Length, runData.Keyframes, runData.ExpressionKeyframes);

            //load fail animation
            CustomAvatarAnimationData faintData = Content.Load<CustomAvatarAnimationData>(@"faint");
            _faintAnim = new CustomAvatarAnimationPlayer(faintData.Name,
                faintData.Length, faintData.Keyframes, faintData.ExpressionKeyframes);

            // Stand Animation
            _standAnimation = new AvatarAnimation(AvatarAnimationPreset.SitIpod);

        }

        public void LoadContent(ContentManager Content, AvatarDescription description)
        {
            CurrentAnim = AvatarAnimationEnum.Stand;
            //load avatar appearance, renderer, and animations
            _description = description;
            _renderer = new AvatarRenderer(_description);

            //load run animation
            CustomAvatarAnimationData runData = Content.Load<CustomAvatarAnimationData>(@"Walk");
            _walkAnim = new CustomAvatarAnimationPlayer(runData.Name,
                runData.Length, runData.Keyframes, runData.ExpressionKeyframes);

            //load fail animation
            CustomAvatarAnimationData faintData = Content.Load<CustomAvatarAnimationData>(@"faint");
            _faintAnim = new CustomAvatarAnimationPlayer(faintData.Name,
                faintData.Length, faintData.Keyframes, faintData.ExpressionKeyframes);

            // Stand Animation
            _standAnimation = new AvatarAnimation(AvatarAnimationPreset.SitIpod);
        }

        public void Update(GameTime gameTime)
        {
            // Only the Run clip uses this scaled span. Milliseconds are truncated to an int, so a
            // 16.67 ms frame becomes 16 ms at PlaySpeed 1 and 8 ms at PlaySpeed 0.5.
            TimeSpan scaledElapsedTime = new TimeSpan(0, 0, 0, 0,
                (int)(gameTime.ElapsedGameTime.TotalMilliseconds * PlaySpeed));

            //update animations
            switch (CurrentAnim)
            {
                case AvatarAnimationEnum.Stand:
                    // Stand and Faint advance by raw elapsed time and ignore PlaySpeed. Faint
                    // passes false as the second argument where the other two pass true.
                    _standAnimation.Update(gameTime.ElapsedGameTime, true);
                    break;
                case AvatarAnimationEnum.Run:
                    _walkAnim.Update(scaledElapsedTime, true); break;
                case AvatarAnimationEnum.Faint:
                    _faintAnim.Update(gameTime.ElapsedGameTime, false); break;
            }

        }

        public void Draw(Matrix view, Matrix projection)
        {
            // Rotation comes before translation, so the avatar turns about its own origin and is
            // then placed at Position. _world is rebuilt only here, so GetWorld returns the matrix
            // from the last Draw.
            _world = Matrix.Identity * Matrix.CreateRotationY(MathHelper.ToRadians((float)FaceAngle));
            _world *= Matrix.CreateTranslation(Position);

            _renderer.Projection = projection;
            _renderer.View = view;

            _renderer.World = _world;
            //draw the avatar
            switch (CurrentAnim)
            {
                case AvatarAnimationEnum.Stand:
                    _renderer.Draw(_standAnimation); break;
                case AvatarAnimationEnum.Run:
                    _renderer.Draw(_walkAnim.BoneTransforms, _walkAnim.Expression); break;
                case AvatarAnimationEnum.Faint:
                    _renderer.Draw(_faintAnim.BoneTransforms, _faintAnim.Expression); break;
            }
        }
    }
}
