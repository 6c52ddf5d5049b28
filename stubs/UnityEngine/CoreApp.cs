// Stand-in for Unity's engine services (engine not available here): Application, Debug, LogType,
// Time, Screen, SleepTimeout and PlayerPrefs, plus the namespace UnityEngine.SceneManagement.
// Written from the callers. The paths, the clock and the log are set and driven by EngineHost
// (CoreEngine.cs). Debug.Log* print one line to the console and raise
// Application.logMessageReceived; a message logged on another thread is printed at once and
// raised on the frame thread when the next frame starts (Unity raises that event on the main
// thread only). PlayerPrefs live in persistentDataPath/PlayerPrefs.txt, written by Save() and
// EngineHost.Quit(), read again by EngineHost.Reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static readonly object LogLock = new object();
        private static readonly Queue<object[]> QueuedLogs = new Queue<object[]>();

        /// <summary>Until EngineHost.Reset sets it: ./StreamingAssets.</summary>
        public static string streamingAssetsPath { get; private set; } = Path.Combine(Environment.CurrentDirectory, "StreamingAssets");

        /// <summary>Until EngineHost.Reset sets it: ./PersistentData.</summary>
        public static string persistentDataPath { get; private set; } = Path.Combine(Environment.CurrentDirectory, "PersistentData");

        /// <summary>The Android app's package name.</summary>
        public static string bundleIdentifier { get { return "com.veltanix.qmyy"; } }

        /// <summary>-1 (unset) gives 30 frames per simulated second; Time advances 1/targetFrameRate per frame.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Only remembers the request: EngineHost.QuitRequested reads it.</summary>
        public static void Quit() { Engine.quitRequested = true; }

        internal static void Reset(string streamingAssets, string persistentData)
        {
            streamingAssetsPath = streamingAssets;
            persistentDataPath = persistentData;
            targetFrameRate = -1;
            lock (LogLock)
            {
                logMessageReceived = null;
                QueuedLogs.Clear();
            }
        }

        internal static void Log(LogType type, string condition, string stackTrace)
        {
            bool later;
            lock (LogLock)
            {
                Console.WriteLine(type == LogType.Log ? condition : "[" + type + "] " + condition);
                later = Engine.mainThread != -1 && Engine.mainThread != Thread.CurrentThread.ManagedThreadId;
                if (later) QueuedLogs.Enqueue(new object[] { condition, stackTrace, type });
            }
            if (!later) Raise(condition, stackTrace, type);
        }

        internal static void RaiseQueuedLogs()
        {
            while (true)
            {
                object[] entry;
                lock (LogLock)
                {
                    if (QueuedLogs.Count == 0) return;
                    entry = QueuedLogs.Dequeue();
                }
                Raise((string)entry[0], (string)entry[1], (LogType)entry[2]);
            }
        }

        private static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null) return;
            try { handlers(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("[Exception] in a logMessageReceived handler: " + e); }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string stack = type == LogType.Log ? string.Empty : new System.Diagnostics.StackTrace(2, false).ToString();
            Application.Log(type, text, stack);
        }
    }

    /// <summary>Simulated time: one fixed step per frame (see Application.targetFrameRate).</summary>
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    /// <summary>A landscape phone screen of 1280 x 720.</summary>
    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>Strings by key. The file has one line per key: key and value, tab separated, each
    /// URI-escaped.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        private static bool loaded;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        /// <summary>Drops what is held and reads the file under the current persistentDataPath.</summary>
        internal static void Load()
        {
            lock (Values)
            {
                Values.Clear();
                loaded = true;
                if (!File.Exists(FilePath)) return;
                foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 2) Values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                }
            }
        }

        /// <summary>The value stored under key, or "" when there is none.</summary>
        public static string GetString(string key)
        {
            lock (Values)
            {
                if (!loaded) Load();
                string value;
                return Values.TryGetValue(key, out value) ? value : string.Empty;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (Values)
            {
                if (!loaded) Load();
                Values[key] = value ?? string.Empty;
            }
        }

        public static void Save()
        {
            lock (Values)
            {
                if (!loaded) return;
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in Values)
                    text.Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(pair.Value)).Append('\n');
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, text.ToString(), new UTF8Encoding(false));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Empty: it only exists so that `using UnityEngine.SceneManagement;` compiles (no scenes are loaded here).</summary>
    public static class SceneManager { }
}
