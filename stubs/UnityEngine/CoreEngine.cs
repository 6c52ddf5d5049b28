// Stand-in for Unity's engine loop (engine not available here): the life cycle of MonoBehaviours,
// coroutines and their yield instructions, Invoke, Destroy and Instantiate, driven one frame at a
// time by EngineHost (NOT Unity API: the host hook that example/ and tests use). Written from the
// callers and from Unity's documented behaviour.
//
// One frame (EngineHost.Frame): Time advances one fixed step; log messages queued by other threads
// are raised; due Destroys run; Start for behaviours enabled since (an IEnumerator Start runs as a
// coroutine); Update; coroutines waiting on null, WaitForSeconds or a nested IEnumerator; due
// Invokes; LateUpdate; coroutines waiting on WaitForEndOfFrame; due Destroys.
// Awake/OnEnable/OnDisable run at once when a behaviour is added, (de)activated or (dis)abled.
// Destroy(obj) happens at the end of the frame (a call between frames: when the next one starts):
// OnDisable then OnDestroy on each behaviour of the object and its children, then they compare
// == null. A message or coroutine that throws is logged with Debug.LogError and the engine goes
// on; the exception is kept in EngineHost.LastException. Frames, messages and coroutines run on
// the thread that calls EngineHost; only Debug.Log may come from other threads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Resumes the coroutine after LateUpdate of the frame it was yielded in.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Resumes the coroutine once that much game time (Time.time) has passed, at the earliest next frame.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: the handle StartCoroutine returns.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;     // what the innermost routine last yielded
        internal int waitFrame;   // Time.frameCount when it yielded
        internal double waitUntil; // for WaitForSeconds
        internal long waitSeq;    // order of yields, to tell what was yielded during a phase
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        /// <summary>Runs the innermost routine to its next yield; a yielded IEnumerator (not a
        /// YieldInstruction) runs nested, and its end resumes the routine that yielded it.</summary>
        internal void Step()
        {
            while (!done)
            {
                if (stack.Count == 0) { Finish(); return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); Finish(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator && !(y is YieldInstruction)) { stack.Push((IEnumerator)y); continue; }
                wait = y;
                waitFrame = Engine.frameCount;
                waitSeq = ++Engine.waitSeq;
                if (y is WaitForSeconds) waitUntil = Engine.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }

        internal void Finish() { done = true; }
    }

    internal sealed class PendingInvoke
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double due;
        internal bool cancelled;
    }

    /// <summary>The scene and its loop; EngineHost is its public face.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Object> doomed = new List<Object>();
        internal static double time;
        internal static float deltaTime;
        internal static int frameCount;
        internal static long waitSeq;
        internal static Exception lastException;
        internal static bool quitRequested;
        internal static string resourcesPath;
        internal static int mainThread = -1;
        private const double Epsilon = 1e-6;

        private static readonly ConcurrentDictionary<Tuple<Type, string, int>, MethodInfo> methodCache =
            new ConcurrentDictionary<Tuple<Type, string, int>, MethodInfo>();

        // ---- messages -------------------------------------------------------------------------

        /// <summary>The instance method named so with argc parameters, declared on type or a base
        /// below MonoBehaviour, any access level; the most derived declaration wins. Cached.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            return methodCache.GetOrAdd(Tuple.Create(type, name, argc), key =>
            {
                for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == key.Item2 && !m.IsGenericMethodDefinition && m.GetParameters().Length == key.Item3)
                            return m;
                return null;
            });
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        /// <summary>Calls a parameterless Unity message when the script has it.</summary>
        internal static object Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Call(mb, m, new object[0]);
        }

        internal static void Report(Exception e)
        {
            lastException = e;
            Debug.LogError(e.ToString());
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo one = FindMethod(mb.GetType(), name, 1), none = FindMethod(mb.GetType(), name, 0);
                object arg;
                if (one != null && (value != null || none == null) && TryArgument(one.GetParameters()[0].ParameterType, value, out arg))
                    Call(mb, one, new object[] { arg });
                else if (none != null)
                    Call(mb, none, new object[0]);
                else if (one != null)
                    Debug.LogError("SendMessage " + name + ": " + mb.GetType().Name + " cannot take a " + value.GetType().Name);
                else
                    continue;
                received = true;
            }
            if (!received) Debug.LogError("SendMessage(\"" + name + "\"): no script on " + go.name + " has a method by that name");
        }

        private static bool TryArgument(Type type, object value, out object arg)
        {
            arg = value;
            if (value == null) { if (type.IsValueType) arg = Activator.CreateInstance(type); return true; }
            if (type.IsInstanceOfType(value)) return true;
            if (!(value is IConvertible) || !(type.IsPrimitive || type == typeof(string) || type == typeof(decimal))) return false;
            try { arg = Convert.ChangeType(value, type, CultureInfo.InvariantCulture); return true; }
            catch (Exception) { return false; }
        }

        // ---- activation -----------------------------------------------------------------------

        /// <summary>Brings a behaviour's messages up to date with its object's state: Awake the first
        /// time the object is active, then OnEnable/OnDisable when "active and enabled" changes.
        /// Its coroutines stop when its object is inactive.</summary>
        internal static void Sync(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool active = mb.go.activeInHierarchy;
            if (!active) StopCoroutines(mb);
            if (!mb.awoken)
            {
                if (!active) return;
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed) return;
                active = mb.go.activeInHierarchy;
            }
            bool on = active && mb.mEnabled;
            if (on == mb.on) return;
            mb.on = on;
            Send(mb, on ? "OnEnable" : "OnDisable");
        }

        internal static void SyncTree(GameObject root)
        {
            foreach (GameObject go in Tree(root))
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour) Sync((MonoBehaviour)c);
        }

        /// <summary>The object and its descendants, depth first.</summary>
        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++)
                foreach (Transform child in all[i].transform.mChildren)
                    all.Add(child.go);
            return all;
        }

        // ---- coroutines and Invoke ------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine was given a null routine");
                return null;
            }
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: " + mb.name + " is inactive or destroyed, so the coroutine does not run");
                return null;
            }
            Coroutine c = new Coroutine(mb, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Stops every coroutine the behaviour runs.</summary>
        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, mb)) c.Finish();
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (c.waitFrame >= frameCount) return false;
            return !(c.wait is WaitForSeconds) || time + Epsilon >= c.waitUntil;
        }

        /// <summary>Resumes the coroutines whose wait, yielded before this phase began, is over.</summary>
        private static void ResumeCoroutines(bool endOfFrame)
        {
            long mark = waitSeq;
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.waitSeq <= mark && Ready(c, endOfFrame)) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = mb, method = method, due = time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            foreach (PendingInvoke i in invokes)
                if (ReferenceEquals(i.owner, mb) && (method == null || i.method == method)) i.cancelled = true;
            invokes.RemoveAll(i => i.cancelled);
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.OrderBy(i => i.due).ToArray())
            {
                if (i.cancelled || i.due > time + Epsilon) continue;
                i.cancelled = true;
                if (i.owner.destroyed) continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null)
                    Debug.LogError("Invoke(\"" + i.method + "\"): " + i.owner.GetType().Name + " has no parameterless method by that name");
                else
                    Call(i.owner, m, new object[0]);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        // ---- Destroy and Instantiate ----------------------------------------------------------

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || obj.destroyQueued) return;
            obj.destroyQueued = true;
            doomed.Add(obj);
        }

        /// <summary>Carries out the queued Destroys, also those that OnDestroy queues meanwhile.</summary>
        private static void RunDestroys()
        {
            while (doomed.Count > 0)
            {
                Object obj = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = Tree(go);
                List<MonoBehaviour> scripts = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour mb in scripts)
                    if (mb.on && !mb.destroyed) { mb.on = false; Send(mb, "OnDisable"); }
                foreach (MonoBehaviour mb in scripts)
                    if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                Transform parent = go.transform.mParent;
                if (!ReferenceEquals(parent, null)) parent.mChildren.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (Component c in g.components) Forget(c);
                }
            }
            else if (obj is Transform)
            {
                obj.destroyQueued = false;
                Debug.LogError("Destroy: a Transform goes only with its GameObject; destroy the GameObject instead");
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                MonoBehaviour mb = obj as MonoBehaviour;
                if (mb != null && mb.on) { mb.on = false; Send(mb, "OnDisable"); }
                if (mb != null && mb.awoken) Send(mb, "OnDestroy");
                if (c.go != null) c.go.components.Remove(c);
                Forget(c);
            }
            else
                obj.destroyed = true;
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Remove(mb);
            StopCoroutines(mb);
            CancelInvokes(mb, null);
        }

        /// <summary>
        /// Instantiate. A GameObject (or a component's GameObject) is copied with all its children:
        /// the engine's own components (this assembly's types) field by field; scripts are built
        /// new (their field initialisers run) and get the values of their public fields, as Unity
        /// copies serialized fields. References to objects inside the copied tree point to the
        /// copies (also inside arrays and Lists); UnityEvents start without listeners. The copy is a
        /// root named "name(Clone)"; its behaviours get Awake and OnEnable when it is active. Other
        /// Objects are copied shallowly.
        /// </summary>
        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("Instantiate: the original is null or destroyed");
            GameObject source = original is Component ? ((Component)original).go : original as GameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.destroyed = copy.destroyQueued = false;
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component && !(pair.Value is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            SyncTree(root);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform t = (Transform)source.transform.ShallowCopy();
            t.mParent = null;
            t.mChildren = new List<Transform>();
            t.destroyed = t.destroyQueued = false;
            GameObject copy = new GameObject(source.name, t, source.mActiveSelf);
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)c.ShallowCopy();
                cc.go = copy;
                cc.destroyed = cc.destroyQueued = false;
                copy.components.Add(cc);
                map[c] = cc;
                MonoBehaviour mb = cc as MonoBehaviour;
                if (mb != null)
                {
                    mb.mEnabled = ((MonoBehaviour)c).mEnabled;
                    mb.awoken = mb.on = mb.started = false;
                    behaviours.Add(mb);
                }
            }
            foreach (Transform child in source.transform.mChildren)
            {
                GameObject cg = CopyTree(child.go, map);
                cg.transform.mParent = t;
                t.mChildren.Add(cg.transform);
            }
            return copy;
        }

        private static readonly Type[] CoreTypes =
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            bool script = copy is MonoBehaviour;
            for (Type t = copy.GetType(); t != null && Array.IndexOf(CoreTypes, t) < 0; t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
                    if (script && !engineType && !serialized) continue;
                    f.SetValue(copy, Remap(f.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object found;
            if (!ReferenceEquals(obj, null)) return map.TryGetValue(obj, out found) ? found : obj;
            // Listeners added at run time are not copied: the copy gets an empty event.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            Type type = value == null ? null : value.GetType();
            if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- the frame ------------------------------------------------------------------------

        internal static void Frame()
        {
            mainThread = Thread.CurrentThread.ManagedThreadId;
            frameCount++;
            deltaTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;
            time += deltaTime;
            Application.RaiseQueuedLogs();
            RunDestroys();
            MonoBehaviour[] present = behaviours.ToArray();
            foreach (MonoBehaviour mb in present)
            {
                if (mb.destroyed || !mb.on || mb.started) continue;
                mb.started = true;
                IEnumerator routine = Send(mb, "Start") as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine);
            }
            ForEachStarted(present, "Update");
            ResumeCoroutines(false);
            RunInvokes();
            ForEachStarted(present, "LateUpdate");
            ResumeCoroutines(true);
            RunDestroys();
        }

        private static void ForEachStarted(MonoBehaviour[] present, string message)
        {
            foreach (MonoBehaviour mb in present)
                if (!mb.destroyed && mb.on && mb.started) Send(mb, message);
        }

        /// <summary>Sends a message to every behaviour that has had Awake and is not destroyed.</summary>
        internal static void Broadcast(string message, object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.awoken) continue;
                MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
                if (m != null) Call(mb, m, args);
            }
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (Object d in doomed) d.destroyed = true;
            foreach (Coroutine c in coroutines) c.done = true;
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            time = 0;
            deltaTime = 0f;
            frameCount = 0;
            lastException = null;
            quitRequested = false;
        }
    }

    /// <summary>
    /// NOT Unity API: the host hook that example/ and the tests use to play Unity's part.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>
        /// A fresh start: every GameObject is destroyed without messages (they compare == null),
        /// coroutines, Invokes and pending Destroys are dropped, time and frameCount are 0,
        /// targetFrameRate is unset, the quit flag is off, logMessageReceived loses its handlers.
        /// The three folders are created; PlayerPrefs are reloaded from persistentDataPath.
        /// </summary>
        public static void Reset(string streamingAssetsPath, string persistentDataPath, string resourcesPath)
        {
            Engine.mainThread = Thread.CurrentThread.ManagedThreadId;
            Engine.Clear();
            Application.Reset(streamingAssetsPath, persistentDataPath);
            Engine.resourcesPath = resourcesPath;
            foreach (string dir in new[] { streamingAssetsPath, persistentDataPath, resourcesPath })
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            PlayerPrefs.Load();
        }

        /// <summary>The folder Resources.Load reads from.</summary>
        public static string ResourcesPath { get { return Engine.resourcesPath; } }

        /// <summary>Runs one frame on the calling thread.</summary>
        public static void Frame() { Engine.Frame(); }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Checks condition, then runs a frame and sleeps 1 ms (so background work goes on),
        /// until condition is true or maxFrames frames have run; returns condition's last value.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; ; i++)
            {
                if (condition()) return true;
                if (i >= maxFrames) return false;
                Frame();
                Thread.Sleep(1);
            }
        }

        /// <summary>OnApplicationPause(paused) to every live behaviour (that has had Awake).</summary>
        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", new object[] { paused }); }

        /// <summary>OnApplicationQuit to every live behaviour (that has had Awake), then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", new object[0]);
            PlayerPrefs.Save();
        }

        /// <summary>Whether Application.Quit was called since the last Reset.</summary>
        public static bool QuitRequested { get { return Engine.quitRequested; } }

        /// <summary>The last exception a message, coroutine or Invoke threw (the engine logged it and
        /// went on); settable, e.g. to null before a step.</summary>
        public static Exception LastException
        {
            get { return Engine.lastException; }
            set { Engine.lastException = value; }
        }
    }
}
