// Stand-in for the engine's assets and Resources (UnityEngine): text assets are read from the
// Resources folder beside the built program; art, sound and prefabs with no file are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return new System.Text.UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public int width = 100, height = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>A blank picture has nothing to encode: no bytes.</summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
        public byte[] EncodeToJPG() { return new byte[0]; }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;
        /// <summary>A blank 100 x 100 sprite (one world unit at the game's 100 pixels per unit).</summary>
        internal static Sprite Blank(string name)
        {
            return new Sprite { name = name, rect = new Rect(0, 0, 100, 100), texture = new Texture2D(100, 100) { name = name } };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
        /// <summary>Nothing is drawn here, so texture tiling has no effect.</summary>
        public void SetTextureScale(string propertyName, Vector2 scale) { }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds of game time a placeholder clip plays for.</summary>
        public float length = 1f;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static Resources() { Engine.Resetting += loaded.Clear; }
        static readonly string[] textExtensions = { ".csv", ".txt", ".json", ".bytes" };

        public static ResourceRequest LoadAsync(string path) { return Request(Load(path, null)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return Request(Load(path, typeof(T))); }
        static ResourceRequest Request(Object asset) { return new ResourceRequest { asset = asset, isDone = true, progress = 1 }; }

        /// <summary>
        /// A file Resources/&lt;path&gt;.csv|.txt|.json|.bytes beside the program is a TextAsset. Otherwise a
        /// GameObject, Sprite, Texture2D, AudioClip or Material gets a blank placeholder; an untyped
        /// request takes its type from the folder (Audio, Material, Texture, Sprite; anything else is a prefab).
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type;
            Object o;
            if (loaded.TryGetValue(key, out o) && o != null) return o;
            o = Find(path, type);
            if (!ReferenceEquals(o, null)) loaded[key] = o;
            return o;
        }

        static Object Find(string path, Type type)
        {
            if (type == null || type == typeof(TextAsset) || type == typeof(Object))
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            if (type == null)
            {
                string folder = path.Contains("/") ? path.Substring(0, path.IndexOf('/')) : "";
                type = folder.StartsWith("Audio") ? typeof(AudioClip) : folder.StartsWith("Material") ? typeof(Material)
                    : folder.StartsWith("Texture") ? typeof(Texture2D) : folder.StartsWith("Sprite") ? typeof(Sprite) : typeof(GameObject);
            }
            string name = Path.GetFileName(path);
            if (type == typeof(GameObject)) return GameObject.Prefab(name);
            if (type == typeof(Sprite)) return Sprite.Blank(name);
            if (type == typeof(Texture2D)) return new Texture2D(100, 100) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Material)) return new Material { name = name };
            return null;
        }
    }
}
