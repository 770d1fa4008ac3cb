using System;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement
{
    /// <summary>
    /// Where a screen is in its life: coming on, fully shown, going off, or hidden under another
    /// screen.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }


    /// <summary>
    /// One layer of the screen stack kept by ScreenManager. A screen fades on when it is added,
    /// fades off while another screen covers it, and fades off for good when it exits, after which
    /// ScreenManager drops it.
    /// </summary>
    public abstract class GameScreen
    {
        #region Properties


        /// <summary>
        /// A popup leaves the screens beneath it uncovered, so they keep being drawn.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        bool isPopup = false;


        /// <summary>
        /// Time taken to come on. Zero shows the screen at once.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        TimeSpan transitionOnTime = TimeSpan.Zero;


        /// <summary>
        /// Time taken to go off. Zero makes ExitScreen remove the screen at once.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        TimeSpan transitionOffTime = TimeSpan.Zero;


        /// <summary>
        /// 0 when fully shown, 1 when fully gone; a new screen starts at 1 and comes on from there.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        float transitionPosition = 1;


        /// <summary>
        /// Alpha from 0 (gone) to 255 (fully shown), following TransitionPosition, for use as the
        /// fourth value of a Color or with FadeBackBufferToBlack.
        /// </summary>
        public int TransitionAlpha
        {
            get { return (int)(255 * (1 - TransitionPosition)); }
        }


        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        ScreenState screenState = ScreenState.TransitionOn;


        /// <summary>
        /// Set by ExitScreen: the screen is going off for good, and ScreenManager removes it once
        /// the off transition ends. AddScreen clears it.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }

        bool isExiting = false;


        /// <summary>
        /// True while this screen is the one that takes input: coming on or shown, with no other
        /// screen holding the focus.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn ||
                        screenState == ScreenState.Active);
            }
        }

        bool otherScreenHasFocus;


        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        ScreenManager screenManager;


        /// <summary>
        /// The only player whose input this screen reads; null reads every player.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        PlayerIndex? controllingPlayer;


        #endregion

        #region Initialization


        public virtual void LoadContent() { }


        public virtual void UnloadContent() { }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Moves the transition on every frame, whether or not the screen has the focus. An exiting
        /// screen that has gone fully off is removed here.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                screenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // Covered: go off, and stay hidden once fully off.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                    screenState = ScreenState.TransitionOff;
                else
                    screenState = ScreenState.Hidden;
            }
            else
            {
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                    screenState = ScreenState.TransitionOn;
                else
                    screenState = ScreenState.Active;
            }
        }


        /// <summary>
        /// Moves TransitionPosition toward 0 (direction -1) or 1 (direction 1); returns false once
        /// it has got there.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float paso;

            if (time == TimeSpan.Zero)
                paso = 1;
            else
                paso = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition += paso * direction;

            if (((direction < 0) && (transitionPosition <= 0)) ||
                ((direction > 0) && (transitionPosition >= 1)))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Called only while the screen is active.
        /// </summary>
        public virtual void HandleInput(InputState input) { }


        public virtual void Draw(GameTime gameTime) { }


        #endregion

        #region Public Methods


        /// <summary>
        /// Leaves the stack: at once when there is no off transition, otherwise after fading off.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                isExiting = true;
            }
        }


        #endregion
    }
}
