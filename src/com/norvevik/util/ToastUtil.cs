using UnityEngine;
using System.Collections.Generic;
using com.norvevik.ui.entity;

namespace com.norvevik.util
{
    /// <summary>
    /// Keeps one Toast and a FIFO queue of messages: a message shown while another is up waits
    /// until that one hides.
    /// </summary>
    public class ToastUtil : MonoBehaviour, IToastEvent
    {
        [LuaInterface.NoToLuaAttribute]
        public static ToastUtil Instance;
        [LuaInterface.NoToLuaAttribute]
        public GameObject ToastPrefab;

        private Transform mToastNode;
        private Toast mToast;
        private bool mShowing = false;
        private Queue<string> mQueue = new Queue<string>();

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Reuses a "toast" child under the scene root or the toast node, else the previous scene's
        /// toast, before instantiating the prefab.
        /// </summary>
        void _Init(Transform trf)
        {
            Transform t = trf.FindChild("toast");
            if (t == null)
                t = mToastNode.FindChild("toast");
            if (t == null && mToast != null)
                t = mToast.transform;
            GameObject go = (t != null) ? t.gameObject : GameObject.Instantiate(ToastPrefab) as GameObject;
            go.transform.SetParent(mToastNode);
            Toast toast = go.GetComponent<Toast>();
            if (toast != mToast)
            {
                mToast = toast;
                mShowing = false;
                go.SetActive(false);
                if (mToast != null)
                    mToast.SetOnToastEventListener(this);
            }
            _ShowNext();
        }

        void _ShowNext()
        {
            if (mShowing || mToast == null || mQueue.Count == 0)
                return;
            mShowing = true;
            mToast.Show(mQueue.Dequeue());
        }

        /// <summary>Prefers an active "toast_node" child and falls back to the given root.</summary>
        [LuaInterface.NoToLuaAttribute]
        public static void SetToastNode(Transform trf)
        {
            if (Instance != null)
            {
                Transform toastNode = trf.Find("toast_node");
                if (toastNode != null && toastNode.gameObject.activeInHierarchy)
                    Instance.mToastNode = toastNode;
                else
                    Instance.mToastNode = trf;
                Instance._Init(trf);
            }
        }

        /// <summary>Before a node is set, or while a toast is up, the message waits its turn.</summary>
        public static void Show(string msg)
        {
            if (Instance != null)
            {
                Instance.mQueue.Enqueue(msg);
                Instance._ShowNext();
            }
        }

        [LuaInterface.NoToLuaAttribute]
        public void OnToastShowed(Toast t)
        {
        }

        [LuaInterface.NoToLuaAttribute]
        public void OnToastFilyOut(Toast t)
        {
        }

        [LuaInterface.NoToLuaAttribute]
        public void OnToastHided(Toast t)
        {
            mShowing = false;
            _ShowNext();
        }
    }
}
