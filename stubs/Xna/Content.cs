// Stand-in for the Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.Content): assets are read
// from RootDirectory beside the program. A texture is a PNG, of which only the size in its header
// is read; a font is a .spritefont file whose Size sets its metric; a song is a .wav file. A
// missing file throws, as in XNA.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private Dictionary<string, object> _loaded = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        /// <summary>
        /// Each asset is read once; later loads of the same name give the same object.
        /// </summary>
        public T Load<T>(string assetName)
        {
            if (!_loaded.ContainsKey(assetName))
            {
                string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName);
                if (typeof(T) == typeof(Texture2D))
                {
                    byte[] png = File.ReadAllBytes(path + ".png");
                    // The IHDR chunk holds the width and height, big-endian, at bytes 16 and 20.
                    _loaded[assetName] = new Texture2D(null, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))) { Name = assetName };
                }
                else if (typeof(T) == typeof(SpriteFont))
                {
                    _loaded[assetName] = new SpriteFont(float.Parse(XDocument.Load(path + ".spritefont").Descendants("Size").First().Value));
                }
                else
                {
                    Audio.AudioEngine.RequireFile(Path.Combine(RootDirectory, assetName + ".wav"));
                    _loaded[assetName] = new Song();
                }
            }
            return (T)_loaded[assetName];
        }
    }
}
