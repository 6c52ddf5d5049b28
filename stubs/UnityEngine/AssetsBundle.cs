// Stand-in for Unity's AssetBundle and AssetBundleManifest (engine not available here). The
// engine's binary bundles are not rebuilt: a stand-in bundle is a plain UTF-8 text file:
//
//   StandInAssetBundle                 <- first line, exactly; bytes not starting so are not a bundle
//   # comment                          <- '#' lines and blank lines are skipped
//   asset <name>                       <- one per asset the bundle holds, e.g. "asset Assets/ui/Dialog.prefab"
//   bundle <bundleName>                <- index bundle only: each bundle of the build, in order
//   dep <bundleName> <dependencyName>  <- index bundle only: a direct dependency of bundleName
//
// Any other line makes the bytes not a bundle (CreateFromMemoryImmediate gives null).
// A bundle with "bundle" lines is an index bundle: it holds the asset "assetbundlemanifest"
// (listed first), loaded as an AssetBundleManifest. Asset names are lower-cased, as Unity's are;
// LoadAsset matches them ignoring case, by full name or by file name without extension. Assets
// loaded from a bundle are blank placeholders: a GameObject (named after the file) for ".prefab",
// a plain Object otherwise. Unload(true) destroys what was loaded from the bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private const string Header = "StandInAssetBundle";   // the format's first line
        private const string ManifestAsset = "assetbundlemanifest";

        private readonly List<string> _assets = new List<string>();
        private readonly List<string> _bundles = new List<string>();
        private readonly Dictionary<string, List<string>> _deps = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        private bool _unloaded;

        private AssetBundle() { }

        /// <summary>Parses a stand-in bundle file; null when the bytes are not one.</summary>
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            if (binary == null) return null;
            string text;
            try { text = new UTF8Encoding(false, true).GetString(binary); }
            catch (ArgumentException) { return null; }
            if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
            var lines = text.Replace("\r\n", "\n").Split('\n');
            if (lines[0].Trim() != Header) return null;
            var ab = new AssetBundle();
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                int sp = line.IndexOf(' ');
                string kind = sp < 0 ? line : line.Substring(0, sp);
                string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                if (kind == "asset" && rest.Length > 0)
                    ab._assets.Add(rest.ToLowerInvariant());
                else if (kind == "bundle" && rest.Length > 0)
                    ab.AddBundle(rest);
                else if (kind == "dep" && rest.Split(' ').Length == 2)
                {
                    var pair = rest.Split(' ');
                    ab.AddBundle(pair[0]);
                    if (!ab._deps[pair[0]].Contains(pair[1])) ab._deps[pair[0]].Add(pair[1]);
                }
                else
                    return null;
            }
            if (ab._bundles.Count > 0) ab._assets.Insert(0, ManifestAsset);
            return ab;
        }

        private void AddBundle(string name)
        {
            if (_deps.ContainsKey(name)) return;
            _bundles.Add(name);
            _deps[name] = new List<string>();
        }

        public string[] GetAllAssetNames()
        {
            return _unloaded ? new string[0] : _assets.ToArray();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return Load(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name)
        {
            return Load(name, typeof(Object));
        }

        private Object Load(string name, Type type)
        {
            if (_unloaded || name == null) return null;
            string key = Find(name.ToLowerInvariant());
            if (key == null) return null;
            Object asset;
            if (!_loaded.TryGetValue(key, out asset) || asset == null)
            {
                if (key == ManifestAsset && _bundles.Count > 0)
                    asset = new AssetBundleManifest(_bundles, _deps);
                else if (key.EndsWith(".prefab"))
                    asset = new GameObject(Path.GetFileNameWithoutExtension(key));
                else
                    asset = new Object { name = Path.GetFileNameWithoutExtension(key) };
                _loaded[key] = asset;
            }
            return type == null || type.IsInstanceOfType(asset) ? asset : null;
        }

        private string Find(string lower)
        {
            if (_assets.Contains(lower)) return lower;
            foreach (var a in _assets)
                if (Path.GetFileNameWithoutExtension(a) == lower || Path.GetFileName(a) == lower) return a;
            return null;
        }

        /// <summary>Frees the bundle; with unloadAllLoadedObjects the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _unloaded = true;
            if (unloadAllLoadedObjects)
                foreach (var asset in _loaded.Values)
                    if (asset != null) Object.DestroyImmediate(asset);
            _loaded.Clear();
        }
    }

    /// <summary>The index of a build: its bundles and their dependencies.</summary>
    public class AssetBundleManifest : Object
    {
        private readonly List<string> _bundles;
        private readonly Dictionary<string, List<string>> _deps;

        internal AssetBundleManifest(List<string> bundles, Dictionary<string, List<string>> deps)
        {
            name = "AssetBundleManifest";
            _bundles = new List<string>(bundles);
            _deps = new Dictionary<string, List<string>>();
            foreach (var pair in deps) _deps[pair.Key] = new List<string>(pair.Value);
        }

        public string[] GetAllAssetBundles()
        {
            return _bundles.ToArray();
        }

        private string[] Direct(string assetBundleName)
        {
            List<string> direct;
            return assetBundleName != null && _deps.TryGetValue(assetBundleName, out direct) ? direct.ToArray() : new string[0];
        }

        /// <summary>Every bundle the named one needs, directly or through others (depth first, in
        /// listed order, each once, never the bundle itself).</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            Collect(assetBundleName, assetBundleName, all);
            return all.ToArray();
        }

        private void Collect(string bundle, string root, List<string> all)
        {
            foreach (var dep in Direct(bundle))
            {
                if (dep == root || all.Contains(dep)) continue;
                all.Add(dep);
                Collect(dep, root, all);
            }
        }
    }
}
