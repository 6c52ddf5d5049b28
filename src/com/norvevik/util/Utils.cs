using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace com.norvevik.util
{
    /// <summary>
    /// Small helpers: frame-polled waits run as coroutines on this object (so calls before Awake
    /// throw, as in HttpUtil), MD5 strings, the Unix timestamp and version comparison.
    /// </summary>
    public class Utils : MonoBehaviour
    {
        static Utils Instance;

        /// <summary>
        /// Returns true while the awaited work is still going on.
        /// </summary>
        public delegate bool AsyncEventCondition();
        public delegate void AsyncEventComplete();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Checks the condition now and then once a frame; complete runs once, as soon as the
        /// condition returns false.
        /// </summary>
        public static void StartAsyncEvent(AsyncEventCondition condition, AsyncEventComplete complete)
        {
            Instance.StartCoroutine(_AsyncEvent(condition, complete));
        }

        static IEnumerator _AsyncEvent(AsyncEventCondition condition, AsyncEventComplete complete)
        {
            while (condition != null && condition())
            {
                yield return null;
            }
            if (complete != null)
            {
                complete();
            }
        }

        /// <summary>
        /// Runs complete after the given number of frames have passed.
        /// </summary>
        public static void StartAsyncWaitForFrame(AsyncEventComplete complete, int frames)
        {
            Instance.StartCoroutine(_AsyncWaitForFrame(complete, frames));
        }

        static IEnumerator _AsyncWaitForFrame(AsyncEventComplete complete, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            if (complete != null)
            {
                complete();
            }
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes, as 32 lowercase hex digits.
        /// </summary>
        public static string Md5(string source)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(source)));
            }
        }

        /// <summary>
        /// MD5 of the file's content, as 32 lowercase hex digits (the form project.manifest holds).
        /// </summary>
        public static string Md5file(string file)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            using (FileStream stream = File.OpenRead(file))
            {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        static string ToHex(byte[] hash)
        {
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long GetTimestamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// 版本比较："1.1.0.2017060301" 这种以点分隔的数字。
        /// Returns -1 when either is not a dotted list of numbers, 0 when equal, 1 when v1 is newer,
        /// 2 when v2 is newer. Parts are compared in order as numbers ("1.10" is newer than "1.9");
        /// a missing part counts as 0, so "1.1" equals "1.1.0".
        /// </summary>
        public static int CompareVersion(string v1, string v2)
        {
            string[] a = SplitVersion(v1);
            string[] b = SplitVersion(v2);
            if (a == null || b == null)
            {
                return -1;
            }
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                string x = i < a.Length ? a[i] : "";
                string y = i < b.Length ? b[i] : "";
                // Without leading zeros, the longer digit string is the bigger number, and digit
                // strings of the same length compare as text; no overflow for long parts.
                int cmp = x.Length != y.Length ? x.Length.CompareTo(y.Length) : string.CompareOrdinal(x, y);
                if (cmp > 0)
                {
                    return 1;
                }
                if (cmp < 0)
                {
                    return 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// The parts without leading zeros ("0" becomes ""), or null if a part is empty or not all
        /// digits.
        /// </summary>
        static string[] SplitVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return null;
            }
            string[] parts = version.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length == 0)
                {
                    return null;
                }
                foreach (char c in parts[i])
                {
                    if (c < '0' || c > '9')
                    {
                        return null;
                    }
                }
                parts[i] = parts[i].TrimStart('0');
            }
            return parts;
        }
    }
}
