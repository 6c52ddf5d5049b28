using UnityEngine.Events;

namespace com.norvevik.ui.entity
{
    /// <summary>
    /// What one dialog shows: title, text, the labels of its buttons (a null or empty label hides
    /// that button), whether the close button shows, and the callbacks of the two buttons.
    /// </summary>
    public class DialogInfo
    {
        public string title;
        public string context;
        public string positive;
        public string negative;
        public bool enableClose;
        public UnityAction OnDialogPositiveClicked;
        public UnityAction OnDialogNegativeClicked;
    }
}
