using UnityEngine;

namespace com.norvevik.ui.entity
{
    /// <summary>
    /// A group of check buttons. Holds only its callback type, which DelegateFactory builds from
    /// Lua functions: it gets the group and the index of the checked button.
    /// </summary>
    public class CheckBottonGroup : MonoBehaviour
    {
        public delegate void CheckBottonGroupDelegate(CheckBottonGroup group, int index);
    }
}
