// Stand-in for the Android app's Java side: the Java singleton com.veltanix.qmyy that AndroidUtil
// reaches through AndroidJavaClass(AppConfig.JNIJavaClassName).GetStatic("Instance"). Written from
// AndroidUtil's calls, one method per call with the argument types it passes. The device, WeChat and
// billing are not here, so it answers plainly: assets (the APK's assets folder) are read from
// Application.streamingAssetsPath; permissions are granted when requested and remembered; the
// clipboard is kept; every call is recorded in Calls as Method("text",7,...) (strings quoted, so each
// overload shows in its entry) for inspection. Charge is recorded only: this billing stand-in never
// reports a payment.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.veltanix
{
    public class qmyy
    {
        public static qmyy Instance = new qmyy();

        public readonly List<string> Calls = new List<string>();
        readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        public string Clipboard;

        void Record(string method, params object[] args)
        {
            string entry = method + "(" + string.Join(",", System.Array.ConvertAll(args, a => a == null ? "null" : a is string ? "\"" + a + "\"" : a.ToString())) + ")";
            lock (Calls) Calls.Add(entry);
        }

        static string AssetPath(string file) { return Path.Combine(Application.streamingAssetsPath, file.TrimStart('/')); }

        // --- assets inside the APK
        public bool ExistsAssertFile(string file) { return File.Exists(AssetPath(file)); }
        public byte[] ReadAssertFile(string file) { string p = AssetPath(file); return File.Exists(p) ? File.ReadAllBytes(p) : null; }
        public int GetAssertFileSize(string file) { string p = AssetPath(file); return File.Exists(p) ? (int)new FileInfo(p).Length : -1; }

        // The asset's bytes in chunks of at most maxReadLength, null when it is missing.
        public List<byte[]> ReadAssertFileAnsy(string file, int maxReadLength)
        {
            byte[] all = ReadAssertFile(file);
            if (all == null) return null;
            var chunks = new List<byte[]>();
            for (int at = 0; at < all.Length; at += maxReadLength)
                chunks.Add(all[at..System.Math.Min(all.Length, at + maxReadLength)]);
            return chunks;
        }

        // --- device
        public bool getRequest() { Record("getRequest"); return true; } // external storage granted
        public bool CheckPermission(string permission) { Record("CheckPermission", permission); return GrantedPermissions.Contains(permission); }
        public void RequirePermission(string permission, int requestCode) { Record("RequirePermission", permission, requestCode); GrantedPermissions.Add(permission); }
        public void StartVibrator() { Record("StartVibrator"); }
        public void CopyToClipboard(string text) { Record("CopyToClipboard", text); Clipboard = text; }
        public void CopyToClipboard(string label, string text) { Record("CopyToClipboard", label, text); Clipboard = text; }
        public void SendNotification(string ticker, string title, string message, int flag) { Record("SendNotification", ticker, title, message, flag); }
        public void BeforeExitApp() { Record("BeforeExitApp"); }
        public bool InstallNewApk(string path) { Record("InstallNewApk", path); return File.Exists(path); }

        public void SaveImageToGallery(string path)
        {
            Record("SaveImageToGallery", path);
            string dcim = android.os.Environment.getExternalStoragePublicDirectory(android.os.Environment.DIRECTORY_DCIM).getAbsolutePath();
            File.Copy(path, Path.Combine(dcim, Path.GetFileName(path)), true);
        }

        // --- WeChat (0 = the SDK's success code)
        public int InitWechat(string appId) { Record("InitWechat", appId); return 0; }
        public int LoginWechat(string appId) { Record("LoginWechat", appId); return 0; }
        public void ShareToWechatSession(string url, string title, string desc) { Record("ShareToWechatSession", url, title, desc); }
        public void ShareToWechatSession(string url, string title, string desc, string imgPath) { Record("ShareToWechatSession", url, title, desc, imgPath); }
        public void ShareToWechatSession(string url, string title, string desc, int imgId) { Record("ShareToWechatSession", url, title, desc, imgId); }
        public void ShareToWechatTimeline(string url, string title, string desc) { Record("ShareToWechatTimeline", url, title, desc); }
        public void ShareToWechatTimeline(string url, string title, string desc, string imgPath) { Record("ShareToWechatTimeline", url, title, desc, imgPath); }
        public void ShareToWechatTimeline(string url, string title, string desc, int imgId) { Record("ShareToWechatTimeline", url, title, desc, imgId); }
        public int ShareImageToWechatSession(string path, string title, string desc) { Record("ShareImageToWechatSession", path, title, desc); return 0; }
        public int ShareImageToWechatSession(string path, string title, string desc, string imgPath) { Record("ShareImageToWechatSession", path, title, desc, imgPath); return 0; }
        public int ShareImageToWechatSession(string path, string title, string desc, int imgId) { Record("ShareImageToWechatSession", path, title, desc, imgId); return 0; }
        public int ShareImageToWechatTimeline(string path, string title, string desc) { Record("ShareImageToWechatTimeline", path, title, desc); return 0; }
        public int ShareImageToWechatTimeline(string path, string title, string desc, string imgPath) { Record("ShareImageToWechatTimeline", path, title, desc, imgPath); return 0; }
        public int ShareImageToWechatTimeline(string path, string title, string desc, int imgId) { Record("ShareImageToWechatTimeline", path, title, desc, imgId); return 0; }
        public void OpenWebViewByWeChat(string url) { Record("OpenWebViewByWeChat", url); }
        public void CloseWebViewByWeChat() { Record("CloseWebViewByWeChat"); }

        // --- billing: recorded, never paid
        public void Charge(string orderId, string itemId, string itemName, string itemType, string amount, string uuid)
        {
            Record("Charge", orderId, itemId, itemName, itemType, amount, uuid);
        }
    }
}
