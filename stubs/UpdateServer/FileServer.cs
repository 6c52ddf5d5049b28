// Stands in for the game's update/download server (check-update JSON, project.manifest, the hot-update
// files under packageUrl, the APK check endpoint and the APK): serves a folder's files over HTTP/1.1
// on 127.0.0.1, one request per connection. GET and POST answer the file at the path (query string
// ignored, POST body read and ignored) with Content-Length; HEAD the same headers without the body;
// "Range: bytes=N-" (or N-M) answers 206 with Content-Range; a missing file or another method 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UpdateServer
{
    public sealed class FileServer
    {
        readonly string root;
        readonly TcpListener listener;
        public int Port { get; private set; }
        public readonly List<string> Requests = new List<string>(); // "METHOD /path[ Range]" per request

        FileServer(string folder, int port)
        {
            root = Path.GetFullPath(folder);
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        // Port 0 picks a free port; read it from Port.
        public static FileServer Start(string folder, int port)
        {
            var s = new FileServer(folder, port);
            s.listener.Start();
            s.Port = ((IPEndPoint)s.listener.LocalEndpoint).Port;
            Task.Run(s.AcceptLoop);
            return s;
        }

        public void Stop() { listener.Stop(); }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = await listener.AcceptTcpClientAsync(); } catch { return; }
                _ = Task.Run(() => Serve(c));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream ns = client.GetStream())
            {
                try
                {
                    var head = new List<string>();
                    string line;
                    while ((line = ReadLine(ns)) != null && line.Length > 0) head.Add(line);
                    if (head.Count == 0) return;
                    string[] req = head[0].Split(' ');
                    string method = req[0], target = req.Length > 1 ? req[1] : "/";
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (string h in head) { int i = h.IndexOf(':'); if (i > 0) headers[h.Substring(0, i).Trim()] = h.Substring(i + 1).Trim(); }
                    string v;
                    if (headers.TryGetValue("Content-Length", out v)) { long n = long.Parse(v); var buf = new byte[8192]; while (n > 0) { int r = ns.Read(buf, 0, (int)Math.Min(buf.Length, n)); if (r <= 0) break; n -= r; } }
                    headers.TryGetValue("Range", out string range);
                    lock (Requests) Requests.Add(method + " " + target + (range != null ? " " + range : ""));

                    string path = Uri.UnescapeDataString(target.Split('?')[0]).TrimStart('/');
                    string file = Path.GetFullPath(Path.Combine(root, path));
                    bool known = method == "GET" || method == "HEAD" || method == "POST";
                    if (!known || !file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file)) { Reply(ns, "404 Not Found", null, Encoding.UTF8.GetBytes("404 Not Found"), 0, -1, true); return; }

                    byte[] data = File.ReadAllBytes(file);
                    long start = 0, end = data.Length - 1;
                    string status = "200 OK", extra = null;
                    if (range != null && method != "POST" && range.StartsWith("bytes="))
                    {
                        string[] se = range.Substring(6).Split('-');
                        start = long.Parse(se[0]);
                        if (se.Length > 1 && se[1].Length > 0) end = Math.Min(end, long.Parse(se[1]));
                        if (start >= data.Length || start > end) { Reply(ns, "416 Range Not Satisfiable", "Content-Range: bytes */" + data.Length, new byte[0], 0, -1, true); return; }
                        status = "206 Partial Content";
                        extra = "Content-Range: bytes " + start + "-" + end + "/" + data.Length;
                    }
                    Reply(ns, status, extra, data, start, end - start + 1, method != "HEAD");
                }
                catch (IOException) { }
            }
        }

        static void Reply(Stream s, string status, string extraHeader, byte[] body, long offset, long count, bool sendBody)
        {
            if (count < 0) count = body.Length;
            string h = "HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nAccept-Ranges: bytes\r\nContent-Length: " + count
                + "\r\n" + (extraHeader != null ? extraHeader + "\r\n" : "") + "Connection: close\r\n\r\n";
            byte[] hb = Encoding.ASCII.GetBytes(h);
            s.Write(hb, 0, hb.Length);
            if (sendBody) s.Write(body, (int)offset, (int)count);
            s.Flush();
        }

        static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) != -1)
            {
                if (b == '\n') return sb.ToString().TrimEnd('\r');
                sb.Append((char)b);
            }
            return sb.Length > 0 ? sb.ToString() : null;
        }
    }
}
