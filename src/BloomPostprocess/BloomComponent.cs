using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BloomPostprocess
{
    /// <summary>
    /// Glow over the bright parts of the picture. BeginDraw sends the scene into a render target;
    /// Draw takes from it the parts brighter than BloomThreshold at half size, blurs them across
    /// and then down, and puts the blur over the scene on the back buffer. The game calls
    /// Initialize, BeginDraw and Draw itself; the component is not in Game.Components.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        SpriteBatch spriteBatch;

        Effect efectoExtraer;
        Effect efectoDesenfoque;
        Effect efectoCombinar;

        RenderTarget2D sceneRenderTarget;
        RenderTarget2D mitad1;
        RenderTarget2D mitad2;

        public BloomSettings Settings = BloomSettings.PresetSettings[(int)BloomPresets.Menu];

        /// <summary>
        /// How much of the glow goes over the scene, 0 (none) to 255 (all of it). The race uses 35
        /// and raises it to 200 while a bike falls.
        /// </summary>
        public int blendAmount = 35;

        public BloomComponent(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            efectoExtraer = Game.Content.Load<Effect>("bloomextract");
            efectoDesenfoque = Game.Content.Load<Effect>("gaussianblur");
            efectoCombinar = Game.Content.Load<Effect>("bloomcombine");

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            int ancho = pp.BackBufferWidth;
            int alto = pp.BackBufferHeight;

            sceneRenderTarget = new RenderTarget2D(GraphicsDevice, ancho, alto, false,
                                                   pp.BackBufferFormat, DepthFormat.Depth24Stencil8);
            mitad1 = new RenderTarget2D(GraphicsDevice, ancho / 2, alto / 2, false, pp.BackBufferFormat, DepthFormat.None);
            mitad2 = new RenderTarget2D(GraphicsDevice, ancho / 2, alto / 2, false, pp.BackBufferFormat, DepthFormat.None);
        }

        /// <summary>
        /// Everything drawn from here until Draw goes into the scene target.
        /// </summary>
        public void BeginDraw()
        {
            GraphicsDevice.SetRenderTarget(sceneRenderTarget);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice device = GraphicsDevice;

            // Bright parts, at half size.
            efectoExtraer.Parameters["BloomThreshold"].SetValue(Settings.BloomThreshold);
            dibujarEn(sceneRenderTarget, mitad1, efectoExtraer);

            // Blur across, then down.
            efectoDesenfoque.Parameters["BlurAmount"].SetValue(Settings.BlurAmount);
            efectoDesenfoque.Parameters["SampleStep"].SetValue(new Vector2(1f / mitad1.Width, 0));
            dibujarEn(mitad1, mitad2, efectoDesenfoque);
            efectoDesenfoque.Parameters["SampleStep"].SetValue(new Vector2(0, 1f / mitad1.Height));
            dibujarEn(mitad2, mitad1, efectoDesenfoque);

            // The blur over the scene, on the back buffer.
            device.SetRenderTarget(null);
            efectoCombinar.Parameters["BloomIntensity"].SetValue(Settings.BloomIntensity);
            efectoCombinar.Parameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
            efectoCombinar.Parameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
            efectoCombinar.Parameters["BaseSaturation"].SetValue(Settings.BaseSaturation);
            efectoCombinar.Parameters["BloomBlend"].SetValue(MathHelper.Clamp(blendAmount, 0, 255) / 255f);
            efectoCombinar.Parameters["BaseTexture"].SetValue(sceneRenderTarget);
            device.SamplerStates[1] = SamplerState.LinearClamp;
            dibujarPantalla(mitad1, device.Viewport.Width, device.Viewport.Height, efectoCombinar);
        }

        void dibujarEn(Texture2D origen, RenderTarget2D destino, Effect efecto)
        {
            GraphicsDevice.SetRenderTarget(destino);
            dibujarPantalla(origen, destino.Width, destino.Height, efecto);
        }

        void dibujarPantalla(Texture2D textura, int ancho, int alto, Effect efecto)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp,
                              DepthStencilState.None, RasterizerState.CullNone, efecto);
            spriteBatch.Draw(textura, new Rectangle(0, 0, ancho, alto), Color.White);
            spriteBatch.End();
        }
    }
}
