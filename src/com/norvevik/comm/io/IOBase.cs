/*
 * Gives the app one file layer over three roots: the read-only streaming-assets folder, the
 * persistent-data folder, and a Res folder inside persistent data. The To…AbsolutePath methods
 * resolve relative paths against a root, and the Exists, Read and Write methods (and the external
 * Delete methods) call them before touching the disk, turning backslashes into forward slashes.
 * Typed reads decode the bytes into text, textures, sprites, asset bundles or an instantiated
 * prefab. Async reads return an operation object that a coroutine can yield until the chunked read
 * finishes. IOiOS serves the streaming-assets side from Resources under assets/, while IOWin keeps
 * the base behavior.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace com.norvevik.comm.io
{
    /// <summary>
    /// Every public member is virtual, so a platform subclass can change how paths are classified
    /// or where internal files come from; the base takes its roots from Unity's Application paths.
    /// </summary>
    public class IOBase : iIO
    {
        /// <summary>
        /// Streaming-assets root with forward slashes, set once in the constructor; relative
        /// internal paths are joined onto it.
        /// </summary>
        protected string _InternalPath { get; private set; }

        protected string _ExternalPath { get; private set; }

        /// <summary>
        /// Res subfolder of the persistent-data root. Because it lies under _ExternalPath, a path
        /// resolved here also counts as external, which ReadExternalResources relies on.
        /// </summary>
        protected string _ExternalResourcesPath { get; private set; }

        #region construct

        public IOBase()
        {
            // All three roots are stored with '/', so the StartsWith checks in the Is…Path methods
            // compare like with like once those methods normalize their input too.
            _InternalPath = Application.streamingAssetsPath.Replace("\\", "/");
            _ExternalPath = Application.persistentDataPath.Replace("\\", "/");
            // Combine runs before Replace, so a '\' that Combine inserts on Windows is converted
            // as well.
            _ExternalResourcesPath = Path.Combine(Application.persistentDataPath, "Res").Replace("\\", "/");
        }

        #endregion construct

        /// <summary>
        /// Ensures a directory exists, using the parent folder of path when isFile is true. It
        /// returns true when the folder already existed or CreateDirectory reports that it exists
        /// afterwards; Write skips writing on a false result.
        /// </summary>
        protected static bool CreateDirectoryPath(string path, bool isFile = false)
        {
            if (isFile)
            {
                path = Path.GetDirectoryName(path);
            }

            DirectoryInfo ret = null;
            if (!Directory.Exists(path))
            {
                ret = Directory.CreateDirectory(path);
            }
            // ret stays null when the folder was already there, and that counts as success.
            return ret == null || ret.Exists;
        }

        #region path

        public virtual string GetInternalPath()
        {
            return _InternalPath;
        }

        public virtual string GetExternalPath()
        {
            return _ExternalPath;
        }

        /// <summary>
        /// A path counts as absolute when it contains a drive letter, a colon, one or two slashes
        /// and then a non-slash character. For example, "C:/data/a.txt" matches, but "data/a.txt"
        /// and "/data/a.txt" do not. The pattern has no anchors, so the drive form may appear
        /// anywhere in the string.
        /// </summary>
        public virtual bool IsAbsolutePath(string path)
        {
            return Regex.IsMatch(path, "[a-zA-Z]:[\\\\/]{1,2}[^\\\\/].*");
        }

        public virtual bool IsRelativePath(string path)
        {
            // This is the plain negation, so under the base pattern a Unix-style "/x" counts as
            // relative; when IOiOS overrides IsAbsolutePath, this follows it.
            return !IsAbsolutePath(path);
        }

        /// <summary>
        /// True only for an absolute path that starts with the internal root once backslashes
        /// become '/'. A relative path is never internal here, even if it names a file under the
        /// root.
        /// </summary>
        public virtual bool IsInternalPath(string path)
        {
            path = path.Replace("\\", "/");
            return (IsAbsolutePath(path) && path.StartsWith(GetInternalPath()));
        }

        public virtual bool IsExternalPath(string path)
        {
            path = path.Replace("\\", "/");
            return (IsAbsolutePath(path) && path.StartsWith(GetExternalPath()));
        }

        public virtual bool IsExternalResourcesPath(string path)
        {
            path = path.Replace("\\", "/");
            return (IsAbsolutePath(path) && path.StartsWith(GetExtResourcesPath()));
        }

        /// <summary>
        /// A path already under the root is kept, and anything else is joined onto the root. For
        /// example, "cfg/a.json" with root "D:/App/StreamingAssets" gives
        /// "D:/App/StreamingAssets/cfg/a.json". Path.Combine returns its second argument when that
        /// argument is rooted, so an absolute path outside the root also passes through unchanged.
        /// </summary>
        public virtual string ToInternalAbsolutePath(string path)
        {
            if (!IsInternalPath(path))
            {
                path = Path.Combine(GetInternalPath(), path);
            }
            // The final Replace undoes the '\' separator that Combine adds on Windows. Feeding a
            // resolved path back in therefore gives the same string, which the Exists-then-Read
            // pairs below rely on.
            return path.Replace("\\", "/");
        }

        public virtual string ToExternalAbsolutePath(string path)
        {
            if (!IsExternalPath(path))
            {
                path = Path.Combine(GetExternalPath(), path);
            }
            return path.Replace("\\", "/");
        }

        /// <summary>
        /// Same scheme against the Res root; for example, "icons/a.png" becomes
        /// "&lt;persistent&gt;/Res/icons/a.png".
        /// </summary>
        public virtual string ToExternalResourcesAbsolutePath(string path)
        {
            if (!IsExternalResourcesPath(path))
            {
                path = Path.Combine(GetExtResourcesPath(), path);
            }
            return path.Replace("\\", "/");
        }

        #endregion path

        #region read/write/exists/remove

        /// <summary>
        /// Resolves against the internal root, then checks the disk. A directory path returns
        /// false, because File.Exists reports only files.
        /// </summary>
        public virtual bool ExistsInternal(string path)
        {
            path = ToInternalAbsolutePath(path);
            return File.Exists(path);
        }

        public virtual bool ExistsExternal(string path)
        {
            path = ToExternalAbsolutePath(path);
            return File.Exists(path);
        }

        public virtual bool ExistsExternalResources(string path)
        {
            path = ToExternalResourcesAbsolutePath(path);
            return File.Exists(path);
        }

        /// <summary>
        /// Returns null instead of throwing when the file is missing. The path is resolved once in
        /// ExistsInternal and again here, and both give the same string because a resolved path
        /// comes back unchanged.
        /// </summary>
        public virtual byte[] ReadInternalBytes(string path)
        {
            if (ExistsInternal(path))
            {
                path = ToInternalAbsolutePath(path);
                return File.ReadAllBytes(path);
            }
            return null;
        }

        public virtual byte[] ReadExternalBytes(string path)
        {
            if (ExistsExternal(path))
            {
                path = ToExternalAbsolutePath(path);
                return File.ReadAllBytes(path);
            }
            return null;
        }

        /// <summary>
        /// Text variant of the byte read; File.ReadAllText honors a byte-order mark when one is
        /// present.
        /// </summary>
        public virtual string ReadInternal(string path)
        {
            if (ExistsInternal(path))
            {
                path = ToInternalAbsolutePath(path);
                return File.ReadAllText(path);
            }
            return null;
        }

        public virtual string ReadExternal(string path)
        {
            if (ExistsExternal(path))
            {
                path = ToExternalAbsolutePath(path);
                return File.ReadAllText(path);
            }
            return null;
        }

        /// <summary>
        /// Decodes the file according to the requested type: string, Texture2D, Sprite, AssetBundle
        /// or GameObject. Any other T, a missing file, a bundle without a prefab, or an exception
        /// (which is logged) yields default(T), which is null for these reference types. IOiOS
        /// overrides both ExistsInternal and ReadInternalBytes, so there this method reads from
        /// Resources with no change.
        /// </summary>
        public virtual T ReadInternal<T>(string path)
        {
            if (ExistsInternal(path))
            {
                try
                {
                    byte[] buffer = ReadInternalBytes(path);
                    if (typeof(T) == typeof(string))
                    {
                        string str = System.Text.Encoding.UTF8.GetString(buffer);
                        return (T)Convert.ChangeType(str, typeof(T));
                    }
                    if (typeof(T) == typeof(Texture2D))
                    {
                        // The 36x36 size is only a starting value: LoadImage replaces the
                        // texture's size and pixels with those of the decoded PNG or JPG data.
                        Texture2D texture = new Texture2D(36, 36, TextureFormat.RGBA32, false);
                        texture.LoadImage(buffer);
                        return (T)Convert.ChangeType(texture, typeof(T));
                    }
                    if (typeof(T) == typeof(Sprite))
                    {
                        Texture2D texture = new Texture2D(36, 36, TextureFormat.RGBA32, false);
                        texture.LoadImage(buffer);
                        // The sprite covers the whole decoded texture, with its pivot at the
                        // center (0.5, 0.5).
                        Sprite sprite = Sprite.Create(texture,
                            new Rect(0, 0, texture.width, texture.height),
                            new Vector2(0.5f, 0.5f));
                        return (T)Convert.ChangeType(sprite, typeof(T));
                    }
                    if (typeof(T) == typeof(AssetBundle))
                    {
                        // The bundle stays loaded and passes to the caller, which is then
                        // responsible for unloading it.
                        AssetBundle ab = AssetBundle.CreateFromMemoryImmediate(buffer);
                        return (T)Convert.ChangeType(ab, typeof(T));
                    }
                    if (typeof(T) == typeof(GameObject))
                    {
                        AssetBundle ab = AssetBundle.CreateFromMemoryImmediate(buffer);
                        if (ab != null)
                        {
                            // Only the first name ending in ".prefab", in the order
                            // GetAllAssetNames lists them, is instantiated; other assets in the
                            // bundle are ignored.
                            string[] names = ab.GetAllAssetNames();
                            foreach (string name in names)
                            {
                                if (name.EndsWith(".prefab"))
                                {
                                    GameObject asset = ab.LoadAsset<GameObject>(name);
                                    // Unload(false) frees the bundle but keeps the assets loaded
                                    // from it, which the copy's meshes, materials and textures
                                    // still use.
                                    asset = UnityEngine.GameObject.Instantiate(asset) as GameObject;
                                    ab.Unload(false);
                                    return (T)Convert.ChangeType(asset, typeof(T));
                                }
                            }
                            // When no prefab is found, the bundle is still unloaded and execution
                            // falls through to default(T).
                            ab.Unload(false);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError("ReadExternal error : " + e.Message);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Same type-based decoding as ReadInternal&lt;T&gt;, but the bytes come from the
        /// persistent-data root through ReadExternalBytes.
        /// </summary>
        public virtual T ReadExternal<T>(string path)
        {
            if (ExistsExternal(path))
            {
                try
                {
                    byte[] buffer = ReadExternalBytes(path);
                    if (typeof(T) == typeof(string))
                    {
                        string str = System.Text.Encoding.UTF8.GetString(buffer);
                        return (T)Convert.ChangeType(str, typeof(T));
                    }
                    if (typeof(T) == typeof(Texture2D))
                    {
                        Texture2D texture = new Texture2D(36, 36, TextureFormat.RGBA32, false);
                        texture.LoadImage(buffer);
                        return (T)Convert.ChangeType(texture, typeof(T));
                    }
                    if (typeof(T) == typeof(Sprite))
                    {
                        Texture2D texture = new Texture2D(36, 36, TextureFormat.RGBA32, false);
                        texture.LoadImage(buffer);
                        Sprite sprite = Sprite.Create(texture,
                            new Rect(0, 0, texture.width, texture.height),
                            new Vector2(0.5f, 0.5f));
                        return (T)Convert.ChangeType(sprite, typeof(T));
                    }
                    if (typeof(T) == typeof(AssetBundle))
                    {
                        AssetBundle ab = AssetBundle.CreateFromMemoryImmediate(buffer);
                        return (T)Convert.ChangeType(ab, typeof(T));
                    }
                    if (typeof(T) == typeof(GameObject))
                    {
                        AssetBundle ab = AssetBundle.CreateFromMemoryImmediate(buffer);
                        if (ab != null)
                        {
                            string[] names = ab.GetAllAssetNames();
                            foreach (string name in names)
                            {
                                if (name.EndsWith(".prefab"))
                                {
                                    GameObject asset = ab.LoadAsset<GameObject>(name);
                                    asset = UnityEngine.GameObject.Instantiate(asset) as GameObject;
                                    ab.Unload(false);
                                    return (T)Convert.ChangeType(asset, typeof(T));
                                }
                            }
                            ab.Unload(false);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError("ReadExternal error : " + e.Message);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Returns the length in bytes, or -1 when the file does not exist; the file is opened
        /// briefly only to read its Length.
        /// </summary>
        public virtual long GetInternalFileSize(string path)
        {
            long size = -1;
            if (ExistsInternal(path))
            {
                path = ToInternalAbsolutePath(path);
                using (FileStream file = File.OpenRead(path))
                {
                    size = file.Length;
                }
            }
            return size;
        }

        /// <summary>
        /// External counterpart, with the same -1 rule for a missing file.
        /// </summary>
        public virtual long GetExternalFileSize(string path)
        {
            long size = -1;
            if (ExistsExternal(path))
            {
                path = ToExternalAbsolutePath(path);
                using (FileStream file = File.OpenRead(path))
                {
                    size = file.Length;
                }
            }
            return size;
        }

        /// <summary>
        /// Resolves against Res first. The result already starts with the persistent-data root, so
        /// ReadExternal&lt;T&gt; does not prefix it a second time; for example, "icons/a.png" is
        /// read from "&lt;persistent&gt;/Res/icons/a.png".
        /// </summary>
        public virtual T ReadExternalResources<T>(string path)
        {
            path = ToExternalResourcesAbsolutePath(path);
            return this.ReadExternal<T>(path);
        }

        public virtual string GetExtResourcesPath()
        {
            return _ExternalResourcesPath;
        }

        /// <summary>
        /// Writes raw bytes with the caller's FileMode after creating the parent folder. It returns
        /// false for an empty path, null content or a folder that could not be made. Unlike the
        /// two-argument overload, it does not catch exceptions from File.Open or Write.
        /// </summary>
        public virtual bool Write(string path, byte[] content, FileMode mode)
        {
            bool write_ok = false;
            if (!string.IsNullOrEmpty(path) && content != null && CreateDirectoryPath(path, true))
            {
                // With a mode that keeps old content, such as OpenOrCreate, only the first
                // content.Length bytes are overwritten and any longer tail of the old file
                // remains. Append writes at the end.
                using (FileStream stream = File.Open(path, mode))
                {
                    if (stream.CanWrite)
                    {
                        stream.Write(content, 0, content.Length);
                        write_ok = true;
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("Write " + path + " error ! this path can not wire!");
                    }
                }
            }
            return write_ok;
        }

        /// <summary>
        /// Replaces the whole file with content, creating the file if needed; failures are logged
        /// and reported as false.
        /// </summary>
        public virtual bool Write(string path, byte[] content)
        {
            if (!string.IsNullOrEmpty(path) && content != null && CreateDirectoryPath(path, true))
            {
                try
                {
                    File.WriteAllBytes(path, content);
                    return true;
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError("Write " + path + " error !" + e.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Encodes the text as UTF-8 and hands it to the byte overload, so the mode rules there
        /// apply.
        /// </summary>
        public virtual bool Write(string path, string content, FileMode mode)
        {
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(content);
            return Write(path, buffer, mode);
        }

        /// <summary>
        /// File.WriteAllText writes UTF-8 without a byte-order mark and replaces any existing file.
        /// </summary>
        public virtual bool Write(string path, string content)
        {
            if (!string.IsNullOrEmpty(path) && content != null && CreateDirectoryPath(path, true))
            {
                try
                {
                    File.WriteAllText(path, content);
                    return true;
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError("Write " + path + " error !" + e.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves a relative path under the persistent-data root before writing; the other
        /// WriteExternal overloads do the same.
        /// </summary>
        public virtual bool WriteExternal(string path, byte[] content, FileMode mode)
        {
            path = ToExternalAbsolutePath(path);
            return Write(path, content, mode);
        }

        public virtual bool WriteExternal(string path, byte[] content)
        {
            path = ToExternalAbsolutePath(path);
            return Write(path, content);
        }

        public virtual bool WriteExternal(string path, string content, FileMode mode)
        {
            path = ToExternalAbsolutePath(path);
            return Write(path, content, mode);
        }

        public virtual bool WriteExternal(string path, string content)
        {
            path = ToExternalAbsolutePath(path);
            return Write(path, content);
        }

        /// <summary>
        /// A missing file counts as success. False means File.Delete threw, and the message is
        /// logged.
        /// </summary>
        public virtual bool DeleteFile(string path)
        {
            bool ret = false;
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                ret = true;
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("DeleteFile " + path + " error:" + e.Message);
            }
            return ret;
        }

        /// <summary>
        /// A relative path is taken under the persistent-data root.
        /// </summary>
        public virtual bool DeleteExternalFile(string path)
        {
            return DeleteFile(ToExternalAbsolutePath(path));
        }

        /// <summary>
        /// Deletes the folder and everything in it; a missing folder also returns true.
        /// </summary>
        public virtual bool DeleteDirectory(string path)
        {
            bool ret = false;
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                ret = true;
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("DeleteDirectory " + path + " error:" + e.Message);
            }
            return ret;
        }

        public virtual bool DeleteExternalDirectory(string path)
        {
            return DeleteDirectory(ToExternalAbsolutePath(path));
        }

        #endregion read/write/exists/remove

        #region 异步读取

        /// <summary>
        /// Starts a chunked background read and returns at once. The operation is built with the
        /// caller's original path, which the "Stream is null" message uses. When the file is
        /// missing or cannot be opened, the returned operation is already done with Error set, so a
        /// coroutine that yields it does not wait.
        /// </summary>
        public virtual IIoAsyncOperation ReadInternalAsync(string path)
        {
            BaseIoAsyncOperation op = new BaseIoAsyncOperation(path);
            path = ToInternalAbsolutePath(path);
            // ExistsInternal resolves the already-resolved path again and gets the same string.
            if (ExistsInternal(path))
            {
                FileStream stream = null;
                try
                {
                    // The file is opened for reading only. If that is refused, the message is
                    // reported through the operation instead of being thrown. On success the
                    // operation takes ownership of the stream.
                    stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    op.Start(stream);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError(e.Message);
                    op.SetError(e.Message);
                    if (stream != null)
                    {
                        stream.Dispose();
                        stream = null;
                    }
                }
            }
            else
            {
                op.SetError(path + " do net exists!");
            }
            return op;
        }

        /// <summary>
        /// External counterpart of ReadInternalAsync, with the same error handling.
        /// </summary>
        public virtual IIoAsyncOperation ReadExternalAsync(string path)
        {
            BaseIoAsyncOperation op = new BaseIoAsyncOperation(path);
            path = ToExternalAbsolutePath(path);
            if (ExistsExternal(path))
            {
                FileStream stream = null;
                try
                {
                    stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    op.Start(stream);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogError(e.Message);
                    op.SetError(e.Message);
                    if (stream != null)
                    {
                        stream.Dispose();
                        stream = null;
                    }
                }
            }
            else
            {
                op.SetError(path + " do net exists!");
            }
            return op;
        }

        #endregion 异步读取

        #region BaseIoAsyncOperation

        /// <summary>
        /// Reads a whole file into memory through BeginRead callbacks and exposes the state for
        /// polling. As an IEnumerator, MoveNext returns true until the read finishes or fails, so a
        /// coroutine can yield it to wait. The completion callbacks run on thread-pool threads, so
        /// Progress, IsDown and Data change off the main thread.
        /// </summary>
        private class BaseIoAsyncOperation : System.Collections.IEnumerator, IIoAsyncOperation
        {
            private float _Progress;
            private bool _IsDown;
            private string _Error;

            /// <summary>
            /// Start allocates this at the full file length, and each chunk is written into it at
            /// _StartPos. It holds the complete file only once IsDown is true and Error is null.
            /// </summary>
            private byte[] _Data;
            private System.IO.FileStream _Stream;
            private string _FilePath;

            private long _TotalLen = 0;
            /// <summary>
            /// _StartPos counts the bytes read so far and is also the offset of the next chunk;
            /// _EndPos is the exclusive end of the chunk being requested, and _TotalLen is the
            /// length captured in Start.
            /// </summary>
            private long _StartPos = 0;
            private long _EndPos = 0;

            /// <summary>
            /// Chunk size for each BeginRead: 32 KB.
            /// </summary>
            private int _MaxOnceReadLength = 32 * 1024;

            public BaseIoAsyncOperation(string file)
            {
                _FilePath = file;
            }

            /// <summary>
            /// ReadInternalAsync calls Start before returning the operation, so a value the caller
            /// sets here affects only the chunks after the first.
            /// </summary>
            public int MaxOnceReadLength
            {
                set
                {
                    _MaxOnceReadLength = value;
                }
                get
                {
                    return _MaxOnceReadLength;
                }
            }

            public float Progress
            {
                get { return _Progress; }
            }

            public bool IsDown
            {
                get { return _IsDown; }
            }

            public string Error
            {
                get { return _Error; }
            }

            public byte[] Data
            {
                get { return _Data; }
            }

            /// <summary>
            /// Returns the buffer, which is only partly filled until the read completes.
            /// </summary>
            public object Current
            {
                get
                {
                    return _Data;
                }
            }

            /// <summary>
            /// Only reports state; the reading itself advances in the callbacks, not here.
            /// </summary>
            public bool MoveNext()
            {
                return !_IsDown;
            }

            /// <summary>
            /// Does nothing, since the operation cannot be rewound.
            /// </summary>
            public void Reset()
            {

            }

            /// <summary>
            /// A null stream, or a failure while seeking, sizing or issuing the first read, ends
            /// the operation with Error set. Otherwise the first chunk is requested, and
            /// OnReadCompleted requests the rest.
            /// </summary>
            public void Start(System.IO.FileStream stream)
            {
                _Stream = stream;
                if (_Stream == null)
                {
                    _Error = _FilePath + " Stream is null!";
                    _IsDown = true;
                    return;
                }
                try
                {
                    _Stream.Seek(0, SeekOrigin.Begin);
                    _TotalLen = _Stream.Length;
                    _StartPos = 0;
                    _EndPos = _StartPos + MaxOnceReadLength;
                    _Data = new byte[_TotalLen];
                    Read();
                }
                catch (System.Exception e)
                {
                    _Error = e.Message;
                    _IsDown = true;
                }
            }

            /// <summary>
            /// Clamps the chunk end to the file length, then requests [_StartPos, _EndPos). For
            /// example, when each read returns its full chunk, an 80 KB file is read as 32 KB, 32
            /// KB, then 16 KB, with Progress 0.4, 0.8 and 1.0.
            /// </summary>
            private void Read()
            {
                if (_EndPos > _TotalLen)
                {
                    _EndPos = _TotalLen;
                }
                _Stream.BeginRead(_Data, (int)_StartPos, (int)(_EndPos - _StartPos), OnReadCompleted, null);
            }

            /// <summary>
            /// Each completion advances the position and either chains the next Read or marks the
            /// operation done. The stream is disposed whenever this callback marks the operation
            /// done, on success or on error.
            /// </summary>
            private void OnReadCompleted(System.IAsyncResult result)
            {
                int readLen = -1;
                try
                {
                    readLen = _Stream.EndRead(result);
                    if (readLen < 0) //读取结束
                    {
                        _IsDown = true;
                    }
                    else
                    {
                        _StartPos += readLen;
                        _EndPos = _StartPos + MaxOnceReadLength;
                        // An empty file gives a zero-length read: _StartPos stays 0, Progress
                        // becomes 1, and the operation finishes without dividing by zero.
                        _Progress = _TotalLen > 0 ? _StartPos / (float)_TotalLen : 1f;
                        if (_StartPos < _TotalLen)
                        {
                            Read();
                        }
                        else
                        {
                            _IsDown = true;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    _Error = e.Message;
                    _IsDown = true;
                }
                if (_IsDown)
                {
                    try
                    {
                        _Stream.Dispose();
                    }
                    catch (System.Exception)
                    { }
                }
            }

            /// <summary>
            /// Marks the operation finished with a message; ReadInternalAsync and ReadExternalAsync
            /// use it when the file is missing or cannot be opened.
            /// </summary>
            public void SetError(string msg)
            {
                _Error = msg;
                _IsDown = true;
            }
        }

        #endregion BaseIoAsyncOperation
    }

    /// <summary>
    /// Uses every base behavior unchanged.
    /// </summary>
    public class IOWin : IOBase
    {
    }

    /// <summary>
    /// Keeps external files on disk but serves internal files from Unity's Resources as TextAssets
    /// under an assets/ folder. Each internal method maps the path the same way: resolve it against
    /// the internal root, drop the root and the slash after it, then prefix "assets". For example,
    /// "cfg/a.bytes" becomes "assets/cfg/a.bytes".
    /// </summary>
    public class IOiOS : IOBase
    {
        #region path

        /// <summary>
        /// A path counts as absolute when it begins with "/" or with "Application/"; drive-letter
        /// forms are not recognized here. Through IsInternalPath and IsExternalPath, this decides
        /// which inputs the To…AbsolutePath methods prefix.
        /// </summary>
        public override bool IsAbsolutePath(string path)
        {
            return Regex.IsMatch(path, "^[/]{0,1}Application/.*") || Regex.IsMatch(path, "^(/).*");
        }

        public override bool ExistsInternal(string path)
        {
            path = ToInternalAbsolutePath(path);
            // The path must resolve under the internal root for this Substring to strip exactly
            // the root and the slash after it.
            path = path.Substring(GetInternalPath().Length + 1);//去掉前面的斜杠
            path = Path.Combine("assets", path);
            path = path.Replace("\\", "/");
            // Existence is tested by loading the asset, which UnloadAsset then releases.
            TextAsset ta = Resources.Load<TextAsset>(path);
            bool ret = ta != null;
            Resources.UnloadAsset(ta);
            return ret;
        }

        /// <summary>
        /// Because both ExistsInternal and this method are overridden, the base
        /// ReadInternal&lt;T&gt; decodes Resources data here as well.
        /// </summary>
        public override byte[] ReadInternalBytes(string path)
        {
            path = ToInternalAbsolutePath(path);
            path = path.Substring(GetInternalPath().Length + 1);//去掉前面的斜杠
            path = Path.Combine("assets", path);
            path = path.Replace("\\", "/");
            TextAsset ta = Resources.Load<TextAsset>(path);
            if (ta != null)
                return ta.bytes;
            return null;
        }

        public override string ReadInternal(string path)
        {
            path = ToInternalAbsolutePath(path);
            path = path.Substring(GetInternalPath().Length + 1);//去掉前面的斜杠
            path = Path.Combine("assets", path);
            path = path.Replace("\\", "/");
            TextAsset ta = Resources.Load<TextAsset>(path);
            if (ta != null)
                return ta.text;
            return null;
        }

        /// <summary>
        /// The size is the TextAsset's byte count, or -1 when the asset is not found.
        /// </summary>
        public override long GetInternalFileSize(string path)
        {
            path = ToInternalAbsolutePath(path);
            path = path.Substring(GetInternalPath().Length + 1);//去掉前面的斜杠
            path = Path.Combine("assets", path);
            path = path.Replace("\\", "/");
            TextAsset ta = Resources.Load<TextAsset>(path);
            if (ta != null)
            {
                long ret = ta.bytes.Length;
                Resources.UnloadAsset(ta);
                return ret;
            }
            return -1;
        }

        #endregion path

        #region 异步读取

        /// <summary>
        /// No file stream is opened; the mapped name goes to an operation that loads it
        /// asynchronously from Resources.
        /// </summary>
        public override IIoAsyncOperation ReadInternalAsync(string path)
        {
            path = ToInternalAbsolutePath(path);
            path = path.Substring(GetInternalPath().Length + 1);//去掉前面的斜杠
            path = Path.Combine("assets", path);
            path = path.Replace("\\", "/");
            return new IOSIoAsyncOperation(path);
        }

        #endregion 异步读取

        #region BaseIoAsyncOperation

        /// <summary>
        /// Wraps a Resources.LoadAsync call started in the constructor. Progress, IsDown, Error and
        /// Data are refreshed only inside MoveNext, so a caller must iterate the operation, for
        /// example by yielding it in a coroutine, rather than just polling IsDown.
        /// </summary>
        private class IOSIoAsyncOperation : System.Collections.IEnumerator, IIoAsyncOperation
        {
            private float _Progress;
            private bool _IsDown;
            private string _Error;
            private byte[] _Data;
            private string _FilePath;

            private int _MaxOnceReadLength = 10 * 1024;

            private UnityEngine.ResourceRequest mResourceRequest;

            public IOSIoAsyncOperation(string file)
            {
                _FilePath = file;
                Start();
            }

            public int MaxOnceReadLength
            {
                set
                {
                    _MaxOnceReadLength = value;
                }
                get
                {
                    return _MaxOnceReadLength;
                }
            }

            public float Progress
            {
                get { return _Progress; }
            }

            public bool IsDown
            {
                get { return _IsDown; }
            }

            public string Error
            {
                get { return _Error; }
            }

            public byte[] Data
            {
                get { return _Data; }
            }

            public object Current
            {
                get
                {
                    return _Data;
                }
            }

            public bool MoveNext()
            {
                // A missing request is treated as finished, with an error.
                _IsDown = mResourceRequest != null ? mResourceRequest.isDone : true;
                _Error = mResourceRequest == null ? "not find :" + _FilePath + " in Resources/assets" : null;
                if (_Error == null)
                {
                    _Progress = mResourceRequest.progress;
                }
                if (_IsDown && string.IsNullOrEmpty(_Error))
                {
                    // A loaded asset that is missing or is not a TextAsset is reported as an error.
                    TextAsset ta = mResourceRequest.asset as TextAsset;
                    if (ta != null)
                    {
                        _Data = ta.bytes;
                        _Progress = 1;
                    }
                    else
                    {
                        _Error = "not find :" + _FilePath + " in Resources/assets";
                    }
                }
                // Keeps iterating only while loading is still in progress and no error has
                // occurred.
                return !_IsDown && string.IsNullOrEmpty(_Error);
            }

            public void Reset()
            {

            }

            /// <summary>
            /// Resets progress and starts the asynchronous load; MoveNext inspects the request
            /// later.
            /// </summary>
            private void Start()
            {
                _Progress = 0;
                mResourceRequest = Resources.LoadAsync<TextAsset>(_FilePath);
            }
        }

        #endregion BaseIoAsyncOperation
    }
}
