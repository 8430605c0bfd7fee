/*
 * Draws a photo texture framed by a dark border and tracks one randomly chosen spot in it, given
 * in texture pixels. The game can read that spot and its screen position. Each new spot is drawn
 * from a caller-supplied list and removed from it, so spots do not repeat. When RenderPreview is
 * on, Draw also copies the region around the spot into a fixed preview box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Renderables;

namespace WhereTheF
{
    public class PhotoSprite : Sprite {
        private static Random Random = new Random();

        private bool _renderPreview;
        public bool RenderPreview
        {
            get { return _renderPreview; }
            set { _renderPreview = value; }
        }

        /// <summary>
        /// Same list object the caller passed in, so removals here also shrink the caller's list.
        /// </summary>
        List<Point> _points;
        Point _currentSpot;
        GraphicsDevice _device;
        ColorSprite _border;
        public Point CurrentChoice
        {
            get { return _currentSpot; }
        }

        /// <summary>
        /// Picks a random remaining point and removes it. An empty list throws, because Next(0, 0)
        /// returns 0 and indexing fails; this includes the constructor's first call.
        /// </summary>
        public void ChooseNewSpot() {
            int index = Random.Next(0, _points.Count);
            _currentSpot = _points[index];
            _points.RemoveAt(index);
        }

        public PhotoSprite(List<Point> points, GraphicsDevice device, Texture2D tex) : base(tex)
        {
            _device = device;
            _points = points;
            _border = new ColorSprite(_device, Color.Black);
            ChooseNewSpot();
        }

        /// <summary>
        /// Maps the spot from texture pixels to the screen, e.g. Position (100,50), spot (40,20),
        /// Scale 2 gives (180,90).
        /// </summary>
        public Vector2 PhotoSpotOnScreen
        {
            get
            {
                return Position + new Vector2(_currentSpot.X * Scale, _currentSpot.Y * Scale);
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            /* section for drawing the preview of the picture */
            if (RenderPreview)
            {
                // Shutter radius converted from screen pixels to texture pixels.
                float radius = WhereTheF.PhotoRadius[WhereTheF.ShutterChoice] / Scale;

                /* just some adjustments if we are out of bounds */
                if (_currentSpot.X <= radius)
                    _currentSpot.X = (int)radius;
                else if (_currentSpot.X >= _texture.Width - radius)
                    _currentSpot.X = (int)(_texture.Width - radius);
                // The clamping writes back to _currentSpot, so CurrentChoice and PhotoSpotOnScreen
                // report the moved spot afterwards.
                if (_currentSpot.Y <= radius)
                    _currentSpot.Y = (int)radius;
                else if (_currentSpot.Y >= _texture.Height - radius)
                    _currentSpot.Y = (int)(_texture.Height - radius);

                /* calculating the source and destination rectangles */
                float newX = _currentSpot.X - 141 / Scale;
                float newY = _currentSpot.Y - 141 / Scale;
                // The source is 283/Scale texture pixels wide and fills a 283-pixel box, so the
                // preview shows the photo at the same magnification as on screen.
                float width = 283 / Scale;
                float height = 282 / Scale;
                float destX = 821;
                float destY = 63;
                float destWidth = 283;
                float destHeight = 282;

                /* drawing the texture to be "blown up" to the preview screen */
                sb.Draw(_texture, new Rectangle((int)destX, (int)destY, (int)destWidth, (int)destHeight), new Rectangle((int)newX, (int)newY, (int)width, (int)height), Color);
            }

            /* drawing borders around the photographed area (left, top, right, bottom) */
            _border.Position = Position + new Vector2(-2, -2);
            _border.Width = 2;
            _border.Height = (int)(Height * Scale) + 4;
            // This alpha persists for the later three strips, which only change size and position.
            _border.Color = new Color(0, 0, 0, 200);
            _border.Draw(sb);

            _border.Position = Position + new Vector2(-2, -2);
            _border.Width = (int)(Width * Scale) + 4;
            _border.Height = 2;
            _border.Draw(sb);

            _border.Width = 2;
            _border.Height = (int)(Height * Scale) + 4;
            // Strips are 2 pixels thick and sit just outside the scaled image, overlapping at the
            // corners.
            _border.Position = Position + new Vector2((Width * Scale), -2);
            _border.Draw(sb);

            _border.Width = (int)(Width * Scale) + 4;
            _border.Height = 2;
            _border.Position = Position + new Vector2(-2, (Height * Scale));
            _border.Draw(sb);

            base.Draw(sb);
        }
    }
}
