/*
 * Keeps one Dialog reused across scenes, plus a first-in, first-out queue of DialogInfo waiting to
 * be shown. SetDialogNode is called with each scene root: it picks the parent node, reuses or
 * creates the dialog through _Init, then tries the oldest queued entry. Show queues requests while
 * no dialog exists. If the dialog refuses a request, Show moves the info currently on screen to
 * the end of the queue and forces the new one up with ShowImmediately. When the dialog reports it
 * was hidden, OnDialogHided shows the next queued entry, so queued dialogs appear one after
 * another.
 */
using UnityEngine;
using com.norvevik.ui.entity;
using System.Collections.Generic;
using StringBuilder = System.Text.StringBuilder;

namespace com.norvevik.util
{
    public class DialogUtil : MonoBehaviour, OnDialogEvent
    {
        public GameObject DialogPrefab;
        private Transform DialogNode;
        /// <summary>
        /// mDialog is static, so the reference outlives any single DialogUtil. mList, by contrast,
        /// belongs to the instance, which is why the static methods reach it through Instance.
        /// </summary>
        private static Dialog mDialog;
        private List<DialogInfo> mList = new List<DialogInfo>();

        static private DialogUtil Instance = null;
        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Reuses a "dialog" child under the scene root or the current DialogNode, else the previous
        /// scene's dialog, before instantiating the prefab, so switching scenes never creates a
        /// second dialog.
        /// </summary>
        void _Init(Transform trf)
        {
            Transform dialog = trf.FindChild("dialog");
            if (dialog == null)
                dialog = DialogNode.FindChild("dialog");
            if (dialog == null && mDialog != null)
                dialog = mDialog.transform;
            if (dialog != null)
            {
                dialog.SetParent(DialogNode);
                mDialog = dialog.GetComponent<Dialog>();
            }
            else
            {
                var dialogObject = GameObject.Instantiate(DialogPrefab) as GameObject;
                dialogObject.transform.SetParent(DialogNode);
                mDialog = dialogObject.GetComponent<Dialog>();
            }

            // The dialog always starts hidden. This object is registered as the dialog's
            // OnDialogEvent listener, the interface that OnDialogShowed and OnDialogHided
            // implement.
            if (mDialog != null)
            {
                mDialog.gameObject.SetActive(false);
                mDialog.SetOnDialogEventListener(this);
            }
        }

        [LuaInterface.NoToLuaAttribute]
        public void OnDialogShowed()
        {
        }

        [LuaInterface.NoToLuaAttribute]
        public bool OnDialogHided()
        {
            // The return value reports whether a queued entry was shown in place of the one just
            // hidden.
            if (mList.Count > 0)
            {
                var info = mList[0];
                mList.RemoveAt(0);
                _Show(info);
                return true;
            }
            return false;

        }

        /// <summary>
        /// Needs _Init to have set mDialog first. A refused entry goes to the back of the queue,
        /// not the front: with A and B queued, a refused A leaves the order B, A.
        /// </summary>
        void TryShowDialog()
        {
            if (mList.Count > 0)
            {
                var info = mList[0];
                mList.RemoveAt(0);
                if (!mDialog.Show(info))
                {
                    _AddInfoToList(info);
                }
            }
        }

        void _Show(DialogInfo info)
        {
            if (mDialog != null)
            {
                mDialog.Show(info);
            }
        }

        void _AddInfoToList(DialogInfo info)
        {
            mList.Add(info);
        }

        public static bool Close()
        {
            if (mDialog != null)
            {
                return mDialog.Close();
            }
            return false;
        }

        public static void SetDialogActive(bool active)
        {
            if (mDialog != null)
            {
                mDialog.gameObject.SetActive(active);
            }
        }

        public static bool GetDialogActive()
        {
            if (mDialog != null)
            {
                return mDialog.gameObject.activeInHierarchy;
            }

            return false;
        }

        public static void Show(DialogInfo info)
        {
            if (info == null)
                return;
            // With no dialog yet, the request waits in the queue until SetDialogNode creates one.
            // This path needs Instance to exist.
            if (mDialog == null)
            {
                Instance._AddInfoToList(info);
            }
            else
            {
                var bShow = mDialog.Show(info);
                // Trace: A is showing and Show(B) is refused. A is appended to the queue and B is
                // shown at once. When B is hidden, OnDialogHided brings A back.
                if (!bShow)
                {
                    Debug.Log("DialogUtil Show but has one window showed");
                    if (mDialog.CurrentDialogInfo != null)
                        Instance._AddInfoToList(mDialog.CurrentDialogInfo);
                    mDialog.ShowImmediately(info);
                }
            }
        }

        [LuaInterface.NoToLuaAttribute]
        public static void SetDialogNode(Transform trf)
        {

            if (Instance != null)
            {
                // The "dialog_node" child is used only if it is active in the hierarchy; otherwise
                // the scene root itself hosts the dialog.
                Transform dialogNode = trf.Find("dialog_node");
                if (dialogNode != null && dialogNode.gameObject.activeInHierarchy)
                {
                    Instance.DialogNode = dialogNode;
                }
                else
                {
                    Instance.DialogNode = trf;
                }
                Instance._Init(trf);
                Instance.TryShowDialog();
            }
        }
        /// <summary>
        /// Drops pending entries only; a dialog already on screen stays.
        /// </summary>
        public static void ClearDialogQueue()
        {
            if (Instance != null)
            {
                Instance.mList.Clear();
            }
        }
    }
}
