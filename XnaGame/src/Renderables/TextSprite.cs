/*
 * Draws a string with a sprite font instead of a texture. It reuses Sprite's position, color,
 * rotation, scale and action queue, and takes its size from measuring the current text.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace XnaGame.Renderables
{
    public class TextSprite : Sprite
    {
        private SpriteFont _font;
        private string _text;

        public string Text { get { return _text; } set { _text = value; } }
        /// <summary>
        /// The text is measured on every read, so the size follows changes to Text and is truncated
        /// to whole pixels.
        /// </summary>
        public override int Height { get { return (int)_font.MeasureString(_text).Y; } set { base.Height =  value; } }
        public override int Width { get { return (int)_font.MeasureString(_text).X; } set { base.Width = value; } }

        public TextSprite(SpriteFont font) : base(null)
        {
            _font = font;
        }

        public override void Draw(SpriteBatch sb)
        {
            if (_text != null && Visible)
            {
                // The origin is fixed at zero, so the inherited pivot and clip rectangle have no
                // effect on text.
                sb.DrawString(_font, _text, Position, Color, Rotation, new Vector2(0.0f, 0.0f), Scale, SpriteEffects.None, 0.0f);
            }
        }
    }
}
