/*
 * Forwards calls to AndroidUtil with arguments unchanged. The calls cover the voice permission,
 * vibration, the clipboard, quitting, social login and sharing, notifications, apk installation,
 * payment, image saving and a web view. The one exception is GetSpriteFile, which loads from
 * Unity's Resources. No method checks the platform, so each one does whatever AndroidUtil does on
 * the platform running the code.
 */
using UnityEngine;

namespace com.norvevik.util
{
    /// <summary>
    /// 平台相关
    /// </summary>
    public class PlatfromUtil {

        /// <summary>
        /// 检查是否开启语音权限
        /// </summary>
        public static bool CheckVoicePermission()
        {
            //正式android
            // Checks only the Android record-audio permission; there is no other platform branch.
            return AndroidUtil.CheckPermission("android.permission.RECORD_AUDIO");
        }

        /// <summary>
        /// 请求获取权限(android专用)
        /// </summary>
        public static void RequestVoicePermission()
        {
            // Requests the same permission string that CheckVoicePermission checks. The second
            // argument is passed to AndroidUtil as is.
            AndroidUtil.RequirePermission("android.permission.RECORD_AUDIO", 1);
        }

        /// <summary>
        /// 振动
        /// </summary>
        public static void StartVibrator()
        {
            // Forwards to AndroidUtil with no arguments, so vibration length and pattern are not
            // controlled from here.
            AndroidUtil.StartVibrator();
        }

        public static void CopyToClipboard(string content)
        {
            // The two overloads differ only in whether a label goes along with the content.
            AndroidUtil.CopyToClipboard(content);
        }
        public static void CopyToClipboard(string label, string content)
        {
            AndroidUtil.CopyToClipboard(label, content);
        }

        public static void Quit()
        {
            // BeforeExitApp runs before Application.Quit so the native side gets its call first.
            // Application.Quit has no effect in the Unity editor.
            AndroidUtil.BeforeExitApp();
            Application.Quit();
        }

        //------------------------------------------------ 微信接口 ------------------------------------------
        public static int InitWechat(string appId)
        {
            // The int result is AndroidUtil's, returned unchanged; no value is checked here.
            return AndroidUtil.InitWechat(appId);
        }

        public static int LoginWechat(string appId)
        {
            return AndroidUtil.LoginWechat(appId);
        }

        /// <summary>
        /// Each share method has three overloads that differ only in the image argument: none, a
        /// file path string, or an int id.
        /// </summary>
        public static void ShareToWechatSession(string url, string title, string desc)
        {
            AndroidUtil.ShareToWechatSession(url, title, desc);
        }

        public static void ShareToWechatSession(string url, string title, string desc, string imgPath)
        {
            AndroidUtil.ShareToWechatSession(url, title, desc, imgPath);
        }

        public static void ShareToWechatSession(string url, string title, string desc, int imgId)
        {
            AndroidUtil.ShareToWechatSession(url, title, desc, imgId);
        }

        public static void ShareToWechatTimeline(string url, string title, string desc)
        {
            AndroidUtil.ShareToWechatTimeline(url, title, desc);
        }

        public static void ShareToWechatTimeline(string url, string title, string desc, string imgPath)
        {
            AndroidUtil.ShareToWechatTimeline(url, title, desc, imgPath);
        }

        public static void ShareToWechatTimeline(string url, string title, string desc, int imgId)
        {
            AndroidUtil.ShareToWechatTimeline(url, title, desc, imgId);
        }

        /// <summary>
        /// These take the same argument shapes as the ShareTo methods but call separate AndroidUtil
        /// entry points.
        /// </summary>
        public static void ShareImageToWechatSession(string url, string title, string desc)
        {
            AndroidUtil.ShareImageToWechatSession(url, title, desc);
        }

        public static void ShareImageToWechatSession(string url, string title, string desc, string imgPath)
        {
            AndroidUtil.ShareImageToWechatSession(url, title, desc, imgPath);
        }

        public static void ShareImageToWechatSession(string url, string title, string desc, int imgId)
        {
            AndroidUtil.ShareImageToWechatSession(url, title, desc, imgId);
        }

        public static void ShareImageToWechatTimeline(string url, string title, string desc)
        {
            AndroidUtil.ShareImageToWechatTimeline(url, title, desc);
        }

        public static void ShareImageToWechatTimeline(string url, string title, string desc, string imgPath)
        {
            AndroidUtil.ShareImageToWechatTimeline(url, title, desc, imgPath);
        }

        public static void ShareImageToWechatTimeline(string url, string title, string desc, int imgId)
        {
            AndroidUtil.ShareImageToWechatTimeline(url, title, desc, imgId);
        }


        /// <summary>
        /// 发送通知
        /// </summary>
        public static void SendNotification(string ticker, string title, string message, int flag)
        {
            // All four values, including flag, pass through unchanged.
            AndroidUtil.SendNotification(ticker, title, message, flag);
        }


        //------------------------------------------------ 安装APK ------------------------------------------
        public static bool InstallNewApk(string path)
        {
            // Returns AndroidUtil's result as is; path is not checked for existence here.
            return AndroidUtil.InstallNewApk(path);
        }


        /// <summary>
        /// 微信支付
        /// </summary>
        public static void Charge(string orderId, string itemId, string itemName, string itemType, string amount, string uuid)
        {
            // All six order values travel as strings, amount included, with no validation or
            // formatting here.
            AndroidUtil.Charge(orderId, itemId, itemName, itemType, amount, uuid);
        }

        /// <summary>
        /// 获取图片保存路径
        /// </summary>
        public static string getDCIMPath()
        {
            // Returns AndroidUtil.AndroidDCIMPath unchanged.
            return AndroidUtil.AndroidDCIMPath();
        }

        /// <summary>
        /// 保存图片
        /// </summary>
        public static void SaveImage(string path)
        {
            AndroidUtil.SaveImage(path);
        }

        /// <summary>
        /// 打开WebView
        /// </summary>
        public static void OpenWebView(string url)
        {
            // Every web view request is logged first, so it also appears in LoadingUtil's logcat
            // Text while that mirror is on.
            Debug.Log("=====openwebview1=====" + url);
            AndroidUtil.OpenWebViewByWechat(url);
        }

        public static void CloseWebView()
        {
            AndroidUtil.CloseWebViewByWechat();
        }
        /// <summary>
        /// Resources.Load takes a path relative to a Resources folder, without extension. The as
        /// cast yields null when nothing is found or the asset is not a Sprite.
        /// </summary>
        public static Sprite GetSpriteFile(string filename)
        {
            return Resources.Load(filename, typeof(Sprite)) as Sprite;
        }

    }
}
