// Stand-in for the ToLua runtime (namespace LuaInterface) over NLua 1.7.9: handles on Lua values
// (LuaBaseRef, LuaFunction, LuaTable) and LuaDelegate, the base of DelegateFactory's wrappers.
// Two handles are equal (==, Equals) when they reference the same Lua table or function.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace LuaInterface
{
    public abstract class LuaBaseRef : IDisposable
    {
        protected LuaState luaState;
        internal NLua.LuaBase obj;
        internal IntPtr id;
        bool disposed;

        internal LuaBaseRef(LuaState state, NLua.LuaBase obj)
        {
            luaState = state;
            this.obj = obj;
            id = state.Identity(obj);
        }

        public LuaState GetLuaState()
        {
            return luaState;
        }

        /// <summary>Releases the Lua reference; the handle is unusable afterwards.</summary>
        public virtual void Dispose()
        {
            if (disposed) return;
            disposed = true;
            if (!luaState.IsClosed) obj.Dispose();
        }

        internal void CheckAlive()
        {
            if (disposed) throw new LuaException("the Lua reference was disposed");
            if (luaState.IsClosed) throw new LuaException("the Lua state is closed");
        }

        public override bool Equals(object o)
        {
            LuaBaseRef r = o as LuaBaseRef;
            return (object)r != null && ReferenceEquals(r.luaState, luaState) && r.id == id;
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public static bool operator ==(LuaBaseRef a, LuaBaseRef b)
        {
            if ((object)a == null) return (object)b == null;
            return a.Equals(b);
        }

        public static bool operator !=(LuaBaseRef a, LuaBaseRef b)
        {
            return !(a == b);
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        List<object> args;
        object[] results;
        int next;

        internal LuaFunction(LuaState state, NLua.LuaFunction f) : base(state, f) { }

        NLua.LuaFunction Fn { get { CheckAlive(); return (NLua.LuaFunction)obj; } }

        /// <summary>Calls the function; its results (numbers as double), or null when it returns nothing.</summary>
        public object[] Call(params object[] args)
        {
            return luaState.CallFunction(Fn, args, true);
        }

        // ---- one call built an argument at a time: BeginPCall, Push..., PCall, Check..., EndPCall ----

        public int BeginPCall()
        {
            // Arguments are only collected here and reach Lua together when PCall runs. ToLua's
            // LuaFunction instead pushes each value onto the Lua stack as its Push method is
            // called, so in this stub nothing touches the VM between BeginPCall and PCall.
            args = new List<object>();
            results = null;
            next = 0;
            return 0;
        }

        public void Push(bool b) { args.Add(b); }
        public void Push(double num) { args.Add(num); }
        public void Push(int n) { args.Add(n); }
        public void Push(long num) { args.Add(num); }
        public void Push(uint un) { args.Add(un); }
        public void Push(ulong un) { args.Add(un); }
        public void Push(string str) { args.Add(str); }
        public void Push(LuaBaseRef lbr) { args.Add(lbr); }
        public void Push(Array array) { args.Add(array); }
        public void Push(Enum e) { args.Add(e); }
        public void Push(UnityEngine.Object o) { args.Add(o); }
        public void Push(Color clr) { args.Add(clr); }
        public void Push(Quaternion quat) { args.Add(quat); }
        public void Push(Vector2 v2) { args.Add(v2); }
        public void Push(Vector3 v3) { args.Add(v3); }
        public void Push(Vector4 v4) { args.Add(v4); }
        /// <summary>The bytes go to Lua as a Lua string.</summary>
        public void PushByteBuffer(byte[] buffer) { args.Add(new ByteBuffer(buffer)); }
        public void PushObject(object o) { args.Add(o); }
        public void PushValue(ValueType value) { args.Add(value); }

        /// <summary>Runs the call with the pushed arguments; the Check methods then read its results in order.</summary>
        public void PCall()
        {
            List<object> a = args ?? new List<object>();
            args = null;
            // The results are copied into an array and the Lua stack is already back at its old
            // top when this returns. In ToLua the results stay on the Lua stack until EndPCall
            // resets it, so EndPCall here only clears the fields.
            results = luaState.CallFunction(Fn, a, false);
            next = 0;
        }

        public void EndPCall()
        {
            args = null;
            results = null;
            next = 0;
        }

        object NextResult()
        {
            return results != null && next < results.Length ? results[next++] : null;
        }

        LuaException Bad(string expected, object got)
        {
            return new LuaException("result " + next + ": " + expected + " expected, got " +
                                    (got == null ? "nil" : LuaMisc.GetTypeName(got.GetType())));
        }

        public bool CheckBoolean()
        {
            object o = NextResult();
            if (o is bool) return (bool)o;
            throw Bad("boolean", o);
        }

        public double CheckNumber()
        {
            object o = NextResult();
            if (o is double) return (double)o;
            if (o is long) return (long)o;
            throw Bad("number", o);
        }

        public long CheckLong()
        {
            object o = NextResult();
            if (o is long) return (long)o;
            if (o is double) return (long)(double)o;
            throw Bad("number", o);
        }

        public ulong CheckULong()
        {
            object o = NextResult();
            if (o is long) return unchecked((ulong)(long)o);
            if (o is double) return (ulong)(double)o;
            throw Bad("number", o);
        }

        public string CheckString()
        {
            object o = NextResult();
            if (o == null || o is string) return (string)o;
            if (o is long || o is double) return Convert.ToString(o, CultureInfo.InvariantCulture);
            throw Bad("string", o);
        }

        /// <summary>nil gives null; a value of type t (or a number for a numeric t) is returned as it is.</summary>
        public object CheckObject(Type t)
        {
            object o = NextResult();
            if (o == null || t.IsInstanceOfType(o)) return o;
            if ((o is long || o is double) && (t.IsPrimitive || t.IsEnum))
            {
                return t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(o)) : Convert.ChangeType(o, t, CultureInfo.InvariantCulture);
            }
            throw Bad(LuaMisc.GetTypeName(t), o);
        }

        // Unity values come back as the C# struct Lua received, or as a table with the named fields.
        float[] CheckFields(string expected, params string[] names)
        {
            object o = NextResult();
            LuaTable tb = o as LuaTable;
            if ((object)tb == null) throw Bad(expected, o);
            float[] v = new float[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                object f = tb[names[i]];
                v[i] = f is double ? (float)(double)f : 0f;
            }
            tb.Dispose();
            return v;
        }

        object PeekStruct<T>()
        {
            object o = results != null && next < results.Length ? results[next] : null;
            if (o is T) { next++; return o; }
            return null;
        }

        public Vector2 CheckVector2()
        {
            object o = PeekStruct<Vector2>();
            if (o != null) return (Vector2)o;
            float[] f = CheckFields("Vector2", "x", "y");
            Vector2 v = new Vector2(); v.x = f[0]; v.y = f[1];
            return v;
        }

        public Vector3 CheckVector3()
        {
            object o = PeekStruct<Vector3>();
            if (o != null) return (Vector3)o;
            float[] f = CheckFields("Vector3", "x", "y", "z");
            Vector3 v = new Vector3(); v.x = f[0]; v.y = f[1]; v.z = f[2];
            return v;
        }

        public Vector4 CheckVector4()
        {
            object o = PeekStruct<Vector4>();
            if (o != null) return (Vector4)o;
            float[] f = CheckFields("Vector4", "x", "y", "z", "w");
            Vector4 v = new Vector4(); v.x = f[0]; v.y = f[1]; v.z = f[2]; v.w = f[3];
            return v;
        }

        public Quaternion CheckQuaternion()
        {
            object o = PeekStruct<Quaternion>();
            if (o != null) return (Quaternion)o;
            float[] f = CheckFields("Quaternion", "x", "y", "z", "w");
            Quaternion q = new Quaternion(); q.x = f[0]; q.y = f[1]; q.z = f[2]; q.w = f[3];
            return q;
        }

        public Color CheckColor()
        {
            object o = PeekStruct<Color>();
            if (o != null) return (Color)o;
            float[] f = CheckFields("Color", "r", "g", "b", "a");
            Color c = new Color(); c.r = f[0]; c.g = f[1]; c.b = f[2]; c.a = f[3];
            return c;
        }
    }

    public class LuaTable : LuaBaseRef
    {
        internal LuaTable(LuaState state, NLua.LuaTable t) : base(state, t) { }

        NLua.LuaTable Tb { get { CheckAlive(); return (NLua.LuaTable)obj; } }

        /// <summary>t[key] (through __index); tables and functions as LuaTable/LuaFunction, numbers as double.</summary>
        public object this[string key]
        {
            get { return luaState.IsClosed ? null : luaState.ToCS(Tb[key], true); }
            set { if (!luaState.IsClosed) Tb[key] = LuaState.ToLua(value); }
        }

        /// <summary>The function at t[name], or null when absent or not a function.</summary>
        public LuaFunction GetLuaFunction(string name)
        {
            object o = this[name];
            LuaFunction f = o as LuaFunction;
            if ((object)f == null && o is LuaBaseRef) ((LuaBaseRef)o).Dispose();
            return f;
        }
    }

    /// <summary>Holds the Lua function (and self) behind a C# delegate; DelegateFactory's wrappers derive from it.</summary>
    public class LuaDelegate
    {
        public LuaFunction func = null;
        public LuaTable self = null;
        public MethodInfo method = null;

        public LuaDelegate(LuaFunction func)
        {
            this.func = func;
        }

        public LuaDelegate(LuaFunction func, LuaTable self)
        {
            this.func = func;
            this.self = self;
        }
    }
}
