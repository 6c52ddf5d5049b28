/*
 * Wraps Unity's WWW requests as coroutines: each method starts a request, yields until it
 * completes, reports the outcome through a callback, then disposes the request. Get and Post come
 * in text and byte forms, with Post sending the dictionary as form fields, and DownLoad saves the
 * response body under a folder. The caller runs these methods with StartCoroutine, and the
 * callback fires on the main thread after the response arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.norvevik.comm.net
{
    public class HttpBase : iHttp
    {
        /// <summary>
        /// Success means w.error is empty; on failure the error text is passed in place of the
        /// body.
        /// </summary>
        public virtual IEnumerator Get(string url, Action<bool, string> callback)
        {
            WWW w = new WWW(url);
            yield return w;
            if (string.IsNullOrEmpty(w.error))
            {
                callback(true, w.text);
            }
            else
            {
                callback(false, w.error);
            }
            w.Dispose();
            w = null;
        }

        /// <summary>
        /// On failure the error is logged and the callback gets null and 0; on success it gets the
        /// body and its size.
        /// </summary>
        public virtual IEnumerator Get(string url, Action<bool, byte[], int> callback)
        {
            WWW w = new WWW(url);
            yield return w;
            if (string.IsNullOrEmpty(w.error))
            {
                callback(true, w.bytes, w.size);
            }
            else
            {
                Debug.LogError(w.error);
                callback(false, null, 0);
            }
            w.Dispose();
            w = null;
        }

        /// <summary>
        /// Each dictionary entry becomes one form field.
        /// </summary>
        public virtual IEnumerator Post(string url, Dictionary<string, string> data, Action<bool, string> callback)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> postArg in data)
            {
                form.AddField(postArg.Key, postArg.Value);
            }
            WWW w = new WWW(url, form);
            yield return w;
            if (string.IsNullOrEmpty(w.error))
            {
                callback(true, w.text);
            }
            else
            {
                callback(false, w.error);
            }
            w.Dispose();
            w = null;
        }

        /// <summary>
        /// Failure gives the callback null and 0, without logging.
        /// </summary>
        public virtual IEnumerator Post(string url, Dictionary<string, string> data, Action<bool, byte[], int> callback)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> postArg in data)
            {
                form.AddField(postArg.Key, postArg.Value);
            }
            WWW w = new WWW(url, form);
            yield return w;
            if (string.IsNullOrEmpty(w.error))
            {
                callback(true, w.bytes, w.size);
            }
            else
            {
                callback(false, null, 0);
            }
            w.Dispose();
            w = null;
        }

        /// <summary>
        /// Saves the body under saveDir and reports "url|path|name" along with the outcome. For
        /// example, a URL ending in /a.png with suffix ".bak" is saved as a.png.bak. An existing
        /// file is deleted first, and the callback is called even when ok is false.
        /// </summary>
        public virtual IEnumerator DownLoad(string url, string saveDir, string saveFileName = null, string suffix = null, Action<bool, string> callback = null)
        {
            WWW w = new WWW(url);
            yield return w;
            bool ok = string.IsNullOrEmpty(w.error);
            if (saveFileName == null)
            {
                // Backslashes count as '/' only for finding the split point; the name is still cut
                // from the original url.
                int pos = url.Replace("\\", "/").LastIndexOf("/");
                if (pos != -1)
                {
                    saveFileName = url.Substring(pos + 1);
                }
                else
                {
                    ok = false;
                    Debug.Log("DownLoad can not split url last '/' as saveFileName!");
                }
            }

            if (ok && suffix != null)
            {
                saveFileName += suffix;
            }

            string path = saveDir + Path.DirectorySeparatorChar + saveFileName;

            if (ok && !Directory.Exists(saveDir))
            {
                DirectoryInfo res = Directory.CreateDirectory(saveDir);
                if (res == null || !res.Exists)
                {
                    ok = false;
                }
            }
            if (ok && saveFileName != null)
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.WriteAllBytes(path, w.bytes);
            }
            if (callback != null)
            {
                callback(ok, url + "|" + path + "|" + saveFileName);
            }
            w.Dispose();
            w = null;
        }
    }
}
