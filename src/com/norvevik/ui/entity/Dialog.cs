using UnityEngine;
using UnityEngine.UI;

namespace com.norvevik.ui.entity
{
    /// <summary>
    /// The one dialog window: shows a DialogInfo and tells its listener when it shows and closes.
    /// A clicked button runs its callback, then closes the dialog.
    /// </summary>
    public class Dialog : MonoBehaviour
    {
        public Text title;
        public Text context;
        public Button positive;
        public Button negative;
        public Button close;

        private DialogInfo mInfo;
        private OnDialogEvent mListener;

        /// <summary>The info showing now; null while no dialog is up.</summary>
        public DialogInfo CurrentDialogInfo
        {
            get { return mInfo; }
        }

        void Awake()
        {
            if (positive != null)
                positive.onClick.AddListener(OnPositiveClicked);
            if (negative != null)
                negative.onClick.AddListener(OnNegativeClicked);
            if (close != null)
                close.onClick.AddListener(OnCloseClicked);
        }

        public void SetOnDialogEventListener(OnDialogEvent listener)
        {
            mListener = listener;
        }

        /// <summary>Refused (false) while another info is up; else shows info and returns true.</summary>
        public bool Show(DialogInfo info)
        {
            if (mInfo != null)
                return false;
            ShowImmediately(info);
            return true;
        }

        /// <summary>Shows info in place of whatever is up.</summary>
        public void ShowImmediately(DialogInfo info)
        {
            mInfo = info;
            // Active first, so the button labels (found among active children) can be set.
            gameObject.SetActive(true);
            if (title != null)
                title.text = info.title;
            if (context != null)
                context.text = info.context;
            SetButton(positive, info.positive);
            SetButton(negative, info.negative);
            if (close != null)
                close.gameObject.SetActive(info.enableClose);
            if (mListener != null)
                mListener.OnDialogShowed();
        }

        /// <summary>
        /// Closes the info showing (false when none is). The dialog stops counting as showing
        /// first, then asks its listener: true means the next info now shows here, so it stays up;
        /// else it hides.
        /// </summary>
        public bool Close()
        {
            if (mInfo == null)
                return false;
            mInfo = null;
            Hide();
            return true;
        }

        void Hide()
        {
            bool replaced = mListener != null && mListener.OnDialogHided();
            if (!replaced)
                gameObject.SetActive(false);
        }

        static void SetButton(Button button, string label)
        {
            if (button == null)
                return;
            bool show = !string.IsNullOrEmpty(label);
            button.gameObject.SetActive(show);
            Text text = button.GetComponentInChildren<Text>();
            if (show && text != null)
                text.text = label;
        }

        void OnPositiveClicked()
        {
            Clicked(mInfo != null ? mInfo.OnDialogPositiveClicked : null);
        }

        void OnNegativeClicked()
        {
            Clicked(mInfo != null ? mInfo.OnDialogNegativeClicked : null);
        }

        void OnCloseClicked()
        {
            Close();
        }

        void Clicked(UnityEngine.Events.UnityAction callback)
        {
            if (mInfo == null)
                return;
            // The clicked info is answered: it stops showing before its callback runs, so a dialog
            // the callback opens shows at once and the answered one is never queued again.
            mInfo = null;
            if (callback != null)
                callback();
            if (mInfo == null)
                Hide();
        }
    }
}
