// Stand-in for the Android app's Java side: android.os.Environment and java.io.File as
// AndroidUtil.AndroidDCIMPath reaches them through AndroidJavaClass. The device's external storage
// is the folder "sdcard" under Application.persistentDataPath; a public directory is created there
// on demand.
using System.IO;
using UnityEngine;

namespace android.os
{
    public class Environment
    {
        public static string DIRECTORY_DCIM = "DCIM";

        public static java.io.File getExternalStoragePublicDirectory(string type)
        {
            string dir = Path.Combine(Application.persistentDataPath, "sdcard", type);
            Directory.CreateDirectory(dir);
            return new java.io.File(dir);
        }
    }
}

namespace java.io
{
    public class File
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public string getAbsolutePath() { return Path.GetFullPath(path); }
    }
}
