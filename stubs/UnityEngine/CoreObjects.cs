// Stand-in for Unity's engine object model (engine not available here): Object with Unity's "fake
// null" (a destroyed Object compares == null), GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform. Written from the callers. Every GameObject lives in one scene that
// EngineHost runs (see CoreEngine.cs for the life cycle, coroutines, Invoke and Destroy timing).
// Positions: world position = parent's position + parent's lossy scale * localPosition; rotation
// is not modelled. RectTransform has no anchors: anchoredPosition is localPosition's x and y.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string mName = string.Empty;
        internal bool destroyed;      // set when the engine has destroyed it: it then compares == null
        internal bool destroyQueued;  // Destroy was called, the engine carries it out later

        public virtual string name { get { return mName; } set { mName = value; } }

        public static Object Instantiate(Object original) { return Engine.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

        /// <summary>Destroyed at the end of this frame (between frames: when the next frame starts).</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>No scene is ever loaded here, so nothing is unloaded either: a no-op.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        private static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xa = Alive(x), ya = Alive(y);
            return xa && ya ? ReferenceEquals(x, y) : xa == ya;
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;

        public GameObject(string name) : this(name, null) { }

        /// <summary>A RectTransform among the types becomes the object's transform; the others are added in order.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.Exists(components, t => t != null && typeof(RectTransform).IsAssignableFrom(t));
            mTransform = rect ? new RectTransform() : new Transform();
            mTransform.go = this;
            this.components.Add(mTransform);
            Engine.objects.Add(this);
            if (components == null) return;
            foreach (Type t in components)
                if (t != null && !typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        /// <summary>For Instantiate: a copy around an already copied transform.</summary>
        internal GameObject(string name, Transform transform, bool activeSelf)
        {
            this.name = name;
            mTransform = transform;
            transform.go = this;
            mActiveSelf = activeSelf;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return mTransform; } }
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = mTransform.mParent;
                return mActiveSelf && (ReferenceEquals(parent, null) || parent.go.activeInHierarchy);
            }
        }

        /// <summary>Awake (first time), OnEnable or OnDisable run at once on the behaviours whose state changes.</summary>
        public void SetActive(bool value)
        {
            if (mActiveSelf == value || destroyed) return;
            mActiveSelf = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>On an active object a MonoBehaviour gets Awake then OnEnable before this returns.
        /// Adding a RectTransform turns the transform into one (parent, children and position kept).</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asked for a type that is not a concrete Component: " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (typeof(RectTransform).IsAssignableFrom(componentType) && !(mTransform is RectTransform))
                    ReplaceTransform(new RectTransform());
                return mTransform;
            }
            Component c;
            try { c = (Component)Activator.CreateInstance(componentType, true); }
            catch (System.Reflection.TargetInvocationException e) { Engine.Report(e.InnerException); return null; }
            c.go = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Engine.behaviours.Add(mb);
                Engine.Sync(mb);
            }
            return c;
        }

        private void ReplaceTransform(Transform fresh)
        {
            Transform old = mTransform;
            fresh.go = this;
            fresh.mLocalPosition = old.mLocalPosition;
            fresh.mLocalScale = old.mLocalScale;
            fresh.mParent = old.mParent;
            if (!ReferenceEquals(old.mParent, null))
                old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = fresh;
            fresh.mChildren.AddRange(old.mChildren);
            foreach (Transform child in fresh.mChildren) child.mParent = fresh;
            old.mChildren.Clear();
            old.destroyed = true;
            components[components.IndexOf(old)] = fresh;
            mTransform = fresh;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default(T);
        }

        /// <summary>The first T on this object or an active descendant (depth first); inactive objects are skipped.</summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>This object's first, then its active descendants depth first, in child order
        /// (inactive objects and what is under them are skipped).</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) found.Add(t);
            foreach (Transform child in go.mTransform.mChildren)
                Collect(child.go, found);
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null); }

        /// <summary>Calls methodName (any access level) on every MonoBehaviour of this object, with value
        /// when the method takes one parameter; logs an error when no component has it.</summary>
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value); }

        /// <summary>An active object with that name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }

        /// <summary>A component's name is its GameObject's.</summary>
        public override string name
        {
            get { return go == null ? base.name : go.name; }
            set { if (go == null) base.name = value; else go.name = value; }
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        /// <summary>Every T on this component's object, in the order they were added.</summary>
        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in go.components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        /// <summary>On a MonoBehaviour, a change runs OnEnable/OnDisable at once (when its object is active).</summary>
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && go != null) Engine.Sync(mb);
            }
        }
    }

    /// <summary>
    /// Base of scripts. Unity's messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
    /// OnDestroy, OnApplicationPause, OnApplicationQuit) are found by name on the script's own type,
    /// at any access level; the engine calls them (see CoreEngine.cs).
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;   // Awake has run
        internal bool on;       // OnEnable has run, OnDisable not since
        internal bool started;  // Start has run

        /// <summary>Runs the routine up to its first yield at once; null (and an error logged) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        /// <summary>Calls the parameterless method after time seconds of game time (also when disabled or inactive).</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
    }

    public class Transform : Component
    {
        internal Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Vector3 mLocalScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        /// <summary>Moves this transform under parent (null: to the top), last among its children.
        /// worldPositionStays keeps the world position and scale; false keeps the local ones.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == null) parent = null;  // a destroyed parent counts as none
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("SetParent: " + name + " cannot become a child of its own descendant " + parent.name);
                return;
            }
            Vector3 world = position, worldScale = lossyScale;
            if (!ReferenceEquals(mParent, null)) mParent.mChildren.Remove(this);
            mParent = parent;
            if (parent != null) parent.mChildren.Add(this);
            if (worldPositionStays)
            {
                mLocalScale = Divide(worldScale, parent == null ? Vector3.one : parent.lossyScale);
                position = world;
            }
            Engine.SyncTree(go);
        }

        /// <summary>True for this transform itself and for every descendant of other.</summary>
        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.mParent)
                if (ReferenceEquals(t, other)) return true;
            return false;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.mParent, null)) t = t.mParent;
                return t;
            }
        }

        /// <summary>The child with that name, inactive ones too; "a/b" walks down one name per step.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.mChildren)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

        public Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        /// <summary>Local point to world: position + lossyScale * point (no rotation).</summary>
        public Vector3 TransformPoint(Vector3 position) { return this.position + Vector3.Scale(lossyScale, position); }

        /// <summary>World point to local: (point - position) / lossyScale (no rotation).</summary>
        public Vector3 InverseTransformPoint(Vector3 position) { return Divide(position - this.position, lossyScale); }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    /// <summary>A UI transform: a size and a pivot. There are no anchors: anchoredPosition is the
    /// local position's x and y, and rect is (-pivot.x * width, -pivot.y * height, width, height)
    /// with sizeDelta as the size.</summary>
    public class RectTransform : Transform
    {
        public delegate void ReapplyDrivenProperties(RectTransform driven);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(mLocalPosition.x, mLocalPosition.y); }
            set { mLocalPosition = new Vector3(value.x, value.y, mLocalPosition.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta, p = pivot;
                return new Rect(-p.x * size.x, -p.y * size.y, size.x, size.y);
            }
        }
    }
}
