/*
 * Static registry of sprite fonts keyed by their content name. LoadContent must run before any
 * draw call, since drawing looks the font up by key. LoadFont uses Dictionary.Add, so a second
 * LoadContent throws on the duplicate key.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CustomAvatarAnimationSample {
    public class XNAFont {

        private static Dictionary<string, SpriteFont> _fonts = new Dictionary<string, SpriteFont>();

        public const string Arial23 = "Arial23";
        public const string Arial30 = "Arial30";

        public static void LoadContent(ContentManager Content){
            LoadFont(Arial23, Content);
            LoadFont(Arial30, Content);
        }

        private static void LoadFont(string name, ContentManager Content) {
            _fonts.Add(name, Content.Load<SpriteFont>(name));
        }

        public static void DrawFont(string name, string text, Vector2 position, Color color, SpriteBatch spriteBatch){
            spriteBatch.DrawString(_fonts[name], text, position, color);
        }

        public static void DrawFontWithShadow(string name, string text, Vector2 position, Color color, Color shadow, SpriteBatch spriteBatch){

            // The shadow is the same text drawn first, 3 pixels right and down, so the coloured
            // text covers it.
            spriteBatch.DrawString(_fonts[name], text, new Vector2(position.X+3,position.Y+3), shadow);
            spriteBatch.DrawString(_fonts[name], text, position, color);
        }
    }
}
