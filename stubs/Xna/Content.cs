// Stand-in for the Microsoft XNA Framework 4.0 (not served by any registry): content is read from its source files
// (an effect's .fx, a font's .spritefont) under RootDirectory beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message)
        {
        }
    }

    public class ContentManager
    {
        private readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        public ContentManager()
        {
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        /// <summary>
        /// Loads an asset once; later calls for the same name return the same object.
        /// </summary>
        public T Load<T>(string assetName)
        {
            object asset;
            if (loadedAssets.TryGetValue(assetName, out asset)) return (T)asset;

            string extension = typeof(T) == typeof(Effect) ? ".fx" : ".spritefont";
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName + extension);
            if (!File.Exists(path)) throw new ContentLoadException("Error loading \"" + assetName + "\". File not found: " + path);

            if (typeof(T) == typeof(Effect)) asset = new Effect(File.ReadAllText(path));
            else asset = new SpriteFont();
            loadedAssets[assetName] = asset;
            return (T)asset;
        }
    }
}
