// Stand-in for the ToLua runtime (namespace LuaInterface) over NLua 1.7.9: the small types --
// LuaException, LuaMisc, the LuaTypes and LuaGCOptions enums, and the NoToLua / LuaByteBuffer markers.
using System;
using System.Linq;

namespace LuaInterface
{
    /// <summary>A Lua error (syntax, runtime, missing module) or a misuse of the Lua API, with Lua's message.</summary>
    public class LuaException : Exception
    {
        public LuaException(string msg) : base(msg) { }
        public LuaException(string msg, Exception inner) : base(msg, inner) { }
    }

    public static class LuaMisc
    {
        /// <summary>Namespace-qualified name with generic arguments spelled out, e.g. DG.Tweening.Core.DOGetter&lt;System.Single&gt;.</summary>
        public static string GetTypeName(Type t)
        {
            if (t == null) return "null";
            if (t.IsArray) return GetTypeName(t.GetElementType()) + "[]";
            string name = t.FullName ?? t.Name;
            if (!t.IsGenericType) return name.Replace('+', '.');
            name = name.Substring(0, name.IndexOf('`')).Replace('+', '.');
            return name + "<" + string.Join(", ", t.GetGenericArguments().Select(GetTypeName)) + ">";
        }
    }

    /// <summary>Lua's value types, numbered as Lua numbers them.</summary>
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8,
    }

    /// <summary>lua_gc's options, numbered as Lua 5.4 numbers them (the first eight as in 5.1).</summary>
    public enum LuaGCOptions
    {
        LUA_GCSTOP = 0,
        LUA_GCRESTART = 1,
        LUA_GCCOLLECT = 2,
        LUA_GCCOUNT = 3,
        LUA_GCCOUNTB = 4,
        LUA_GCSTEP = 5,
        LUA_GCSETPAUSE = 6,
        LUA_GCSETSTEPMUL = 7,
    }

    /// <summary>Marks a member that is not exported to Lua (a marker only here).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Field |
                    AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Event)]
    public sealed class NoToLuaAttribute : Attribute { }

    /// <summary>Marks a delegate or member whose byte[] goes to Lua as a Lua string (a marker only here).</summary>
    [AttributeUsage(AttributeTargets.Delegate | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class LuaByteBufferAttribute : Attribute { }
}
