/*
 * Drives HttpUtil, HttpResponse and DownloadFile against a local FileServer that serves a
 * temporary folder, and against RawServer, a small TCP responder for replies FileServer does not
 * produce. The constructor runs once per test: it resets the environment, writes cfg/a.txt, starts
 * the server on a free port, builds the base url and adds the HttpUtil component, and Dispose
 * stops the server. Callbacks arrive asynchronously, so tests pump with TestEnv.RunUntil and sort
 * collected results, because completion order is not fixed. server.Requests is checked to see
 * exactly which requests were sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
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
            // Port 0 lets the system pick a free port, which is read back through server.Port.
            server = FileServer.Start(srv, 0);
            url = "http://127.0.0.1:" + server.Port + "/";
            new GameObject("utils").AddComponent<HttpUtil>();
        }

        public void Dispose() { server.Stop(); }

        [Fact]
        public void GetPostDownLoad_RoundTrip()
        {
            var got = new List<string>();
            // The query string does not change which file is served; the result is still the file
            // text.
            HttpUtil.Get(url + "cfg/a.txt?x=1", (bool ok, string res) => got.Add("get " + ok + " " + res));
            // The size 6 is the UTF-8 byte length of "héllo".
            HttpUtil.Get(url + "cfg/a.txt", (bool ok, byte[] res, int size) => got.Add("bytes " + ok + " " + size + " " + res.Length));
            HttpUtil.Post(url + "cfg/a.txt", new Dictionary<string, string> { { "uid", "7" } }, (bool ok, string res) => got.Add("post " + ok + " " + res));
            string dir = Path.Combine(TestEnv.Persistent, "dl");
            // On success the result string joins the url, the saved path and the file name with
            // '|'.
            HttpUtil.DownLoad(url + "cfg/a.txt", dir, (bool ok, string res) => got.Add("down " + ok + " " + res));
            // Waits until all four callbacks have fired.
            TestEnv.RunUntil(() => got.Count == 4);

            // Ordinal sorting makes the expected array independent of which request finished
            // first.
            got.Sort(StringComparer.Ordinal);
            string path = dir + Path.DirectorySeparatorChar + "a.txt";
            Assert.Equal(new[] { "bytes True 6 6", "down True " + url + "cfg/a.txt|" + path + "|a.txt", "get True héllo", "post True héllo" }, got);
            Assert.Equal("héllo", File.ReadAllText(path));
            // Confirms Post really sent a POST and was not turned into a GET.
            Assert.Contains("POST /cfg/a.txt", server.Requests);
        }

        [Fact]
        public void Missing_File_Gives_NotOk()
        {
            var got = new List<string>();
            string missing = url + "cfg/none.txt";
            string dir = Path.Combine(TestEnv.Persistent, "dl");
            HttpUtil.Get(missing, (bool ok, string res) => got.Add("get " + ok + " " + res));
            // A failed byte download reports a null array and size 0.
            HttpUtil.Get(missing, (bool ok, byte[] res, int size) => got.Add("bytes " + ok + " " + (res == null) + " " + size));
            HttpUtil.Post(missing, new Dictionary<string, string>(), (bool ok, string res) => got.Add("post " + ok));
            // Overload with an explicit file name and extension.
            HttpUtil.DownLoad(missing, dir, "none", ".txt", (bool ok, string res) => got.Add("down " + ok));
            TestEnv.RunUntil(() => got.Count == 4);

            got.Sort(StringComparer.Ordinal);
            // On failure the string callback of Get receives the status text, here "404 Not
            // Found".
            Assert.Equal(new[] { "bytes False True 0", "down False", "get False 404 Not Found", "post False" }, got);
            // A failed download must leave no file behind.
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
            // The first 40000 bytes act as a partial download already on disk.
            File.WriteAllBytes(Path.Combine(dir, "game.apk"), apk[..40000]);

            DownloadFile d = new DownloadFile(url + "apk/game.apk");
            Assert.True(d.Start(dir, "game.apk"));
            TestEnv.RunUntil(() => d.IsDown);

            Assert.Null(d.Error);
            Assert.Equal(1f, d.Progress);
            Assert.Equal(apk, File.ReadAllBytes(Path.Combine(dir, "game.apk")));
            // Exactly one HEAD for the size and one GET with a Range starting at 40000 show that
            // the existing bytes were kept, not fetched again.
            Assert.Equal(new[] { "HEAD /apk/game.apk", "GET /apk/game.apk bytes=40000-" }, server.Requests);
        }

        /// <summary>
        /// An HTTP server on 127.0.0.1 for replies the stand-in never gives: one request per
        /// connection, answered with the raw bytes that answer makes of the request head and body.
        /// </summary>
        sealed class RawServer : IDisposable
        {
            /// <summary>
            /// Loopback port 0 gives each instance a free port, read back into Url.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly string Url;

            public RawServer(Func<string, string, string> answer)
            {
                listener.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
                // Background accept loop; it ends when Dispose stops the listener and
                // AcceptTcpClient throws.
                Task.Run(() =>
                {
                    while (true)
                    {
                        TcpClient c;
                        try { c = listener.AcceptTcpClient(); } catch { return; }
                        using (c)
                        using (NetworkStream ns = c.GetStream())
                        try
                        {
                            var head = new StringBuilder();
                            // Reads one byte at a time up to the blank line, so no body bytes are
                            // consumed with the head.
                            for (int b; !head.ToString().EndsWith("\r\n\r\n") && (b = ns.ReadByte()) >= 0;) head.Append((char)b);
                            string h = head.ToString(), len = "Content-Length: ";
                            // A client sending Expect: 100-continue waits for this interim reply
                            // before sending the body.
                            if (h.Contains("Expect: 100-continue")) ns.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                            // Content-Length is parsed from the header text up to the next CR;
                            // without it the body is empty.
                            byte[] body = new byte[h.Contains(len) ? int.Parse(h.Substring(h.IndexOf(len) + len.Length).Split('\r')[0]) : 0];
                            // Read may return fewer bytes than asked, so it loops until the body
                            // is full.
                            for (int n = 0; n < body.Length;) n += ns.Read(body, n, body.Length - n);
                            // Latin1 maps each char to one byte, so binary bytes embedded in the
                            // answer string are sent unchanged.
                            ns.Write(Encoding.Latin1.GetBytes(answer(h, Encoding.UTF8.GetString(body))));
                        }
                        catch (IOException) { }
                    }
                });
            }

            public void Dispose() { listener.Stop(); }
        }

        /// <summary>
        /// Starts the response and pumps until it is done, returning it for assertions.
        /// </summary>
        static HttpResponse Run(HttpResponse res)
        {
            res.Start();
            TestEnv.RunUntil(() => res.IsDown);
            return res;
        }

        [Fact]
        public void HttpResponse_Post_Sends_Values_Url_Encoded()
        {
            string sent = null;
            using (var raw = new RawServer((head, body) => { sent = body; return "HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"; }))
            {
                // Values contain '&', '=', a space, '+' and a non-ASCII letter, all of which must
                // be escaped to parse back unchanged.
                var form = new Dictionary<string, string> { { "name", "a&b=c d" }, { "city", "Zürich+1" } };
                HttpResponse res = Run(new HttpResponse().SetUrl(raw.Url + "post").SetMethod(HttpResponse.ResponseMethod.POST).SetPostData(form));

                Assert.Null(res.Error);
                Assert.Equal("ok", Encoding.UTF8.GetString((byte[])res.Current));
                var got = System.Web.HttpUtility.ParseQueryString(sent);
                // Key order must match the order the form was given in.
                Assert.Equal(new[] { "name", "city" }, got.AllKeys);
                Assert.Equal("a&b=c d", got["name"]);
                Assert.Equal("Zürich+1", got["city"]);
            }
        }

        [Fact]
        public void HttpResponse_Get_Reads_Chunked_Body()
        {
            // Two chunks of 5 and 6 bytes, then the zero-length chunk that ends the body.
            using (var raw = new RawServer((head, body) => "HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\nConnection: close\r\n\r\n5\r\nhello\r\n6\r\n world\r\n0\r\n\r\n"))
            {
                HttpResponse res = Run(new HttpResponse().SetUrl(raw.Url + "cfg").SetMethod(HttpResponse.ResponseMethod.GET));

                Assert.Null(res.Error);
                Assert.Equal(HttpStatusCode.OK, res.Code);
                Assert.Equal("hello world", Encoding.UTF8.GetString((byte[])res.Current));
            }
        }

        [Fact]
        public void DownloadFile_Without_Size_Ends_With_Error()
        {
            // Neither the HEAD nor the GET reply carries Content-Length, so the file size stays
            // unknown.
            using (var raw = new RawServer((head, body) => "HTTP/1.1 200 OK\r\nConnection: close\r\n\r\n" + (head.StartsWith("HEAD") ? "" : "whole file")))
            {
                string dir = Path.Combine(TestEnv.Persistent, "Apks");
                DownloadFile d = new DownloadFile(raw.Url + "game.apk");
                // Start still succeeds; the missing size surfaces later as Error.
                Assert.True(d.Start(dir, null));
                TestEnv.RunUntil(() => d.IsDown);

                Assert.NotNull(d.Error);
            }
        }

        [Fact]
        public void DownloadFile_Restarts_When_Server_Ignores_Range()
        {
            byte[] apk = new byte[100000];
            new System.Random(7).NextBytes(apk);
            // Every reply is a full 200 with the whole file, so any Range header is ignored.
            string reply = "HTTP/1.1 200 OK\r\nContent-Length: " + apk.Length + "\r\nConnection: close\r\n\r\n";
            using (var raw = new RawServer((head, body) => reply + (head.StartsWith("HEAD") ? "" : Encoding.Latin1.GetString(apk))))
            {
                string dir = Path.Combine(TestEnv.Persistent, "Apks");
                Directory.CreateDirectory(dir);
                // The 40000-byte partial must be discarded; appending the full body to it would
                // give 140000 bytes and fail the comparison below.
                File.WriteAllBytes(Path.Combine(dir, "game.apk"), apk[..40000]);
                DownloadFile d = new DownloadFile(raw.Url + "game.apk");
                Assert.True(d.Start(dir, "game.apk"));
                TestEnv.RunUntil(() => d.IsDown);

                Assert.Null(d.Error);
                Assert.Equal(1f, d.Progress);
                Assert.Equal(apk, File.ReadAllBytes(Path.Combine(dir, "game.apk")));
            }
        }

        [Fact]
        public void DownloadFile_Folder_Error_Ends_With_Error()
        {
            File.WriteAllBytes(Path.Combine(srv, "game.apk"), new byte[10]);
            string dir = Path.Combine(TestEnv.Persistent, "Apks");
            // A file at the Apks path blocks creating the download folder.
            TestEnv.Write(dir, "a file where the folder should be");
            DownloadFile d = new DownloadFile(url + "game.apk");
            Assert.True(d.Start(dir, null));
            TestEnv.RunUntil(() => d.IsDown);

            Assert.NotNull(d.Error);
            // The folder error happens before any request reaches the server.
            Assert.Empty(server.Requests);
        }

        [Fact]
        public void GetFileSize_Failure_Answers_Minus_One()
        {
            long size = 0;
            // A missing file makes the callback report -1; size starts at 0 so RunUntil can tell
            // when the callback ran.
            new DownloadFile(url + "apk/none.apk").GetFileSize((u, s) => size = s);
            TestEnv.RunUntil(() => size != 0);

            Assert.Equal(-1, size);
        }
    }
}
