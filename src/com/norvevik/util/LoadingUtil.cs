/*
 * Shows and hides a loading overlay placed under each scene's root. A timed Show hides it again
 * after a delay and then fires a callback. Unity log messages can also be copied into a "logcat"
 * Text on the same root. SetLoadingNode must run for a scene before Show or Hide, because _Init is
 * what sets mLoading and mLoadingBg; the static methods skip only when Instance is null. All
 * timing uses one Invoke named "_OnOverTime", which Hide and every timed Show cancel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using StringBuilder = System.Text.StringBuilder;

namespace com.norvevik.util
{
    public class LoadingUtil : MonoBehaviour{
        [LuaInterface.NoToLuaAttribute]
        public static LoadingUtil Instance;
        [LuaInterface.NoToLuaAttribute]
        public GameObject LoadingPrefab;

        private Transform mLoadingNode;
        private GameObject mLoading;
        private Image mLoadingBg;
        private bool bDebug = false;
        UnityAction onOverTimeCallback;
        private Text mLogcat;

        void Awake()
        {
            Instance = this;
        }

        void OpenDebug()
        {
            // The bDebug guard keeps HandleLogcat registered at most once, so a message is never
            // appended twice.
            if (bDebug)
                return;
            bDebug = true;
            Application.logMessageReceived += HandleLogcat;
        }

        void CloseDebug()
        {
            if (!bDebug)
                return;
            bDebug = false;
            Application.logMessageReceived -= HandleLogcat;
        }

        void CleanDebug()
        {
            if (mLogcat != null)
                mLogcat.text = string.Empty;
        }

        void SwitchDebug()
        {
            if (bDebug)
                CloseDebug();
            else
                OpenDebug();
        }

        void _Init(Transform trf)
        {
            mLoading = null;
            // A "loading" child already under the node is reused; otherwise the prefab is
            // instantiated. Either way it is reparented, reset to zero position and unit scale,
            // then hidden.
            Transform loading = mLoadingNode.FindChild("loading");
            if (loading != null)
                mLoading = loading.gameObject;
            if (mLoading == null)
                mLoading = GameObject.Instantiate(LoadingPrefab) as GameObject;
            mLoading.transform.SetParent(mLoadingNode);
            mLoading.transform.localPosition = Vector3.zero;
            mLoading.transform.localScale = Vector3.one;
            // The overlay root's own Image acts as the background that bShowBg switches on and
            // off.
            mLoadingBg = mLoading.GetComponent<Image>();
            mLoading.SetActive(false);
        }

        void _Show(bool bShowBg)
        {
            mLoading.SetActive(true);
            mLoadingBg.enabled = bShowBg;
        }

        void _Show(float overtime, UnityAction callback, bool bShowBg)
        {
            mLoading.SetActive(true);
            mLoadingBg.enabled = bShowBg;
            onOverTimeCallback = callback;
            // An earlier timed Show's pending timer is cancelled, so it cannot hide this overlay early.
            CancelInvoke("_OnOverTime");
            // With overtime 0 or less, no timer is set: the overlay stays until Hide, and this
            // callback is not run. Trace: Show(5, cb) followed by Hide two seconds later cancels
            // the timer, so cb never runs.
            if (overtime > 0)
            {
                Invoke("_OnOverTime", overtime);
            }
        }

        void _OnOverTime()
        {
            mLoading.SetActive(false);
            if (null != onOverTimeCallback)
            {
                onOverTimeCallback();
            }
            // Cleared after the call so each timed Show runs its callback at most once.
            onOverTimeCallback = null;
        }

        void _Hide()
        {
            mLoading.SetActive(false);
            CancelInvoke("_OnOverTime");
        }

        public static void Show(bool bShowBg=false)
        {
            if(Instance != null)
            {
                Instance._Show(bShowBg);
            }
        }

        public static void Hide()
        {
            if (Instance != null)
            {
                Instance._Hide();
            }
        }

        public static void Show(float overtime, UnityAction callback, bool bShowBg = false)
        {
            if (Instance != null)
            {
                Instance._Show(overtime, callback, bShowBg);
            }
        }

        public static bool IsShowed
        {
            get
            {
                // Before SetLoadingNode has created the overlay, mLoading is null, so this reports
                // true whenever the component's object is active.
                return (Instance != null && Instance.gameObject.activeSelf && (Instance.mLoading == null || Instance.mLoading.activeSelf));
            }
        }

        public static void SetLoadingNode(Transform trf)
        {
            if (Instance != null)
            {
                // The "loading_node" child is used only if active in the hierarchy; otherwise the
                // root hosts the overlay.
                Transform loadingNode = trf.Find("loading_node");
                if (loadingNode != null && loadingNode.gameObject.activeInHierarchy)
                {
                    Instance.mLoadingNode = loadingNode;
                }
                else
                {
                    Instance.mLoadingNode = trf;
                }
                Instance._Init(trf);

                // Reset on every scene so log text never goes to a Text from a previous root.
                Instance.mLogcat = null;
                Transform logcat = trf.Find("logcat");
                if(logcat != null)
                {
                    Instance.mLogcat = logcat.GetComponent<Text>();
                }
            }
        }

        void HandleLogcat(string msg, string stacktrace, LogType type)
        {
            if (mLogcat != null)
            {
                // Once the text's preferred height exceeds 730, it is emptied before the new line
                // is added. The stacktrace and type arguments are ignored.
                if (mLogcat.preferredHeight > 730)
                    mLogcat.text = string.Empty;
                mLogcat.text += msg + "\n";
            }
        }
    }
}
