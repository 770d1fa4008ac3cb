/*
 * Runs a three-step pre-race menu in one screen: step 0 picks one of fourteen tracks from a list
 * laid out on an arc, step 1 toggles a two-valued direction flag, and step 2 picks one of four
 * vehicles on a rotating 3D carousel. Update reads the controlling player's pad and counts a press
 * only on the frame it starts, by comparing with the previous frame's state. It advances the
 * estado field and publishes each choice into ScreenManager fields such as elegido, direccion,
 * nivel, tiempo, distancia and coche. Draw shows a sprite text list for steps 0 and 1, and a
 * render-target pass of models for step 2.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using NetworkStateManagement;
using CustomAvatarAnimationSample;

namespace NetworkStateManagement
{
    class nivel:GameScreen
    {
        Texture2D backgroundTexture;
        Texture2D recuadro;
        ContentManager content;
        /// <summary>
        /// Current and previous-frame pad states; a button counts as pressed only when it is down
        /// in pad and up in oldpad, so holding it moves a selection just one step.
        /// </summary>
        GamePadState pad, oldpad;
        /// <summary>
        /// The four carousel vehicles; the array index is both the slot position used by
        /// dibujarcoches and the value compared with cocheelegido.
        /// </summary>
        Model[] coches = new Model[4];
        Model pedestal;
        /// <summary>
        /// Track indices listed in step 0; LoadContent fills them with 0..13, and numero.Length
        /// (14) bounds the wrap-around of elegido.
        /// </summary>
        int[] numero= new int [14];

        /// <summary>
        /// Highlighted track index, kept in 0..13 by wrapping.
        /// </summary>
        int elegido = 0;
        /// <summary>
        /// Carousel index of the front vehicle, kept in 0..3; it starts at 1, which Draw labels
        /// Normal.
        /// </summary>
        int cocheelegido = 1;
        /// <summary>
        /// Menu step: 0 track list, 1 direction, 2 vehicle carousel; B steps back one.
        /// </summary>
        int estado = 0;
        Vector3 cam = new Vector3(0,0,0);
        /// <summary>
        /// Spin angle in radians of the front vehicle, grown by 0.01 on each Update while in step
        /// 2.
        /// </summary>
        float giro = 0;
        /// <summary>
        /// Holds the 3D carousel frame before it is copied to the back buffer; it is created with a
        /// 24-bit depth buffer so the models depth-test against each other.
        /// </summary>
        RenderTarget2D sceneRenderTarget;
        RenderTarget2D normalDepthRenderTarget;
        bool direccion = false;
        /// <summary>
        /// True while the purchase message box is open; while it is set, B does not leave to the
        /// main menu.
        /// </summary>
        bool enespera = false;

        public nivel()
        {
        }
        /// <summary>
        /// The ContentManager is created only on the first load and is reused after that.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)

                content = new ContentManager(ScreenManager.Game.Services, "Content");
            coches[0] = content.Load<Model>("coche2");
            coches[1] = content.Load<Model>("coche1");
            coches[2] = content.Load<Model>("coche3");
            coches[3] = content.Load<Model>("coche4");
            pedestal = content.Load<Model>("pedestal");
            backgroundTexture = content.Load<Texture2D>("2");
            recuadro = content.Load<Texture2D>("recuadro");

            numero[0] = 0;
            numero[1] = 1;
            numero[2] = 2;
            numero[3] = 3;
            numero[4] = 4;
            numero[5] = 5;
            numero[6] = 6;
            numero[7] = 7;
            numero[8] = 8;
            numero[9] = 9;
            numero[10] = 10;
            numero[11] = 11;
            numero[12] = 12;
            numero[13] = 13;
            // Seeding oldpad with the current state keeps a button still held from the previous
            // screen from reading as a new press on the first Update. ControllingPlayer.Value
            // throws if the screen was added without a controlling player.
            oldpad = GamePad.GetState(ControllingPlayer.Value);

            PresentationParameters pp = ScreenManager.GraphicsDevice.PresentationParameters;
            // Both targets match the back buffer size, so the scene target can be drawn back at
            // Vector2.Zero to cover the screen.
            this.sceneRenderTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, DepthFormat.Depth24);

            this.normalDepthRenderTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight); 
        }

        public override void UnloadContent()
        {
            // The content manager releases the loaded models and textures; the render targets were
            // created directly rather than through it, so they are disposed separately.
            content.Unload();
            sceneRenderTarget.Dispose();
            normalDepthRenderTarget.Dispose();
        }


        /// <summary>
        /// Gives each BasicEffect in the model its own clone of replacementEffect, copying Texture
        /// and TextureEnabled across. The dictionary spans all meshes, so parts that shared one
        /// BasicEffect end up sharing one clone. The foreach casts every effect to BasicEffect, so
        /// a model whose effects were already replaced by a different effect type throws
        /// InvalidCastException. replacementEffect must expose Texture and TextureEnabled
        /// parameters.
        /// </summary>
        static void ChangeEffectUsedByModel(Model model, Effect replacementEffect)
        {
            Dictionary<Effect, Effect> effectMapping = new Dictionary<Effect, Effect>();

            foreach (ModelMesh mesh in model.Meshes)
            {

                foreach (BasicEffect meshEffect in mesh.Effects)
                {
                    if (!effectMapping.ContainsKey(meshEffect))
                    {
                        Effect newEffect = replacementEffect.Clone();
                        newEffect.Parameters["Texture"].SetValue(meshEffect.Texture);
                        newEffect.Parameters["TextureEnabled"].SetValue(meshEffect.TextureEnabled);
                      
                        effectMapping.Add(meshEffect, newEffect);
                    }
                }

                // Parts are remapped only after all of this mesh's effects have been cloned, so
                // each part's current effect is already a key.
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = effectMapping[meshPart.Effect];
                }
            }
        }



        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Publishing the selection every frame lets ScreenManager show the highlighted track
            // while the track list is drawn (the track and direction steps). The vehicle step
            // keeps the 100 written on entering it.
            if (estado != 2)
                this.ScreenManager.elegido = elegido;
            pad = GamePad.GetState(ControllingPlayer.Value);

            // Step 0: D-pad right and stick down move to the next track, D-pad left and stick up
            // to the previous one, wrapping at both ends; A goes on and B returns to the main
            // menu.
            if (estado == 0)
            {
                this.ScreenManager.estadomenu = 0;
                if (pad.IsButtonDown(Buttons.DPadRight) && oldpad.IsButtonUp(Buttons.DPadRight))
                {
                    elegido ++;
                    // From 13, right gives 14, which wraps to 0; from 0, left gives -1, which
                    // wraps to 13.
                    if (elegido == numero.Length)
                        elegido = 0;
                }
                if (pad.IsButtonDown(Buttons.DPadLeft) && oldpad.IsButtonUp(Buttons.DPadLeft))
                {
                    elegido --;
                    if (elegido == -1)
                        elegido = numero.Length-1;
                }

                // The stick moves the selection once per push: only on the frame it leaves the 0.2
                // dead zone after being inside it on the frame before.
                if (Vector2.Distance(pad.ThumbSticks.Left, Vector2.Zero) > 0.2f)
                {
                    if (Vector2.Distance(oldpad.ThumbSticks.Left, Vector2.Zero) <= 0.2f)
                    {
                        if (pad.ThumbSticks.Left.Y > 0)
                            elegido -- ;
                        else if (pad.ThumbSticks.Left.Y < 0)
                            elegido ++;

                        if (elegido == numero.Length)
                            elegido = 0;
                        if (elegido == -1)
                            elegido = numero.Length-1;
                    }

                }


                if (pad.IsButtonDown(Buttons.A) && oldpad.IsButtonUp(Buttons.A))
                {
                    // Check for trial mode.
                    if (Guide.IsTrialMode)
                    {
                        // In trial mode only tracks 0..2, shown as Map 1..3, advance; any other
                        // track opens a purchase prompt handled by ConfirmQuitMessageBoxAccepted
                        // and no.
                        if (elegido < 3)
                        {
                            estado = 1;
                        }

                        else
                        {
                            enespera = true;
                            MessageBoxScreen screen = new MessageBoxScreen(Resources.ConfirmMarketplace);

                            screen.Accepted += ConfirmQuitMessageBoxAccepted;
                            screen.Cancelled += no;
                            ScreenManager.AddScreen(screen, ControllingPlayer);

                        }



                    }
                    else estado = 1;

                }

                if (pad.IsButtonDown(Buttons.B) && oldpad.IsButtonUp(Buttons.B))
                {
                    if (!enespera)
                    {
                        // Before leaving, ScreenManager.elegido is set to 100, a value outside the
                        // 0..13 track range.
                        this.ScreenManager.elegido = 100;

                        ExitScreen();
                        this.ScreenManager.AddScreen(new MainMenuScreen(), ScreenManager.Datos.jugadorbase);

                    }
                }
              
                this.ScreenManager.colormenu = 0;
            }
            else if (estado == 1)
            {

                // Step 1: D-pad left, D-pad right or any stick push all flip direccion, since it
                // has only two values; the flag is published to ScreenManager every frame.
                this.ScreenManager.estadomenu = 0;
                if (pad.IsButtonDown(Buttons.DPadRight) && oldpad.IsButtonUp(Buttons.DPadRight))
                {

                    if (direccion == true)
                        direccion = false;
                    else
                        direccion = true;

                }
                if (pad.IsButtonDown(Buttons.DPadLeft) && oldpad.IsButtonUp(Buttons.DPadLeft))
                {
                    if (direccion == true)
                        direccion = false;
                    else
                        direccion = true;
                }

                if (Vector2.Distance(pad.ThumbSticks.Left, Vector2.Zero) > 0.2f)
                {
                    if (Vector2.Distance(oldpad.ThumbSticks.Left, Vector2.Zero) <= 0.2f)
                    {
                        if (direccion == true)
                            direccion = false;
                        else
                            direccion = true;


                    }
                }
                this.ScreenManager.direccion = direccion;


                // Commits the track: nivel is the 1-based track number, and each track sets its
                // own tiempo and distancia. Example: elegido 3 gives numero[3] = 3, so nivel 4,
                // tiempo 56 and distancia 300.
                if (pad.IsButtonDown(Buttons.A) && oldpad.IsButtonUp(Buttons.A))
                {

                    this.ScreenManager.nivel = numero[elegido] + 1;
                    if (numero[elegido] == 0)
                    {
                        this.ScreenManager.tiempo = 52;
                        this.ScreenManager.distancia = 100;
                    }
                    else if (numero[elegido] == 1)
                    {
                        this.ScreenManager.tiempo = 32;
                        this.ScreenManager.distancia = 100;
                    }
                    else if (numero[elegido] == 2)
                    {
                        this.ScreenManager.tiempo = 53;
                        this.ScreenManager.distancia = 120;
                    }
                    else if (numero[elegido] == 3)
                    {
                        this.ScreenManager.tiempo = 56;
                        this.ScreenManager.distancia = 300;
                    }
                    else if (numero[elegido] == 4)
                    {
                        this.ScreenManager.tiempo = 64;
                        this.ScreenManager.distancia = 280;
                    }
                    else if (numero[elegido] == 5)
                    {
                        this.ScreenManager.tiempo = 56;
                        this.ScreenManager.distancia = 300;
                    }
                    else if (numero[elegido] == 6)
                    {
                        this.ScreenManager.tiempo = 46;
                        this.ScreenManager.distancia = 280;
                    }
                    else if (numero[elegido] == 7)
                    {
                        this.ScreenManager.tiempo = 51;
                        this.ScreenManager.distancia = 340;
                    }
                    else if (numero[elegido] == 8)
                    {
                        this.ScreenManager.tiempo = 36;
                        this.ScreenManager.distancia = 400;
                    }
                    else if (numero[elegido] == 9)
                    {
                        this.ScreenManager.tiempo = 56;
                        this.ScreenManager.distancia = 500;
                    }
                    else if (numero[elegido] == 10)
                    {
                        this.ScreenManager.tiempo = 50;
                        this.ScreenManager.distancia = 600;
                    }
                    else if (numero[elegido] == 11)
                    {
                        this.ScreenManager.tiempo = 40;
                        this.ScreenManager.distancia = 300;
                    }
                    else if (numero[elegido] == 12)
                    {
                        this.ScreenManager.tiempo = 50;
                        this.ScreenManager.distancia = 300;
                    }
                    else if (numero[elegido] == 13)
                    {
                        this.ScreenManager.tiempo = 55;
                        this.ScreenManager.distancia = 300;
                    }

                    this.ScreenManager.direccion = direccion;
                    this.ScreenManager.direccion = false;
                    this.ScreenManager.elegido = 100;
                    // Because the steps form an else-if chain, step 2 first runs on the next
                    // Update, when oldpad already holds this A press, so the same press cannot
                    // also confirm a vehicle.
                    estado = 2;
                }

                if (pad.IsButtonDown(Buttons.B) && oldpad.IsButtonUp(Buttons.B))
                {
                    // elegido is left unchanged, so the previous track is still highlighted in
                    // step 0.
                    estado = 0;
                }

                this.ScreenManager.colormenu = 1;

            }


            else if (estado == 2)
            {
                // Step 2: D-pad right or down goes to the next vehicle and D-pad left or up to the
                // previous one, wrapping in 0..3, while the front vehicle spins by giro.
                this.ScreenManager.colormenu = 2;
                giro += 0.01f;
                this.ScreenManager.estadomenu = 1;
                if (pad.IsButtonDown(Buttons.DPadRight) && oldpad.IsButtonUp(Buttons.DPadRight))
                {
                    cocheelegido++;
                    if (cocheelegido == 4)
                        cocheelegido = 0;
                }
                if (pad.IsButtonDown(Buttons.DPadDown) && oldpad.IsButtonUp(Buttons.DPadDown))
                {
                    cocheelegido++;
                    if (cocheelegido == 4)
                        cocheelegido = 0;

                }
                if (pad.IsButtonDown(Buttons.DPadLeft) && oldpad.IsButtonUp(Buttons.DPadLeft))
                {
                    cocheelegido--;
                    if (cocheelegido == -1)
                        cocheelegido = 3;

                }
                if (pad.IsButtonDown(Buttons.DPadUp) && oldpad.IsButtonUp(Buttons.DPadUp))
                {
                    cocheelegido--;
                    if (cocheelegido == -1)
                        cocheelegido = 3;
                }

                if (Vector2.Distance(pad.ThumbSticks.Left, Vector2.Zero) > 0.2f)
                {
                    if (Vector2.Distance(oldpad.ThumbSticks.Left, Vector2.Zero) <= 0.2f)
                    {
                        // Only the stick's X axis counts here, and its sense runs opposite to the
                        // D-pad: pushing right decrements cocheelegido and pushing left increments
                        // it.
                        if (pad.ThumbSticks.Left.X > 0)
                            cocheelegido--;
                        else if (pad.ThumbSticks.Left.X < 0)
                            cocheelegido++;

                        if (cocheelegido == 4)
                            cocheelegido = 0;
                        if (cocheelegido == -1)
                            cocheelegido = 3;

                    }

                }


                if (pad.IsButtonDown(Buttons.A) && oldpad.IsButtonUp(Buttons.A))
                {
                    
                        // ScreenManager.coche takes the carousel index with 1 and 2 swapped: 0
                        // gives 0, 1 gives 2, 2 gives 1, 3 gives 3. Example: the vehicle labelled
                        // Normal (index 1) is published as coche 2.
                        if (cocheelegido == 1)
                        {
                            this.ScreenManager.coche = 2;
                        }
                        else if (cocheelegido == 2)
                        {
                            this.ScreenManager.coche = 1;
                        }
                        else
                        {
                            this.ScreenManager.coche = cocheelegido;
                        }
                    // estadomenu and elegido are reset and the music changed before handing off to
                    // LoadingScreen.Load with a new GameplayScreen.
                    this.ScreenManager.estadomenu = 0;
                    this.ScreenManager.elegido = 100;
                        this.ScreenManager.cambiomusica();
                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer,
                                           new GameplayScreen(null));
                    
                }

                if (pad.IsButtonDown(Buttons.B) && oldpad.IsButtonUp(Buttons.B))
                {
                    // Back to step 1; this screen's direccion still holds the last choice, which
                    // step 1 publishes again.
                    estado = 1;
                    this.ScreenManager.estadomenu = 0;
                }

            }

            // oldpad is updated last, so every edge check above compares against the previous
            // frame.
            oldpad = pad;

        }

        public override void Draw(GameTime gameTime)
        {
            // Steps 0 and 1 draw the track list as text on a half circle; step 2 draws the vehicle
            // carousel.
            if (estado != 2)
            {
                this.ScreenManager.SpriteBatch.Begin();
                // recuadro at (80, 340) frames the point where the highlighted track lands, worked
                // out below.
                this.ScreenManager.SpriteBatch.Draw(recuadro, new Vector2(80, 340), Color.White);

                for (int i = 0; i < numero.Length; i++)
                {
                    // Each track sits π/14 (a full turn split over 28) further round than the
                    // highlighted one, which lands at -π/2. Angles below -π get π added and angles
                    // above 0 get π taken away, keeping every angle in [-π, 0]. Example with
                    // elegido 0: track 7 gives 0, and track 8 gives π/14, which becomes -13π/14.
                    float angulo = (float)-Math.PI / 2 + (i - elegido) * (float)Math.PI * 2 / (numero.Length * 2);
                    if (angulo < -Math.PI)
                    {
                        angulo += (float)Math.PI;
                    }
                    if (angulo > 0)
                    {
                        angulo -= (float)Math.PI;
                    }
                    // Rotating (0, 360) by angulo gives (-360 sin a, 360 cos a), a circle of
                    // radius 360 around (-270, 360). At -π/2 this is (360, 0), which the offset
                    // moves to (90, 360), inside recuadro; angle 0 gives (-270, 720), off the left
                    // edge.
                    Vector2 posicion = Vector2.Transform(new Vector2(0, 360), Matrix.CreateRotationZ(angulo));
                    posicion += new Vector2(-270, 360);

                    Color color = Color.White;

                    // Labels show numero[i] + 1, so tracks read 1..14.
                    this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Resources.Map + " " + Convert.ToString(numero[i] + 1), posicion, color);



                }
                this.ScreenManager.SpriteBatch.End();
            }

            else
            {
                // The normal/depth target is cleared first, then the scene target receives the
                // background and the models.
                ScreenManager.GraphicsDevice.SetRenderTarget(normalDepthRenderTarget);
                ScreenManager.GraphicsDevice.Clear(Color.Black);

                ScreenManager.GraphicsDevice.SetRenderTarget(sceneRenderTarget);

                ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, null);
                // The background is stretched to 1280x720 whatever the back buffer size.
                ScreenManager.SpriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, 1280, 720), Color.White);
                ScreenManager.SpriteBatch.End();
                // SpriteBatch.End leaves its own blend and depth states set, so alpha blending and
                // depth testing are set explicitly before the models are drawn.
                ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

                // Vehicles and then pedestals are drawn with the same slot index, so each pedestal
                // lands at its vehicle's position.
                for (int i = 0; i < coches.Length; i++)
                {
                    dibujarcoches(coches[i],i);
                }

                for (int i = 0; i < coches.Length; i++)
                {
                    dibujarcoches(pedestal,i);
                  
                }

                // Restores the back buffer so the finished scene can be copied to the screen with
                // the label box on top.
                sceneRenderTarget.GraphicsDevice.SetRenderTarget(null);

                this.ScreenManager.SpriteBatch.Begin();
                this.ScreenManager.SpriteBatch.Draw(sceneRenderTarget, Vector2.Zero, Color.White);
                this.ScreenManager.SpriteBatch.Draw(recuadro, new Rectangle(500, 500, 250, 100), new Rectangle(0, 0, recuadro.Width, recuadro.Height), Color.White);
                // Labels follow the carousel index: 0 Hard, 1 Normal, 2 Easy, 3 Pro.
                if (cocheelegido == 0)
                {
                    this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Resources.Hard, new Vector2(550, 530), Color.BlanchedAlmond);
                }
                else if (cocheelegido == 1)
                {
                    this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Resources.Normal, new Vector2(550, 530), Color.BlanchedAlmond);
                }
                else if (cocheelegido == 2)
                {
                    this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Resources.Easy, new Vector2(550, 530), Color.BlanchedAlmond);
                }
                else if (cocheelegido == 3)
                {
                    this.ScreenManager.SpriteBatch.DrawString(this.ScreenManager.Font, Resources.Pro, new Vector2(550, 530), Color.BlanchedAlmond);
                }


                this.ScreenManager.SpriteBatch.End();

            }



        }

        /// <summary>
        /// Draws one model at carousel slot i. The slot is (1500, 0, 1500) turned about the up axis
        /// by (i - cocheelegido) quarter turns, so the front vehicle stays at (1500, 0, 1500),
        /// nearest the camera at (3000, 500, 3000), and the rest sit 90 degrees apart around the
        /// origin. Only the front model is spun by giro about its own Y axis before translation, so
        /// it turns in place. Matrices are set just before each mesh.Draw, which lets one pedestal
        /// model be drawn at four slots. Every effect must be a BasicEffect for the foreach cast.
        /// </summary>
        public void dibujarcoches(Model modelo, int i)
        {
            Vector3 position = Vector3.Transform(new Vector3(1500, 0, 1500), Matrix.CreateFromAxisAngle(Vector3.Up, ((i-cocheelegido)*MathHelper.Pi/2)));

            Matrix view = Matrix.CreateLookAt(new Vector3(3000, 500, 3000), new Vector3(0, -1200, 0), Vector3.Up);
            // 800/450 gives a 16:9 aspect; the far plane is 4,000,000.
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(0.8975979f, 800f / 450f, 1f, 4000000);


            Matrix[] transforms = new Matrix[modelo.Bones.Count];
            modelo.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in modelo.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    if (i == cocheelegido)
                        effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(giro) * Matrix.CreateTranslation(position);

                    else
                    {
                        effect.World = transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(position);
                    }
                    effect.View = view;
                    effect.Projection = projection;
                    effect.EnableDefaultLighting();
                }
                 mesh.Draw();
            }
        }

        /// <summary>
        /// Places coches[i] at the same slot as dibujarcoches, but through effects switched to the
        /// technique named effectTechniqueName, with the matrices passed as World, View and
        /// Projection parameters. Blending is set to opaque and depth testing is turned on before
        /// drawing.
        /// </summary>
        public void dibujar(GraphicsDevice graphics, string effectTechniqueName,int i)
        {
            Vector3 position = Vector3.Transform(new Vector3(1500, 0, 1500), Matrix.CreateFromAxisAngle(Vector3.Up, ((i - cocheelegido) * MathHelper.Pi / 2)));

            Matrix view = Matrix.CreateLookAt(new Vector3(3000, 500, 3000), new Vector3(0, -1200, 0), Vector3.Up);
            Matrix projection = Matrix.CreatePerspectiveFieldOfView(0.8975979f, 800f / 450f, 1f, 4000000);

            ScreenManager.GraphicsDevice.BlendState = BlendState.Opaque;
            ScreenManager.GraphicsDevice.DepthStencilState.DepthBufferEnable = true;
            Matrix[] transforms = new Matrix[coches[i].Bones.Count];
            coches[i].CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in coches[i].Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.CurrentTechnique = effect.Techniques[effectTechniqueName];

                    Matrix world;
                    if (i == cocheelegido)
                    {
                        world = transforms[mesh.ParentBone.Index] * Matrix.CreateRotationY(giro) * Matrix.CreateTranslation(position);
                    }
                    else
                    {
                        world = transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(position);
                    }
                    effect.Parameters["World"].SetValue(world);
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projection);
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Accepting the purchase prompt writes 100 to elegido, adds the upsell screen for the base
        /// player and removes this screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.elegido = 100;
            this.ScreenManager.AddScreen(new upsell(), ScreenManager.Datos.jugadorbase);
            this.ScreenManager.RemoveScreen(this);
           
        }

       /// <summary>
       /// Cancelling clears enespera so B works again, and refreshes oldpad so a button still held
       /// while closing the box is not read as a new press on the next Update.
       /// </summary>
       void no(object sender, PlayerIndexEventArgs e)
        {
            enespera = false;
            oldpad = GamePad.GetState(ControllingPlayer.Value);

        }
    }
}
