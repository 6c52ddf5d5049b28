using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace com.norvevik.ui.entity
{
    /// <summary>
    /// A short message: Show puts it up, after showTime seconds it flies out (its height scales
    /// to 0 over flyOutTime) and hides; the listener hears each stage.
    /// </summary>
    public class Toast : MonoBehaviour
    {
        public Text text;
        public float showTime = 2.0f;
        public float flyOutTime = 0.3f;

        private IToastEvent mListener;

        public void SetOnToastEventListener(IToastEvent listener)
        {
            mListener = listener;
        }

        public void Show(string msg)
        {
            CancelInvoke("FlyOut");
            if (text != null)
                text.text = msg;
            transform.localScale = Vector3.one;
            gameObject.SetActive(true);
            if (mListener != null)
                mListener.OnToastShowed(this);
            Invoke("FlyOut", showTime);
        }

        void FlyOut()
        {
            if (mListener != null)
                mListener.OnToastFilyOut(this);
            transform.DOScaleY(0.0f, flyOutTime).OnComplete(Hide);
        }

        void Hide()
        {
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
            if (mListener != null)
                mListener.OnToastHided(this);
        }
    }
}
