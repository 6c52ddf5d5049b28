// Stand-in for Unity's UnityEngine.UI widgets (Graphic, Image, Text, Slider, Scrollbar, InputField,
// Button, CanvasScaler) and UnityEngine.RectTransformUtility; the engine is not available here.
// Written from the callers: the widgets hold their state and raise their events as Unity's do, but
// nothing is drawn, laid out, scaled or raycast. Text's preferred size is a plain estimate.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Base of the drawable widgets; only the tint colour is kept.</summary>
    public class Graphic : Behaviour
    {
        private Color mColor = new Color(1f, 1f, 1f, 1f);

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual Color color
        {
            get { return mColor; }
            set { mColor = value; }
        }
    }

    /// <summary>An image. Subclassable: overriding IsRaycastLocationValid narrows the clickable area.</summary>
    public class Image : Graphic
    {
        private Sprite mOverrideSprite;

        public Sprite sprite { get; set; }

        /// <summary>Shown instead of sprite while set; reads back sprite when nothing overrides it.</summary>
        public Sprite overrideSprite
        {
            get { return mOverrideSprite != null ? mOverrideSprite : sprite; }
            set { mOverrideSprite = value; }
        }

        /// <summary>Whether a click at screenPoint hits this image; the whole image by default.</summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return true;
        }
    }

    /// <summary>
    /// A text label. With no font renderer the preferred size is estimated from the characters:
    /// width = fontSize * 0.6 per character of the longest line, height = fontSize * 1.2 per line
    /// (lines split at '\n'; a trailing '\n' starts a new, empty line); empty text measures 0 x 0.
    /// </summary>
    public class Text : Graphic
    {
        private string mText = string.Empty;

        public int fontSize { get; set; } = 14;

        public virtual string text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; }
        }

        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in mText.Split('\n'))
                    longest = System.Math.Max(longest, line.TrimEnd('\r').Length);
                return longest * fontSize * 0.6f;
            }
        }

        public float preferredHeight
        {
            get { return mText.Length == 0 ? 0f : mText.Split('\n').Length * fontSize * 1.2f; }
        }
    }

    /// <summary>What Slider and Scrollbar share (not a Unity type): value clamped to 0..1, and
    /// onValueChanged raised only when value actually changes.</summary>
    public abstract class ClampedValueControl<TEvent> : Behaviour where TEvent : UnityEvent<float>, new()
    {
        private float mValue = 0f;

        public TEvent onValueChanged { get; set; } = new TEvent();

        public float value
        {
            get { return mValue; }
            set
            {
                float v = System.Math.Clamp(value, 0f, 1f);
                if (v == mValue)
                    return;
                mValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>A slider: its value as ClampedValueControl keeps it.</summary>
    public class Slider : ClampedValueControl<Slider.SliderEvent>
    {
        public class SliderEvent : UnityEvent<float> { }
    }

    /// <summary>A scrollbar: value (handle position) as ClampedValueControl keeps it, and size
    /// (handle length) clamped to 0..1.</summary>
    public class Scrollbar : ClampedValueControl<Scrollbar.ScrollEvent>
    {
        public class ScrollEvent : UnityEvent<float> { }

        private float mSize = 0.2f;

        public float size { get { return mSize; } set { mSize = System.Math.Clamp(value, 0f, 1f); } }
    }

    /// <summary>A text entry field; only its text is kept (no keyboard here).</summary>
    public class InputField : Behaviour
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        private string mText = string.Empty;

        public string text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; }
        }
    }

    /// <summary>A button. Nothing clicks it here: whoever plays the user calls onClick.Invoke().</summary>
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>The canvas's scaling settings; kept for the code that reads them, never applied.</summary>
    public class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }
}

namespace UnityEngine
{
    /// <summary>Screen-to-UI conversions. Screen space is world space in this stand-in (no canvas
    /// scaling, no camera projection), so the camera is ignored.</summary>
    public static class RectTransformUtility
    {
        /// <summary>The screen point in rect's local space (relative to its pivot); always true.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }

        /// <summary>The screen point on rect's plane in world space; always true. With no camera (an
        /// overlay canvas) it is the point itself; a camera is taken as orthographic at one world unit
        /// per pixel, the screen's centre at its position.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 c = cam == null ? Vector3.zero : cam.transform.position - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            worldPoint = new Vector3(screenPoint.x + c.x, screenPoint.y + c.y, rect.position.z);
            return true;
        }
    }
}
