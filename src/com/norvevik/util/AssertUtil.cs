/*
 * Loads sprites, audio clips, avatars and scene asset bundles, and keeps the results in static
 * caches shared by the whole process. Sprites are looked up in memory first, then in several file
 * locations, then in Unity Resources, and a sprite that is found is remembered by name. Audio and
 * avatar loads run asynchronously and share mAsyncEventOnce as an in-progress marker. A second
 * request for the same key therefore waits for the first load and then reads its result from the
 * cache. Scene loading drives AssetBundleManager's bundle loader, reports progress through a
 * listener, and can release the previously loaded scene bundle once the new one is ready.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;
using com.norvevik.comm.assets;

using com.norvevik.ui.entity;

namespace com.norvevik.util
{
    /// <summary>
    /// Static-only; the constructor creates an instance with no state of its own.
    /// </summary>
    public class AssertUtil
    {
        public AssertUtil()
		{
		}

        /// <summary>
        /// A key present here marks a load in progress; audio names and avatar URL hashes share
        /// this one dictionary. The key is added when a load starts and removed after its callback
        /// has run.
        /// </summary>
        private static Dictionary<string, bool> mAsyncEventOnce = new Dictionary<string, bool>();
        /// <summary>
        /// Sprite cache filled by GetSprite and AddSpriteName, keyed by the exact file name the
        /// caller used.
        /// </summary>
        private static Dictionary<string, Sprite> mSpriteList = new Dictionary<string, Sprite>();
        /// <summary>
        /// Audio clips that loaded successfully, keyed by the name given to LoadAudio; failed loads
        /// are not stored.
        /// </summary>
        private static Dictionary<string, AudioClip> mMusicList = new Dictionary<string, AudioClip>();
        /// <summary>
        /// Avatar sprites keyed by the Utils.Md5 hash of their URL.
        /// </summary>
        private static Dictionary<string,Sprite> mAvatars = new Dictionary<string, Sprite>();

        /// <summary>
        /// Bundler of the last scene whose load finished; LoadSceneAsyncAndRelease releases it once
        /// the next scene is ready.
        /// </summary>
        private static Bundler loadedSceneBundler = null;
        /// <summary>
        /// 读取已经加载到内存的Sprite
        /// </summary>
        /// <returns>The memory sprite.</returns>
        /// <param name="file">File.</param>
        public static Sprite GetMemorySprite(string file)
        {
            if (mSpriteList.ContainsKey (file)) {
                return mSpriteList[file];
            }
            return null;
        }

        public static Sprite GetInternalSprite(string file)
        {
            return FileUtil.ReadInternal<Sprite>(file);
        }

        public static Sprite GetExternalSprite(string file)
        {
            return FileUtil.ReadExternal<Sprite>(file);
        }

        public static Sprite GetInternalResourcesSprite(string file)
        {
            // Resources.Load takes paths without extensions, so the name is cut at its last dot:
            // ui/icon.png becomes ui/icon. Names without an extension pass through unchanged.
            if (Path.HasExtension(file)) {
                var i = file.LastIndexOf(".");
                file = file.Substring(0, i);
            }
            return Resources.Load<Sprite>(file);
        }

        public static Sprite GetExternalResourcesSprite(string file)
        {
            return FileUtil.ReadExternalResources<Sprite>(file);
        }

        public static Sprite GetSprite(string file,bool autoMemory=true)
        {
            // isMemory stays true only when the first lookup hits, so a sprite that is already
            // cached is not added again.
            var isMemory = true;
            var sp = GetMemorySprite(file);
            if (sp!=null) {
                goto End;
            }

            isMemory = false;
            // After memory the lookup order is: external file, external resources folder, internal
            // file, then Unity Resources. The first non-null result wins, and later sources are
            // not tried.
            sp = GetExternalSprite(file);
            if (sp != null) {
                goto End;
            }

            sp = GetExternalResourcesSprite(file);
            if (sp != null) {
                goto End;
            }

            sp = GetInternalSprite(file);
            if (sp != null) {
                goto End;
            }

            sp = GetInternalResourcesSprite(file);
            if (sp != null) {
                goto End;
            }

            // Every branch ends here, including the case where all five lookups return null; then
            // null is returned and nothing is cached.
            End:
            if (autoMemory && sp!=null && !isMemory) {
                AddSpriteName(sp,file);
            }

            return sp;
        }

        public static void RemoveSprite(string file)
        {
            if (mSpriteList.ContainsKey(file))
            {
                mSpriteList.Remove(file);
            }
        }

        public static void RemoveSprite(Sprite sp)
        {
            // ContainsValue and the loop each scan the whole cache. Only the first key holding
            // this sprite is removed, so a sprite cached under two names keeps its other entry.
            if (mSpriteList.ContainsValue(sp))
            {
                string filepath = null;
                foreach (var pair in mSpriteList)
                {
                    if (pair.Value == sp)
                    {
                        filepath = pair.Key;
                        break;
                    }
                }
                mSpriteList.Remove(filepath);
            }
        }

        public static void AddSpriteName(Sprite sp, string name)
        {
            // A sprite already cached under name is replaced.
            if (mSpriteList.ContainsKey(name))
            {
                mSpriteList.Remove(name);
            }
            mSpriteList.Add(name, sp);
        }

        public static bool ExistsSprite(string name)
        {
            // Only this memory check uses the full name as given.
            bool r = mSpriteList.ContainsKey (name);
            if (r) {
                goto End;
            }
            if (name.StartsWith ("http://")) {
                var i = name.LastIndexOf ("/");
                name = name.Substring (i + 1);
            }

            r = FileUtil.ExistsExternal (name);
            if (r) {
                goto End;
            }
            r = FileUtil.ExistsExternalResources (name);
            if (r) {
                goto End;
            }
            // Unity Resources is not consulted here, so a sprite that only GetSprite's last step
            // would find is reported as missing.
            r = FileUtil.ExistsInternal (name);
            End:
            return r;
        }


        public static void LoadAudio(string name, UnityAction<AudioClip> callback)
        {
            // A null or empty name returns at once without calling callback.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            if (mMusicList.ContainsKey(name))
            {
                if (callback != null)
                {
                    callback(mMusicList[name]);
                }
                return;
            }
            // This external path is built to test for a file under Audio, and backslashes are
            // turned into slashes so it can become a URL.
            var path = Path.Combine(FileUtil.GetExtResourcesPath(), "Audio/" + name);
            path = path.Replace("\\", "/");

            // A load for this name is already running, so no second load starts. The request waits
            // until that load's marker is removed, then hands back whatever it cached, or null if
            // it failed.
            if (mAsyncEventOnce.ContainsKey(name))
            {
                Debug.Log("======>" + name + " isLoaded ");
                Utils.AsyncEventComplete onComplete = () =>
                {
                    AudioClip sound = mMusicList.ContainsKey(name) ? mMusicList[name] : null;
                    if (callback != null)
                    {
                        callback(sound);
                    }
                };
                // StartAsyncEvent keeps waiting while the condition returns true, the same rule
                // the !req.isDone condition below relies on.
                Utils.AsyncEventCondition condition = () =>
                {
                    return mAsyncEventOnce.ContainsKey(name);
                };

                Utils.StartAsyncEvent(condition, onComplete);
                return;
            }
            // The marker is set before either branch starts, so requests arriving during the load
            // take the waiting path above.
            mAsyncEventOnce.Add(name, true);
            if (FileUtil.ExistsExternalResources(path))
            {
                if (!path.StartsWith("file://"))
                {
                    path = "file://" + path;
                }
                FileUtil.WWW(path, (WWW rw) =>
                {
                    AudioClip sound = null;
                    if (rw != null && rw.isDone && rw.error == null)
                    {
                        sound = rw.audioClip;
                    }

                    if (sound != null)
                    {
                        mMusicList.Add(name, sound);
                    }

                    if (callback != null)
                    {
                        callback(sound);
                    }
                    // The marker is removed after callback runs, so waiting requests finish on a
                    // later check and find the clip already cached.
                    if (mAsyncEventOnce.ContainsKey(name))
                    {
                        mAsyncEventOnce.Remove(name);
                    }
                });
            }
            else {
                // The fallback is Unity Resources, with the path rebuilt without its extension:
                // sfx/click.mp3 becomes Audio/sfx/click.
                path = "Audio/" + name;
                string dir = Path.GetDirectoryName(path);
                string file = Path.GetFileNameWithoutExtension(path);
                path = Path.Combine(dir, file);
                path = path.Replace("\\", "/");
                var req = Resources.LoadAsync<AudioClip>(path);
                // 异步加载音效片段
                Utils.AsyncEventComplete complete = () =>
                {
                    AudioClip sound = req.asset as AudioClip;
                    if (sound != null)
                    {
                        mMusicList.Add(name, sound);
                    }

                    if (callback != null)
                    {
                        callback(sound);
                    }
                    if (mAsyncEventOnce.ContainsKey(name))
                    {
                        mAsyncEventOnce.Remove(name);
                    }
                };
                // Polls until the Resources request is done, then runs complete.
                Utils.AsyncEventCondition condition = () => { return !req.isDone; };
                Utils.StartAsyncEvent(condition, complete);
            }                  
        }

        public delegate void LoadAvatarDelegate(Sprite sp);

        public static void LoadAvatar(string url,LoadAvatarDelegate callback)
        {
            // Null, empty and non-http(s) URLs return without calling callback. Otherwise callback
            // is called without a null check, so it must not be null.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                return;
            }
            // The MD5 of the URL is both the cache key and the file name under avatars, so the
            // same URL always maps to the same cache entry and file.
            var name = Utils.Md5(url);
            if (mAvatars.ContainsKey(name) ) {
                callback (mAvatars [name]);
                return;
            }
            var path = Path.Combine(FileUtil.GetExternalPath(), "avatars/" + name);
            path = path.Replace("\\", "/");
            if (mAsyncEventOnce.ContainsKey(name)) {
                Utils.AsyncEventComplete onComplete = () =>
                {
                    Sprite sp = mAvatars.ContainsKey(name)?mAvatars[name]:null;
                    callback(sp);
                };
                Utils.AsyncEventCondition condition = () =>
                {
                    return mAsyncEventOnce.ContainsKey(name);
                };

                Utils.StartAsyncEvent(condition, onComplete);
                return;
            }
            mAsyncEventOnce.Add(name, true);
            // A file saved by an earlier download is read from disk; otherwise the URL is fetched
            // over the network.
            if (FileUtil.ExistsExternal (path)) {
                if (!path.StartsWith ("file://")) {
                    path = "file://" + path;
                }
                FileUtil.WWW(path, (WWW rw) =>
                {
                    Sprite sp = null;

                    if (rw != null && rw.isDone && rw.error == null)
                    {
                        // The sprite covers the whole texture, with its pivot at the centre (0.5,
                        // 0.5).
                        var t = rw.texture;
                        if (t!=null)
                            sp = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                    }

                    if (sp != null)
                    {
                        mAvatars.Add(name, sp);
                    }

                    callback(sp);
                    if (mAsyncEventOnce.ContainsKey(name))
                    {
                        mAsyncEventOnce.Remove(name);
                    }
                });
            } else {
                FileUtil.WWW(url, (WWW rw) =>
                {
                    Sprite sp = null;

                    if (rw != null && rw.isDone && rw.error == null)
                    {
                        var t = rw.texture;
                        if (t!=null)
                            sp = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                    }

                    if (sp != null)
                    {
                        mAvatars.Add(name, sp);
                        // Only successful downloads are written, under avatars/<hash>, the
                        // relative name the disk branch looks for.
                        FileUtil.WriteExternal("avatars/" + name, rw.bytes);
                    }

                    // callback gets null when the download or the texture decoding fails.
                    callback(sp);
                    if (mAsyncEventOnce.ContainsKey(name))
                    {
                        mAsyncEventOnce.Remove(name);
                    }
                });
            }
        }

        public delegate void LoadSpriteDelegate(string uri,Sprite sp);
        /// <summary>
        /// Unlike LoadAvatar, this keeps no in-memory cache and no in-progress marker, so each call
        /// makes its own WWW request. Only an optional on-disk cache is used, and only for remote
        /// URLs.
        /// </summary>
        public static void LoadSpriteAsync(string path,LoadSpriteDelegate callback,string cachePath)
        {
            if (string.IsNullOrEmpty(path))
            {
                // An empty path still gets an answer, with both uri and sprite null.
                callback(null, null);
                return;
            }

            var uri = path;

            // 1.Checked cache file
            if (uri.StartsWith("http://") || uri.StartsWith("https://"))
            {
                if (!string.IsNullOrEmpty(cachePath))
                {
                    var cacheFileName = Utils.Md5(uri) + Path.GetExtension(uri);
                    cachePath = FileUtil.ToExternalAbsolutePath(cachePath);
                    if (!Directory.Exists(cachePath))
                    {
                        Directory.CreateDirectory(cachePath);
                    }
                    cachePath = Path.Combine(cachePath, cacheFileName);
                    if (FileUtil.ExistsExternal(cachePath))
                    {
                        uri = "file://" + cachePath;
                    }
                }              
            }

            if (!uri.StartsWith("http://") && !uri.StartsWith("https://") && !uri.StartsWith("jar:file://") && !uri.StartsWith("file://")) {
                uri = FileUtil.ToExternalAbsolutePath(uri);
                uri = "file://" + uri;
            }         
            uri = uri.Replace("\\", "/");

            // 2.Load texture2D
            FileUtil.WWW(uri, (WWW w) =>
            {
                if (w != null && string.IsNullOrEmpty(w.error))
                {
                    var t2d = w.texture;
                    Sprite sp2d = null;
                    if (t2d != null)
                    {
                        sp2d = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
                    }
                    // callback receives the original path rather than the rewritten uri, and it
                    // runs before the cache file is written.
                    callback(path, sp2d);
                    //Save Texture2D to cacheFile 
                    if (sp2d != null && !string.IsNullOrEmpty(cachePath) )
                    {
                        if (uri.StartsWith("http://") || uri.StartsWith("https://")) {
                            // A write happens only when the sprite came from the network and a
                            // cache path was given. A local path leaves cachePath unconverted, but
                            // it never reaches this write.
                            File.WriteAllBytes(cachePath, w.bytes);
                        }
                    }
                }
                else {
                    callback(path, null);
                }
            });
        }

        public delegate void OnLoadSceneAsyncDelegate(string name,int state,float progress);

        /// <summary>
        /// 能否显示资源加载提示信息
        /// </summary>
        /// <returns><c>true</c>, if assert bundle manager available() was gotten, <c>false</c> otherwise.</returns>
        public static bool GetAssertBundleManagerAvailable()
        {
            return AssetBundleManager.Instance.Available;
        }

        /// <summary>
        /// 开始读取AssetBundle Manifest文件分析资源加载映射
        /// </summary>
        public static void InitAssertBundleManager()
        {
            AssetBundleManager.Instance.InitAssetManifest();
        }
        /// <summary>
        /// 根据场景的ASSET名称异步加载所有场景资源
        /// </summary>
        /// <param name="name">场景资源名称</param>
        /// <param name="listener">场景资源加载的消息回调</param>
        /// state为0时资源加载中，state为1时资源加载完成，state为-1时资源加载失败
        public static void LoadSceneAsync(string name, OnLoadSceneAsyncDelegate listener)
        {
            var bundler = AssetBundleManager.Instance.GetBundler (name);
            if (bundler!=null) {
                // On each poll of the condition, the operation's Progress is reported with state 0
                // and MoveNext advances it. Once MoveNext returns false, the completion reports
                // state 1.
                var op = AssetBundleManager.Instance.LoadAllBundleAnsy (bundler);

                Utils.StartAsyncEvent(() => { 
                    listener(name, 0, op.Progress);
                    return op.MoveNext();
                }, () =>
                {
                    listener(name, 1, 1.0f);
                    // Recorded so a later LoadSceneAsyncAndRelease can release this bundle; this
                    // method itself releases nothing.
                    loadedSceneBundler = bundler;
                });
            }
            else
            {
                // An unknown name is reported synchronously, with state -1 and progress 0, before
                // this method returns.
                Debug.LogError("LoadSceneAsync: error not find :" + name);
                listener(name, -1, 0.0f);
            }
        
        }

        /// <summary>
        /// 根据场景的ASSET名称异步加载所有场景资源
        /// </summary>
        /// <param name="name">场景资源名称</param>
        /// <param name="listener">场景资源加载的消息回调</param>
        /// state为0时资源加载中，state为1时资源加载完成，state为-1时资源加载失败
        public static void LoadSceneAsyncAndRelease(string name,OnLoadSceneAsyncDelegate listener)
        {
            var bundler = AssetBundleManager.Instance.GetBundler(name);
            if (bundler != null)
            {
                var op = AssetBundleManager.Instance.LoadAllBundleAnsy(bundler);

                Utils.StartAsyncEvent(() =>
                {
                    listener(name, 0, op.Progress);
                    return op.MoveNext();
                }, () =>
                {
                    listener(name, 1, 1.0f);
                    if (loadedSceneBundler != null)
                    {
                        // The previous bundle is copied into old before loadedSceneBundler is
                        // overwritten below, so the deferred release still targets the earlier
                        // scene.
                        var old = loadedSceneBundler;
                        // The release waits through StartAsyncWaitForFrame with a count of 10.
                        // Then the old bundle is released with true, AutoUnloadBundler runs, and
                        // Unity's unused assets and the garbage collector are cleared.
                        Utils.StartAsyncWaitForFrame(() =>
                        {
                            AssetBundleManager.Instance.ReleaseBundle(old, true);
                            AssetBundleManager.Instance.AutoUnloadBundler();

                            Resources.UnloadUnusedAssets();
                            System.GC.Collect();
                        }, 10);
                    }
                    loadedSceneBundler = bundler;
                });
            }
            else
            {
                Debug.LogError("LoadSceneAsyncAndRelease: error not find :" + name);
                listener(name, -1, 0.0f);
            }
        }

        public static Sprite GetPokeSprite(int color,int point)
        {
            // For example, color 2 and point 11 give card_2_11.
            var name = string.Format("card_{0}_{1}", color, point);
            return GetPokeSprite(name);
        }

        public static Sprite GetPokeSprite(string name)
        {
            // PokeSpriteManager is used when its Instance exists. Otherwise the sprite is loaded
            // from Resources under CardImage, and this class does not cache it.
            if (PokeSpriteManager.Instance != null)
                return PokeSpriteManager.Instance.GetSprite(name);
            return Resources.Load<Sprite>(string.Format("CardImage/{0}", name));
        }
    }
}
