/*
 * Runs one HTTP request per HttpResponse object on a background thread and lets a Unity coroutine
 * wait for the outcome. The caller configures the request through chained setters, calls Start,
 * then yields the object. MoveNext keeps returning true until the worker sets IsDown, after which
 * Current holds the body bytes, Code the status and Error any exception message. IsDown is written
 * last, as the completion signal.
 */
namespace com.norvevik.comm.net
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Collections;
    using System.Collections.Generic;


    public class HttpWin : HttpBase
    {
    }

    /// <summary>
    /// Implements IEnumerator only for polling; Reset does nothing, and Start refuses a second run,
    /// so an object serves one request.
    /// </summary>
    public class HttpResponse : IEnumerator
    {
        /// <summary>
        /// Upper bound on one read from the response stream: 10 KB, or 10240 bytes.
        /// </summary>
        private const int MAX_READ_LENGTH = 10 * 1024;

        private bool IsStarted;
        public enum ResponseMethod { GET, POST, HEAD }

        private Thread mThread;
        private string mUrl;
        private ResponseMethod mMethod;
        private Dictionary<string, string> mPostData;
        /// <summary>
        /// Request timeout in milliseconds; it is 30 seconds unless SetTimeout changes it.
        /// </summary>
        private int mTimeout = 30 * 1000;

        private string mProxyHost;
        /// <summary>
        /// Used only when mProxyHost is set.
        /// </summary>
        private int mProxyPort = -1;

        private string mContentType;

        public HttpResponse()
        {

            this.IsDown = false;
            this.IsStarted = false;
            this.Progress = 0;
            this.Error = null;
        }

        public float Progress { get; set; }
        public string Error { get; set; }


        /// <summary>
        /// Null until the worker stores a body; it stays null for HEAD, for a non-200 status, for
        /// an empty body and on failure.
        /// </summary>
        public object Current { get { return mData; } }

        /// <summary>
        /// Returning true while work is pending makes a yielding coroutine wait another frame;
        /// returning false ends the wait.
        /// </summary>
        public bool MoveNext() { return IsDown != true; }
        public void Reset() { }

        public bool IsDown { get; private set; }
        public long ContentLength { get; private set; }

        private byte[] mData;

        public System.Net.HttpStatusCode Code { get; private set; }

        /// <summary>
        /// Each setter stores its value and returns this, so calls can be chained before Start.
        /// </summary>
        public HttpResponse SetMethod(ResponseMethod method)
        {
            mMethod = method; return this;
        }

        public HttpResponse SetPostData(Dictionary<string, string> data)
        {
            mPostData = data; return this;
        }

        public HttpResponse SetUrl(string url)
        {
            mUrl = url; return this;
        }

        public HttpResponse SetTimeout(int time)
        {
            mTimeout = time; return this;
        }

        public HttpResponse SetProxy(string host, int port)
        {
            mProxyHost = host;
            mProxyPort = port;
            return this;
        }

        public HttpResponse SetContentType(string contentType)
        {
            mContentType = contentType;
            return this;
        }

        /// <summary>
        /// Does nothing on a second call or when no URL was set; in the second case IsDown stays
        /// false.
        /// </summary>
        public void Start()
        {
            if (IsStarted || string.IsNullOrEmpty(mUrl))
            {
                return;
            }
            IsStarted = true;
            mThread = new Thread(Run);
            // A background thread does not keep the process alive if the app exits during a
            // request.
            mThread.IsBackground = true;
            mThread.Start();
        }

        /// <summary>
        /// Worker body: it builds the request, writes any form body, reads a 200 reply into memory
        /// and records the outcome. IsDown is set after the try block, so every path, failures
        /// included, signals completion.
        /// </summary>
        private void Run()
        {
            System.Net.HttpWebResponse response = null;
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(mUrl);
                if (!string.IsNullOrEmpty(mProxyHost))//proxy
                {
                    request.Proxy = new System.Net.WebProxy(mProxyHost, mProxyPort);
                }
                else
                {
                    // With no proxy host, the request goes out directly with no default proxy
                    // applied.
                    request.Proxy = null;
                }

                request.Timeout = mTimeout;
                request.Method = mMethod.ToString();
                if (!string.IsNullOrEmpty(mContentType))//Content-Type
                {
                    request.ContentType = mContentType;
                }
                else if (mMethod == ResponseMethod.POST)
                {
                    // A POST with no explicit content type is sent as an HTML form.
                    request.ContentType = "application/x-www-form-urlencoded";
                }
                // Joins key=value pairs with &, in the dictionary's enumeration order and with
                // each side URL-encoded, so {a: 1, b: x y} becomes a=1&b=x+y. An empty dictionary
                // leaves postContent null, so no body is written.
                if (mMethod == ResponseMethod.POST && mPostData != null)
                {
                    string postContent = null;
                    if (mPostData != null)
                    {
                        foreach (var item in mPostData)
                        {
                            if (postContent != null)
                            {
                                postContent += "&";
                            }
                            else
                            {
                                postContent = string.Empty;
                            }
                            postContent += WebUtility.UrlEncode(item.Key) + "=" + WebUtility.UrlEncode(item.Value);
                        }
                    }
                    if (postContent != null)
                    {
                        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(postContent);
                        // ContentLength counts UTF-8 bytes, not characters, and HttpWebRequest
                        // needs it set before the request stream is opened.
                        request.ContentLength = buffer.Length;
                        using (System.IO.Stream requestStream = request.GetRequestStream())
                        {
                            requestStream.Write(buffer, 0, buffer.Length);
                        }
                    }
                }

                response = (System.Net.HttpWebResponse)request.GetResponse();
                Code = response.StatusCode;
                // Only a 200 reply has its body read; other statuses record Code and leave mData
                // null.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // This is -1 when the server sends no length.
                    long dataLength = response.ContentLength;
                    ContentLength = dataLength;
                    if (mMethod != ResponseMethod.HEAD)
                    {
                        // An unknown length (-1, e.g. a chunked reply) is read until the stream ends.
                        if (dataLength != 0)
                        {
                            long cursor = 0;
                            using (MemoryStream received = new MemoryStream())
                            {
                                using (System.IO.Stream stream = response.GetResponseStream())
                                {
                                    using (System.IO.BinaryReader br = new System.IO.BinaryReader(stream, System.Text.Encoding.GetEncoding("utf-8")))
                                    {
                                        while (dataLength < 0 || cursor < dataLength)
                                        {
                                            // Reads at most MAX_READ_LENGTH at a time and less for
                                            // the last piece. With a length of 25000, the reads
                                            // are 10240, 10240 and 4520 bytes, and Progress goes
                                            // 0.4096, 0.8192, 1.
                                            long mayReadLen = dataLength < 0 || (dataLength - cursor) > MAX_READ_LENGTH ? MAX_READ_LENGTH : (dataLength - cursor);
                                            byte[] buffer = br.ReadBytes((int)mayReadLen);
                                            // An empty read means the stream ended. That is normal
                                            // for an unknown length, but before a declared length
                                            // is reached it throws, and Run catches the exception
                                            // and stores its message in Error.
                                            if (buffer == null || buffer.Length == 0)
                                            {
                                                if (dataLength < 0)
                                                {
                                                    break;
                                                }
                                                throw new EndOfStreamException("response ended before Content-Length was reached");
                                            }
                                            received.Write(buffer, 0, buffer.Length);
                                            cursor += buffer.Length;
                                            if (dataLength > 0)
                                            {
                                                // Progress stays 0 for a reply of unknown length.
                                                Progress = cursor / (float)dataLength;
                                            }
                                        }
                                    } // using br
                                } // using stream
                                mData = received.ToArray();
                            }
                        }
                    }
                    else
                    {
                        // A HEAD reply has no body, so only Code and ContentLength are kept.
                        response.Close();
                    }

                }

            }
            catch (WebException ex)
            {
                UnityEngine.Debug.Log("on HttpResponse WebException :" + mUrl + " " + ex.Message);
                Error = ex.Message;
                // An error status arrives as a WebException that carries the response, which is
                // closed here.
                if (ex.Response != null)
                {
                    ex.Response.Close();
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("on HttpResponse Exception :" + mUrl + " " + e.Message);
                Error = e.Message;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            IsDown = true;
        }
    } // HttpResponse 
}
