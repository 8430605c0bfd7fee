// Stand-in for the Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics). No pixels are
// drawn: the device keeps what each frame draws, with its destination on screen, and the list of
// the last frame can be read from GraphicsDevice.LastFrame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Color, Rgba32 }
    public enum DepthFormat { Depth24Stencil8 }
    public enum MultiSampleType { None }
    public enum DeviceType { Hardware }
    public enum TextureUsage { None }
    public enum QueryUsages { None }
    public enum ResourceType { RenderTarget }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred }
    public enum SaveStateMode { None }
    public enum SpriteEffects { None }

    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(Color rgb, float alpha) : this(rgb.R, rgb.G, rgb.B, (byte)(alpha * 255)) { }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }
        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }

        public static Color Lerp(Color value1, Color value2, float amount)
        {
            amount = Math.Clamp(amount, 0, 1);
            return new Color(Lerp(value1.R, value2.R, amount), Lerp(value1.G, value2.G, amount), Lerp(value1.B, value2.B, amount), Lerp(value1.A, value2.A, amount));
        }

        private static byte Lerp(byte from, byte to, float amount)
        {
            return (byte)Math.Round(from + (to - from) * amount);
        }
    }

    /// <summary>
    /// One sprite or string drawn in a frame. Destination is where it lands on screen: the batch's
    /// transform is applied to it. Text is null for a sprite.
    /// </summary>
    public class DrawnItem
    {
        public Texture2D Texture;
        public string Text;
        public Rectangle Destination;
        public Rectangle? Source;
        public Color Color;
    }

    public struct Viewport
    {
        public int X, Y, Width, Height;

        /// <summary>
        /// The inner 80%, the Xbox 360's title-safe region.
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(X + Width / 10, Y + Height / 10, Width * 8 / 10, Height * 8 / 10); }
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth;
        public int BackBufferHeight;
        public MultiSampleType MultiSampleType;
        public bool IsFullScreen;
    }

    public class DisplayMode
    {
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    public class GraphicsDevice
    {
        private List<DrawnItem> _drawing = new List<DrawnItem>();

        public List<DrawnItem> LastFrame { get; private set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; private set; }
        public DisplayMode DisplayMode { get { return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode; } }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        public GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            LastFrame = new List<DrawnItem>();
            PresentationParameters = new PresentationParameters { BackBufferWidth = backBufferWidth, BackBufferHeight = backBufferHeight };
            Viewport = new Viewport { Width = backBufferWidth, Height = backBufferHeight };
            DepthStencilBuffer = new DepthStencilBuffer(this, backBufferWidth, backBufferHeight, DepthFormat.Depth24Stencil8, MultiSampleType.None, 0);
        }

        public void Clear(Color color) { }
        /// <summary>
        /// Ignored here: sprites drawn while a target is set still go to the device's frame list
        /// and the target's texture gets no pixels, whereas XNA draws into the target.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }

        /// <summary>
        /// Ends the frame: what it drew becomes LastFrame.
        /// </summary>
        public void Present()
        {
            LastFrame = _drawing;
            _drawing = new List<DrawnItem>();
        }

        internal void Record(DrawnItem item)
        {
            _drawing.Add(item);
        }
    }

    /// <summary>
    /// An adapter that supports every format and check asked of it.
    /// </summary>
    public class GraphicsAdapter
    {
        public static GraphicsAdapter DefaultAdapter = new GraphicsAdapter();
        public DisplayMode CurrentDisplayMode = new DisplayMode();

        public bool CheckDeviceFormat(DeviceType deviceType, SurfaceFormat adapterFormat, TextureUsage usage, QueryUsages queryUsages, ResourceType resourceType, SurfaceFormat checkFormat) { return true; }
        public bool CheckDeviceMultiSampleType(DeviceType deviceType, SurfaceFormat surfaceFormat, bool isFullScreen, MultiSampleType sampleType) { return true; }
        public bool CheckDepthStencilMatch(DeviceType deviceType, SurfaceFormat adapterFormat, SurfaceFormat renderTargetFormat, DepthFormat depthStencilFormat) { return true; }

        public GraphicsDeviceCapabilities GetCapabilities(DeviceType deviceType)
        {
            return new GraphicsDeviceCapabilities();
        }
    }

    /// <summary>
    /// No power-of-two or square requirement, and textures up to 8192 pixels a side.
    /// </summary>
    public class GraphicsDeviceCapabilities
    {
        public TextureCaps TextureCapabilities = new TextureCaps();
        public int MaxTextureWidth = 8192;
        public int MaxTextureHeight = 8192;

        public class TextureCaps
        {
            public bool RequiresPower2;
            public bool RequiresSquareOnly;
        }
    }

    public class DepthStencilBuffer
    {
        public DepthFormat Format { get; private set; }

        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            Format = format;
        }
    }

    public class Texture2D
    {
        public string Name { get; set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            Width = width;
            Height = height;
        }

        private Array _data;

        /// <summary>
        /// A texture from ContentManager or RenderTarget2D holds no data here until SetData is
        /// called, whereas an XNA texture holds its pixels.
        /// </summary>
        public void SetData<T>(T[] data) { _data = (T[])data.Clone(); }
        public void GetData<T>(T[] data) { Array.Copy(_data, data, data.Length); }
    }

    public class RenderTarget2D
    {
        private Texture2D _texture;
        public GraphicsDevice GraphicsDevice { get; private set; }
        public int Width { get { return _texture.Width; } }
        public int Height { get { return _texture.Height; } }
        public SurfaceFormat Format { get; private set; }
        public MultiSampleType MultiSampleType { get; private set; }
        public int MultiSampleQuality { get; private set; }

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            _texture = new Texture2D(graphicsDevice, width, height);
            GraphicsDevice = graphicsDevice;
            Format = format;
            MultiSampleType = multiSampleType;
            MultiSampleQuality = multiSampleQuality;
        }

        public Texture2D GetTexture()
        {
            return _texture;
        }
    }

    /// <summary>
    /// A plain metric: every character is half the font size wide, every line the size high.
    /// </summary>
    public class SpriteFont
    {
        private float _size;

        internal SpriteFont(float size)
        {
            _size = size;
        }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * _size / 2, lines.Length * _size);
        }
    }

    public class SpriteBatch
    {
        private GraphicsDevice _device;
        private Matrix _transform;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            _device = graphicsDevice;
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
        }

        /// <summary>
        /// Only the transform is kept; the blend, sort and save-state modes change nothing.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            _transform = transformMatrix;
        }

        public void End() { }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, destinationRectangle, sourceRectangle, color, 0, Vector2.Zero, SpriteEffects.None, 0);
        }

        /// <summary>
        /// A 32 by 16 texture at (10.7, 3) with scale 1.5 and no origin is recorded as (10, 3, 48,
        /// 24), since the casts truncate.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle area = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Vector2 corner = position - origin * scale;
            Draw(texture, new Rectangle((int)corner.X, (int)corner.Y, (int)(area.Width * scale), (int)(area.Height * scale)), sourceRectangle, color, rotation, origin, effects, layerDepth);
        }

        /// <summary>
        /// Rotation, origin, effects and layer depth are dropped, so the rectangle is recorded
        /// unturned and unshifted, where XNA would turn the sprite about its origin.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Record(new DrawnItem { Texture = texture, Destination = destinationRectangle, Source = sourceRectangle, Color = color });
        }

        /// <summary>
        /// Rotation, origin and effects are ignored here too, and the size comes from the stub
        /// font's metric times scale.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Vector2 size = spriteFont.MeasureString(text) * scale;
            Record(new DrawnItem { Text = text, Destination = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y), Color = color });
        }

        private void Record(DrawnItem item)
        {
            Rectangle d = item.Destination;
            // Only the scale terms M11 and M22 and the offsets M41 and M42 are used, so rotation
            // or skew in the matrix is lost, unlike XNA; with scale 2 and offset (10, 5), a
            // destination of (3, 4, 8, 6) becomes (16, 13, 16, 12).
            item.Destination = new Rectangle((int)Math.Round(d.X * _transform.M11 + _transform.M41), (int)Math.Round(d.Y * _transform.M22 + _transform.M42), (int)Math.Round(d.Width * _transform.M11), (int)Math.Round(d.Height * _transform.M22));
            _device.Record(item);
        }
    }
}
