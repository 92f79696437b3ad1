// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Resources.Load(path) gives, in order: the asset the host registered for the path; a file from the Resources
    // folder beside the program (as a TextAsset); else a blank placeholder of the asked type, the same one each time.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Find(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Find(path, typeof(T)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Find(path, typeof(T))); }
        /// <summary>
        /// Nothing is unloaded, and the returned operation is already complete. Unity frees assets
        /// that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(1, null); }
        // The objects of the type in the scenes, hidden ones too.
        public static Object[] FindObjectsOfTypeAll(Type type) { return new List<Object>(Engine.FindObjects(type, true)).ToArray(); }

        internal static void Reset() { Registered.Clear(); loaded.Clear(); }

        internal static Object Find(string path, Type type)
        {
            Object asset = FindRegistered(path, type);
            if (asset != null) return asset;
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out asset) && asset) return asset;
            string file = FindFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            else if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = EngineHost.NewAsset(Path.GetFileName(path), true);
                go.placeholder = true;
                asset = type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
            }
            else
            {
                asset = Fields.Blank(type);
                if (asset != null) asset.name = Path.GetFileName(path);
            }
            return loaded[key] = asset;
        }

        static Object FindRegistered(string path, Type type)
        {
            Object asset;
            // When the path has no slash, an asset registered under any folder with that file name
            // also matches. Unity only finds it by its full path relative to Resources.
            if (!Registered.TryGetValue(path, out asset))
                foreach (KeyValuePair<string, Object> kv in Registered)
                    if (!path.Contains("/") && Path.GetFileName(kv.Key) == path) { asset = kv.Value; break; }
            if (!asset) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string[] found = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            Array.Sort(found, StringComparer.Ordinal);
            foreach (string f in found) if (!f.EndsWith(".meta")) return f;
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }
}
