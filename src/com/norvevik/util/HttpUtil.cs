/*
 * Runs the request coroutines (Get, Post, DownLoad) of one iHttp implementation on the scene
 * instance and passes each result to the caller's delegate. Results come either as a string or as
 * a byte buffer with a size. Instance is assigned in Awake, and every method starts its coroutine
 * on it, so requests need that Awake to have run.
 */
using UnityEngine;
using com.norvevik.comm;
using System.Collections.Generic;
using LitJson;
using com.norvevik.comm.net;

namespace com.norvevik.util
{
    public class HttpUtil : MonoBehaviour{
        static HttpUtil Instance;

        /// <summary>
        /// HttpImp is created by the static initializer, so it exists before any Awake; Ready
        /// reports only that Awake has run.
        /// </summary>
        static iHttp HttpImp = new HttpAndroid();
        public static bool Ready { get; private set; }

        void Awake()
        {
            Instance = this;

            Ready = true;
        }
        public delegate void HttpDelegateBoolString(bool ok, string res);

        [LuaInterface.LuaByteBufferAttribute]
        public delegate void HttpDelegateBoolBytesInt(bool ok, byte[] res, int size);

        public static void Get(string url, HttpDelegateBoolString callback){
            // The lambda only adapts iHttp's callback type to the public delegate; ok and res
            // reach the caller unchanged.
            Instance.StartCoroutine(HttpImp.Get(url, (bool ok, string res) => {
                callback(ok, res);
            }));
        }

        public static void Get(string url, HttpDelegateBoolBytesInt callback){
            Instance.StartCoroutine(HttpImp.Get(url, (bool ok, byte[] res, int size) => {
                callback(ok, res, size);
            }));
        }

        public static void Post(string url, Dictionary<string, string> data, HttpDelegateBoolString callback){
            Instance.StartCoroutine(HttpImp.Post(url, data, (bool ok, string res) => {
                callback(ok, res);
            }));
        }

        public static void Post(string url, Dictionary<string, string> data, HttpDelegateBoolBytesInt callback){
            Instance.StartCoroutine(HttpImp.Post(url, data, (bool ok, byte[] res, int size) => {
                callback(ok, res, size);
            }));
        }

        public static void DownLoad(string url, string saveDir, string saveFileName, string suffix, HttpDelegateBoolString callback){
            Instance.StartCoroutine(HttpImp.DownLoad(url, saveDir, saveFileName, suffix, (bool ok, string res) => {
                callback(ok, res);
            }));
        }
        public static void DownLoad(string url, string saveDir, HttpDelegateBoolString callback)
        {
            // This shorter overload passes null for the file name and suffix, leaving whatever
            // happens to them to HttpImp.DownLoad.
            Instance.StartCoroutine(HttpImp.DownLoad(url, saveDir, null, null, (bool ok, string res) => {
                callback(ok, res);
            }));
        }
    }
}
