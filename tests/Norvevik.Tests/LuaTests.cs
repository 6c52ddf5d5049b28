using System;
using com.norvevik;
using com.norvevik.luacore;
using com.norvevik.ui.testing;
using com.norvevik.util;
using DG.Tweening.Core;
using LuaInterface;
using UnityEngine;
using Xunit;

// Test components: "com.norvevik.ui." is cut from the name, so they need testing/Probe.lua and
// testing/NoScript.lua.
namespace com.norvevik.ui.testing
{
    public class Probe : LuaBehaviour
    {
        public int awaked, started, updated;
        protected override void OnAwaked() { awaked++; }
        protected override void OnStarted() { started++; }
        protected override void OnUpdated() { updated++; }
    }

    public class NoScript : LuaBehaviour { }
}

namespace Norvevik.Tests
{
    public class LuaTests
    {
        static LuaState L { get { return LuaClient.GetMainState(); } }

        /// <summary>A fresh host, a boot object with FileUtil and Luaer, main.lua in the bundled Lua folder.</summary>
        static Luaer StartVM(string mainLua)
        {
            TestEnv.Reset();
            GameObject go = new GameObject("boot");
            go.AddComponent<FileUtil>();
            Luaer luaer = go.AddComponent<Luaer>();
            TestEnv.Write(TestEnv.Streaming + "/Lua/main.lua", mainLua);
            Luaer.startLuaVM();
            return luaer;
        }

        [Fact]
        public void StartLuaVM_RunsMainWithTheLuaer()
        {
            Luaer luaer = StartVM(@"
                local cjson = require 'cjson'
                HAD_TEMPLATE = CreateUserDataTable ~= nil
                function Main(l) LUAER = l; l.NextScene = cjson.decode('{""s"":""Login""}').s end");

            Assert.Same(luaer, L["LUAER"]);
            Assert.Equal("Login", luaer.NextScene);
            Assert.Equal(true, L["HAD_TEMPLATE"]);
        }

        [Fact]
        public void Callbacks_ReachLuaAndComeBack()
        {
            Luaer luaer = StartVM(@"
                function Main() end
                function OnJavaCallback(msg) JAVA = msg end
                function OnCSharpCallback(a, b) return a .. b, b * 2 end
                function OnApplicationPause(p) PAUSED = p end");

            luaer.OnJavaCallback("paid");
            Assert.Equal("paid", L["JAVA"]);
            Assert.Equal(new object[] { "x21", 42.0 }, luaer.LuaBridgeCall("x", 21));
            EngineHost.Pause(true);
            Assert.Equal(true, L["PAUSED"]);

            // Without the optional callbacks: the bridge gives null, messages and pauses are dropped.
            luaer = StartVM("function Main() end");
            Assert.Null(luaer.LuaBridgeCall("x"));
            luaer.OnJavaCallback("paid");
            EngineHost.Pause(true);
            Assert.Null(EngineHost.LastException);
        }

        [Fact]
        public void LuaBehaviour_RunsItsLuaTable()
        {
            StartVM("function Main() end");
            TestEnv.Write(TestEnv.Streaming + "/Lua/testing/Probe.lua", @"
                local M = {}
                function M:Awake() AWOKEN = self.uobj; PANEL = self.Panel; if SKIP then self.skip = true; return true end end
                function M:Start() if self.skip then return true end end
                function M:OnDestroy() DESTROYED = self.uobj end
                function M:Update() LUA_UPDATES = (LUA_UPDATES or 0) + 1; return true end
                return M");

            // Lua Awake (and Start) returning true skips the C# hook; returning nothing runs it.
            // ExportTransforms reach the table by name before Lua Awake.
            L["SKIP"] = true;
            GameObject ga = new GameObject("a");
            Transform panel = new GameObject("Panel").transform;
            ga.SetActive(false);
            Probe a = ga.AddComponent<Probe>();
            a.ExportTransforms = new[] { panel };
            ga.SetActive(true);
            Assert.Equal(0, a.awaked);
            Assert.Same(a, L["AWOKEN"]);
            Assert.Same(panel, L["PANEL"]);
            L["SKIP"] = false;
            Probe b = new GameObject("b").AddComponent<Probe>();
            Assert.Equal(1, b.awaked);
            Assert.Same(b.gameObject, b.GetTable()["gameObject"]);
            Assert.Same(a, a.GetTable()["uobj"]);

            // Lua Update runs only with EnableLuaUpdate, and its true skips OnUpdated.
            EngineHost.RunFrames(2);
            Assert.Null(L["LUA_UPDATES"]);
            int updated = b.updated;
            Assert.True(updated > 0);
            Assert.Equal(0, a.started);
            Assert.Equal(1, b.started);
            b.EnableLuaUpdate = true;
            EngineHost.RunFrames(2);
            Assert.Equal(2.0, L["LUA_UPDATES"]);
            Assert.Equal(updated, b.updated);
            UnityEngine.Object.Destroy(b.gameObject);
            EngineHost.Frame();
            Assert.Same(b, L["DESTROYED"]);

            // A module that is a function is called for its table (the project's Temp component).
            TestEnv.Write(TestEnv.Streaming + "/Lua/Temp.lua",
                "return function() return { Awake = function(self) TEMP = self.gameObject end } end");
            Temp t = new GameObject("t").AddComponent<Temp>();
            Assert.Same(t.gameObject, L["TEMP"]);

            // A missing module fails Awake with a LuaException.
            EngineHost.LastException = null;
            new GameObject("n").AddComponent<NoScript>();
            LuaException e = Assert.IsType<LuaException>(EngineHost.LastException);
            Assert.Contains("testing.NoScript", e.Message);
        }

        [Fact]
        public void DelegateFactory_WrapsLuaFunctions()
        {
            StartVM(@"
                function Main() end
                function getter() return 2.5 end
                function cond() return true end
                function selfget(self) return self.v end
                function act1() N1 = (N1 or 0) + 1 end
                function act2() N2 = (N2 or 0) + 1 end
                obj = { v = 7 }");
            Func<string, LuaFunction> F = name => (LuaFunction)L[name];

            DOGetter<float> g = (DOGetter<float>)DelegateFactory.CreateDelegate(typeof(DOGetter<float>), F("getter"));
            Assert.Equal(2.5f, g());
            Utils.AsyncEventCondition c = (Utils.AsyncEventCondition)DelegateFactory.CreateDelegate(typeof(Utils.AsyncEventCondition), F("cond"));
            Assert.True(c());
            DOGetter<float> s = (DOGetter<float>)DelegateFactory.CreateDelegate(typeof(DOGetter<float>), F("selfget"), (LuaTable)L["obj"]);
            Assert.Equal(7f, s());

            // Another handle on the same function (and self) gives the cached wrapper.
            Assert.Same(g.Target, DelegateFactory.CreateDelegate(typeof(DOGetter<float>), F("getter")).Target);
            Assert.Same(s.Target, DelegateFactory.CreateDelegate(typeof(DOGetter<float>), F("selfget"), (LuaTable)L["obj"]).Target);

            // RemoveDelegate by function and by delegate takes the wrapper out and queues its release.
            Action a1 = (Action)DelegateFactory.CreateDelegate(typeof(Action), F("act1"));
            Action a2 = (Action)DelegateFactory.CreateDelegate(typeof(Action), F("act2"));
            ((Action)DelegateFactory.RemoveDelegate(a1 + a2, F("act1")))();
            Assert.Null(L["N1"]);
            ((Action)DelegateFactory.RemoveDelegate(a1 + a2, a2))();
            Assert.Equal(1.0, L["N1"]);
            Assert.Equal(1.0, L["N2"]);
            Luaer.LuaGC();
            Assert.Throws<LuaException>(() => a1());
            Assert.Throws<LuaException>(() => a2());

            Assert.Throws<LuaException>(() => DelegateFactory.CreateDelegate(typeof(Func<float>), F("getter")));
        }

        [Fact]
        public void LuaLoader_PrefersHotUpdate_UnlessAssetsLuaPath()
        {
            TestEnv.Reset();
            TestEnv.Write(TestEnv.Streaming + "/Lua/main.lua", "function Main() FROM = 'bundled' end");
            TestEnv.Write(TestEnv.Streaming + "/Lua/mod.lua", "MOD = '+mod'");
            TestEnv.Write(TestEnv.Persistent + "/Lua/main.lua", "require 'mod'; function Main() FROM = 'external' .. MOD end");
            GameObject go = new GameObject("boot");
            go.AddComponent<FileUtil>();
            go.AddComponent<Luaer>();

            Luaer.startLuaVM();
            Assert.Equal("external+mod", L["FROM"]);

            // PublishConfig.json "enableAssetsLuaPath" makes the bundled copy the only one read.
            try
            {
                SetAssetsLuaPath(true);
                Luaer.startLuaVM();
                Assert.Equal("bundled", L["FROM"]);
            }
            finally
            {
                SetAssetsLuaPath(false);
            }
        }

        static void SetAssetsLuaPath(bool on)
        {
            TestEnv.Write(TestEnv.Streaming + "/PublishConfig.json", "{\"enableAssetsLuaPath\": " + (on ? "true" : "false") + "}");
            AppConfig.InitPublishConfigJson();
            TestEnv.RunUntil(() => AppConfig.EnableAssetsLuaPath == on);
        }
    }
}
