using System.IO;

namespace com.norvevik.comm.io
{
    /// <summary>
    /// File access split in three roots: internal (the bundled data, read only), external (user
    /// storage) and the external "Res" folder. IOBase implements it on the plain file system,
    /// IOWin/IOiOS/IOAndroid per platform.
    /// </summary>
    public interface iIO
    {
        #region path

        string GetInternalPath();
        string GetExternalPath();
        string GetExtResourcesPath();

        bool IsAbsolutePath(string path);
        bool IsRelativePath(string path);
        bool IsInternalPath(string path);
        bool IsExternalPath(string path);
        bool IsExternalResourcesPath(string path);

        string ToInternalAbsolutePath(string path);
        string ToExternalAbsolutePath(string path);
        string ToExternalResourcesAbsolutePath(string path);

        #endregion path

        #region read/write/exists/remove

        bool ExistsInternal(string path);
        bool ExistsExternal(string path);
        bool ExistsExternalResources(string path);

        byte[] ReadInternalBytes(string path);
        byte[] ReadExternalBytes(string path);
        string ReadInternal(string path);
        string ReadExternal(string path);
        T ReadInternal<T>(string path);
        T ReadExternal<T>(string path);
        T ReadExternalResources<T>(string path);

        /// <summary>
        /// -1 when the file does not exist.
        /// </summary>
        long GetInternalFileSize(string path);
        long GetExternalFileSize(string path);

        bool Write(string path, byte[] content, FileMode mode);
        bool Write(string path, byte[] content);
        bool Write(string path, string content, FileMode mode);
        bool Write(string path, string content);
        bool WriteExternal(string path, byte[] content, FileMode mode);
        bool WriteExternal(string path, byte[] content);
        bool WriteExternal(string path, string content, FileMode mode);
        bool WriteExternal(string path, string content);

        bool DeleteFile(string path);
        bool DeleteExternalFile(string path);
        bool DeleteDirectory(string path);
        bool DeleteExternalDirectory(string path);

        #endregion read/write/exists/remove

        #region 异步读取

        IIoAsyncOperation ReadInternalAsync(string path);
        IIoAsyncOperation ReadExternalAsync(string path);

        #endregion 异步读取
    }

    /// <summary>
    /// An asynchronous file read. Yield it from a coroutine (MoveNext stays true while reading),
    /// then read Data once IsDown is set and Error is null.
    /// </summary>
    public interface IIoAsyncOperation : System.Collections.IEnumerator
    {
        float Progress { get; }
        bool IsDown { get; }
        string Error { get; }
        byte[] Data { get; }
    }
}
