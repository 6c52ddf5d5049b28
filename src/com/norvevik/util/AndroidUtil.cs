/*
 * Wraps calls into an Android Java companion class through Unity's JNI bridge, so game code can
 * reach asset reading, permissions, vibration, clipboard, notifications, APK install, payment,
 * gallery saving and WeChat login, sharing and web view features. Nearly every method repeats the
 * same three steps. It opens the Java class named by AppConfig.JNIJavaClassName, reads that
 * class's static field Instance, then calls a method on that object with the given arguments and
 * returns its result. No state is kept on the C# side, and each call builds a fresh class handle.
 * AndroidDCIMPath alone bypasses the companion class and queries android.os.Environment directly.
 */
using UnityEngine;
using System;

namespace com.norvevik.util
{
    /// <summary>
    /// Holds only static members; the public constructor creates an instance with no state, so the
    /// methods are used without one.
    /// </summary>
    public class AndroidUtil
    {
        public AndroidUtil()
		{
		}

		/// <summary>
		/// 读取Asset
		/// </summary>
		/// <param name="file">File.</param>
		public static byte[] ReadAssertFile(string file)
		{
			// The Java class must expose a static field named Instance; GetStatic reads it anew on
			// every call, so nothing here keeps the Java singleton between calls.
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // The Java return value is marshalled into a C# byte array; file is passed unchanged
            // to the Java method of the same name.
            return Instance.Call<byte[]>("ReadAssertFile",file);
		}

        public static bool ExistsAssertFile(string file)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // Returns the Java method's boolean as it is; no C# check or caching sits in front of
            // it.
            return Instance.Call<bool>("ExistsAssertFile",file);
        }

        public static int GetAssertFileSize(string file)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // The size is whatever the Java method reports, marshalled as a 32-bit int.
            return Instance.Call<int>("GetAssertFileSize",file);
        }

        /// <summary>
        /// 读取Asset
        /// </summary>
        /// <param name="file">File.</param>
        public static AndroidJavaObject ReadAssertFileAnsy(string file,int maxReadLength)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // The Java object comes back unwrapped, so its methods and what it holds are defined
            // on the Java side and the caller keeps the reference; maxReadLength travels as a Java
            // int.
            return Instance.Call<AndroidJavaObject>("ReadAssertFileAnsy",file,maxReadLength);
        }

        public static bool CheckPermission(string permission)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // permission is handed over as a Java string, and the boolean result comes straight
            // from the Java method.
            return Instance.Call<bool>("CheckPermission",permission);
        }

        public static void RequirePermission(string permission,int requestCode)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // requestCode is passed through so the permission result can be matched to this
            // request when it comes back.
            Instance.Call("RequirePermission",new object[]{permission,requestCode});
        }

        public static void StartVibrator()
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // Takes no arguments, so any duration or pattern of the vibration is chosen on the
            // Java side.
            Instance.Call("StartVibrator");
        }

        public static void CopyToClipboard(string content)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // Both CopyToClipboard overloads call the same Java method name; Unity picks the Java
            // overload from the number and types of the arguments, here a single string.
            Instance.Call("CopyToClipboard", new object[]{content});
        }

        public static void CopyToClipboard(string label,string content)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // label and content are passed as two strings, so the two-string Java overload is the
            // one reached.
            Instance.Call("CopyToClipboard", new object[]{label, content});
        }

        /// <summary>
        /// 游戏准备退出时的进行的android清理临时数据处理,比如清理android保存的图片
        /// </summary>
        public static void BeforeExitApp()
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // Returns nothing, so callers get no sign of whether the Java cleanup ran before the
            // app exits.
            Instance.Call ("BeforeExitApp");
        }

		public static int InitWechat(string appId)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // appId is forwarded as it is, and the Java int result is passed back without
            // interpretation.
            return Instance.Call <int>("InitWechat", appId);
		}

		public static int LoginWechat(string appId)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // Same shape as InitWechat: one string in, and the Java method's int returned
            // unchanged.
            return Instance.Call <int>("LoginWechat", appId);
		}

		public static void ShareToWechatSession(string url, string title, string desc)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			// Each share target has three overloads that differ only in the last argument: none,
			// an image path string, or an int image id. Unity builds the JNI signature from the
			// argument types, so each form reaches a different Java overload.
			Instance.Call("ShareToWechatSession", url, title, desc);
		}

		public static void ShareToWechatSession(string url, string title, string desc, string imgPath)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			Instance.Call("ShareToWechatSession", url, title, desc, imgPath);
		}

		public static void ShareToWechatSession(string url, string title, string desc, int imgId)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			// imgId travels as a Java int, whereas imgPath in the previous overload travels as a
			// string.
			Instance.Call("ShareToWechatSession", url, title, desc, imgId);
		}

		public static void ShareToWechatTimeline(string url, string title, string desc)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			// Same argument shapes as ShareToWechatSession, but sent to the Java method for the
			// timeline target.
			Instance.Call("ShareToWechatTimeline", url, title, desc);
		}

		public static void ShareToWechatTimeline(string url, string title, string desc, string imgPath)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			Instance.Call("ShareToWechatTimeline", url, title, desc, imgPath);
		}

		public static void ShareToWechatTimeline(string url, string title, string desc, int imgId)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			Instance.Call("ShareToWechatTimeline", url, title, desc, imgId);
		}

		/// <summary>
		/// 用于分享图片到微信个人，title不能超过512字节，description 不能超过1K
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="title">Title.</param>
		/// <param name="desc">Desc.</param>
		public static int ShareImageToWechatSession(string path,string title,string desc)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			// Packing the arguments into an object array is the same as passing them one by one to
			// the params parameter of Call.
			return Instance.Call<int>("ShareImageToWechatSession", new object[]{path,title,desc});
		}

		public static int ShareImageToWechatSession(string path,string title,string desc,string imgPath)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			return Instance.Call<int>("ShareImageToWechatSession", new object[]{path,title,desc,imgPath});
		}

		public static int ShareImageToWechatSession(string path,string title,string desc,int imgId)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			return Instance.Call<int>("ShareImageToWechatSession", new object[]{path,title,desc,imgId});
		}
		/// <summary>
		/// 用于分享图片到微信朋友圈，title不能超过512字节，description 不能超过1K
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="title">Title.</param>
		/// <param name="desc">Desc.</param>
		public static int ShareImageToWechatTimeline(string path,string title,string desc)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			// Mirrors ShareImageToWechatSession, including its three overloads, but calls the
			// timeline Java method.
			return Instance.Call<int>("ShareImageToWechatTimeline", new object[]{path,title,desc});
		}

		public static int ShareImageToWechatTimeline(string path,string title,string desc,string imgPath)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			return Instance.Call<int>("ShareImageToWechatTimeline", new object[]{path,title,desc,imgPath});
		}

		public static int ShareImageToWechatTimeline(string path,string title,string desc,int imgId)
		{
			AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
			AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
			return Instance.Call<int>("ShareImageToWechatTimeline", new object[]{path,title,desc,imgId});
		}

        public static void SendNotification(string ticker,string title,string message,int flag)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // flag travels as a Java int after the three strings; what its values select is
            // decided on the Java side.
            Instance.Call("SendNotification",new object[]{ticker,title,message,flag});
        }

        public static bool InstallNewApk(string path)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // path is passed as given, with no C# check that the file exists; the boolean comes
            // from the Java method.
            return Instance.Call<bool>("InstallNewApk",path);
        }

        public static void Charge(string orderId, string itemId,string itemName, string itemType, string amount, string uuid)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // All six values, amount included, are passed as strings in this order, so the order
            // must match the Java method's parameter list.
            Instance.Call("Charge",new object[]{orderId,itemId,itemName,itemType,amount,uuid});
        }

        public static void SaveImage(string path)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass(AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject>("Instance");
            // The Java method reached here is named SaveImageToGallery, not SaveImage.
            Instance.Call("SaveImageToGallery", new object[] {path});
        }

        public static String AndroidDCIMPath()
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass("android.os.Environment");
            // DIRECTORY_DCIM is read from the platform rather than written out here. It is then
            // handed to getExternalStoragePublicDirectory, which returns a java.io.File, and
            // getAbsolutePath turns that File into the string returned.
            string DIRECTORY_DCIM = AndroidJavaClassObj.GetStatic<string>("DIRECTORY_DCIM");
            AndroidJavaObject DCIMFileObj = AndroidJavaClassObj.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory", new object[] { DIRECTORY_DCIM });
            string abPath = DCIMFileObj.Call<string>("getAbsolutePath");
            Debug.Log("get android dcim path-------------" + abPath + "---------------");
            return abPath;
        }

        public static Boolean getRequest()
        {
            bool ret = false;
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // ret starts as false but is always overwritten by this call, and the value is logged
            // before it is returned.
            ret= Instance.Call<bool>("getRequest");
            Debug.Log("sssssssssss123123"+ret);
            return ret;
        }


        /// <summary>
        /// 打开微信内置浏览器
        /// </summary>
        /// <param name="url"></param>
        public static void OpenWebViewByWechat(string url)
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            Debug.Log ("=====openwebview2====="+url);
            // Java method names are matched exactly, so the capital C in OpenWebViewByWeChat must
            // match the Java side even though the C# name spells it differently.
            Instance.Call ("OpenWebViewByWeChat", url);
        }


        /// <summary>
        /// 关闭微信内置浏览器
        /// </summary>
        public static void CloseWebViewByWechat()
        {
            AndroidJavaClass AndroidJavaClassObj = new AndroidJavaClass (AppConfig.JNIJavaClassName);
            AndroidJavaObject Instance = AndroidJavaClassObj.GetStatic<AndroidJavaObject> ("Instance");
            // Uses the same WeChat capitalisation as the open call and passes no arguments.
            Instance.Call ("CloseWebViewByWeChat");
        }
    }
}
