using System;
using System.Collections.Generic;
using System.IO;
using com.norvevik.comm.net;
using com.norvevik.util;
using UnityEngine;
using UpdateServer;
using Xunit;

namespace Norvevik.Tests
{
    /// <summary>HttpUtil's Get/Post/DownLoad and DownloadFile against the update-server stand-in.</summary>
    public class HttpTests : IDisposable
    {
        readonly FileServer server;
        readonly string srv, url;

        public HttpTests()
        {
            TestEnv.Reset();
            srv = Path.Combine(TestEnv.Root, "srv");
            TestEnv.Write(Path.Combine(srv, "cfg", "a.txt"), "héllo");
            server = FileServer.Start(srv, 0);
            url = "http://127.0.0.1:" + server.Port + "/";
            new GameObject("utils").AddComponent<HttpUtil>();
        }

        public void Dispose() { server.Stop(); }

        [Fact]
        public void GetPostDownLoad_RoundTrip()
        {
            var got = new List<string>();
            HttpUtil.Get(url + "cfg/a.txt?x=1", (bool ok, string res) => got.Add("get " + ok + " " + res));
            HttpUtil.Get(url + "cfg/a.txt", (bool ok, byte[] res, int size) => got.Add("bytes " + ok + " " + size + " " + res.Length));
            HttpUtil.Post(url + "cfg/a.txt", new Dictionary<string, string> { { "uid", "7" } }, (bool ok, string res) => got.Add("post " + ok + " " + res));
            string dir = Path.Combine(TestEnv.Persistent, "dl");
            HttpUtil.DownLoad(url + "cfg/a.txt", dir, (bool ok, string res) => got.Add("down " + ok + " " + res));
            TestEnv.RunUntil(() => got.Count == 4);

            got.Sort(StringComparer.Ordinal);
            string path = dir + Path.DirectorySeparatorChar + "a.txt";
            Assert.Equal(new[] { "bytes True 6 6", "down True " + url + "cfg/a.txt|" + path + "|a.txt", "get True héllo", "post True héllo" }, got);
            Assert.Equal("héllo", File.ReadAllText(path));
            Assert.Contains("POST /cfg/a.txt", server.Requests);
        }

        [Fact]
        public void Missing_File_Gives_NotOk()
        {
            var got = new List<string>();
            string missing = url + "cfg/none.txt";
            string dir = Path.Combine(TestEnv.Persistent, "dl");
            HttpUtil.Get(missing, (bool ok, string res) => got.Add("get " + ok + " " + res));
            HttpUtil.Get(missing, (bool ok, byte[] res, int size) => got.Add("bytes " + ok + " " + (res == null) + " " + size));
            HttpUtil.Post(missing, new Dictionary<string, string>(), (bool ok, string res) => got.Add("post " + ok));
            HttpUtil.DownLoad(missing, dir, "none", ".txt", (bool ok, string res) => got.Add("down " + ok));
            TestEnv.RunUntil(() => got.Count == 4);

            got.Sort(StringComparer.Ordinal);
            Assert.Equal(new[] { "bytes False True 0", "down False", "get False 404 Not Found", "post False" }, got);
            Assert.False(File.Exists(Path.Combine(dir, "none.txt")));
        }

        [Fact]
        public void DownloadFile_Resumes_Half_File()
        {
            byte[] apk = new byte[100000];
            new System.Random(5).NextBytes(apk);
            Directory.CreateDirectory(Path.Combine(srv, "apk"));
            File.WriteAllBytes(Path.Combine(srv, "apk", "game.apk"), apk);
            string dir = Path.Combine(TestEnv.Persistent, "Apks");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "game.apk"), apk[..40000]);

            DownloadFile d = new DownloadFile(url + "apk/game.apk");
            Assert.True(d.Start(dir, "game.apk"));
            TestEnv.RunUntil(() => d.IsDown);

            Assert.Null(d.Error);
            Assert.Equal(1f, d.Progress);
            Assert.Equal(apk, File.ReadAllBytes(Path.Combine(dir, "game.apk")));
            Assert.Equal(new[] { "HEAD /apk/game.apk", "GET /apk/game.apk bytes=40000-" }, server.Requests);
        }
    }
}
