using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Norvevik.Tests
{
    /// <summary>
    /// A fresh stand-in host for one test: its own temp folder holding the bundled data
    /// (streamingAssetsPath), the external storage (persistentDataPath) and the Resources folder.
    /// </summary>
    public static class TestEnv
    {
        public static string Root, Streaming, Persistent, Resources;

        public static string RepoDir
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (dir != null && !File.Exists(Path.Combine(dir, "StreamingAssets", "PublishConfig.json")))
                {
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                }
                return dir;
            }
        }

        /// <summary>Resets the engine stand-in; with copyStreamingAssets the repo's StreamingAssets come along.</summary>
        public static void Reset(bool copyStreamingAssets = false)
        {
            Root = Path.Combine(Path.GetTempPath(), "norvevik-tests", Guid.NewGuid().ToString("N"));
            Streaming = Path.Combine(Root, "StreamingAssets");
            Persistent = Path.Combine(Root, "data");
            Resources = Path.Combine(Root, "Resources");
            if (copyStreamingAssets)
            {
                Copy(Path.Combine(RepoDir, "StreamingAssets"), Streaming);
            }
            EngineHost.Reset(Streaming, Persistent, Resources);
        }

        public static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string dest = Path.Combine(to, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(f, dest, true);
            }
        }

        public static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Runs frames until the condition holds; fails the test when it never does.</summary>
        public static void RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            if (!EngineHost.RunUntil(condition, maxFrames))
            {
                throw new TimeoutException("condition not met after " + maxFrames + " frames" +
                    (EngineHost.LastException != null ? "; last exception: " + EngineHost.LastException : ""));
            }
        }
    }
}
