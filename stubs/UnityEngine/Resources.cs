// Stand-in for Unity engine: Resources loads files under Engine.ResourcesRoot as TextAssets, registered prefabs as GameObjects, and blank placeholders for other assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this(new byte[0]) { }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public byte[] bytes => (byte[])_bytes.Clone();
        public string text => Encoding.UTF8.GetString(_bytes);
        public override string ToString() => text;
    }

    public static class Resources
    {
        // One asset per (path, type), like Unity's loaded-asset table; prefab templates live here too.
        static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, GameObject> _templates = new Dictionary<string, GameObject>();

        internal static void Forget(string path)
        {
            foreach (var key in _loaded.Keys.Where(k => path == null || k.Item1 == path).ToList()) _loaded.Remove(key);
            foreach (var key in _templates.Keys.Where(k => path == null || k == path).ToList()) _templates.Remove(key);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (_loaded.TryGetValue((path, type), out Object o) && o) return o;
            o = Make(path, type);
            if (o != null) _loaded[(path, type)] = o;
            return o;
        }

        static Object Make(string path, Type type)
        {
            string file = FindFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            if (Engine._prefabs.TryGetValue(path, out Type[] parts))
            {
                if (!_templates.TryGetValue(path, out GameObject prefab) || !prefab) _templates[path] = prefab = Prefab(path, parts);
                if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
                if (prefab.GetComponent(type) is Component part) return part;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                Engine.Log($"Resources.Load: nothing at '{path}'" + (type == typeof(GameObject) ? " (no prefab registered)" : ""));
                return null;
            }
            // A component type with no file or prefab behind the path gets a fresh inactive
            // template holding just that component (null for an abstract type), where Unity's Load
            // gives null when nothing is at the path.
            if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : Prefab(path, type).GetComponent(type);
            // Any other asset type gets a blank placeholder named after the path's last part,
            // where Unity gives null.
            return Wiring.Placeholder(type, Path.GetFileName(path));
        }

        // A wired template: never active, not part of any scene.
        static GameObject Prefab(string path, params Type[] parts)
        {
            var go = new GameObject(Path.GetFileName(path), true);
            foreach (Type t in parts) go.AddComponent(t);
            Wiring.WireTree(go, null);
            return go;
        }

        static string FindFile(string path)
        {
            if (Engine.ResourcesRoot == null) return null;
            string dir = Path.Combine(Engine.ResourcesRoot, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
        }

        // Every asset of that type in the folder: one per file found there.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Engine.ResourcesRoot == null ? null : Path.Combine(Engine.ResourcesRoot, path);
            if (dir == null || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f)
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(a => a != null).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest();
            req._finish = () => req._asset = Load(path, type);
            Engine.AddOperation(req);
            return req;
        }

        /// <summary>
        /// Nothing is unloaded here: the loaded-asset table is kept as it is, while Unity frees the
        /// assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.AddOperation(op);
            return op;
        }
    }
}
