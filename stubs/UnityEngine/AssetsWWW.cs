// Stand-in for Unity's WWW and WWWForm (engine not available here). A WWW loads for real on a
// background task as soon as it is made: a plain path or file:// URL from disk, http(s):// with
// HttpClient (GET, or POST of a WWWForm's fields urlencoded). A coroutine waits on it as on any
// IEnumerator (MoveNext is true until it is done). Results are published once, atomically.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();

        private sealed class Result
        {
            public byte[] bytes;
            public string error;
        }

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private Result _result;          // null until done; written once by the loading task
        private string _text;
        private Texture2D _texture;
        private AudioClip _audioClip;

        private readonly string url;

        public WWW(string url) : this(url, (byte[])null) { }

        /// <summary>POSTs the form's fields as application/x-www-form-urlencoded (a null form: GET).</summary>
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data) { }

        private WWW(string url, byte[] postData)
        {
            this.url = url;
            var token = _cancel.Token;
            Task.Run(() => Load(url, postData, token));
        }

        private async Task Load(string url, byte[] postData, CancellationToken token)
        {
            var r = new Result();
            try
            {
                if (url == null)
                    r.error = "URL is null";
                else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                         || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    await LoadHttp(url, postData, r, token);
                else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    await LoadFile(url.Substring("file://".Length), r, token);
                else if (url.Contains("://"))
                    r.error = "Unsupported URL: " + url;
                else
                    await LoadFile(url, r, token);
            }
            catch (OperationCanceledException)
            {
                r.error = "Request aborted";
            }
            catch (HttpRequestException e)
            {
                r.error = "Cannot connect to destination host (" + e.Message + ")";
            }
            catch (Exception e)
            {
                r.error = e.Message;
            }
            if (r.bytes == null) r.bytes = new byte[0];
            Volatile.Write(ref _result, r);
        }

        private async Task LoadFile(string path, Result r, CancellationToken token)
        {
            if (!File.Exists(path))
            {
                string unescaped = Uri.UnescapeDataString(path);
                if (!File.Exists(unescaped))
                {
                    r.error = "Couldn't open file " + path;
                    return;
                }
                path = unescaped;
            }
            using (var stream = File.OpenRead(path))
                r.bytes = await ReadAll(stream, stream.Length, token);
        }

        private async Task LoadHttp(string url, byte[] postData, Result r, CancellationToken token)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            using (request)
            using (var response = await Http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
            {
                using (var stream = await response.Content.ReadAsStreamAsync(token))
                    r.bytes = await ReadAll(stream, response.Content.Headers.ContentLength ?? -1, token);
                int code = (int)response.StatusCode;
                if (code >= 400)
                    r.error = code + " " + response.ReasonPhrase;
            }
        }

        /// <summary>Reads the stream to its end (length, when known, sizes the buffer).</summary>
        private static async Task<byte[]> ReadAll(Stream stream, long length, CancellationToken token)
        {
            var buffer = new MemoryStream(length > 0 ? (int)Math.Min(length, int.MaxValue) : 0);
            await stream.CopyToAsync(buffer, 64 * 1024, token);
            return buffer.ToArray();
        }

        private Result Done { get { return Volatile.Read(ref _result); } }

        public bool isDone { get { return Done != null; } }

        /// <summary>Null while loading and on success; the failure text otherwise (an HTTP status
        /// of 400 or more gives e.g. "404 Not Found", the body staying readable).</summary>
        public string error { get { var d = Done; return d == null ? null : d.error; } }

        /// <summary>The body; an empty array while loading or when nothing was read.</summary>
        public byte[] bytes { get { var d = Done; return d == null ? new byte[0] : d.bytes; } }

        public int size { get { return bytes.Length; } }

        /// <summary>The body decoded as UTF-8 (a BOM is dropped); "" while loading.</summary>
        public string text
        {
            get
            {
                var d = Done;
                if (d == null) return "";
                return _text ?? (_text = Assets.DecodeText(d.bytes));
            }
        }

        /// <summary>The body decoded as an image; null while loading or when the body is not an image
        /// (stand-in: Unity would give a placeholder texture there).</summary>
        public Texture2D texture
        {
            get
            {
                var d = Done;
                if (d == null) return null;
                return _texture ?? (_texture = Assets.MakeTexture(NameFromUrl(), d.bytes));
            }
        }

        /// <summary>A clip made from the body, named after the URL's file name; null while loading.</summary>
        public AudioClip audioClip
        {
            get
            {
                var d = Done;
                if (d == null) return null;
                return _audioClip ?? (_audioClip = AudioClip.FromBytes(NameFromUrl(), d.bytes));
            }
        }

        private string NameFromUrl()
        {
            string u = url ?? "";
            int q = u.IndexOfAny(new[] { '?', '#' });
            if (q >= 0 && u.Contains("://")) u = u.Substring(0, q);
            return Path.GetFileNameWithoutExtension(u.Replace('\\', '/'));
        }

        /// <summary>Aborts a load still running (it then ends with an error).</summary>
        public void Dispose()
        {
            if (!isDone) _cancel.Cancel();
        }

        public object Current { get { return null; } }
        public bool MoveNext() { return !isDone; }
        public void Reset() { }
    }

    /// <summary>Form fields for a POST, kept in order and sent urlencoded.</summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        /// <summary>The fields as "a=1&amp;b=x%20y" in UTF-8.</summary>
        internal byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in _fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
