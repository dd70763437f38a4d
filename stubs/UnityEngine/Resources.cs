// Stand-in for the Unity engine: Resources.Load from the Resources folder beside the running program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        /// <summary>The folder read: `Resources` beside the running program.</summary>
        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        private static readonly string[] PrefabExt = { ".prefab" };
        private static readonly string[] TextExt = { ".xml", ".txt", ".bytes", ".json" };
        private static readonly string[] TextureExt = { ".png", ".jpg" };
        private static readonly string[] AudioExt = { ".wav", ".ogg", ".mp3" };
        private static readonly string[] AnimExt = { ".anim" };
        private static readonly string[] MaterialExt = { ".mat" };

        internal static void Reset() { _cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (string ext in Extensions(systemTypeInstance))
            {
                string file = Find(path + ext);
                if (file == null) continue;
                string key = file + "|" + ext;
                Object o;
                if (!_cache.TryGetValue(key, out o) || o == null)
                {
                    o = Read(path, file, ext);
                    if (o == null) continue;
                }
                if (systemTypeInstance.IsInstanceOfType(o)) return o;
                GameObject go = o as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                    return go.GetComponent(systemTypeInstance);
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        private static IEnumerable<string> Extensions(Type t)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return PrefabExt;
            if (t == typeof(TextAsset)) return TextExt;
            if (typeof(Texture).IsAssignableFrom(t)) return TextureExt;
            if (t == typeof(AudioClip)) return AudioExt;
            if (t == typeof(AnimationClip)) return AnimExt;
            if (t == typeof(Material)) return MaterialExt;
            List<string> all = new List<string>();
            all.AddRange(PrefabExt); all.AddRange(TextExt); all.AddRange(TextureExt);
            all.AddRange(AudioExt); all.AddRange(AnimExt); all.AddRange(MaterialExt);
            return all;
        }

        // The file for a Resources path; names match without regard to case, as on the devices' file systems.
        private static string Find(string relative)
        {
            string exact = Path.Combine(Folder, relative.Replace('\\', '/'));
            if (File.Exists(exact)) return exact;
            string dir = Folder;
            string[] parts = relative.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                string next = null;
                IEnumerable<string> entries = i == parts.Length - 1 ? Directory.GetFiles(dir) : Directory.GetDirectories(dir);
                foreach (string e in entries)
                    if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { next = e; break; }
                if (next == null) return null;
                dir = next;
            }
            return dir;
        }

        private static Object Read(string path, string file, string ext)
        {
            string name = Path.GetFileName(path);
            string key = file + "|" + ext;
            switch (ext)
            {
                case ".prefab":
                    // The template is cached before its references are read, so prefabs may name each other.
                    return Prefab.Parse(name, File.ReadAllText(file), file, root => _cache[key] = root);
                case ".xml":
                case ".txt":
                case ".bytes":
                case ".json":
                    return Cache(key, new TextAsset { name = name, text = File.ReadAllText(file) });
                case ".png":
                case ".jpg":
                    return Cache(key, ReadTexture(name, file));
                case ".wav":
                case ".ogg":
                case ".mp3":
                    // Only a file that begins with a RIFF/WAVE header gets a length here, worked
                    // out from its byte rate; .ogg and .mp3 clips and malformed files get 0,
                    // whereas Unity reports the clip's real duration.
                    return Cache(key, new AudioClip { name = name, length = WavLength(file) });
                case ".anim":
                    {
                        float length;
                        // The .anim file is read as a bare number giving the clip length, with 1
                        // when it doesn't parse; Unity reads its serialized animation asset
                        // instead.
                        if (!float.TryParse(File.ReadAllText(file).Trim(), System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture, out length)) length = 1f;
                        return Cache(key, new AnimationClip { name = name, length = length });
                    }
                case ".mat":
                    // The material carries only its name; no shader or properties are read from
                    // the .mat file, unlike a Unity material.
                    return Cache(key, new Material { name = name });
            }
            return null;
        }

        private static Object Cache(string key, Object o)
        {
            _cache[key] = o;
            return o;
        }

        // A blank placeholder, sized from the PNG header when there is one.
        private static Texture2D ReadTexture(string name, string file)
        {
            int w = 0, h = 0;
            byte[] b = File.ReadAllBytes(file);
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P' && b[2] == (byte)'N' && b[3] == (byte)'G')
            {
                w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            }
            Texture2D t = new Texture2D(w, h);
            t.name = name;
            return t;
        }

        private static float WavLength(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            if (b.Length < 44 || b[0] != (byte)'R' || b[8] != (byte)'W') return 0f;
            int byteRate = BitConverter.ToInt32(b, 28);
            return byteRate > 0 ? (b.Length - 44) / (float)byteRate : 0f;
        }
    }
}
