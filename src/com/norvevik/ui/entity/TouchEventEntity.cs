using UnityEngine;

namespace com.norvevik.ui.entity
{
    /// <summary>
    /// An object reporting touches. Holds only its callback type, which DelegateFactory builds
    /// from Lua functions: it gets the entity and the touch event code.
    /// </summary>
    public class TouchEventEntity : MonoBehaviour
    {
        public delegate void OnTouchEventEntityDelegate(TouchEventEntity entity, int eventType);
    }
}
