using UnityEngine;

namespace com.norvevik.ui.entity
{
    /// <summary>
    /// A check button. Holds only its callback type, which DelegateFactory builds from Lua
    /// functions: it gets the button and its checked state.
    /// </summary>
    public class CheckBotton : MonoBehaviour
    {
        public delegate void CheckBottonDelegate(CheckBotton btn, bool isChecked);
    }
}
