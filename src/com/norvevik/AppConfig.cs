/*
 * Holds process-wide application settings as static state. The static constructor fills in
 * built-in defaults, and InitPublishConfigJson then overlays values read from PublishConfig.json
 * in the streaming assets folder, setting Ready once its callback has run. SetVersion and
 * SetRemoteVersion can replace the version strings at any time, and each change also recomputes a
 * numeric code through ConvaterVersionCode that is kept privately beside the strings. Other code
 * reads the results through static properties with private setters, so only this class changes
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using com.norvevik.util;


namespace com.norvevik
{
    public sealed class AppConfig
    {
        public static readonly string DOWNLOADTEMPSUFFIX = ".tmp";
        public static readonly string LuaDir = "Lua";
        public static readonly string ApkDir = "Apks";
        /// <summary>
        /// Numeric form of FullVersion from ConvaterVersionCode; it is -1 when FullVersion does not
        /// have exactly four dot-separated parts or when a part fails to parse.
        /// </summary>
        private static double versionCode;
        /// <summary>
        /// Numeric form of RemoteVersion; it starts equal to versionCode, so the two match until
        /// SetRemoteVersion is called.
        /// </summary>
        private static double remoteCode;
        /// <summary>
        /// Set to true in the static constructor; nothing in this class changes it afterwards.
        /// </summary>
        public static bool IsLatestVersion;

        /// <summary>
        /// Runs once before the class is first used, so every property has a value even if
        /// InitPublishConfigJson never runs; Ready stays false until that method's callback
        /// finishes.
        /// </summary>
        static AppConfig()
        {
            Ready = false;
            Name = "全民养鱼";
            GameID = 1;
            RootVersion = "1.1.0";
            SubVersion = "2017060301";
            // A three-part RootVersion joined with SubVersion gives the four parts that
            // ConvaterVersionCode needs to return anything but -1.
            versionCode = ConvaterVersionCode(FullVersion);
            remoteCode = versionCode;
            AppPackageName = Application.bundleIdentifier;
            JNIJavaClassName = "com.veltanix.qmyy";
            LocalVersionFile = "version.manifest";
            LocalManifestFile = "project.manifest";
            CheckNewApkUrl = "https://download.example/download/";
            Logos = null;
            EnableAssetsLuaPath = false;
            IsLatestVersion = true;
            Channel = "dallatro";
            PayChannel = "android";
            Platfrom = 20;
            CheckUpdateUrl = "https://update.example/android_1/checkupdate.json";
            AssetBundleDir = "Android";
        }


        /// <summary>
        /// Takes the version as its two halves; if either is null or empty, nothing changes and an
        /// error is logged. The halves are joined with a dot, so root must itself have three parts
        /// for versionCode to be anything but -1.
        /// </summary>
        public static void SetVersion(string root, string sub)
        {
            if (!string.IsNullOrEmpty(root) && !string.IsNullOrEmpty(sub))
            {
                RootVersion = root; SubVersion = sub;
                versionCode = ConvaterVersionCode(FullVersion);

                Debug.Log("AppConfig SetVersion RootVersion : " + RootVersion);
                Debug.Log("AppConfig SetVersion SubVersion : " + SubVersion);
                return;
            }
            Debug.LogError("SetVersion Error : " + root + " " + sub);
        }

        public static void SetVersion(string version)
        {
            if (!string.IsNullOrEmpty(version))
            {
                int index = version.LastIndexOf(".");
                // Rejects a string with no dot or one that ends in a dot, because either would
                // leave an empty half; both cases fall through to the error log and change
                // nothing.
                if (index != -1 && index < (version.Length - 1))
                {
                    RootVersion = version.Substring(0, index);
                    SubVersion = version.Substring(index + 1);
                    versionCode = ConvaterVersionCode(FullVersion);

                    Debug.Log("AppConfig SetVersion RootVersion : " + RootVersion);
                    Debug.Log("AppConfig SetVersion SubVersion : " + SubVersion);
                    return;
                }
            }
            Debug.LogError("SetVersion Error2 : " + version);
        }

        /// <summary>
        /// Stores the version given by a remote source. Unlike SetVersion, it takes null or
        /// malformed input as it is, and remoteCode then becomes -1.
        /// </summary>
        public static void SetRemoteVersion(string version)
        {
            RemoteVersion = version;
            remoteCode = ConvaterVersionCode(RemoteVersion);
        }

        private static double ConvaterVersionCode(string version)
        {
            double code = -1;
            if (string.IsNullOrEmpty(version) == false)
            {
                string[] vers = version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                if (vers.Length == 4)
                {
                    code = 0;
                    try
                    {
                        // The last part becomes the fraction by prefixing "0.", and it is parsed
                        // with the invariant culture so the dot is read as the decimal separator.
                        code += Convert.ToDouble("0." + vers[3], System.Globalization.CultureInfo.InvariantCulture);
                        code += Convert.ToDouble(vers[2]);
                        code += Convert.ToDouble(vers[1]) * 100;
                        code += Convert.ToDouble(vers[0]) * 100 * 100;
                    }
                    catch (Exception e)
                    {
                        code = -1;
                        Debug.LogError("ConvaterVersionCode error:" + e.Message);
                    }
                }
            }
            return code;
        }


        public static bool Ready { get; private set; }

        public static string Name { get; private set; }
        public static int GameID { get; private set; }

        public static bool EnableAssetsLuaPath { get; private set; }

        public static string AssetBundleDir { get; private set; }

        public static int Platfrom { get; private set; }

        public static string RootVersion { get; private set; }
        public static string SubVersion { get; private set; }
        /// <summary>
        /// Built on each read, so it always reflects the latest RootVersion and SubVersion.
        /// </summary>
        public static string FullVersion { get { return RootVersion + "." + SubVersion; } }
        public static string RemoteVersion { get; private set; }
        public static string LastLoginVersion { get; private set; }

        public static string AppPackageName { get; private set; }
        public static string JNIJavaClassName { get; private set; }
        public static string Channel { get; private set; }
        public static string PayChannel { get; private set; }

        public static List<string> Logos { get; private set; }
        public static string CheckUpdateUrl { get; private set; }
        public static string LocalVersionFile { get; private set; }
        public static string LocalManifestFile { get; private set; }
        public static string CheckNewApkUrl { get; private set; }

        public static int CoreVersion { get { return 2; } }


        /// <summary>
        /// Loads PublishConfig.json through FileUtil.WWW and does all its work in the callback, so
        /// the values and Ready change only when that callback runs. Keys missing from the file
        /// keep the defaults from the static constructor.
        /// </summary>
        public static void InitPublishConfigJson()
        {            
            string jsonFile = Path.Combine(Application.streamingAssetsPath, "PublishConfig.json");
            FileUtil.WWW(jsonFile, (WWW w) =>
            {
                // A null result or a load error skips parsing but still reaches the end of the
                // callback, so Ready becomes true either way.
                if (w != null)
                {
                    if (w.error == null)
                    {
                        string json = w.text;
                        // Keys are applied in order; if one throws, the keys before it stay
                        // applied and the rest keep their defaults.
                        try
                        {
                            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(json);
                            var collection = jd.Keys;
                            if (collection.Contains("name"))
                            {
                                Name = Convert.ToString(jd["name"]);
                            }
                            if (collection.Contains("channel"))
                            {
                                Channel = Convert.ToString(jd["channel"]);
                            }
                            if (collection.Contains("payChannel"))
                            {
                                PayChannel = Convert.ToString(jd["payChannel"]);
                            }
                            if (collection.Contains("packageName"))
                            {
                                JNIJavaClassName = Convert.ToString(jd["packageName"]);
                            }
                            // Logos is replaced only by a non-empty array; an empty array leaves
                            // the earlier value, which is null by default.
                            if (collection.Contains("logos") && jd["logos"].IsArray)
                            {
                                LitJson.JsonData logos = jd["logos"];
                                if (logos.Count > 0)
                                {
                                    Logos = new List<string>();
                                    for (int i = 0; i < logos.Count; ++i)
                                    {
                                        Logos.Add((string)logos[i]);
                                    }
                                }
                            }
                            // These two URLs are taken only when the value is a JSON string;
                            // values of other types are ignored without a log.
                            if (collection.Contains("checkUpdateUrl") && jd["checkUpdateUrl"].IsString)
                            {
                                CheckUpdateUrl = Convert.ToString(jd["checkUpdateUrl"]);
                            }
                            if (collection.Contains("checkNewApkUrl") && jd["checkNewApkUrl"].IsString)
                            {
                                CheckNewApkUrl = Convert.ToString(jd["checkNewApkUrl"]);
                            }
                            // Accepts a boolean, or an integer where any non-zero value means
                            // true; values of other types leave the flag unchanged.
                            if (collection.Contains("enableAssetsLuaPath"))
                            {                                
                                LitJson.JsonData enableAssetsLuaPath = jd["enableAssetsLuaPath"];
                                if (enableAssetsLuaPath.IsBoolean)
                                {
                                    EnableAssetsLuaPath = (bool)enableAssetsLuaPath;
                                }
                                else if (enableAssetsLuaPath.IsInt)
                                {
                                    EnableAssetsLuaPath = ((int)enableAssetsLuaPath != 0);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("PublishConfig json:" + e.Message);
                        }
                    }
                    else
                    {
                        Debug.Log("load PublishConfig.json error:" + w.error);
                    }
                }
                else
                {
                    Debug.Log("load PublishConfig.json error path:" + jsonFile);
                }

                // Read after the JSON step whether or not it succeeded, through DataUtil.Get with
                // null passed as the fallback argument.
                LastLoginVersion = DataUtil.Get("lastLoginVersion", null);

                Debug.Log("AppConfig ===> Name:" + Name);
                Debug.Log("AppConfig ===> RootVersion:" + RootVersion);
                Debug.Log("AppConfig ===> SubVersion:" + SubVersion);
                Debug.Log("AppConfig ===> LastLoginVersion:" + LastLoginVersion);
                Debug.Log("AppConfig ===> AppPackageName:" + AppPackageName);
                Debug.Log("AppConfig ===> JNIJavaClassName:" + JNIJavaClassName);
                Debug.Log("AppConfig ===> enableAssetsLuaPath:" + EnableAssetsLuaPath);
                // Set last so that code polling Ready sees every value above already assigned.
                Ready = true;
            });




        }

    }

}
