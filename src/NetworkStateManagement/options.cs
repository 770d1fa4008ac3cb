/*
 * Runs an options menu in which one gamepad moves between three rows (music volume, effects volume
 * and time of day), changes the selected value, and then either saves or cancels. LoadContent
 * takes a snapshot of the current values in ScreenManager.Datos and loads the background. Update
 * edits Datos directly on each new press and keeps the values in range. A saves through SaveGame
 * and B restores the snapshot, and both then call ExitScreen. Draw shows all three rows and marks
 * the selected one in red.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace NetworkStateManagement
{
    class options :GameScreen
    {
        /// <summary>
        /// Holds this frame's gamepad state; oldpad holds the previous frame's, so each press acts
        /// only once.
        /// </summary>
        GamePadState pad;
        GamePadState oldpad;
        Texture2D fondo;
        /// <summary>
        /// Holds the selected row: 0 is music, 1 is effects and 2 is time of day.
        /// </summary>
        private int elegido = 0;
        /// <summary>
        /// Is indexed by Datos.tipodia in Draw, so tipodia must stay between 0 and 2.
        /// </summary>
        private string[] tiempo = new string[] { "Variable", "Only day", "Only night" };
        /// <summary>
        /// Holds the values from when the screen opened, which B puts back on cancel.
        /// </summary>
        private int efectoanterior = 0;
        private int musicaanterior = 0;
        private int cieloanterior = 0;
        ContentManager content;

        public override void LoadContent()
        {
            // Creates the content manager only once for this screen.
            if (content == null)
                content = new ContentManager(this.ScreenManager.Game.Services, "Content");
            // Sets both states to the same reading, so a button already held on entry does not
            // count as a new press.
            pad = GamePad.GetState(ControllingPlayer.Value);
            oldpad = GamePad.GetState(ControllingPlayer.Value);
            efectoanterior = this.ScreenManager.Datos.volumensonido;
            musicaanterior = this.ScreenManager.Datos.volumenmusica;
            cieloanterior = this.ScreenManager.Datos.tipodia;
            fondo = content.Load<Texture2D>("fin");
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            pad = GamePad.GetState(ControllingPlayer.Value);

            // Counts a button only on the frame it goes from up to down.
            if (pad.IsButtonDown(Buttons.DPadDown) && oldpad.IsButtonUp(Buttons.DPadDown))
            {
                elegido++;
                // Wraps the selection around, so moving down from row 2 goes to 3 and then resets
                // to 0.
                if (elegido == 3)
                    elegido = 0;
            }
            if (pad.IsButtonDown(Buttons.DPadUp) && oldpad.IsButtonUp(Buttons.DPadUp))
            {
                elegido--;
                if (elegido == -1)
                    elegido = 2; 
            }
            // Lets the stick act only when its deflection goes past 0.20 from inside the dead
            // zone, so holding it moves one step.
            if (Vector2.Distance(pad.ThumbSticks.Left, Vector2.Zero) > 0.20f) //analogico
                if (Vector2.Distance(oldpad.ThumbSticks.Left, Vector2.Zero) <= 0.20f)
                {
                    // Treats positive Y as up, which moves the selection up a row.
                    if (pad.ThumbSticks.Left.Y > 0.0f)
                    {
                        elegido--;
                    }
                    else if (pad.ThumbSticks.Left.Y < 0.0f)
                    {
                        elegido++;
                    }
                    if (elegido == 3 )
                        elegido = 0;
                    if (elegido == -1)
                        elegido = 2;
                }
            // Applies Left as a decrease to the selected row; the range is enforced later.
            if (pad.IsButtonDown(Buttons.DPadLeft) && oldpad.IsButtonUp(Buttons.DPadLeft))
            {
                if (elegido == 0)
                {
                    this.ScreenManager.Datos.volumenmusica -= 1;
                    
                }
                else if (elegido == 1)
                {
                    this.ScreenManager.Datos.volumensonido -= 1;
                    // Plays a cue each time the effects volume changes.
                    ScreenManager.soundBank.GetCue("engine_2prueba").Play();
                }
                else if (elegido == 2)
                {
                    this.ScreenManager.Datos.tipodia -= 1;
                }
            }
            if (pad.IsButtonDown(Buttons.DPadRight) && oldpad.IsButtonUp(Buttons.DPadRight))
            {
                if (elegido == 0)
                {
                    this.ScreenManager.Datos.volumenmusica += 1;

                }
                else if (elegido == 1)
                {
                    this.ScreenManager.Datos.volumensonido += 1;
                    ScreenManager.soundBank.GetCue("engine_2prueba").Play();
                }
                else if (elegido == 2)
                {
                    this.ScreenManager.Datos.tipodia += 1;
                }
            }            
            // Uses the same crossing test as the vertical stick check, so one diagonal flick can
            // move the selection and then change the value of the newly selected row.
            if (Vector2.Distance(pad.ThumbSticks.Left, Vector2.Zero) > 0.20f) //analogico
                if (Vector2.Distance(oldpad.ThumbSticks.Left, Vector2.Zero) <= 0.20f)
                {
                    if (pad.ThumbSticks.Left.X > 0.0f)
                    {
                        if (elegido == 0)
                        {
                            this.ScreenManager.Datos.volumenmusica += 1;
                        }
                        else if (elegido == 1)
                        {
                            this.ScreenManager.Datos.volumensonido += 1;
                            ScreenManager.soundBank.GetCue("engine_2prueba").Play();
                        }
                        else if (elegido == 2)
                        {
                            this.ScreenManager.Datos.tipodia += 1;
                        }
                    }
                    else if (pad.ThumbSticks.Left.X < 0.0f)
                    {
                        if (elegido == 0)
                        {
                            this.ScreenManager.Datos.volumenmusica -= 1;
                        }
                        else if (elegido == 1)
                        {
                            this.ScreenManager.Datos.volumensonido -= 1;
                            ScreenManager.soundBank.GetCue("engine_2prueba").Play();
                        }
                        else if (elegido == 2)
                        {
                            this.ScreenManager.Datos.tipodia -= 1;
                        }
                    }
                }
            // Clamps both volumes to 0–10 after every change, so 10 plus 1 gives 11, which becomes
            // 10 again.
            if (this.ScreenManager.Datos.volumensonido > 10)
                this.ScreenManager.Datos.volumensonido = 10;
             if (this.ScreenManager.Datos.volumensonido < 0)
                this.ScreenManager.Datos.volumensonido = 0;
            if (this.ScreenManager.Datos.volumenmusica > 10)
                this.ScreenManager.Datos.volumenmusica = 10;
            if (this.ScreenManager.Datos.volumenmusica < 0)
                this.ScreenManager.Datos.volumenmusica = 0;
            // Wraps the time of day instead of clamping it: 0 minus 1 becomes 2, and 2 plus 1
            // becomes 0, which keeps the tiempo index valid.
            if (this.ScreenManager.Datos.tipodia < 0)
                this.ScreenManager.Datos.tipodia = 2;
            if (this.ScreenManager.Datos.tipodia > 2)
                this.ScreenManager.Datos.tipodia = 0;
            //opcion en la que vuelve a la inicial
            if (pad.IsButtonDown(Buttons.A) && oldpad.IsButtonUp(Buttons.A))
            {
                // Saves the edited values before leaving the screen.
                this.ScreenManager.Datos.SaveGame();
                this.ExitScreen();
            }
            if (pad.IsButtonDown(Buttons.B) && oldpad.IsButtonUp(Buttons.B))
            {
                // Restores the values from when the screen opened and leaves without saving.
                this.ScreenManager.Datos.volumensonido = efectoanterior;
                this.ScreenManager.Datos.volumenmusica = musicaanterior;
                this.ScreenManager.Datos.tipodia = cieloanterior;
                this.ExitScreen();
            }
            // Must run last, so that the next frame's press checks compare against this frame.
            oldpad = pad;
        }
        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.SpriteBatch.Begin();
            // Stretches the 1280×363 source region of the texture into a 1280×450 area that starts
            // 100 pixels down.
            this.ScreenManager.SpriteBatch.Draw(fondo, new Rectangle(0, 100, 1280, 450), new Rectangle(0, 0, 1280, 363), Color.White);
            // The three branches differ only in colour: the selected row's label and value are red
            // and the rest are yellow.
            if (elegido == 0)
            {
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, CustomAvatarAnimationSample.Resources.Music, new Vector2(230.0f, 150.0f), Color.Red);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Convert.ToString(this.ScreenManager.Datos.volumenmusica), new Vector2(390.0f, 150.0f), Color.Red);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, CustomAvatarAnimationSample.Resources.Effects, new Vector2(260.0f, 200.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Convert.ToString(this.ScreenManager.Datos.volumensonido), new Vector2(420.0f, 200.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, "TIME OF DAY:", new Vector2(290.0f, 250.0f), Color.Yellow);
                // Looks up the time-of-day label with tipodia, which Update keeps between 0 and 2.
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, tiempo[this.ScreenManager.Datos.tipodia], new Vector2(520.0f, 250.0f), Color.Yellow);
            }
            else if (elegido == 1)
            {
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, CustomAvatarAnimationSample.Resources.Music, new Vector2(230.0f, 150.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Convert.ToString(this.ScreenManager.Datos.volumenmusica), new Vector2(390.0f, 150.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, CustomAvatarAnimationSample.Resources.Effects, new Vector2(260.0f, 200.0f), Color.Red);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Convert.ToString(this.ScreenManager.Datos.volumensonido), new Vector2(420.0f, 200.0f), Color.Red);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, "TIME OF DAY:", new Vector2(290.0f, 250.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, tiempo[this.ScreenManager.Datos.tipodia], new Vector2(520.0f, 250.0f), Color.Yellow);
            }
            else if (elegido == 2)
            {
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, CustomAvatarAnimationSample.Resources.Music, new Vector2(230.0f, 150.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Convert.ToString(this.ScreenManager.Datos.volumenmusica), new Vector2(390.0f, 150.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, CustomAvatarAnimationSample.Resources.Effects, new Vector2(260.0f, 200.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Convert.ToString(this.ScreenManager.Datos.volumensonido), new Vector2(420.0f, 200.0f), Color.Yellow);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, "TIME OF DAY:", new Vector2(290.0f, 250.0f), Color.Red);
                this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, tiempo[this.ScreenManager.Datos.tipodia], new Vector2(520.0f, 250.0f), Color.Red);
            }

            // Ends the sprite batch opened at the top of Draw.
            this.ScreenManager.SpriteBatch.End();



        }

    }
}
