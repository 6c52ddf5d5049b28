/*
 * Binds each component to a Lua module table in the main Lua state and lets Lua take over its
 * lifecycle. Awake requires the module named by LuaFileName, wraps it via
 * Luaer.CreateUserDataTable, exports ExportTransforms, lets the subclass adjust it in onInitTable,
 * then calls Lua Awake. Start, Update (only with EnableLuaUpdate) and OnDestroy likewise call the
 * same-named Lua function with the table as argument. When that function returns true, the
 * matching C# hook (OnAwaked, OnStarted, OnUpdated, OnDestroied) is skipped; otherwise the hook
 * runs.
 */
using UnityEngine;
using System;
using LuaInterface;

// 为主场景特殊设定的GameObject对象
namespace com.norvevik.luacore
{
	public abstract class aLuaBehaviour : MonoBehaviour
	{
		public bool EnableLuaUpdate = false;

		// 模版方法,此时Unity系统已经调用了Awake,但lua逻辑仍然没有设置
		// 提供一个方法,可以动态设置当前的lua文件名
		// 如果是
		// class AAA.BBCComtroller等C#模块
		// LuaFileName 这边会过滤掉"com.norvevik.ui."前缀
		// 对应lua代码里的
		// AAA.BBCComtroller.lua
		public string LuaFileName;

		// 导出的控件放到这里来
		public Transform[] ExportTransforms = null;

		// 保持LuaContext的机会
		protected LuaState mLuaState = null;

		// 每个lua有一份独立的Table，其中_ENV的目的是为了尽量隔绝和其它实例的环境污染问题，主要当前原因不行，还是全局table污染，但尽量把
		// PS:这种方法有点作孽，class名字去掉“com.norvevik.ui.”后，和对应脚本文件的路径名，变成了一样的。
		protected LuaTable table;

		/// <summary>
		/// Looked up after Lua Awake, called every frame by LuaUpdate without being disposed, and
		/// released only in OnDestroy.
		/// </summary>
		LuaFunction mUpdateFunc = null;

		// 模版方法
		protected abstract LuaTable onInitTable(LuaTable tb);

		// 模版方法
		protected abstract void OnAwaked();

		// 模版方法
		protected abstract void OnStarted();

		// 模版方法
		protected abstract void OnUpdated();

		// 模版方法
		protected abstract void OnDestroied();

		// 如果文件为start.lua,那么剥离掉这个com.norvevik.ui前缀就好了
		static string FILTER_PREFIX = "com.norvevik.ui.";
		/// <summary>
		/// Only fills an empty name. com.norvevik.ui.AAA.BBCComtroller becomes AAA.BBCComtroller; a
		/// type outside that prefix keeps its full name.
		/// </summary>
		protected virtual string InitLuaFileName()
		{
			if (string.IsNullOrEmpty(this.LuaFileName))
			{
				this.LuaFileName = this.GetType().FullName;
				if (this.LuaFileName.StartsWith(FILTER_PREFIX))
				{
					this.LuaFileName = this.LuaFileName.Substring(FILTER_PREFIX.Length);
				}
			}
			return this.LuaFileName;
		}

		/**
		 * Unity生命周期
		 * 初始化基础数据环境，只是根据开启的Panel状态判断
		 */
		protected virtual void Awake()
		{
			LuaFileName = InitLuaFileName();
			// 此Module未启动lua vm时
			mLuaState = LuaClient.GetMainState();
			object val;
			LuaTypes lt;
			object[] result = null;
			// A table module is used as is and a function module is called for its first result;
			// any other type leaves table null, so CreateUserDataTable below returns null and the
			// warning path runs.
			mLuaState.Require(LuaFileName, out val, out lt);
			if (lt == LuaTypes.LUA_TTABLE)
			{
				table = val as LuaTable;
			}
			else if (lt == LuaTypes.LUA_TFUNCTION)
			{
				LuaFunction fun = val as LuaFunction;
				result = fun.Call();
				fun.Dispose();
				try
				{
					// A null or empty result throws, is logged and leaves table null; a non-table
					// first value gives null without a log.
					table = result[0] as LuaTable;
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError(LuaFileName + " GetTable Error : " + e.Message);
				}
			}

			// 传入Unity环境参数，完成Table构造（类匿名构造？）
            // 并且在lua table里设置一个uobj变量
			table = Luaer.CreateUserDataTable(this, table);
			// On this path OnAwaked still runs but mUpdateFunc stays null, and Start then goes
			// straight to OnStarted.
			if (table == null)
			{
				UnityEngine.Debug.LogWarning(LuaFileName + " : Create Lua Table Error !");
				OnAwaked();
				return;
			}

			// 将生成的表传回lua
			Luaer.ExportObjectToLuaTable(table, ExportTransforms);

			// 设置变量
			table = onInitTable(table);

			// 将table作为参数传回去
            // 主要目的就是让lua知道，c#创建table已经执行完毕
			result = null;
			LuaFunction func = table.GetLuaFunction("Awake");
			if (func != null)
			{
				result = func.Call(table);
                func.Dispose();
            }

            //Can't Do: look table[" null "] , if lua Awake No return , C# Method is must run.
            if (result == null || !(bool)result[0])
            {
                // 如果lua代码没有返回值，那么直接调用
                OnAwaked();
            }

            // Fetched after Lua Awake, so Awake may still assign table.Update.
            mUpdateFunc =  table.GetLuaFunction("Update");
        }

		protected virtual void Start()
		{
            object[] result = null;
            if (table != null)
            {
                {
                    LuaFunction func = table.GetLuaFunction("Start");
                    if (func != null)
                    {
                        result = func.Call(table);
                        func.Dispose();
                    }
                }
            }

            // Can't do : call LiuaFunction Start.
            if (result == null || !(bool)result[0])
            {
                // 如果lua代码没有返回值，那么直接调用
                OnStarted();
            }
        }

        protected virtual void Update()
		{
            // Short-circuit: LuaUpdate runs only when enabled, and a true result replaces
            // OnUpdated for that frame.
            if( EnableLuaUpdate && LuaUpdate() )
            {
                return;
            }
            OnUpdated();
        }


        protected virtual void OnDestroy()
        {
			// 如果没有启动lua vm的话，这一句放在这里就有问题
			if ( mLuaState!=null && table!=null)
            {
                LuaFunction func = table.GetLuaFunction("OnDestroy");
                object[] result = null;
				if (func!=null)
				{
					result = func.Call(table);
					func.Dispose();
                }


                if (mUpdateFunc!=null)
                {
                    mUpdateFunc.Dispose();
                    mUpdateFunc = null;
                }

                // 把整张表都释放掉
                table.Dispose();
                table = null;

                // Checked after disposal, so the table is released whatever Lua returns; only a
                // true result skips OnDestroied.
                if (result != null && (bool)result[0])
                {
                    return;
                }
            }

            OnDestroied();
        }

        bool LuaUpdate()
        {
            object[] result = null;
            if (mUpdateFunc!=null)
            {
                result = mUpdateFunc.Call(table);
            }

            // The first value is cast to bool, so a Lua Update that returns anything must return a
            // boolean first.
            if (result == null || !(bool)result[0])
            {
                return false;
            }

            return true;
        }


		public LuaTable GetTable()
		{
			// Null before a successful Awake and after OnDestroy.
			return table;
		}
	}
}
