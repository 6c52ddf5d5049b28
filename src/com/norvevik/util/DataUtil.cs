/*
 * Gives static access to one LocalData store kept in the file "norvevik.cd" under FileUtil's
 * external path. Every Set, Get and Save overload forwards its arguments unchanged and returns
 * LocalData's result.
 */
using com.norvevik.comm;
using StringBuilder = System.Text.StringBuilder;

namespace com.norvevik.util
{
    public class DataUtil{
        /// <summary>
        /// The store is built by the static initializer the first time DataUtil is touched.
        /// FileUtil.Awake must already have assigned IOImp, or GetExternalPath has no
        /// implementation to call.
        /// </summary>
        private static LocalData mLocalData = new LocalData(FileUtil.GetExternalPath() + "/norvevik.cd");

        public static bool Save(){
            return mLocalData.Save();
        }

        public static bool Set(string k, int v){
            return mLocalData.Set(k, v);
        }

        public static bool Set(string k, bool v){
            return mLocalData.Set(k, v);
        }

        public static bool Set(string k, string v){
            return mLocalData.Set(k, v);
        }

        public static bool Set(string k, float v){
            return mLocalData.Set(k, v);
        }

        public static int Get(string k, int v){
            return mLocalData.Get(k, v);
        }

        public static bool Get(string k, bool v){
            return mLocalData.Get(k, v);
        }

        public static string Get(string k, string v){
            return mLocalData.Get(k, v);
        }

        public static float Get(string k, float v){
            return mLocalData.Get(k, v);
        }
    }
}
