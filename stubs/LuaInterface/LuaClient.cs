// Stand-in for the ToLua runtime (namespace LuaInterface) over NLua 1.7.9: LuaClient, the component
// that owns the main LuaState; LuaFileUtils, the loader every chunk and module is read through; and
// the "cjson" module that OpenCJson gives Lua, handing encode/decode on to LitJson.
using System;
using System.IO;
using KeraLua;
using LitJson;
using UnityEngine;

namespace LuaInterface
{
    /// <summary>
    /// Unlike ToLua's LuaClient, whose Awake sets Instance and calls Init, this stub has no Awake,
    /// so Instance stays null and no Lua runs until a caller sets Instance and calls Init.
    /// </summary>
    public class LuaClient : MonoBehaviour
    {
        public static LuaClient Instance { get; set; }

        protected LuaState luaState = null;

        public static LuaState GetMainState()
        {
            return Instance == null ? null : Instance.luaState;
        }

        /// <summary>InitLoader, a new LuaState, OpenLibs, StartMain.</summary>
        public void Init()
        {
            InitLoader();   // the new LuaFileUtils makes itself LuaFileUtils.Instance
            luaState = new LuaState();
            OpenLibs();
            StartMain();
        }

        protected virtual LuaFileUtils InitLoader()
        {
            return new LuaFileUtils();
        }

        /// <summary>Lua's standard libraries are open already; subclasses add theirs (e.g. OpenCJson).</summary>
        protected virtual void OpenLibs()
        {
        }

        protected virtual void StartMain()
        {
            luaState.DoFile("main.lua");
            CallMain();
        }

        protected virtual void CallMain()
        {
            LuaFunction main = luaState.GetFunction("Main");
            if ((object)main != null)
            {
                main.Call();
                main.Dispose();
            }
        }

        /// <summary>Gives Lua require "cjson" with encode(value) -> string and decode(string) -> value.</summary>
        protected void OpenCJson()
        {
            CJson.Open(luaState);
        }

        protected void OnApplicationQuit()
        {
            CloseState();
        }

        protected void OnDestroy()
        {
            CloseState();
            if (Instance == this) Instance = null;
        }

        void CloseState()
        {
            if (luaState != null)
            {
                luaState.Dispose();
                luaState = null;
            }
        }
    }

    /// <summary>Reads Lua files by relative name ("main.lua", "view/ContactView.lua"); null when absent.</summary>
    public class LuaFileUtils
    {
        /// <summary>
        /// In ToLua this getter creates a LuaFileUtils when none exists; here Instance stays null
        /// until one is constructed, as InitLoader does.
        /// </summary>
        public static LuaFileUtils Instance { get; protected set; }

        public LuaFileUtils()
        {
            Instance = this;
        }

        /// <summary>Default: the plain folder Application.streamingAssetsPath/Lua.</summary>
        public virtual byte[] ReadFile(string fileName)
        {
            // ToLua's loader searches its added search paths and zipped bundles; this stub looks
            // only in this one folder.
            string path = Path.Combine(Application.streamingAssetsPath, "Lua", fileName);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }
    }

    /// <summary>cjson for Lua over LitJson: Lua tables with keys 1..n become arrays, other tables objects.</summary>
    static class CJson
    {
        // Kept in static fields so the native side's pointers to them stay valid.
        static readonly KeraLua.LuaFunction encode = Encode;
        static readonly KeraLua.LuaFunction decode = Decode;

        const string Preload = @"
            local enc, dec = __cjson_encode, __cjson_decode
            __cjson_encode, __cjson_decode = nil, nil
            local function wrap(f)
                return function(v)
                    local r, err = f(v)
                    if err then error(err, 2) end
                    return r
                end
            end
            package.preload['cjson'] = function()
                return { encode = wrap(enc), decode = wrap(dec) }
            end";

        public static void Open(LuaState state)
        {
            KeraLua.Lua L = state.State();
            L.PushCFunction(encode);
            L.SetGlobal("__cjson_encode");
            L.PushCFunction(decode);
            L.SetGlobal("__cjson_decode");
            state.DoString(Preload, "cjson");
        }

        // The C functions never raise Lua errors: they return (nil, message) and the Lua wrapper raises.
        static int Encode(IntPtr p)
        {
            KeraLua.Lua L = KeraLua.Lua.FromIntPtr(p);
            try
            {
                JsonData d = ToJson(L, 1, 0);
                L.PushString(d == null ? "null" : d.ToJson());
                return 1;
            }
            catch (Exception e)
            {
                L.SetTop(1);
                L.PushNil();
                L.PushString("cjson.encode: " + e.Message);
                return 2;
            }
        }

        static int Decode(IntPtr p)
        {
            KeraLua.Lua L = KeraLua.Lua.FromIntPtr(p);
            if (L.Type(1) != LuaType.String)
            {
                L.PushNil();
                L.PushString("cjson.decode: string expected, got " + L.TypeName(L.Type(1)));
                return 2;
            }
            JsonData d;
            try
            {
                d = JsonMapper.ToObject(L.ToString(1, false));
                Push(L, d);
                return 1;
            }
            catch (Exception e)
            {
                L.SetTop(1);
                L.PushNil();
                L.PushString("cjson.decode: " + e.Message);
                return 2;
            }
        }

        static JsonData ToJson(KeraLua.Lua L, int idx, int depth)
        {
            switch (L.Type(idx))
            {
                case LuaType.Nil:
                    return null;
                case LuaType.Boolean:
                    return new JsonData(L.ToBoolean(idx));
                case LuaType.Number:
                    return L.IsInteger(idx) ? new JsonData(L.ToInteger(idx)) : new JsonData(L.ToNumber(idx));
                case LuaType.String:
                    return new JsonData(L.ToString(idx, false));
                case LuaType.Table:
                    break;
                default:
                    throw new Exception("cannot serialise " + L.TypeName(L.Type(idx)));
            }
            if (depth > 100 || !L.CheckStack(4)) throw new Exception("excessive nesting");
            int n = L.RawLen(idx);
            int count = 0;
            L.PushNil();
            while (L.Next(idx))
            {
                count++;
                L.Pop(1);
            }
            JsonData res = new JsonData();
            if (n > 0 && count == n)
            {
                res.SetJsonType(JsonType.Array);
                for (int i = 1; i <= n; i++)
                {
                    L.RawGetInteger(idx, i);
                    res.Add(ToJson(L, L.GetTop(), depth + 1));
                    L.Pop(1);
                }
                return res;
            }
            res.SetJsonType(JsonType.Object);
            L.PushNil();
            while (L.Next(idx))
            {
                string key;
                if (L.Type(-2) == LuaType.String) key = L.ToString(-2, false);
                else if (L.Type(-2) == LuaType.Number)
                    key = L.IsInteger(-2) ? L.ToInteger(-2).ToString() : L.ToNumber(-2).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                else throw new Exception("table key must be a number or string");
                res[key] = ToJson(L, L.GetTop(), depth + 1);
                L.Pop(1);
            }
            return res;
        }

        static void Push(KeraLua.Lua L, JsonData d)
        {
            if (!L.CheckStack(3)) throw new Exception("too deep");
            // A JSON null becomes nil here, while lua-cjson gives its cjson.null sentinel, so keys
            // whose value is null are missing from decoded tables.
            if (d == null)
            {
                L.PushNil();
                return;
            }
            switch (d.GetJsonType())
            {
                case JsonType.Object:
                    L.NewTable();
                    foreach (string key in d.Keys)
                    {
                        Push(L, d[key]);
                        L.SetField(-2, key);
                    }
                    break;
                case JsonType.Array:
                    L.NewTable();
                    for (int i = 0; i < d.Count; i++)
                    {
                        Push(L, d[i]);
                        L.RawSetInteger(-2, i + 1);
                    }
                    break;
                case JsonType.String: L.PushString((string)d); break;
                case JsonType.Int: L.PushInteger((int)d); break;
                case JsonType.Long: L.PushInteger((long)d); break;
                case JsonType.Double: L.PushNumber((double)d); break;
                case JsonType.Boolean: L.PushBoolean((bool)d); break;
                default: L.PushNil(); break;
            }
        }
    }
}
