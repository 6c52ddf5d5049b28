using System.IO;
using com.norvevik.util;

namespace com.norvevik.comm.io
{
    /// <summary>
    /// On Android the bundled files sit inside the APK (its assets folder), so they are not
    /// plain files: internal reads go through the Java side (AndroidUtil.ExistsAssertFile /
    /// ReadAssertFile / GetAssertFileSize) with the path relative to the internal root.
    /// ReadInternal&lt;T&gt; needs no override: IOBase's builds on ExistsInternal and
    /// ReadInternalBytes. External storage still uses the base file-system code.
    /// </summary>
    public class IOAndroid : IOBase
    {
        #region read/exists

        /// <summary>
        /// "cfg/a.txt" and "&lt;root&gt;/cfg/a.txt" both become "cfg/a.txt", the name of the file
        /// inside the APK's assets. A path outside the internal root is passed on unchanged.
        /// </summary>
        private string ToAssetPath(string path)
        {
            path = ToInternalAbsolutePath(path);
            string root = GetInternalPath().TrimEnd('/') + "/";
            if (path.StartsWith(root))
            {
                path = path.Substring(root.Length);//去掉前面的根目录和斜杠
            }
            return path;
        }

        public override bool ExistsInternal(string path)
        {
            return AndroidUtil.ExistsAssertFile(ToAssetPath(path));
        }

        public override byte[] ReadInternalBytes(string path)
        {
            path = ToAssetPath(path);
            if (AndroidUtil.ExistsAssertFile(path))
            {
                return AndroidUtil.ReadAssertFile(path);
            }
            return null;
        }

        /// <summary>
        /// Decoded as File.ReadAllText does: UTF-8, a byte order mark is skipped.
        /// </summary>
        public override string ReadInternal(string path)
        {
            byte[] buffer = ReadInternalBytes(path);
            if (buffer == null)
            {
                return null;
            }
            using (StreamReader reader = new StreamReader(new MemoryStream(buffer), System.Text.Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns -1 when the file does not exist.
        /// </summary>
        public override long GetInternalFileSize(string path)
        {
            path = ToAssetPath(path);
            if (AndroidUtil.ExistsAssertFile(path))
            {
                return AndroidUtil.GetAssertFileSize(path);
            }
            return -1;
        }

        #endregion read/exists

        #region 异步读取

        /// <summary>
        /// The Java side reads an asset whole, so the operation is finished when it is returned:
        /// IsDown is set, with Data (Progress 1) or Error.
        /// </summary>
        public override IIoAsyncOperation ReadInternalAsync(string path)
        {
            AndroidIoAsyncOperation op = new AndroidIoAsyncOperation();
            path = ToAssetPath(path);
            try
            {
                byte[] data = AndroidUtil.ExistsAssertFile(path) ? AndroidUtil.ReadAssertFile(path) : null;
                if (data != null)
                {
                    op.SetData(data);
                }
                else
                {
                    op.SetError(path + " do net exists!");
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
                op.SetError(e.Message);
            }
            return op;
        }

        #endregion 异步读取

        #region AndroidIoAsyncOperation

        private class AndroidIoAsyncOperation : System.Collections.IEnumerator, IIoAsyncOperation
        {
            private float _Progress;
            private bool _IsDown;
            private string _Error;
            private byte[] _Data;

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
                return !_IsDown;
            }

            public void Reset()
            {

            }

            public void SetData(byte[] data)
            {
                _Data = data;
                _Progress = 1;
                _IsDown = true;
            }

            public void SetError(string msg)
            {
                _Error = msg;
                _IsDown = true;
            }
        }

        #endregion AndroidIoAsyncOperation
    }
}
