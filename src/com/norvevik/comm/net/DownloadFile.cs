/*
 * Downloads one URL to a local file on a background thread, resuming from whatever bytes the file
 * already holds. Start opens or creates the file, takes its length as the bytes done, gets the
 * total size from a cached GetFileSize result or a HEAD request, and asks the server for the
 * remaining range. The thread updates Progress, Error and IsDown, which the caller polls or waits
 * on by yielding the object in a coroutine. Close asks the loop to stop before the next chunk, and
 * a proxy set by SetProxy or the constructor applies to the download request.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

namespace com.norvevik.comm.net
{
    //文件下载器
    public class DownloadFile : IEnumerator
    {
        /// <summary>
        /// Close writes this and the download loop on the worker thread reads it, checking once per
        /// chunk.
        /// </summary>
        protected bool isStop = false;
        /// <summary>
        /// Holds the last worker started by Start or GetFileSize; each new start replaces the
        /// reference.
        /// </summary>
        protected Thread thread;
        /// <summary>
        /// Start sets this and no code in this class clears it, so each instance runs Start only
        /// once and later calls return false.
        /// </summary>
        protected bool isStarted = false;
        public string filePath { get; private set; }

        protected string m_url;
        protected string m_host = null;
        protected int m_port = 0;

        public DownloadFile(string url)
        {
            m_url = url;
        }

        public DownloadFile(string url, string host, int port)
        {
            m_url = url;
            m_host = host;
            m_port = port;
            IsDown = false;
        }

        /// <summary>
        /// Returns false without doing anything when this instance has already started. Otherwise
        /// it launches the worker and returns true at once, before any I/O happens.
        /// </summary>
        public virtual bool Start(string _fileDirectory, string _file, string suffix = null)
        {
            Debug.Log("Download:" + m_url);

            if (isStarted)
            {
                Debug.Log("Download:" + m_url + " but this is busy!");
                return false;
            }
            isStarted = true;
            isStop = false;
            thread = new Thread(() =>
            {
                FileStream fs = null;
                //下载的文件大小
                long curLength;
                //文件总大小
                long totalLength;
                try
                {
                    if (!Directory.Exists(_fileDirectory))
                    {
                        Directory.CreateDirectory(_fileDirectory);
                    }
                    if (string.IsNullOrEmpty(_file))
                    {//自动取文件名
                        // With no file name given, the part after the URL's last '/' is used and
                        // suffix is appended. For example, a URL ending in /a.zip with suffix
                        // ".tmp" saves to <dir>/a.zip.tmp, while a null suffix adds nothing.
                        _file = m_url.Substring(m_url.LastIndexOf('/') + 1);
                    }
                    filePath = _fileDirectory + "/" + _file + suffix;
                    // OpenOrCreate keeps existing bytes, so their count becomes the resume point.
                    fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write);
                    curLength = fs.Length;
                    // A fileSize of -1 means GetFileSize cached no size, so a HEAD request is made
                    // here. A missing Content-Length comes back as -1 and is rejected below.
                    totalLength = fileSize == -1 ? GetLength(m_url) : fileSize;
                    if (totalLength < 0)
                    {
                        throw new WebException("No Content-Length for " + m_url);
                    }
                }
                catch (System.Exception e)
                {
                    // A failed folder, file or size request, or a size the server does not give,
                    // ends the download with Error set.
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                    Error = e.ToString();
                    IsDown = true;
                    return;
                }
                // When the file already holds at least the total size, nothing is requested and
                // the download is reported done at once.
                if (curLength < totalLength)
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_url);
                    //使用代理
                    if (!string.IsNullOrEmpty(m_host))
                    {
                        req.Proxy = new WebProxy(m_host, m_port);
                    }

                    // Asks only for the bytes after those already saved, and they are written from
                    // that offset. A server that ignores the range sends the whole file, which is
                    // written from the start.
                    req.AddRange(curLength);
                    // HttpWebRequest.Timeout is in milliseconds, so this allows about 16.7
                    // minutes.
                    req.Timeout = 1000000;

                    HttpWebResponse rsp = null;
                    try
                    {
                        rsp = (HttpWebResponse)req.GetResponse();
                        if (rsp.StatusCode != HttpStatusCode.PartialContent)
                        {
                            curLength = 0;
                            fs.SetLength(0);
                        }
                        fs.Seek(curLength, SeekOrigin.Begin);
                        Stream strm = rsp.GetResponseStream();

                        //块下载
                        byte[] bytes = new byte[1024 * 32];
                        int readLen = strm.Read(bytes, 0, bytes.Length);
                        while (readLen > 0)
                        {
                            //文件没有关闭下载继续
                            if (isStop)
                            {
                                // Stopping keeps the bytes written so far, so a later download to
                                // the same file resumes from there.
                                break;
                            }
                            //将内容再写入本地文件中
                            fs.Write(bytes, 0, readLen);
                            curLength += readLen;
                            // For example, resuming at 40000 of 100000 bytes, one 32768-byte chunk
                            // brings Progress to 0.72768.
                            Progress = (float)curLength / totalLength;
                            //写入到文件
                            fs.Flush();
                            //直到读完
                            readLen = strm.Read(bytes, 0, bytes.Length);
                        }
                        Progress = (float)curLength / totalLength;
                        strm.Close();
                        strm.Dispose();
                        fs.Close();
                        fs.Dispose();
                    }
                    catch (System.Exception e)
                    {
                        // On a request or transfer failure the partial file is deleted, so the
                        // next attempt starts from zero; a failed delete is added to the message.
                        if (rsp != null)
                        {
                            rsp.Close();
                        }
                        fs.Close();
                        fs.Dispose();
                        string msg = e.ToString();
                        try
                        {
                            File.Delete(filePath);
                        }
                        catch (System.Exception e1)
                        {
                            msg += " " + e1.ToString();
                        }
                        Error = msg;
                    }
                }
                else
                {
                    Progress = (float)curLength / totalLength;
                    fs.Close();
                    fs.Dispose();
                }
                // Reached after success, a stop or a transfer failure; the setup failures above
                // already set IsDown and returned.
                IsDown = true;
            });
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        public void Close()
        {
            isStop = true;
        }

        /// <summary>
        /// Sends a HEAD request and returns Content-Length, which is -1 when the server omits it;
        /// exceptions propagate to the caller.
        /// </summary>
        protected long GetLength(string _fileUrl)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(_fileUrl);
            req.Method = "HEAD";
            HttpWebResponse rsp = (HttpWebResponse)req.GetResponse();
            long totalLength = rsp.ContentLength;
            rsp.Close();
            return totalLength;
        }

        /// <summary>
        /// Cached total size, where -1 means unknown. GetFileSize fills it, and Start reads it
        /// instead of making a HEAD request.
        /// </summary>
        protected long fileSize = -1;

        /// <summary>
        /// The size is cached after the first lookup. The callback runs at once when the size is
        /// cached, otherwise on a background thread. A failed lookup gives the callback -1.
        /// </summary>
        private void GetFileSize(string _url, System.Action<string, long> callback = null)
        {
            if (fileSize > -1)
            {
                if (callback != null)
                {
                    callback(_url, fileSize);
                }
            }
            else
            {
                thread = new Thread(() =>
                {
                    try
                    {
                        fileSize = GetLength(_url);
                    }
                    catch (System.Exception)
                    {
                        fileSize = -1;
                    }
                    if (callback != null)
                    {
                        callback(_url, fileSize);
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Looks up the size of the URL given to the constructor.
        /// </summary>
        public void GetFileSize(System.Action<string, long> callback = null)
        {
            GetFileSize(m_url, callback);
        }

        /// <summary>
        /// Returns this so the call can be chained. Start uses the proxy for the download request
        /// only when host is non-empty; the HEAD size request does not use it.
        /// </summary>
        public DownloadFile SetProxy(string host, int port)
        {
            m_host = host;
            m_port = port;
            IsDown = false;
            return this;
        }

        public object Current
        {
            get { return null; }
        }

        public string Error
        {
            get;
            protected set;
        }

        public bool IsDown
        {
            get;
            protected set;
        }

        public float Progress
        {
            get;
            protected set;
        }

        /// <summary>
        /// Keeps a coroutine waiting until the worker sets IsDown.
        /// </summary>
        public bool MoveNext()
        {
            return !IsDown;
        }

        public void Reset()
        {
        }
    }
}
