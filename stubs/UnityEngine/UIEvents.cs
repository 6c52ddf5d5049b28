// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.EventSystems
// (PointerEventData, the drag handler interfaces); the engine is not available here. Written from
// the callers: listeners are plain delegate lists, and there is no event system that raycasts or
// dispatches: tests call the handler methods themselves with a PointerEventData they fill in.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>What every event shares; Instantiate gives a copy's events no listeners.</summary>
    public abstract class UnityEventBase { }

    /// <summary>A list of parameterless listeners, called in the order they were added.</summary>
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> mCalls = new List<UnityAction>();

        public void AddListener(UnityAction call) { mCalls.Add(call); }

        public void Invoke()
        {
            // A copy, so a listener may add listeners while the event runs.
            foreach (UnityAction call in mCalls.ToArray())
                call();
        }
    }

    /// <summary>A list of one-argument listeners (Slider.SliderEvent, Scrollbar.ScrollEvent).</summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in mCalls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// One pointer event. Unity's constructor takes the EventSystem that raises it; this stand-in
    /// has no event system, so the constructor is parameterless and every property is settable by
    /// whoever plays the event system's part (tests).
    /// </summary>
    public class PointerEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData() { }

        /// <summary>Pointer position in screen space (the same as world space in this stand-in).</summary>
        public Vector2 position { get; set; }
        /// <summary>Movement since the previous event.</summary>
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
