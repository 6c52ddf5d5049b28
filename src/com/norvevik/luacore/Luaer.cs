/*
 * Starts the Lua VM as the single LuaClient and forwards platform callbacks into Lua. Awake
 * registers this component statically and keeps it across scene loads. StartMain runs the inline
 * helper script and loads main.lua, then CallMain caches the Lua callback globals and calls Main.
 * The static table helpers serve aLuaBehaviour, so StartMain must run before any such behaviour
 * wakes.
 */
using UnityEngine;
using System;
using LuaInterface;

namespace com.norvevik.luacore
{
	// Luaer管理逻辑，使用单例模式
    public class Luaer : LuaClient
    {
        public string NextScene;
		/// <summary>
		/// Filled from the Lua global in StartMain; CreateUserDataTable calls it without a null
		/// check, so it must be set first.
		/// </summary>
		static LuaFunction CreateUserDataTableFunc = null;

        public static bool Ready = false;
        LuaFunction LuaOnApplicationPause = null;

        // 观察模式
        LuaFunction LuaOnJavaCallbackListener = null;
        LuaFunction LuaOnObjectiveCCallbackListener = null;

        // 桥接模式
        LuaFunction LuaOnCSharpCallbackListener = null;

		/// <summary>
		/// Lua template: the new table falls back to tb through __index for missing fields and
		/// carries the Unity object as uobj plus its transform and gameObject.
		/// </summary>
		string CreateUserDataTableScr = @"
				function CreateUserDataTable(ud,tb)
					local o = {}
					setmetatable(o,{__index = tb})
					o.uobj = ud
					o.transform = o.uobj.transform
					o.gameObject = o.uobj.gameObject
					return o
				end
			";

        public static Luaer LuaerInatance = null;

		protected override LuaFileUtils InitLoader()
		{
			return new LuaLoader();
		}

		/// <summary>
		/// Each listener is looked up once; while one stays null, the matching forwarding method
		/// skips the call.
		/// </summary>
		protected override void CallMain()
		{
            // 预加载两个监听
            if (LuaOnJavaCallbackListener == null)
            {
                LuaOnJavaCallbackListener = luaState.GetFunction("OnJavaCallback", true);
            }
            if (LuaOnObjectiveCCallbackListener == null)
            {
                LuaOnObjectiveCCallbackListener = luaState.GetFunction("OnObjectiveCCallback", true);
            }
            if (LuaOnCSharpCallbackListener == null)
            {
                LuaOnCSharpCallbackListener = luaState.GetFunction("OnCSharpCallback", true);
            }
            if (LuaOnApplicationPause == null)
            {
                LuaOnApplicationPause = luaState.GetFunction("OnApplicationPause", true);
            }
            LuaFunction main = luaState.GetFunction("Main", true);
			// Main receives this Luaer component; the handle is not kept, so it is disposed at
			// once.
			main.Call(this);
			main.Dispose();
        }

		protected override void StartMain()
		{
            Ready = true;
			// 先执行模板
			luaState.DoString(CreateUserDataTableScr, "CreateUserDataTableScr.lua");
			// Must follow the DoString above, since CreateUserDataTable exists as a Lua global
			// only after that script has run.
			CreateUserDataTableFunc = luaState["CreateUserDataTable"] as LuaFunction;

			luaState.DoFile("main.lua");

			CallMain();
		}

        protected override void OpenLibs()
        {
            base.OpenLibs();
            OpenCJson();
        }

		void Awake()
        {
            LuaClient.Instance = this;
            LuaerInatance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        // lua代码进行gc
        public static void LuaGC()
        {
            LuaState l = LuaClient.GetMainState();
            l.LuaGC(LuaGCOptions.LUA_GCCOLLECT, 0);
        }

        // 直接替代cklua框架里的逻辑
        public static void startLuaVM()
        {
            LuaClient.Instance.Init();
        }

        void OnApplicationQuit()
        {
            if (CreateUserDataTableFunc != null)
            {
                CreateUserDataTableFunc.Dispose();
            }
            base.OnApplicationQuit();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (LuaOnApplicationPause != null)
            {
                LuaOnApplicationPause.Call(pauseStatus);
            }
        }

        // lui逻辑
        public static LuaTable CreateUserDataTable(UnityEngine.Object userdata, LuaTable tb, bool bDestroy = true)
        {
            // A null object or table returns null before anything is called or disposed.
            if (userdata == null || tb == null)
            {
                return null;
            }
            object[] o = CreateUserDataTableFunc.Call(userdata, tb);
            if (bDestroy)
            {
                // By default the caller's handle to tb is released; the wrapper still reaches tb
                // through its metatable, so the caller can use the returned table instead.
                tb.Dispose();
            }
            if (o != null)
            {
                return o[0] as LuaTable;
            }
            return null;
        }

        public static void ExportObjectToLuaTable(LuaTable tb, UnityEngine.Object[] objs)
        {
            if (tb != null && objs != null)
            {
                foreach (var item in objs)
                {
                    if (item != null)
                    {
                        // Entries are keyed by object name, so with two objects named Button the
                        // later one overwrites the first; null items are skipped.
                        tb[item.name] = item;
                    }
                }
            }
        }

        // 使用Lua的回调的位置
        public void OnJavaCallback(string msg)
        {
            if (LuaOnJavaCallbackListener != null)
            {
                LuaOnJavaCallbackListener.Call(msg);
            }
        }

        public void OnObjectiveCCallback(string msg)
        {
            if (LuaOnObjectiveCCallbackListener != null)
            {
                LuaOnObjectiveCCallbackListener.Call(msg);
            }
        }

        public object[] LuaBridgeCall(params object[] args)
        {
            if (LuaOnCSharpCallbackListener != null)
            {
                // Arguments go to Lua as separate values and Lua's return values come back as the
                // array; null means there is no OnCSharpCallback listener.
                return LuaOnCSharpCallbackListener.Call(args);
            }
            return null;
        }
    }
}
