using System;
using System.Text;
using com.norvevik.luacore;
using com.norvevik.ui.entity;
using com.norvevik.ui.scene;
using com.norvevik.ui.view;
using com.norvevik.util;
using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Norvevik.Tests
{
    public class UiTests
    {
        // ---- CScrollView: a 200 x 200 viewport at the origin; the test plays the event system.

        static RectTransform RT(string name, Transform parent, float x, float y, float w, float h)
        {
            RectTransform t = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            t.SetParent(parent);
            t.sizeDelta = new Vector2(w, h);
            t.anchoredPosition = new Vector2(x, y);
            return t;
        }

        /// <summary>Content is itself 200 x 200; below it an item at y -300 makes it 500 high, a range of 300.</summary>
        static CScrollView Scroll(bool bigContent, out Scrollbar bar)
        {
            TestEnv.Reset();
            GameObject go = new GameObject("scroll");
            go.SetActive(false);
            CScrollView s = go.AddComponent<CScrollView>();
            s.viewport = RT("viewport", go.transform, 0, 0, 200, 200);
            s.content = RT("content", s.viewport, 0, 0, 200, 200);
            if (bigContent)
            {
                RT("item", s.content, 0, -300, 200, 200);
            }
            else
            {
                // A text whose rect reaches y 900 but whose two characters render 16.8 high.
                RectTransform t = RT("label", s.content, -100, -100, 200, 1000);
                t.pivot = Vector2.zero;
                t.gameObject.AddComponent<Text>().text = "hi";
            }
            bar = s.verticalScrollBar = new GameObject("bar").AddComponent<Scrollbar>();
            go.SetActive(true);
            EngineHost.RunFrames(2);     // Start waits for the end of frame, then measures
            return s;
        }

        static PointerEventData At(float y, float dy = 0)
        {
            return new PointerEventData { position = new Vector2(0, y), delta = new Vector2(0, dy) };
        }

        /// <summary>Begins at the first y and drags through the others, one frame apart.</summary>
        static void Drag(CScrollView s, params float[] ys)
        {
            s.OnBeginDrag(At(ys[0]));
            for (int i = 1; i < ys.Length; i++)
            {
                EngineHost.Frame();
                s.OnDrag(At(ys[i]));
            }
        }

        static float Y(CScrollView s) { return s.content.anchoredPosition.y; }

        [Fact]
        public void ScrollView_DragsRubberBandsPastTheEdgeAndSpringsBack()
        {
            Scrollbar bar;
            CScrollView s = Scroll(true, out bar);
            Assert.Equal(0.4f, bar.size, 4);                 // 200 of 500 visible

            Drag(s, 0, 100);
            Assert.Equal(100f, Y(s), 3);
            Assert.Equal(1f / 3, bar.value, 4);

            // 300 is the limit; from 335 (half of the 70 allowance used) a 35 step moves 17.5.
            s.OnDrag(At(300)); EngineHost.Frame();
            s.OnDrag(At(335)); EngineHost.Frame();
            s.OnDrag(At(370));
            Assert.Equal(352.5f, Y(s), 3);
            Assert.Equal(1f, bar.value);

            s.OnEndDrag(At(370, 5));                         // no flick: springs back
            EngineHost.RunFrames(60);
            Assert.Equal(300f, Y(s), 2);
            bar.value = 0.25f;                               // the first move after it is not swallowed
            Assert.Equal(75f, Y(s), 3);
            s.ScrollToPercent(0.5f);                         // goes to its target, not back to the old edge
            EngineHost.RunFrames(90);
            Assert.Equal(150f, Y(s), 2);
        }

        [Fact]
        public void ScrollView_FlickCoastsAndStopsInsideTheRange()
        {
            Scrollbar bar;
            CScrollView s = Scroll(true, out bar);

            // 20 in one frame is 20/dt per second; a 20-pixel flick coasts 0.2 s: 20 + 120 with dt 1/30.
            Drag(s, 0, 20);
            s.OnEndDrag(At(20, 20));
            EngineHost.RunFrames(60);
            Assert.Equal(20 + 20 / Time.deltaTime * 0.2f, Y(s), 1);
            Assert.Equal(Y(s) / 300, bar.value, 4);

            // A hard flick aims far past the end and stops at the limit without overshooting.
            Drag(s, 140, 240);
            s.OnEndDrag(At(240, 30));
            float max = 0;
            for (int i = 0; i < 90; i++)
            {
                EngineHost.Frame();
                max = Math.Max(max, Y(s));
            }
            Assert.Equal(300f, Y(s), 2);
            Assert.True(max <= 300.001f, "overshot to " + max);
        }

        [Fact]
        public void ScrollView_ScrollbarAndScrollToPercentMoveTheContent()
        {
            Scrollbar bar;
            CScrollView s = Scroll(true, out bar);

            bar.value = 0.25f;
            Assert.Equal(75f, Y(s), 3);

            s.ScrollToPercent(0.5f);
            EngineHost.RunFrames(90);
            Assert.Equal(150f, Y(s), 2);
            Assert.Equal(0.5f, bar.value, 3);
        }

        [Fact]
        public void ScrollView_ContentSmallerThanTheViewportDoesNotScroll()
        {
            Scrollbar bar;
            CScrollView s = Scroll(false, out bar);
            Assert.Equal(1f, bar.size);

            s.ScrollToPercent(1);
            bar.value = 0.5f;
            EngineHost.RunFrames(30);
            Assert.Equal(0f, Y(s));
        }

        // ---- Lua-scripted components

        static LuaState StartVM(string mainLua)
        {
            TestEnv.Reset();
            GameObject boot = new GameObject("boot");
            boot.AddComponent<FileUtil>();
            boot.AddComponent<Luaer>();
            TestEnv.Write(TestEnv.Streaming + "/Lua/main.lua", mainLua);
            Luaer.startLuaVM();
            return LuaClient.GetMainState();
        }

        [Fact]
        public void ContactView_UsesConfigsMessageAndStepsTheSliderScore()
        {
            // The message is cached in a static on first use; clear it so this test reads Config.
            typeof(ContactView).GetField("DEFAULT_ADD_SCORE_MSG", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, null);
            StartVM("Config = { DEFAULT_ADD_SCORE_MSG = '加分：' }\nfunction Main() end");
            TestEnv.Write(TestEnv.Streaming + "/Lua/view/ContactView.lua", "return {}");

            GameObject go = new GameObject("contact");
            go.SetActive(false);
            ContactView v = go.AddComponent<ContactView>();
            v.mSlider = go.AddComponent<Slider>();
            v.mTextScore = new GameObject("score").AddComponent<Text>();
            v.mTextMax = new GameObject("max").AddComponent<Text>();
            v.mInput = go.AddComponent<InputField>();
            v.mTextMax.text = "5000";
            go.SetActive(true);
            Assert.Equal("加分：0分", v.mInput.text);

            // max 5000 gives a step of 5000 / 2000 * 10 = 20: 0.333 of 5000 is 1665, stepped down to 1660.
            v.mSlider.value = 0.333f;
            Assert.Equal("1660", v.mTextScore.text);
            Assert.Equal("加分：1660分", v.mInput.text);
        }

        [Fact]
        public void LoginScene_HandsItsRootToTheDialogBeforeLuaStart()
        {
            LuaState L = StartVM("function Main() end");
            GameObject boot = GameObject.Find("boot");
            boot.AddComponent<DialogUtil>();
            GameObject dialog = new GameObject("dialog");
            dialog.transform.SetParent(boot.transform);
            dialog.AddComponent<Dialog>();
            DialogUtil.SetDialogNode(boot.transform);      // the boot scene, as EnterScene does
            TestEnv.Write(TestEnv.Streaming + "/Lua/scene/LoginScene.lua", @"
                local M = {}
                function M:Start() DIALOG_IN_NODE = self.transform.root:Find('dialog_node/dialog') ~= nil end
                return M");

            // The new scene's root has only an active dialog_node: the boot dialog moves there.
            GameObject root = new GameObject("login");
            Transform node = new GameObject("dialog_node").transform;
            node.SetParent(root.transform);
            GameObject scene = new GameObject("scene");
            scene.transform.SetParent(root.transform);
            scene.AddComponent<LoginScene>();
            EngineHost.Frame();

            Assert.Same(node, dialog.transform.parent);
            Assert.False(dialog.activeSelf);
            Assert.Equal(true, L["DIALOG_IN_NODE"]);
            DialogUtil.Show(new DialogInfo { title = "t", context = "c" });
            Assert.True(DialogUtil.GetDialogActive());
        }

        // ---- plain components

        [Fact]
        public void AminEvent_PlaysAndTogglesAValidEntryAndIgnoresBadIndexes()
        {
            TestEnv.Reset();
            GameObject target = new GameObject("target");
            Animator anim = new GameObject("anim").AddComponent<Animator>();
            AminEvent e = new GameObject("e").AddComponent<AminEvent>();
            e.StartAnimator(0);                              // no entries at all
            e.EnentTypes = new[] { new AminEvent.EnentType { aminator = anim, clipName = "open", target = target }, null, new AminEvent.EnentType() };

            e.StartAnimator(0);
            Assert.True(anim.playing);
            Assert.Equal("open", anim.stateName);
            e.HideGameObject(0);
            Assert.False(target.activeSelf);

            foreach (int i in new[] { -1, 1, 2, 3 })
            {
                e.StopAnimator(i);
                e.ShowGameObject(i);
            }
            Assert.True(anim.playing);
            Assert.False(target.activeSelf);

            e.StopAnimator(0);
            e.ShowGameObject(0);
            Assert.False(anim.playing);
            Assert.True(target.activeSelf);
        }

        [Fact]
        public void CustomButtinArea_CountsClicksOnlyInsideItsTriangle()
        {
            TestEnv.Reset();
            GameObject go = new GameObject("button", typeof(RectTransform));
            go.transform.position = new Vector3(100, 100, 0);
            go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(0, 0), new Vector2(100, 0), new Vector2(0, 100) };
            CustomButtinArea area = go.AddComponent<CustomButtinArea>();

            Assert.True(area.IsRaycastLocationValid(new Vector2(120, 110), null));
            Assert.False(area.IsRaycastLocationValid(new Vector2(190, 190), null));   // inside the box, past the slope
            Assert.False(area.IsRaycastLocationValid(new Vector2(20, 10), null));     // at the collider's local point

            // Through a camera at the origin, screen (640, 360) being world (0, 0).
            Camera cam = new GameObject("camera").AddComponent<Camera>();
            Assert.True(area.IsRaycastLocationValid(new Vector2(760, 470), cam));      // world (120, 110)
            Assert.False(area.IsRaycastLocationValid(new Vector2(120, 110), cam));     // world (-520, -250)
        }

        [Fact]
        public void MyFont_TurnsTheFntGlyphsIntoCharacterInfo()
        {
            TestEnv.Reset();
            string fnt =
                "info face=\"t\" size=32 bold=0 italic=0 charset=\"\" unicode=1 stretchH=100 smooth=1 aa=1 padding=0,0,0,0 spacing=1,1\n" +
                "common lineHeight=32 base=26 scaleW=256 scaleH=128 pages=1 packed=0\n" +
                "page id=0 file=\"t.png\"\nchars count=1\n" +
                "char id=65 x=64 y=32 width=16 height=20 xoffset=2 yoffset=4 xadvance=18 page=0 chnl=15\n";
            GameObject go = new GameObject("font");
            go.SetActive(false);
            MyFont f = go.AddComponent<MyFont>();
            f.m_myFont = new Font("t");
            f.m_data = new TextAsset("t", Encoding.UTF8.GetBytes(fnt));
            go.SetActive(true);

            CharacterInfo c = Assert.Single(f.m_myFont.characterInfo);
            Assert.Equal(65, c.index);
            Assert.Equal(new Rect(0.25f, 0.75f, 0.0625f, -0.15625f), c.uv);   // y from the top of a 256 x 128 texture
            Assert.Equal(new Rect(2, 0, 16, 20), c.vert);
            Assert.Equal(18f, c.width);
        }
    }
}
