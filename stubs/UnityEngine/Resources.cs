// Stands in for the Unity engine: Resources.Load from the Resources folder, and the asset types it gives
// (TextAsset, Sprite; AudioClip is in Audio.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static string root;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] extensions = { ".png", ".wav", ".json", ".xml" };

        /// <summary>The folder loaded from (stub-only); defaults to Resources beside the program.</summary>
        public static string Root
        {
            get { return root ?? (root = Path.Combine(AppContext.BaseDirectory, "Resources")); }
        }

        public static Object Load(string path)
        {
            string key = Path.Combine(Root, path);
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            foreach (string ext in extensions)
            {
                string file = key + ext;
                if (!File.Exists(file)) continue;
                string name = Path.GetFileNameWithoutExtension(file);
                byte[] bytes = File.ReadAllBytes(file);
                // A PNG loads as a Sprite here, while Unity's Resources.Load without a type gives
                // the image's main asset, a Texture2D.
                if (ext == ".png") o = Sprite.FromPng(name, bytes);
                else if (ext == ".wav") o = AudioClip.FromWav(name, bytes);
                else o = new TextAsset(bytes) { name = name };
                cache[key] = o;
                return o;
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }
        public override string ToString() { return text; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>A sprite of the whole image, its size read from the PNG header.</summary>
        internal static Sprite FromPng(string name, byte[] b)
        {
            int w = 0, h = 0;
            if (b.Length >= 24)
            {
                w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            }
            return new Sprite { name = name, rect = new Rect(0, 0, w, h) };
        }
    }
}
