// Stand-in for Unity's Resources and ResourceRequest (engine not available here). The Resources
// folder is EngineHost.ResourcesPath on disk; a path names a file without its extension
// ("ui/icon" finds "ui/icon.png"). What a file becomes follows its extension:
//   .png .jpg .jpeg .bmp .tga .gif .psd -> Texture2D (or a Sprite over the whole image when a Sprite is asked for)
//   .wav .mp3 .ogg .aif .aiff            -> AudioClip made from the bytes
//   anything else                        -> TextAsset (.meta files are skipped)
// A loaded asset is kept and handed back again until UnloadAsset/UnloadUnusedAssets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (var file in FindFiles(path))
            {
                if (!CanMake(file, systemTypeInstance)) continue;
                var asset = Cached(file, systemTypeInstance);
                if (asset != null) return asset;
                asset = Make(file, File.ReadAllBytes(file), systemTypeInstance);
                if (asset != null) return asset;
            }
            return null;
        }

        /// <summary>Reads the file on a background task; the asset is built when first asked for.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(path, typeof(T));
        }

        /// <summary>Forgets the loaded asset (a later Load builds a fresh one).</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            if ((object)assetToUnload == null) return;
            lock (Gate)
            {
                foreach (var key in new List<string>(Loaded.Keys))
                    if (ReferenceEquals(Loaded[key], assetToUnload)) Loaded.Remove(key);
            }
        }

        public static void UnloadUnusedAssets()
        {
            lock (Gate) Loaded.Clear();
        }

        /// <summary>The files under the Resources folder that the path names, in name order.</summary>
        internal static List<string> FindFiles(string path)
        {
            var found = new List<string>();
            string root = EngineHost.ResourcesPath;
            if (string.IsNullOrEmpty(root) || string.IsNullOrEmpty(path)) return found;
            path = path.Replace('\\', '/').Trim('/');
            int slash = path.LastIndexOf('/');
            string dir = Path.Combine(root, slash < 0 ? "" : path.Substring(0, slash));
            string name = slash < 0 ? path : path.Substring(slash + 1);
            if (!Directory.Exists(dir)) return found;
            foreach (var file in Directory.GetFiles(dir))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                    found.Add(file);
            }
            found.Sort(StringComparer.Ordinal);
            return found;
        }

        private static Type NaturalType(string file)
        {
            if (Assets.HasExt(file, Assets.ImageExt)) return typeof(Texture2D);
            if (Assets.HasExt(file, Assets.AudioExt)) return typeof(AudioClip);
            return typeof(TextAsset);
        }

        internal static bool CanMake(string file, Type type)
        {
            if (type == null) type = typeof(Object);
            if (type == typeof(Sprite)) return NaturalType(file) == typeof(Texture2D);
            return type.IsAssignableFrom(NaturalType(file));
        }

        private static string Key(string file, Type type)
        {
            return (type == typeof(Sprite) ? "sprite|" : "main|") + file;
        }

        private static Object Cached(string file, Type type)
        {
            lock (Gate)
            {
                Object o;
                if (Loaded.TryGetValue(Key(file, type), out o) && o != null) return o;
                return null;
            }
        }

        /// <summary>Builds the asset of the file as the type asks (CanMake must hold) and keeps it.</summary>
        internal static Object Make(string file, byte[] data, Type type)
        {
            var cached = Cached(file, type);
            if (cached != null) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            Type natural = NaturalType(file);
            if (type == typeof(Sprite))
            {
                var tex = Make(file, data, typeof(Texture2D)) as Texture2D;
                asset = tex == null ? null : Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else if (natural == typeof(Texture2D))
                asset = Assets.MakeTexture(name, data);
            else if (natural == typeof(AudioClip))
                asset = AudioClip.FromBytes(name, data);
            else
                asset = new TextAsset(name, data);
            if (asset != null)
                lock (Gate) Loaded[Key(file, type)] = asset;
            return asset;
        }
    }

    /// <summary>An asynchronous Resources load. A coroutine can yield it (MoveNext is true until done).
    /// The file is read on a background task; asset is built on the caller's thread when first read.</summary>
    public class ResourceRequest : IEnumerator
    {
        private readonly Type _type;
        private readonly Task<KeyValuePair<string, byte[]>> _read;
        private Object _asset;
        private bool _built;

        internal ResourceRequest(string path, Type type)
        {
            _type = type;
            _read = Task.Run(() =>
            {
                foreach (var file in Resources.FindFiles(path))
                {
                    if (!Resources.CanMake(file, type)) continue;
                    try { return new KeyValuePair<string, byte[]>(file, File.ReadAllBytes(file)); }
                    catch (IOException) { }
                }
                return new KeyValuePair<string, byte[]>(null, null);
            });
        }

        public bool isDone { get { return _read.IsCompleted; } }

        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>The loaded asset; null while loading or when nothing matched.</summary>
        public Object asset
        {
            get
            {
                if (!isDone) return null;
                if (!_built)
                {
                    _built = true;
                    var found = _read.Result;
                    if (found.Key != null) _asset = Resources.Make(found.Key, found.Value, _type);
                }
                return _asset;
            }
        }

        public object Current { get { return null; } }
        public bool MoveNext() { return !isDone; }
        public void Reset() { }
    }
}
