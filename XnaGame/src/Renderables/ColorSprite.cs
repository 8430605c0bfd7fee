/*
 * Draws a sprite as a solid rectangle of one colour, sized by its own width and height rather than
 * by any texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnaGame.Renderables
{
    public class ColorSprite : Sprite
    {
        private GraphicsDevice _device;
        /// <summary>
        /// Width and Height are held here and set freely, so the drawn rectangle can take any size.
        /// </summary>
        private int _width;

        public override int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        private int _height;

        public override int Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public ColorSprite(GraphicsDevice device, Color color) : base(null)
        {
            _color = color;
            _device = device;
            // The texture is one white pixel, so the colour, passed as the tint when drawing, is
            // drawn as it is.
            _texture = new Texture2D(_device, 1, 1);
            _texture.SetData(new Color[] {Color.White});
        }

        public override void Draw(SpriteBatch sb)
        {
            // An invisible sprite draws nothing.
            if (!Visible)
                return;
            // The position is truncated to whole pixels; for example, (10.7, 4.2) draws from (10,
            // 4).
            sb.Draw(_texture, new Rectangle((int)Position.X, (int)Position.Y, Width, Height), _color);
        }
    }
}
