/*
 * Polls four gamepads each frame and turns their raw states into PadInfo flags. Plain-named flags
 * are true only on the frame an input becomes active, while names ending in H follow the current
 * hold state. Virtual player one is bound to the first pad that presses Start and isn't held by
 * virtual player two. Update must run once per frame before screens read P1..P4 or VP1, because
 * edge detection compares against the state saved by the previous call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;


namespace CustomAvatarAnimationSample {
    public static class XNAInput {
        #region struct de info

        /// <summary>
        /// IsConnected copies the pad's connection state on each FillP call.
        /// </summary>
        public struct PadInfo {

            public bool X; public bool Y; public bool A; public bool B;
            public bool LB; public bool LSDownH;
            public bool LSLeftH; public bool LSRightH;
            public bool LSUpH; public bool LSDown;
            public bool LSLeft; public bool LSRight;
            public bool LSUp; public bool RB;
            public bool Start; public bool Back;
            public bool StartH; public bool BackH;
            public bool XH; public bool YH; public bool AH; public bool BH;
            public bool LBH; public bool RBH;
            
            public bool Up; public bool Down; public bool Left; public bool Right;
            public bool UpH; public bool DownH; public bool LeftH; public bool RightH;
            public bool IsConnected;

        }

        #endregion

        /// <summary>
        /// Previous-frame state per physical pad; FillP compares against these and then overwrites
        /// them.
        /// </summary>
        static GamePadState _lastP1, _lastP2, _lastP3, _lastP4;
        /// <summary>
        /// While false, Update searches every frame for a Start press to bind VP1.
        /// </summary>
        public static bool VP1Asigned = false;
        public static bool VP2Asigned = false;
        public static Avatar VP1Avatar, VP2Avatar;

        public static void ResetAsignations() {
            VP1Asigned = false; VP2Asigned = false;
        }

        public static PadInfo P1, P2, P3, P4;
        public static PadInfo VP1, VP2;
        /// <summary>
        /// VP1's index is overwritten when a pad is bound.
        /// </summary>
        public static PlayerIndex PIndexOfVP1 = PlayerIndex.One, PIndexOfVP2 = PlayerIndex.Two;

        public static KeyboardState _lastks;

        /// <summary>
        /// Returns a copy of the struct, so a caller's changes don't reach P1..P4. An index outside
        /// One..Four yields an all-false PadInfo.
        /// </summary>
        public static PadInfo GetPadInfoOfPlayer(PlayerIndex PInd) {
            if (PInd == PlayerIndex.One)return P1;
            else if (PInd == PlayerIndex.Two) return P2;
            else if (PInd == PlayerIndex.Three) return P3;
            else if (PInd == PlayerIndex.Four) return P4;
            else return new PadInfo();
        }

        /// <summary>
        /// Leaves the stick flags, StartH, BackH and IsConnected alone; FillP assigns those
        /// outright on every call.
        /// </summary>
        static void ClearPadInfo(ref PadInfo pad) {
            pad.X = false; pad.Y = false; pad.A = false; pad.B = false;
            pad.LB = false; pad.RB = false; pad.Start = false; pad.Back = false;
            pad.Up = false; pad.Down = false; pad.Left = false; pad.Right = false;
            pad.UpH = false; pad.DownH = false; pad.LeftH = false; pad.RightH = false;
            pad.RBH = false; pad.XH = false; pad.YH = false; pad.BH = false; pad.AH = false;
            pad.LBH = false; pad.RBH = false;
            pad.LBH = false;
        }

        public static void Update() {

            // Clearing is what makes the edge flags last one frame. FillP sets A, Up and the like
            // only when the state changed, so without this a press would stay true until release.
            ClearPadInfo(ref P1);
            ClearPadInfo(ref P2);
            ClearPadInfo(ref P3);
            ClearPadInfo(ref P4);

            FillP(PlayerIndex.One,ref _lastP1, ref P1);
            FillP(PlayerIndex.Two,ref _lastP2, ref P2);
            FillP(PlayerIndex.Three,ref _lastP3, ref P3);
            FillP(PlayerIndex.Four,ref _lastP4, ref P4);

            // Once bound, VP1 is a fresh copy of its physical pad's info each frame.
            if (VP1Asigned) {
                VP1 = GetPadInfoOfPlayer(PIndexOfVP1);
            } else {
                // An unbound VP1 reports no input at all.
                ClearPadInfo(ref VP1);
                // The loop doesn't break, so if several pads press Start on the same frame, the
                // last one scanned wins. Pads Two and Four together bind Four.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++) {
                    if (VP2Asigned&&i==PIndexOfVP2) {
                        continue;
                    }
                    PadInfo P=GetPadInfoOfPlayer(i);
                    if (P.Start) {
                        PIndexOfVP1 = i;
                        // Taking that pad's info at once makes its Start press visible to readers
                        // on this same frame.
                        VP1 = P;
                        VP1Asigned = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the pad once and sets edge flags by comparing with lastState. It then sets hold
        /// flags from the new state alone and stores the new state for the next call.
        /// </summary>
        static void FillP(PlayerIndex index, ref GamePadState lastState, ref PadInfo pinfo)
        {
            GamePadState newState = GamePad.GetState(index);
            pinfo.IsConnected = newState.IsConnected;

            //Buttons
            if (newState.Buttons.A != lastState.Buttons.A)
                pinfo.A = newState.Buttons.A == ButtonState.Pressed ? true : false;

            if (newState.Buttons.B != lastState.Buttons.B)
                pinfo.B = newState.Buttons.B == ButtonState.Pressed ? true : false;

            if (newState.Buttons.X != lastState.Buttons.X)
                pinfo.X = newState.Buttons.X == ButtonState.Pressed ? true : false;

            if (newState.Buttons.Y != lastState.Buttons.Y)
                pinfo.Y = newState.Buttons.Y == ButtonState.Pressed ? true : false;

            if (newState.Buttons.LeftShoulder != lastState.Buttons.LeftShoulder)
                pinfo.LB = newState.Buttons.LeftShoulder == ButtonState.Pressed ? true : false;

            if (newState.Buttons.RightShoulder != lastState.Buttons.RightShoulder)
                pinfo.RB = newState.Buttons.RightShoulder == ButtonState.Pressed ? true : false;

            if (newState.Buttons.Start != lastState.Buttons.Start)
                pinfo.Start = newState.Buttons.Start == ButtonState.Pressed ? true : false;

            if (newState.Buttons.Back != lastState.Buttons.Back)
                pinfo.Back = newState.Buttons.Back == ButtonState.Pressed ? true : false;

            //DPad
            if (newState.DPad.Up != lastState.DPad.Up)
                pinfo.Up = newState.DPad.Up == ButtonState.Pressed ? true : false;

            if (newState.DPad.Down != lastState.DPad.Down)
                pinfo.Down = newState.DPad.Down == ButtonState.Pressed ? true : false;

            if (newState.DPad.Left != lastState.DPad.Left)
                pinfo.Left = newState.DPad.Left == ButtonState.Pressed ? true : false;

            if (newState.DPad.Right != lastState.DPad.Right)
                pinfo.Right = newState.DPad.Right == ButtonState.Pressed ? true : false;

            // Left Stick
            if (newState.ThumbSticks.Left.X < -0.30 && !(lastState.ThumbSticks.Left.X < -0.30))
                pinfo.LSLeft = true; else pinfo.LSLeft = false;

            // Stick directions use a 0.30 dead zone and fire only on crossing it: X going from 0.1
            // to 0.5 sets LSRight for one frame, and staying at 0.5 clears it. Unlike the buttons,
            // these are reset to false here rather than by ClearPadInfo.
            if (newState.ThumbSticks.Left.X > 0.30 && !(lastState.ThumbSticks.Left.X > 0.30))
                pinfo.LSRight = true; else  pinfo.LSRight = false;

            if (newState.ThumbSticks.Left.Y > 0.30 && !(lastState.ThumbSticks.Left.Y > 0.30))
                pinfo.LSUp = true; else pinfo.LSUp = false;

            if (newState.ThumbSticks.Left.Y < -0.30 && !(lastState.ThumbSticks.Left.Y < -0.30))
                 pinfo.LSDown = true; else pinfo.LSDown = false;


            //Buttons HOLD
            pinfo.LSLeftH = newState.ThumbSticks.Left.X < -0.30;
            // Hold flags use the same 0.30 threshold without looking at the previous frame.
            pinfo.LSRightH = newState.ThumbSticks.Left.X > 0.30;
            pinfo.LSUpH = newState.ThumbSticks.Left.Y > 0.30;
            pinfo.LSDownH = newState.ThumbSticks.Left.Y < -0.30;

            pinfo.AH = newState.Buttons.A == ButtonState.Pressed ? true : false;

            pinfo.BH = newState.Buttons.B == ButtonState.Pressed ? true : false;

            pinfo.XH = newState.Buttons.X == ButtonState.Pressed ? true : false;

            pinfo.YH = newState.Buttons.Y == ButtonState.Pressed ? true : false;           

            pinfo.UpH = newState.DPad.Up == ButtonState.Pressed ? true : false;

            pinfo.DownH = newState.DPad.Down == ButtonState.Pressed ? true : false;

            pinfo.LeftH = newState.DPad.Left == ButtonState.Pressed ? true : false;

            pinfo.RightH = newState.DPad.Right == ButtonState.Pressed ? true : false;

            pinfo.LBH = newState.Buttons.LeftShoulder == ButtonState.Pressed ? true : false;

            pinfo.RBH = newState.Buttons.RightShoulder == ButtonState.Pressed ? true : false;

            pinfo.StartH = newState.Buttons.Start == ButtonState.Pressed ? true : false;

            pinfo.BackH = newState.Buttons.Back == ButtonState.Pressed ? true : false;

          


            // Must come last, because saving earlier would make every comparison above see no
            // change.
            lastState = newState;
        }
    }
}
