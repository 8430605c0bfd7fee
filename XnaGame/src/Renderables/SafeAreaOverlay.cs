/*
 * A game component that shades every part of the viewport outside its title-safe area in
 * half-transparent red. A high DrawOrder puts it after components with lower values, so it lies
 * over the scene. LoadContent creates the sprite batch and the one-pixel white texture that Draw
 * uses; the four bars are recomputed on each draw from the current viewport.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XnaGame.Renderables
{
    public class SafeAreaOverlay : DrawableGameComponent
    {
        public SafeAreaOverlay(Game game) : base(game)
        {
            DrawOrder = 1000; // Draw on top
        }

        private SpriteBatch spriteBatch;
        private Texture2D dummyTexture;

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            dummyTexture = new Texture2D(GraphicsDevice, 1, 1);
            // A white pixel takes the tint colour unchanged, so one texture can fill any
            // rectangle.
            dummyTexture.SetData(new Color[] { Color.White }); // Create a dummy texture for drawing rectangles
        }

        public override void Draw(GameTime gameTime)
        {
            // Hiding the component skips all drawing while it keeps running.
            if (!Visible)
                return;

            Viewport viewport = GraphicsDevice.Viewport;
            Rectangle safeArea = viewport.TitleSafeArea;

            // Calculate the unsafe areas.
            int rightExtent = viewport.X + viewport.Width;
            int bottomExtent = viewport.Y + viewport.Height;

            // The left and right bars span the full viewport height, while the top and bottom bars
            // only span the safe width, so the corners are not shaded twice. For example, a
            // 1280x720 viewport at the origin with a safe area at (64, 36) sized 1152x648 gives
            // side bars 64 wide, with the right one starting at x 1216, and top and bottom bars 36
            // high, with the bottom one starting at y 684.
            Rectangle leftBar = new Rectangle(viewport.X, viewport.Y, safeArea.X - viewport.X, viewport.Height);
            Rectangle rightBar = new Rectangle(safeArea.Right, viewport.Y, rightExtent - safeArea.Right, viewport.Height);
            Rectangle topBar = new Rectangle(safeArea.Left, viewport.Y, safeArea.Width, safeArea.Top - viewport.Y);
            Rectangle bottomBar = new Rectangle(safeArea.Left, safeArea.Bottom, safeArea.Width, bottomExtent - safeArea.Bottom);

            // Red with an alpha of 0.5, so the scene stays visible beneath the bars.
            Color transparentRed = new Color(Color.Red, 0.5f);

            // Begin drawing
            spriteBatch.Begin();
            spriteBatch.Draw(dummyTexture, leftBar, transparentRed);
            spriteBatch.Draw(dummyTexture, rightBar, transparentRed);
            spriteBatch.Draw(dummyTexture, topBar, transparentRed);
            spriteBatch.Draw(dummyTexture, bottomBar, transparentRed);
            spriteBatch.End();
        }
    }
}
