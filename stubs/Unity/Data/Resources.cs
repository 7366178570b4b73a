// Stands in for Unity's Resources folder loading (Resources.Load/LoadAll, TextAsset), reading the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] _bytes = new byte[0];

        public string text => Encoding.UTF8.GetString(_bytes);

        public byte[] bytes => _bytes;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _data = new Dictionary<string, Object>();
        private static readonly Dictionary<string, List<Object>> _cache = new Dictionary<string, List<Object>>();

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path ?? "");
            if (!Directory.Exists(folder))
                return new T[0];
            List<T> found = new List<T>();
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string relative = Path.GetRelativePath(Root, file);
                if (Load(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length), typeof(T)) is T asset)
                    found.Add(asset);
            }
            return found.ToArray();
        }

        // Called by Engine.Reset: assets are loaded afresh afterwards.
        internal static void ResetCache()
        {
            _data.Clear();
            _cache.Clear();
        }

        internal static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            if (_data.TryGetValue(path, out Object data) && data != null)
                return type.IsInstanceOfType(data) ? data : null;
            if (!_cache.TryGetValue(path, out List<Object> assets))
                _cache[path] = assets = new List<Object>();
            foreach (Object cached in assets)
            {
                if (cached != null && type.IsInstanceOfType(cached))
                    return cached;
            }
            string file = FindFile(path);
            if (file == null)
                return null;
            byte[] bytes = File.ReadAllBytes(file);
            Object asset = null;
            if (type != typeof(TextAsset) && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
            {
                asset = FromData(bytes, file, path);
                if (asset != null)
                    return type.IsInstanceOfType(asset) ? asset : null;
            }
            // A file loaded as any type that takes a TextAsset, plain Object included, comes back
            // as raw bytes and text. Otherwise a blank instance of the asked type stands in, such
            // as a 1x1 Texture2D for a texture. So an image is never decoded here, as it would be
            // in Unity.
            asset = type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset { _bytes = bytes } : Placeholder(type);
            if (asset != null)
            {
                asset.name = Path.GetFileNameWithoutExtension(file);
                assets.Add(asset);
            }
            return asset;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
                return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(folder)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        // A .json asset with a "class" field: a new instance of that class, filled from the file.
        private static Object FromData(byte[] bytes, string file, string path)
        {
            using (JsonDocument document = JsonDocument.Parse(bytes))
            {
                JsonElement root = document.RootElement;
                if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("class", out JsonElement className)
                    || className.ValueKind != JsonValueKind.String)
                    return null;
                Type type = FindType(className.GetString());
                if (type == null)
                    throw new InvalidDataException("Unknown class '" + className.GetString() + "' in " + file);
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileNameWithoutExtension(file);
                _data[path] = asset;
                JsonUtility.ReadFields(root, asset, ResolveLink, 0);
                return asset;
            }
        }

        private static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if ((type.Name == name || type.FullName == name) && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
                        return type;
                }
            }
            return null;
        }

        // A UnityEngine.Object field of a data file holding a string: the asset at that path, else a blank one so named.
        private static Object ResolveLink(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return Prefab(Path.GetFileName(path), type);
            Object linked = Load(path, type);
            if (linked != null)
                return linked;
            Object blank = Placeholder(type);
            if (blank != null)
                blank.name = Path.GetFileName(path);
            return blank;
        }

        // A prefab the host made with Engine.Prefab, by its name (a GameObject or Component field of a data file).
        private static Object Prefab(string name, Type type)
        {
            foreach (GameObject g in UnityStandIn.Engine._objects)
            {
                if (g._prefab && !g._destroyed && g.name == name)
                    return type == typeof(GameObject) ? g : g._components.Find(c => type.IsInstanceOfType(c));
            }
            return null;
        }

        private static Object Placeholder(Type type)
        {
            if (type.IsAbstract || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)
                || typeof(ScriptableObject).IsAssignableFrom(type))
                return null;
            return type == typeof(Texture2D) ? new Texture2D(1, 1, TextureFormat.RGB24, false) : (Object)UnityStandIn.Engine.New(type);
        }
    }
}
