using System;
using System.Collections.Generic;
using System.IO;
using com.norvevik;
using com.norvevik.comm;
using com.norvevik.util;
using UnityEngine;
using UpdateServer;
using Xunit;

namespace Norvevik.Tests
{
    /// <summary>Updater's check and hot update against the update-server stand-in, and the version codes.</summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// Records callbacks in order. Progress keeps only the last value, so it is not part of the
        /// joined event string.
        /// </summary>
        class Listener : OnUpdaterListener
        {
            public readonly List<string> Events = new List<string>();
            /// <summary>
            /// Stays -1 until any progress report arrives. The success test expects 1 at the end.
            /// </summary>
            public float Progress = -1;
            /// <summary>
            /// Gives entries such as "SUCCESS FORCE DISABLE_GAME": code, update mode, cancel mode.
            /// </summary>
            public void OnCheckUpdated(UpdateCode code, UpdateMode mode, CancelModel cmode) { Events.Add(code + " " + mode + " " + cmode); }
            public void OnUpdateStart() { Events.Add("start"); }
            public void OnUpdateFailture(UpdateCode code, string msg) { Events.Add(code.ToString()); }
            public void OnUpdateProgress(float progress) { Progress = progress; }
            public void OnUpdateEnd(bool ok) { Events.Add("end " + ok); }
        }

        readonly FileServer server;
        readonly string srv, url;

        public UpdaterTests()
        {
            TestEnv.Reset();
            srv = Path.Combine(TestEnv.Root, "srv", "android_1");
            Directory.CreateDirectory(srv);
            // The server root is the parent of "android_1", so every URL path starts with
            // "/android_1". Port 0 is passed, and the URL uses the port the server reports.
            server = FileServer.Start(Path.GetDirectoryName(srv), 0);
            url = "http://127.0.0.1:" + server.Port + "/android_1";
            GameObject go = new GameObject("utils");
            go.AddComponent<FileUtil>();
            go.AddComponent<HttpUtil>();
            go.AddComponent<Utils>();
            // The field is static, so without this reset a test run after an update would start
            // with downloads stopped.
            Updater.stopDownload = false; // a finished update leaves it true
            UseCheckUrl(url + "/checkupdate.json");
            // Bundled manifest 1.1.0.1; the external Lua file is the old one.
            TestEnv.Write(Path.Combine(TestEnv.Streaming, "project.manifest"), Manifest("1.1.0.1", Asset("Lua/main.lua", "old") + "," + Asset("Lua/same.lua", "same")));
            // The external main.lua matches the bundled manifest's hash, so only the remote
            // manifest decides what changes.
            TestEnv.Write(Ext("Lua/main.lua"), "old");
        }

        public void Dispose() { server.Stop(); }

        static string Ext(string path) { return Path.Combine(TestEnv.Persistent, path); }

        /// <summary>
        /// Builds one manifest entry mapping a relative path to the MD5 of the given content. Tests
        /// vary the content to make hashes match or differ.
        /// </summary>
        static string Asset(string key, string content) { return "\"" + key + "\": \"" + Utils.Md5(content) + "\""; }

        string Manifest(string version, string assets)
        {
            // Every URL points back to the same server. "/files" under packageUrl is where Update
            // places the new Lua file.
            return "{\"version\": \"" + version + "\", \"packageUrl\": \"" + url + "/files\", \"remoteVersionUrl\": \"" + url + "/checkupdate.json\", "
                + "\"remoteManifestUrl\": \"" + url + "/project.manifest\", \"assets\": {" + assets + "}}";
        }

        static string Json(string version, string mode, string cancel, string flag)
        {
            // Mode, cancel mode and flag are inserted raw, so callers pass 4 for a JSON number or
            // "\"5\"" for a JSON string.
            return "{\"version\": \"" + version + "\", \"updateMode\": " + mode + ", \"cancelMode\": " + cancel + ", \"updateFlag\": " + flag + ", \"message\": \"m\"}";
        }

        /// <summary>PublishConfig.json's checkUpdateUrl, read the way the game reads it.</summary>
        static void UseCheckUrl(string checkUrl)
        {
            TestEnv.Write(Path.Combine(TestEnv.Streaming, "PublishConfig.json"), "{\"checkUpdateUrl\": \"" + checkUrl + "\"}");
            AppConfig.InitPublishConfigJson();
            // The config is read over later frames, so the test waits until the new URL is
            // visible.
            TestEnv.RunUntil(() => AppConfig.CheckUpdateUrl == checkUrl);
        }

        Listener Check(string json, out Updater updater)
        {
            // Null keeps whatever the server holds. It is used when the check URL points at a port
            // nothing listens on.
            if (json != null)
            {
                File.WriteAllText(Path.Combine(srv, "checkupdate.json"), json);
            }
            Listener l = new Listener();
            updater = new Updater(l);
            updater.CheckUpate();
            TestEnv.RunUntil(() => l.Events.Count > 0);
            // The extra frames let a duplicate callback show up in the joined string.
            EngineHost.RunFrames(5); // no second report
            return l;
        }

        string Check(string json)
        {
            Updater u;
            return string.Join("|", Check(json, out u).Events);
        }

        [Fact]
        public void CompareVersion_Codes()
        {
            // A malformed part on either side gives -1.
            Assert.Equal(-1, Utils.CompareVersion("1.1.a", "1.1.0"));
            Assert.Equal(-1, Utils.CompareVersion("1.1.0", "1..0"));
            Assert.Equal(0, Utils.CompareVersion("1.1.0.2017060301", "1.1.0.2017060301"));
            // Parts compare as numbers, so 10 beats 9 and the first version is newer, giving 1. On
            // the next line the second version is newer, giving 2.
            Assert.Equal(1, Utils.CompareVersion("1.10.0", "1.9.9"));
            Assert.Equal(2, Utils.CompareVersion("1.1.0.9", "1.1.0.10"));
        }

        [Fact]
        public void CheckUpate_Answers()
        {
            // The remote version is newer but updateFlag is false, so mode NONE is reported.
            Assert.Equal("SUCCESS NONE NONE", Check(Json("1.1.0.2", "4", "2", "false")));
            Assert.Equal("SUCCESS LATEST NONE", Check(Json("1.1.0.1", "4", "2", "true")));
            Assert.Equal("SUCCESS FORCE DISABLE_GAME", Check(Json("1.1.0.2", "3", "1", "true")));
            // A flag of 1 counts as true.
            Assert.Equal("SUCCESS DIALOG ENABLE_GAME", Check(Json("1.1.0.2", "4", "2", "1")));
            Assert.Equal("SUCCESS BACKGROUND ENABLE_GAME", Check(Json("1.1.0.10", "\"5\"", "\"2\"", "\"true\"")));
            Assert.Equal("VERSION_FORMAT_ERROR NONE NONE", Check(Json("1.1.x", "4", "2", "true")));
            Assert.Equal("OTHER_ERROR NONE ENABLE_GAME", Check(Json("1.1.0.2", "1", "2", "true")));   // unknown update mode
            // The check request carries a ts query value and the local version as v.
            Assert.Contains(server.Requests, r => r.StartsWith("GET /android_1/checkupdate.json?ts=") && r.EndsWith("&v=1.1.0.1"));

            // Nothing listens: one report after the retry.
            UseCheckUrl("http://127.0.0.1:" + TestEnv.FreePort() + "/checkupdate.json");
            // A single report is expected even though a retry happens.
            Assert.Equal("CHECK_UPDATE_ERROR NONE NONE", Check(null));
        }

        string Update(string assets, out Listener l)
        {
            TestEnv.Write(Path.Combine(srv, "files", "Lua", "main.lua"), "new");
            TestEnv.Write(Path.Combine(srv, "project.manifest"), Manifest("1.1.0.2", assets));
            Updater u;
            // Mode 3 with cancel mode 1 requests a forced update before StartUpdate runs.
            l = Check(Json("1.1.0.2", "3", "1", "true"), out u);
            // Clears the check report so only update events are returned.
            l.Events.Clear();
            u.StartUpdate();
            Listener ll = l;
            TestEnv.RunUntil(() => ll.Events.Exists(e => e.StartsWith("end")));
            return string.Join("|", l.Events);
        }

        [Fact]
        public void StartUpdate_Replaces_Changed_Lua_File_And_Writes_Version()
        {
            Listener l;
            // same.lua keeps its hash, so only main.lua differs from the local manifest.
            Assert.Equal("start|end True", Update(Asset("Lua/main.lua", "new") + "," + Asset("Lua/same.lua", "same"), out l));
            Assert.Equal("new", File.ReadAllText(Ext("Lua/main.lua")));
            Assert.Equal("1.1.0.2", File.ReadAllText(Ext("version.manifest")));
            Assert.Equal(File.ReadAllText(Path.Combine(srv, "project.manifest")), File.ReadAllText(Ext("project.manifest")));
            // No temporary files remain after a successful update.
            Assert.Empty(Directory.GetFiles(TestEnv.Persistent, "*.tmp", SearchOption.AllDirectories));
            Assert.Equal(1f, l.Progress);
            // main.lua is probed with HEAD; same.lua is never requested.
            Assert.Contains("HEAD /android_1/files/Lua/main.lua", server.Requests);
            Assert.DoesNotContain(server.Requests, r => r.Contains("same.lua"));
        }

        [Theory]
        [InlineData("1.1.0.2")]
        [InlineData("1.1.0.0")]
        public void StartUpdate_Reuses_Only_A_Temp_Manifest_Of_The_Remote_Version(string tmpVersion)
        {
            // An earlier, unfinished update left its manifest; a stale one lists an old file.
            TestEnv.Write(Ext("project.manifest.tmp"), Manifest(tmpVersion, Asset("Lua/main.lua", tmpVersion == "1.1.0.2" ? "new" : "stale")));
            Listener l;
            Assert.Equal("start|end True", Update(Asset("Lua/main.lua", "new"), out l));
            Assert.Equal("new", File.ReadAllText(Ext("Lua/main.lua")));
            // The remote manifest is fetched only when the temp manifest's version differs from
            // 1.1.0.2.
            Assert.Equal(tmpVersion != "1.1.0.2", server.Requests.Exists(r => r.StartsWith("GET /android_1/project.manifest")));
        }

        [Fact]
        public void StartUpdate_Wrong_Md5_Keeps_Old_File()
        {
            Listener l;
            // The manifest promises "other" but the server serves "new", so the hash check fails
            // and the version stays 1.1.0.1.
            Assert.Equal("start|DOWN_FILE_ERRO|end False", Update(Asset("Lua/main.lua", "other"), out l));
            Assert.Equal("old", File.ReadAllText(Ext("Lua/main.lua")));
            Assert.Equal("1.1.0.1", File.ReadAllText(Ext("version.manifest")));
        }

        [Fact]
        public void StartUpdate_Path_Outside_External_Folder_Is_Refused()
        {
            Listener l;
            // A key that climbs out of the persistent folder is refused before any request is
            // made.
            Assert.Equal("start|ASSETS_FIELD_INVALID|end False", Update(Asset("Lua/../../outside.lua", "new"), out l));
            Assert.False(File.Exists(Path.Combine(TestEnv.Root, "outside.lua")));
            Assert.DoesNotContain(server.Requests, r => r.Contains("outside"));
        }
    }
}
