/*
 * Provides static file access by forwarding every path, existence, read, write and delete call to
 * one iIO implementation, alongside WWW loading coroutines that run on the component's Instance.
 * Awake creates that implementation and sets Ready; AudioUtil waits on Ready before touching
 * files. CheckIsAnNewApp compares the version shipped with the app against the one saved in
 * external storage. When they differ, it deletes the downloaded Lua, asset bundle and apk caches
 * together with the version files. DeleteDir and CreateDirectoryPath use System.IO directly
 * instead of going through iIO.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using com.norvevik.comm;
using System.Collections.Generic;
using LitJson;
using com.norvevik.comm.io;

namespace com.norvevik.util
{
    public class FileUtil : MonoBehaviour{
        static FileUtil Instance;
        /// <summary>
        /// IOImp stays null until Awake runs, so the forwarding wrappers below need that Awake to
        /// have happened first.
        /// </summary>
        static iIO IOImp;
        public static bool Ready { get; private set; }
        protected static string _ExternalResourcesPath { get; private set; }

        void Awake()
        {
            Instance = this;
            // Awake always picks IOAndroid; nothing here selects another implementation.
            IOImp = new IOAndroid();
            Ready = true;
        }

        /// <summary>
        /// 检查安装包更新过：1.被安装了新apk 2.被卸载后重新安装
        /// </summary>
        public static void CheckIsAnNewApp(){
            // ver starts as the compiled-in FullVersion. It is replaced by the "version" field of
            // the internal manifest when that file exists and parses; a parse error is logged and
            // the compiled-in value is kept.
            string ver = AppConfig.FullVersion;
            string saveVer = null;
            if(ExistsInternal(AppConfig.LocalManifestFile)){
                try {
                    string json = ReadInternal(AppConfig.LocalManifestFile);
                    JsonData manifest = LitJson.JsonMapper.ToObject(json);
                    ver = (string)manifest["version"];
                } catch (Exception e) {
                    Debug.LogError(e.Message);
                }
            }
            // The plain external version file takes precedence over the external manifest's
            // "version" field. If neither exists, saveVer stays null and no comparison is made.
            if(ExistsExternal(AppConfig.LocalVersionFile)){
                saveVer = ReadExternal(AppConfig.LocalVersionFile);
            }else if(ExistsExternal(AppConfig.LocalManifestFile)){
                string json = ReadExternal(AppConfig.LocalManifestFile);
                JsonData manifest = LitJson.JsonMapper.ToObject(json);
                saveVer = (string)manifest["version"];
            }

            bool isNewApp = false;
            if(null != ver && null != saveVer){
                int cmp = Utils.CompareVersion(ver, saveVer);
                // Both 1 and -1 trigger the wipe, so moving to a lower version clears caches just
                // as moving to a higher one does. Any other result from CompareVersion keeps them.
                if(cmp == 1 || cmp == -1){
                    Debug.Log("=============> is new apk first start! 0");
                    isNewApp = true;
                    _ClearCache();
                    // saveVer is cleared after the wipe so the block below adopts the shipped
                    // version instead of the stale saved one.
                    saveVer = null;
                }
            }
            // A surviving saved version wins. Otherwise ver is applied only when it differs from
            // FullVersion, which skips a SetVersion call that would change nothing.
            if(!string.IsNullOrEmpty(saveVer)){
                AppConfig.SetVersion(saveVer);
            }else if(ver != AppConfig.FullVersion){
                AppConfig.SetVersion(ver);
            }

            // A second check runs only when the first did not already wipe. It compares
            // FullVersion, as it stands after the SetVersion calls above, with LastLoginVersion,
            // and uses the same 1 or -1 rule.
            if (!isNewApp && !string.IsNullOrEmpty(AppConfig.LastLoginVersion))
            {
                int cmp = Utils.CompareVersion(AppConfig.FullVersion, AppConfig.LastLoginVersion);
                if (cmp == 1 || cmp == -1)
                {
                    Debug.Log("=============> is new apk first start! :"+cmp + " FullVersion:"+ AppConfig.FullVersion + " LastLoginVersion:"+ AppConfig.LastLoginVersion);
                    _ClearCache();
                }
            }
        }


        /// <summary>
        /// Directories go through DeleteDir, which returns quietly for a missing path. Each file
        /// deletion has its own try block, so one failure does not stop the rest. Both the finished
        /// version files and their DOWNLOADTEMPSUFFIX partial copies are removed.
        /// </summary>
        static void _ClearCache(){
            //delete lua cache
            string path = FileUtil.ToExternalAbsolutePath(AppConfig.LuaDir);
            FileUtil.DeleteDir(path);

            //delete ui cache
            path = FileUtil.ToExternalAbsolutePath(AppConfig.AssetBundleDir);
            FileUtil.DeleteDir(path);

            //delete apk cache
            path = FileUtil.ToExternalAbsolutePath(AppConfig.ApkDir);
            FileUtil.DeleteDir(path);

            //delete manifest file
            try{
                FileUtil.DeleteExternalFile(AppConfig.LocalVersionFile);
            }catch(Exception){
            }
            try{
                FileUtil.DeleteExternalFile(AppConfig.LocalManifestFile);
            }catch(Exception){
            }
            try{
                FileUtil.DeleteExternalFile(AppConfig.LocalVersionFile + AppConfig.DOWNLOADTEMPSUFFIX);
            }catch(Exception){
            }
            try{
                FileUtil.DeleteExternalFile(AppConfig.LocalManifestFile + AppConfig.DOWNLOADTEMPSUFFIX);
            }catch(Exception){
            }
        }

        IEnumerator _WWWLoad(string path, Action<WWW> callback)
        {
            WWW w = new WWW(path);
            yield return w;
            // The callback gets the finished WWW, which is disposed as soon as the callback
            // returns. The callback must copy whatever it needs and not keep the object.
            if(null != callback)
            {
                callback(w);
            }
            if (null != w)
            {
                w.Dispose();
                w = null;
            }
        }

        void WWWLoad(string path, Action<WWW> callback)
        {
            StartCoroutine(_WWWLoad(path, callback));
        }

        /// <summary>
        /// Without an Instance, this logs an error and the callback never runs.
        /// </summary>
        public static void WWW(string path, Action<WWW> callback)
        {
            if(Instance != null)
            {
                Instance.WWWLoad(path, callback);
            }else{
                Debug.LogError("FileUtil call WWW error : not instance");
            }
        }

        IEnumerator _WWWPreLoad(string path, Action<WWW> callback)
        {
            WWW w = new WWW(path);
            // The callback fires once per frame while the request is still in progress. It fires
            // once more after the loop ends, when either isDone is true or error is set, so
            // callers can tell the final call apart by checking those two fields.
            while (w != null && !w.isDone && w.error == null)
            {
                if (null != callback)
                {
                    callback(w);
                }
                yield return new WaitForEndOfFrame();
            }
            if (null != callback)
            {
                callback(w);
            }
            if (null != w)
            {
                w.Dispose();
                w = null;
            }
        }

        void WWWPreLoad(string path, Action<WWW> callback)
        {
            StartCoroutine(_WWWPreLoad(path, callback));
        }
        /// <summary>
        /// Same per-frame progress delivery as _WWWPreLoad. Without an Instance, this only logs an
        /// error.
        /// </summary>
        public static void WWWPreFrame(string path, Action<WWW> callback)
        {
            if (Instance != null)
            {
                Instance.WWWPreLoad(path, callback);
            }
            else
            {
                Debug.LogError("FileUtil call WWW error : not instance");
            }
        }

        public static bool CreateDirectoryPath(string path, bool isFile = false){

            // Returns false without touching the disk when AndroidUtil.getRequest() is false.
            if (!AndroidUtil.getRequest())
                return false;
            if(isFile)
            {
                // With isFile set, path names a file and its parent directory is created instead.
                path = Path.GetDirectoryName(path);
            }
            DirectoryInfo dinfo = null;
            if(!Directory.Exists(path))
            {
                dinfo = Directory.CreateDirectory(path);
            }
            // An existing directory returns true. Only a CreateDirectory result that does not
            // exist afterwards gives false.
            if(null != dinfo && !dinfo.Exists)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// From here to ReadExternalAsync, each wrapper adds no logic. How paths are split into
        /// internal, external and external-resources is up to the iIO implementation.
        /// </summary>
        public static string GetInternalPath()
        {
            return IOImp.GetInternalPath();
        }

        public static string GetExternalPath()
        {
            return IOImp.GetExternalPath();
        }

        public static bool IsAbsolutePath(string path)
        {
            return IOImp.IsAbsolutePath(path);
        }

        public static bool IsRelativePath(string path)
        {
            return IOImp.IsRelativePath(path);
        }

        public static bool IsInternalPath(string path)
        {
            return IOImp.IsInternalPath(path);
        }

        public static bool IsExternalPath(string path)
        {
            return IOImp.IsExternalPath(path);
        }

        public static bool IsExternalResourcesPath(string path)
        {
            return IOImp.IsExternalResourcesPath(path);
        }

        public static string ToExternalAbsolutePath(string path)
        {
            return IOImp.ToExternalAbsolutePath(path);
        }

        public static string ToInternalAbsolutePath(string path)
        {
            return IOImp.ToInternalAbsolutePath(path);
        }

        public static string ToExternalResourcesAbsolutePath(string path)
        {
            return IOImp.ToExternalResourcesAbsolutePath(path);
        }

        public static bool ExistsInternal(string path){
            return IOImp.ExistsInternal(path);
        }

        public static bool ExistsExternal(string path){
            return IOImp.ExistsExternal(path);
        }

        public static bool ExistsExternalResources(string path){
            return IOImp.ExistsExternalResources(path);
        }

        public static byte[] ReadInternalBytes(string path){
            return IOImp.ReadInternalBytes(path);
        }

        public static byte[] ReadExternalBytes(string path){
            return IOImp.ReadExternalBytes(path);
        }

        public static string ReadInternal(string path){
            return IOImp.ReadInternal(path);
        }

        public static string ReadExternal(string path){
            return IOImp.ReadExternal(path);
        }

        public static T ReadInternal<T>(string path) {
            return IOImp.ReadInternal<T>(path);
        }

        public static T ReadExternal<T>(string path) {
            return IOImp.ReadExternal<T>(path);
        }

        public static long GetInternalFileSize(string path){
            return IOImp.GetInternalFileSize(path);
        }

        public static long GetExternalFileSize(string path){
            return IOImp.GetExternalFileSize(path);
        }

        public static T ReadExternalResources<T>(string path) {
            return IOImp.ReadExternalResources<T>(path);
        }

        public static string GetExtResourcesPath()
        {
            return IOImp.GetExtResourcesPath();
        }

        public static bool Write(string path, byte[] content, FileMode mode){
            return IOImp.Write(path, content, mode);
        }

        public static bool Write(string path, byte[] content){
            return IOImp.Write(path, content);
        }

        public static bool Write(string path, string content, FileMode mode){
            return IOImp.Write(path, content, mode);
        }

        public static bool Write(string path, string content){
            return IOImp.Write(path, content);
        }

        public static bool WriteExternal(string path, byte[] content, FileMode mode){
            return IOImp.WriteExternal(path, content, mode);
        }

        public static bool WriteExternal(string path, byte[] content){
            return IOImp.WriteExternal(path, content);
        }

        public static bool WriteExternal(string path, string content, FileMode mode){
            return IOImp.WriteExternal(path, content, mode);
        }

        public static bool WriteExternal(string path, string content){
            return IOImp.WriteExternal(path, content);
        }

        public static bool DeleteFile(string path){
            return IOImp.DeleteFile(path);
        }

        public static bool DeleteExternalFile(string path){
            return IOImp.DeleteExternalFile(path);
        }

        public static bool DeleteDirectory(string path){
            return IOImp.DeleteDirectory(path);
        }

        public static bool DeleteExternalDirectory(string path){
            return IOImp.DeleteExternalDirectory(path);
        }

        public static IIoAsyncOperation ReadInternalAsync(string path) {
            return IOImp.ReadInternalAsync(path);
        }

        public static IIoAsyncOperation ReadExternalAsync(string path) {
            return IOImp.ReadExternalAsync(path);
        }
        public static void ClearDir(string path)
        {
            FileUtil.DeleteDir(path, false);
        }
        /// <summary>
        /// A missing path is a no-op. Files at each level are deleted first, then subdirectories
        /// recurse with the default bRemove, so they are always removed. The folder itself is
        /// removed only when bRemove is true, which is how ClearDir empties a folder but keeps it.
        /// </summary>
        public static void DeleteDir(string path,bool bRemove=true)
        {
            if (!Directory.Exists(path)) {
                return;
            }
            string[] files = Directory.GetFiles(path);
            foreach (var file in files)
            {
                File.Delete(file);
            }
            string[] dirs = Directory.GetDirectories(path);
            foreach (var dir in dirs)
            {
                DeleteDir(dir);
            }
            if(bRemove)
                Directory.Delete(path);
        }
    }
}
