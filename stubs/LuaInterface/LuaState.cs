// Stand-in for the ToLua runtime (namespace LuaInterface) over NLua 1.7.9: LuaState, one Lua VM.
// Chunks and modules are read through LuaFileUtils.Instance.ReadFile; Lua's own require finds
// "a.b" as "a/b.lua" through a searcher that follows package.preload in package.searchers (the
// path-based searchers are removed). Lua's print goes to Debug.Log. Every call into Lua is a
// protected call whose error becomes a LuaException with Lua's message.
using System;
using System.Collections.Generic;
using System.Text;
using KeraLua;

namespace LuaInterface
{
    public class LuaState : IDisposable
    {
        internal NLua.Lua lua;
        bool closed;
        NLua.LuaFunction getPath, setPath;
        readonly Dictionary<(IntPtr func, IntPtr self, bool withSelf), LuaDelegate> delegates =
            new Dictionary<(IntPtr, IntPtr, bool), LuaDelegate>();
        readonly List<LuaBaseRef> pendingDispose = new List<LuaBaseRef>();

        // Kept in a static field so the native side's pointer to it stays valid.
        static readonly KeraLua.LuaFunction fileLoader = LoadModuleFile;
        static readonly KeraLua.LuaFunction printer = Print;

        const string InitChunk = @"
            local load, log = __luafile_load, __lua_print
            __luafile_load, __lua_print = nil, nil
            print = function(...)
                local t = table.pack(...)
                for i = 1, t.n do t[i] = tostring(t[i]) end
                log(table.concat(t, '\t', 1, t.n))
            end
            -- package.preload, then the files of LuaFileUtils; no other search path
            package.searchers = { package.searchers[1], function(name)
                local f, extra = load(name)
                if f == false then error(extra, 0) end
                if f then return f, extra end
                return extra
            end }
            local function getpath(p)
                local v = _G
                for k in string.gmatch(p, '[^%.]+') do
                    if v == nil then return nil end
                    v = v[k]
                end
                return v
            end
            local function setpath(p, value)
                local t, last = _G, nil
                for k in string.gmatch(p, '[^%.]+') do
                    if last then t = t[last] end
                    last = k
                end
                t[last] = value
            end
            return getpath, setpath";

        public LuaState()
        {
            lua = new NLua.Lua();
            lua.State.Encoding = Encoding.UTF8;
            lua.State.PushCFunction(fileLoader);
            lua.State.SetGlobal("__luafile_load");
            lua.State.PushCFunction(printer);
            lua.State.SetGlobal("__lua_print");
            object[] r = Run(Encoding.UTF8.GetBytes(InitChunk), "LuaState", false);
            getPath = (NLua.LuaFunction)((LuaFunction)r[0]).obj;
            setPath = (NLua.LuaFunction)((LuaFunction)r[1]).obj;
        }

        internal bool IsClosed { get { return closed; } }

        public void DoString(string chunk, string chunkName = "cs")
        {
            Run(Encoding.UTF8.GetBytes(chunk), chunkName, false);
        }

        /// <summary>Runs a file read through LuaFileUtils.Instance.ReadFile, named after it in Lua's messages.</summary>
        public void DoFile(string fileName)
        {
            byte[] bytes = LuaFileUtils.Instance == null ? null : LuaFileUtils.Instance.ReadFile(fileName);
            if (bytes == null)
            {
                throw new LuaException("cannot open " + fileName);
            }
            Run(bytes, fileName, false);
        }

        /// <summary>Lua's own require(fileName): the module's value and its Lua type; errors (a missing module too) throw.</summary>
        public void Require(string fileName, out object val, out LuaTypes lt)
        {
            KeraLua.Lua L = State();
            int top = L.GetTop();
            L.GetGlobal("require");
            L.PushString(fileName);
            object[] r = Invoke(top, 1, false, out lt);
            val = r == null ? null : r[0];
        }

        /// <summary>The function at a (dotted) global path, or null; a miss is logged when beLogMiss.</summary>
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            LuaFunction f = this[name] as LuaFunction;
            if (f == null && beLogMiss)
            {
                UnityEngine.Debug.LogWarning("GetFunction: no Lua function at " + name);
            }
            return f;
        }

        /// <summary>A global by dotted path ("Config.X"); tables and functions come back as LuaTable/LuaFunction.</summary>
        public object this[string fullPath]
        {
            get
            {
                object[] r = CallFunction(getPath, new object[] { fullPath }, true);
                return r == null ? null : r[0];
            }
            set { CallFunction(setPath, new object[] { fullPath, value }, true); }
        }

        /// <summary>Runs lua_gc; a full collection also releases what DelayDispose queued.</summary>
        public int LuaGC(LuaGCOptions what, int data = 0)
        {
            if (what == LuaGCOptions.LUA_GCCOLLECT)
            {
                Collect();
            }
            return State().GarbageCollector((LuaGC)(int)what, data);
        }

        // ---- delegate cache, keyed by the Lua function's (and self's) identity in the VM ----

        public LuaDelegate GetLuaDelegate(LuaFunction func)
        {
            LuaDelegate d;
            return delegates.TryGetValue(Key(func, null, false), out d) ? d : null;
        }

        public LuaDelegate GetLuaDelegate(LuaFunction func, LuaTable self)
        {
            LuaDelegate d;
            return delegates.TryGetValue(Key(func, self, true), out d) ? d : null;
        }

        public void AddLuaDelegate(LuaDelegate target, LuaFunction func)
        {
            delegates[Key(func, null, false)] = target;
        }

        public void AddLuaDelegate(LuaDelegate target, LuaFunction func, LuaTable self)
        {
            delegates[Key(func, self, true)] = target;
        }

        static (IntPtr, IntPtr, bool) Key(LuaFunction func, LuaTable self, bool withSelf)
        {
            return (func.id, (object)self == null ? IntPtr.Zero : self.id, withSelf);
        }

        /// <summary>Queues br for release at the next full collection (LuaGC) or when the state closes.</summary>
        public void DelayDispose(LuaBaseRef br)
        {
            if ((object)br != null)
            {
                pendingDispose.Add(br);
            }
        }

        /// <summary>Releases the queued refs and forgets the cached delegates built on them.</summary>
        void Collect()
        {
            if (pendingDispose.Count == 0) return;
            List<LuaBaseRef> list = new List<LuaBaseRef>(pendingDispose);
            pendingDispose.Clear();
            List<(IntPtr, IntPtr, bool)> stale = new List<(IntPtr, IntPtr, bool)>();
            foreach (KeyValuePair<(IntPtr, IntPtr, bool), LuaDelegate> kv in delegates)
            {
                foreach (LuaBaseRef br in list)
                {
                    if (ReferenceEquals(kv.Value.func, br) || ReferenceEquals(kv.Value.self, br))
                    {
                        stale.Add(kv.Key);
                    }
                }
            }
            foreach ((IntPtr, IntPtr, bool) k in stale) delegates.Remove(k);
            foreach (LuaBaseRef br in list) br.Dispose();
        }

        public void Dispose()
        {
            if (closed) return;
            Collect();
            delegates.Clear();
            closed = true;
            lua.Dispose();
        }

        // ---- calls into Lua ----

        internal KeraLua.Lua State()
        {
            if (closed) throw new LuaException("the Lua state is closed");
            return lua.State;
        }

        /// <summary>Loads a chunk and runs it protected.</summary>
        internal object[] Run(byte[] bytes, string chunkName, bool numbersAsDouble)
        {
            KeraLua.Lua L = State();
            int top = L.GetTop();
            if (L.LoadBuffer(bytes, "@" + chunkName) != LuaStatus.OK)
            {
                string msg = L.ToString(-1, false);
                L.SetTop(top);
                throw new LuaException(msg);
            }
            LuaTypes t;
            return Invoke(top, 0, numbersAsDouble, out t);
        }

        /// <summary>Calls f with args (LuaBaseRef unwrapped, ByteBuffer as a Lua string); null when f returns nothing.</summary>
        internal object[] CallFunction(NLua.LuaFunction f, IList<object> args, bool numbersAsDouble)
        {
            KeraLua.Lua L = State();
            int top = L.GetTop();
            lua.Push(f);
            int n = args == null ? 0 : args.Count;
            for (int i = 0; i < n; i++)
            {
                ByteBuffer bb = args[i] as ByteBuffer;
                if (bb != null)
                {
                    if (bb.bytes == null) L.PushNil(); else L.PushBuffer(bb.bytes);
                }
                else
                {
                    lua.Push(ToLua(args[i]));
                }
            }
            LuaTypes t;
            return Invoke(top, n, numbersAsDouble, out t);
        }

        /// <summary>Protected call of the function at top+1 with nargs arguments above it; pops everything.</summary>
        object[] Invoke(int top, int nargs, bool numbersAsDouble, out LuaTypes firstType)
        {
            KeraLua.Lua L = lua.State;
            if (L.PCall(nargs, -1, 0) != LuaStatus.OK)
            {
                object err = lua.Pop();
                L.SetTop(top);
                throw ToException(err);
            }
            int n = L.GetTop() - top;
            firstType = n == 0 ? LuaTypes.LUA_TNIL : (LuaTypes)(int)L.Type(top + 1);
            if (n == 0)
            {
                return null;
            }
            object[] res = new object[n];
            for (int i = n - 1; i >= 0; i--)
            {
                res[i] = ToCS(lua.Pop(), numbersAsDouble);
            }
            L.SetTop(top);
            return res;
        }

        static LuaException ToException(object err)
        {
            NLua.Exceptions.LuaScriptException se = err as NLua.Exceptions.LuaScriptException;
            if (se != null && se.InnerException != null)
            {
                return new LuaException((se.Source ?? "").TrimEnd() + " " + se.InnerException.Message, se.InnerException);
            }
            Exception e = err as Exception;
            if (e != null)
            {
                return new LuaException(e.Message, e);
            }
            return new LuaException(err == null ? "nil" : err.ToString());
        }

        /// <summary>NLua's values as LuaInterface's: tables/functions wrapped, integers as double when asked.</summary>
        internal object ToCS(object o, bool numbersAsDouble)
        {
            NLua.LuaTable t = o as NLua.LuaTable;
            if (t != null) return new LuaTable(this, t);
            NLua.LuaFunction f = o as NLua.LuaFunction;
            if (f != null) return new LuaFunction(this, f);
            if (numbersAsDouble && o is long) return (double)(long)o;
            return o;
        }

        internal static object ToLua(object o)
        {
            LuaBaseRef r = o as LuaBaseRef;
            if ((object)r != null) return r.obj;
            return o;
        }

        /// <summary>The address of the referenced Lua value: the same for every handle on one table or function.</summary>
        internal IntPtr Identity(NLua.LuaBase b)
        {
            KeraLua.Lua L = State();
            lua.Push(b);
            IntPtr p = L.ToPointer(-1);
            L.Pop(1);
            return p;
        }

        /// <summary>Lua's print goes to Debug.Log.</summary>
        static int Print(IntPtr state)
        {
            try { UnityEngine.Debug.Log(KeraLua.Lua.FromIntPtr(state).ToString(1, false)); }
            catch (Exception) { }
            return 0;
        }

        /// <summary>Searcher helper: (loader, path) when found, (nil, msg) when not, (false, msg) on a load error.</summary>
        static int LoadModuleFile(IntPtr state)
        {
            KeraLua.Lua L = KeraLua.Lua.FromIntPtr(state);
            string name = L.ToString(1, false);
            string path = name.Replace('.', '/') + ".lua";
            byte[] bytes;
            try
            {
                bytes = LuaFileUtils.Instance == null ? null : LuaFileUtils.Instance.ReadFile(path);
            }
            catch (Exception e)
            {
                L.PushBoolean(false);
                L.PushString("error reading module '" + name + "' from file '" + path + "':\n\t" + e.Message);
                return 2;
            }
            if (bytes == null)
            {
                L.PushNil();
                L.PushString("no file '" + path + "' (LuaFileUtils)");
                return 2;
            }
            if (L.LoadBuffer(bytes, "@" + path) != LuaStatus.OK)
            {
                string msg = L.ToString(-1, false);
                L.Pop(1);
                L.PushBoolean(false);
                L.PushString("error loading module '" + name + "' from file '" + path + "':\n\t" + msg);
                return 2;
            }
            L.PushString(path);
            return 2;
        }
    }

    /// <summary>A byte[] queued by PushByteBuffer, pushed as a Lua string.</summary>
    internal sealed class ByteBuffer
    {
        public readonly byte[] bytes;
        public ByteBuffer(byte[] bytes) { this.bytes = bytes; }
    }
}
