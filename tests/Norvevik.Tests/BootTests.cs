/*
 * Tests the boot scene from PublishConfig.json to Lua's Main: the APK check and hot-update check,
 * the version cache rules, and the dialog, loading and toast utilities. NewBoot builds a fresh
 * host whose StreamingAssets URLs point at one port. That port is either a FileServer filled
 * through Put (with the PORT placeholder replaced) or a free port where nothing listens, so both
 * checks fail. UiScene builds the same scene with the boot component disabled, for the overlay
 * tests. Each test stops its server in Dispose, which xUnit calls after every test on that test's
 * own instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using com.norvevik;
using com.norvevik.comm;
using com.norvevik.ui.entity;
using com.norvevik.ui.scene;
using com.norvevik.ui.view;
using com.norvevik.util;
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
using UpdateServer;
using Xunit;

namespace Norvevik.Tests
{
    /// <summary>The boot scene (EnterScene) from config to Lua, with its dialogs, loading overlay and toasts.</summary>
    public class BootTests : IDisposable
    {
        /// <summary>
        /// Packaged is the version of the repo's StreamingAssets, the one a boot with no update
        /// ends on. Hot is the newer version the server offers.
        /// </summary>
        const string Packaged = "1.1.0.2017060301", Hot = "1.1.0.2017060302";
        /// <summary>
        /// The hot main.lua sets VARIANT to 'hot'. Tests read that global to tell which main.lua
        /// ran; the packaged one leaves it nil.
        /// </summary>
        const string HotMain = "function Main(l) MAIN_RAN = true; VARIANT = 'hot' end";
        FileServer srv;
        string srvDir;

        public void Dispose()
        {
            if (srv != null) srv.Stop();
        }

        /// <summary>A fresh host with the repo's StreamingAssets, their URLs pointing at port, the boot scene built.</summary>
        static BootScene NewBoot(int port)
        {
            // Reset(true) starts from the repo's StreamingAssets, and the two files holding server
            // URLs are then rewritten from port 8090 to the given port.
            TestEnv.Reset(true);
            foreach (string f in new[] { "PublishConfig.json", "project.manifest" })
            {
                string p = Path.Combine(TestEnv.Streaming, f);
                File.WriteAllText(p, File.ReadAllText(p).Replace("127.0.0.1:8090", "127.0.0.1:" + port));
            }
            // stopDownload is static, so a value left by an earlier test would carry into this
            // boot; it is set back to false here.
            Updater.stopDownload = false;
            // Each boot is a new start of the app, which reads PublishConfig.json (URLs, last login) again.
            typeof(AppConfig).GetProperty("Ready").SetValue(null, false);
            return BootScene.Build();
        }

        /// <summary>The boot scene's utils on their nodes, without the boot itself.</summary>
        static BootScene UiScene()
        {
            TestEnv.Reset();
            BootScene s = BootScene.Build();
            // Disabling Enter keeps the boot sequence from running, and the three utilities are
            // pointed at the root by hand instead.
            s.Enter.enabled = false;
            DialogUtil.SetDialogNode(s.Root.transform);
            LoadingUtil.SetLoadingNode(s.Root.transform);
            ToastUtil.SetToastNode(s.Root.transform);
            return s;
        }

        void StartServer()
        {
            // A new GUID folder per server keeps files from different tests apart.
            srvDir = Path.Combine(Path.GetTempPath(), "norvevik-tests", "srv" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(srvDir);
            srv = FileServer.Start(srvDir, 0);
        }

        void Put(string path, string text)
        {
            // PORT in the content becomes the running server's port, so Put only works after
            // StartServer.
            TestEnv.Write(Path.Combine(srvDir, path), text.Replace("PORT", srv.Port.ToString()));
        }

        static string Manifest(string version, string assets)
        {
            // Every URL in the manifest points at the android_1 folder on the test server:
            // packageUrl for files, plus the version and manifest URLs.
            return "{\"version\":\"" + version + "\",\"packageUrl\":\"http://127.0.0.1:PORT/android_1/files\"," +
                "\"remoteVersionUrl\":\"http://127.0.0.1:PORT/android_1/checkupdate.json\"," +
                "\"remoteManifestUrl\":\"http://127.0.0.1:PORT/android_1/project.manifest\",\"assets\":{" + assets + "}}";
        }

        void OfferHotUpdate(int updateMode)
        {
            // updateMode 3 applies the update with no dialog (ForcedHotUpdate) and 4 waits for the
            // dialog's positive button (DialogHotUpdate).
            Put("android_1/checkupdate.json", "{\"version\":\"" + Hot + "\",\"updateMode\":" + updateMode +
                ",\"cancelMode\":2,\"updateFlag\":true,\"message\":\"new content\"}");
            // The manifest's entry for Lua/main.lua is the lowercase hex MD5 of exactly the bytes
            // served, so the served file matches it.
            string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(HotMain))).ToLowerInvariant();
            Put("android_1/project.manifest", Manifest(Hot, "\"Lua/main.lua\":\"" + md5 + "\""));
            Put("android_1/files/Lua/main.lua", HotMain);
        }

        /// <summary>A boot whose APK check offers file (never declined before), run until its dialog is up.</summary>
        BootScene BootOfferingApk(string file)
        {
            StartServer();
            Put("download/checkapk.json", "{\"update\":true,\"url\":\"http://127.0.0.1:PORT/apk/" + file + "\",\"version\":\"1.2.0\"}");
            BootScene s = NewBoot(srv.Port);
            // Cleared after the build but before any frame runs, so the offered version counts as
            // never declined.
            DataUtil.Set("newApkVersion", "");
            TestEnv.RunUntil(DialogUtil.GetDialogActive);
            return s;
        }

        static object Lua(string name)
        {
            // Reads a global from the main Lua state; a global never set reads as null.
            return LuaClient.GetMainState()[name];
        }

        static string Ext(string path)
        {
            return Path.Combine(FileUtil.GetExternalPath(), path);
        }

        [Fact]
        public void BootReachesMainWhenBothChecksFail()
        {
            // Nothing listens on a free port, so both checks fail. Main must still run, and the
            // packaged version is saved as the last login.
            BootScene s = NewBoot(TestEnv.FreePort());
            TestEnv.RunUntil(BootScene.MainRan);
            Assert.NotNull(s.Enter.mLogo.overrideSprite);            // the configured logo was shown
            Assert.Equal(0f, s.Enter.mLogo.color.a);                  // and faded out
            Assert.False(DialogUtil.GetDialogActive());
            Assert.Equal(Packaged, DataUtil.Get("lastLoginVersion", null));
        }

        [Fact]
        public void ForcedHotUpdateIsAppliedBeforeMain()
        {
            StartServer();
            OfferHotUpdate(3);
            BootScene s = NewBoot(srv.Port);
            // This waits with a bound of 6000 instead of the default, since the boot downloads
            // main.lua before Main.
            TestEnv.RunUntil(BootScene.MainRan, 6000);
            Assert.Equal("hot", Lua("VARIANT"));
            Assert.Equal(Hot, AppConfig.FullVersion);
            Assert.Equal(Hot, DataUtil.Get("lastLoginVersion", null));
            // The loading slider stays visible at 1 once the update is applied.
            Assert.True(s.Enter.mLoadingSlider.gameObject.activeSelf);
            Assert.Equal(1f, s.Enter.mLoadingSlider.value);
        }

        [Fact]
        public void DialogHotUpdateWaitsForThePositiveButton()
        {
            StartServer();
            OfferHotUpdate(4);
            BootScene s = NewBoot(srv.Port);
            TestEnv.RunUntil(DialogUtil.GetDialogActive);
            Assert.Equal("new content", s.Dialog.context.text);
            // Thirty frames pass with the dialog up and Main not yet run, showing that the boot
            // waits for the answer.
            EngineHost.RunFrames(30);
            Assert.False(BootScene.MainRan());
            s.Dialog.positive.onClick.Invoke();
            TestEnv.RunUntil(BootScene.MainRan, 6000);
            Assert.Equal("hot", Lua("VARIANT"));
            Assert.False(DialogUtil.GetDialogActive());
        }

        [Fact]
        public void DeclinedApkGoesOnToHotUpdateAndIsNotOfferedAgainSoon()
        {
            BootScene s = BootOfferingApk("game.apk");
            Assert.Equal("发现新版本，是否要更新？", s.Dialog.context.text);
            // Declining the APK goes on to the hot-update check; its request in the server log
            // shows that.
            s.Dialog.negative.onClick.Invoke();
            TestEnv.RunUntil(BootScene.MainRan);
            Assert.Contains(srv.Requests, r => r.Contains("/android_1/checkupdate.json"));
            DateTime now = DateTime.Now;
            Assert.Equal("1.2.0", DataUtil.Get("newApkVersion", null));
            // The decline day is stored as year * 1000 + day of year, so day 45 of year Y is
            // Y*1000 + 45.
            Assert.Equal(now.Year * 1000 + now.DayOfYear, DataUtil.Get("newApkCancelInstallTime", 0));

            // The next start, the same APK offered: no dialog waits, the boot reaches Main.
            NewBoot(srv.Port);
            // The second boot would sit at the APK dialog if the decline were not honoured;
            // reaching Main shows it was skipped.
            TestEnv.RunUntil(BootScene.MainRan);
        }

        [Fact]
        public void ApkReplyWithoutUrlOrVersionGoesOnToHotUpdate()
        {
            StartServer();
            // A reply with update true but no url or version opens no dialog and goes on to the
            // hot-update check.
            Put("download/checkapk.json", "{\"update\":true}");
            NewBoot(srv.Port);
            TestEnv.RunUntil(BootScene.MainRan);
            Assert.False(DialogUtil.GetDialogActive());
            Assert.Contains(srv.Requests, r => r.Contains("/android_1/checkupdate.json"));
        }

        [Fact]
        public void FailedApkDownloadToastsAndGoesOn()
        {
            // missing.apk is not on the server, so accepting gets a 404. The boot shows the
            // failure toast and still checks for a hot update.
            BootScene s = BootOfferingApk("missing.apk");
            s.Dialog.positive.onClick.Invoke();
            TestEnv.RunUntil(BootScene.MainRan);
            Assert.Equal("下载失败!", s.Toast.text.text);
            Assert.Contains(srv.Requests, r => r.Contains("/android_1/checkupdate.json"));
        }

        [Fact]
        public void InstallerScreenChecksForAHotUpdateOnceAndLaterResumesDoNot()
        {
            BootScene s = BootOfferingApk("game.apk");
            Put("apk/game.apk", "apk");
            // A new com.veltanix.qmyy.Instance starts with an empty Calls list, so this test sees
            // only its own calls.
            com.veltanix.qmyy.Instance = new com.veltanix.qmyy();
            s.Dialog.positive.onClick.Invoke();
            TestEnv.RunUntil(() => com.veltanix.qmyy.Instance.Calls.Exists(c => c.Contains("InstallNewApk")));
            // Pausing and resuming returns from the installer without installing; that resume must
            // lead to one hot-update check and then Main.
            EngineHost.Pause(true);
            EngineHost.Pause(false);                 // back from the installer without installing
            TestEnv.RunUntil(BootScene.MainRan);
            // Server threads add to Requests, so it is locked while the test counts it.
            Func<int> checks = () => { lock (srv.Requests) return srv.Requests.FindAll(r => r.Contains("/android_1/checkupdate.json")).Count; };
            int before = checks();
            Assert.True(before > 0);
            EngineHost.Pause(true);
            EngineHost.Pause(false);                 // an ordinary resume in the game
            // EngineHost.RunUntil returns false when the condition stays false for 300, so a
            // resume during the game must not check again.
            Assert.False(EngineHost.RunUntil(() => checks() > before, 300));
        }

        static void WriteCaches(string version)
        {
            // Fills the external folder as an earlier start would have left it: version.manifest
            // with the given version, a manifest, a hot main.lua, a bundle and a downloaded APK.
            TestEnv.Write(Ext("version.manifest"), version);
            TestEnv.Write(Ext("project.manifest"), Manifest(version, ""));
            TestEnv.Write(Ext("Lua/main.lua"), HotMain);
            TestEnv.Write(Ext("Android/ui.bundle"), "x");
            TestEnv.Write(Ext("Apks/game.apk"), "x");
        }

        [Fact]
        public void ChangedPackagedVersionClearsCachesButAHotUpdateStays()
        {
            int port = TestEnv.FreePort();
            NewBoot(port);
            // These caches are written after NewBoot but before the first frame, so the boot finds
            // them at its start.
            WriteCaches("1.0.0.2017010101");                            // left by an older install
            DataUtil.Set("lastLoginVersion", Hot);                      // a hot-updated install's last start
            TestEnv.RunUntil(BootScene.MainRan);
            // Caches from an older packaged version are dropped even though the last login was
            // Hot: the packaged main.lua runs, and the Lua, Android and Apks folders and the
            // manifest are gone.
            Assert.Null(Lua("VARIANT"));                                // the packaged main.lua ran
            foreach (string dir in new[] { "Lua", "Android", "Apks" })
                Assert.False(Directory.Exists(Ext(dir)), dir);
            Assert.False(File.Exists(Ext("project.manifest")));
            Assert.Equal(Packaged, AppConfig.FullVersion);

            NewBoot(port);
            // Caches at Hot are a hot update of this package, so they stay, and the hot main.lua
            // and Hot version are used.
            WriteCaches(Hot);                                           // a hot update of this package
            DataUtil.Set("lastLoginVersion", Hot);                      // saved by the start that applied it
            TestEnv.RunUntil(BootScene.MainRan);
            Assert.Equal("hot", Lua("VARIANT"));
            Assert.Equal(Hot, AppConfig.FullVersion);
        }

        static DialogInfo Info(string title, List<string> clicks, string negative, bool enableClose)
        {
            // Each callback appends the title with + or -, so the clicks list records which button
            // answered which dialog. A null negative hides that button, and enableClose shows the
            // close button.
            DialogInfo i = new DialogInfo { title = title, context = title + "?", positive = "ok", negative = negative, enableClose = enableClose };
            i.OnDialogPositiveClicked = () => clicks.Add(title + "+");
            i.OnDialogNegativeClicked = () => clicks.Add(title + "-");
            return i;
        }

        [Fact]
        public void DialogsQueueNewestFirstAndRunTheClickedCallback()
        {
            BootScene s = UiScene();
            List<string> clicks = new List<string>();
            DialogUtil.Show(Info("A", clicks, "no", false));
            // The newest dialog shows at once, and the one it covered waits in the queue.
            DialogUtil.Show(Info("B", clicks, null, true));             // the newer one shows, A waits
            Assert.Equal("B", s.Dialog.title.text);
            Assert.False(s.Dialog.negative.gameObject.activeSelf);
            Assert.True(s.Dialog.close.gameObject.activeSelf);
            s.Dialog.positive.onClick.Invoke();
            // Answering B brings A back, with A's own button setup: negative shown, close hidden.
            Assert.Equal("A", s.Dialog.title.text);                     // A comes back
            Assert.True(DialogUtil.GetDialogActive());
            Assert.True(s.Dialog.negative.gameObject.activeSelf);
            Assert.False(s.Dialog.close.gameObject.activeSelf);
            s.Dialog.negative.onClick.Invoke();
            Assert.Equal(new[] { "B+", "A-" }, clicks);
            Assert.False(DialogUtil.GetDialogActive());

            DialogUtil.Show(Info("C", clicks, "no", false));
            DialogUtil.Show(Info("D", clicks, "no", false));
            // ClearDialogQueue drops C, which is waiting, while D stays up; Close closes D and
            // returns true, and then nothing is left.
            DialogUtil.ClearDialogQueue();
            Assert.True(DialogUtil.Close());
            Assert.False(DialogUtil.GetDialogActive());                 // C was dropped
        }

        [Fact]
        public void ADialogOpenedByAButtonShowsAndTheAnsweredOneDoesNotComeBack()
        {
            BootScene s = UiScene();
            List<string> clicks = new List<string>();
            DialogUtil.Show(Info("A", clicks, null, false));
            DialogInfo b = Info("B", clicks, null, false);
            // B's positive callback is replaced, so answering B opens C and records no B+.
            b.OnDialogPositiveClicked = () => DialogUtil.Show(Info("C", clicks, null, false));
            DialogUtil.Show(b);                                         // B shows, A waits
            s.Dialog.positive.onClick.Invoke();
            Assert.Equal("C", s.Dialog.title.text);
            s.Dialog.positive.onClick.Invoke();
            // After C is answered, A comes back but B does not, because B was already answered.
            Assert.Equal("A", s.Dialog.title.text);                     // only A was still queued
            s.Dialog.positive.onClick.Invoke();
            Assert.Equal(new[] { "C+", "A+" }, clicks);
            Assert.False(DialogUtil.GetDialogActive());
        }

        /// <summary>A scene root carrying T, as a later scene loads; its Lua Start records the root's name.</summary>
        static Transform LaterScene<T>(string name) where T : Component
        {
            // The Lua file is named after the component type, under Lua/scene, and its Start
            // stores the root object's name in STARTED.
            TestEnv.Write(TestEnv.Streaming + "/Lua/scene/" + typeof(T).Name + ".lua",
                "local M = {}\nfunction M:Start() STARTED = self.transform.root.name end\nreturn M");
            GameObject root = new GameObject(name, typeof(RectTransform));
            root.AddComponent<T>();
            // One frame runs the component's Start, which runs the Lua Start.
            EngineHost.Frame();
            Assert.Equal(name, Lua("STARTED"));
            DialogUtil.Show(new DialogInfo { title = name, positive = "ok" });
            ToastUtil.Show(name);
            LoadingUtil.Show(true);
            // The dialog, toast and loading overlay must appear under this scene's own root, each
            // checked by finding its component below the root.
            Assert.Equal(name, root.GetComponentInChildren<Dialog>().title.text);
            Assert.Equal(name, root.GetComponentInChildren<Toast>().text.text);
            Assert.True(root.GetComponentInChildren<Image>().enabled);  // the loading overlay's background
            return root.transform;
        }

        [Fact]
        public void LaterScenesRunTheirLuaStartAndShowTheOverlaysUnderTheirOwnRoot()
        {
            NewBoot(TestEnv.FreePort());
            TestEnv.RunUntil(BootScene.MainRan);
            Transform login = LaterScene<LoginScene>("login");
            UnityEngine.Object.Destroy(login.gameObject);               // the next scene loads
            // The frame lets the destroy take effect before the next scene's root is created.
            EngineHost.Frame();
            LaterScene<GameScene>("game");
        }

        [Fact]
        public void LoadingTimeoutFiresAndHideCancelsIt()
        {
            UiScene();
            int fired = 0;
            // A timed Show calls its callback once after 1 second and hides the overlay. If 15
            // frames are half a second, as below, 40 frames are about 1.33 s.
            LoadingUtil.Show(1f, () => fired++);
            Assert.True(LoadingUtil.IsShowed);
            EngineHost.RunFrames(40);
            Assert.Equal(1, fired);
            Assert.False(LoadingUtil.IsShowed);

            LoadingUtil.Show(1f, () => fired++);
            // Hide cancels the pending timer, and the untimed Show that follows stays up with
            // nothing fired.
            LoadingUtil.Hide();
            LoadingUtil.Show();
            EngineHost.RunFrames(40);
            Assert.Equal(1, fired);
            Assert.True(LoadingUtil.IsShowed);

            // A second timed show half a second later: only its own timer, a second after it, ends it.
            LoadingUtil.Show(1f, () => fired++);
            EngineHost.RunFrames(15);
            // At about 1/30 s per frame, the second show at 0.5 s replaces the first timer (due at
            // 1.0 s) with one due at 1.5 s. At about 1.17 s nothing has fired; at about 1.83 s
            // only the +10 callback has.
            LoadingUtil.Show(1f, () => fired += 10);
            EngineHost.RunFrames(20);
            Assert.Equal(1, fired);
            Assert.True(LoadingUtil.IsShowed);
            EngineHost.RunFrames(20);
            Assert.Equal(11, fired);
            Assert.False(LoadingUtil.IsShowed);
        }

        [Fact]
        public void ToastShowsHidesAndShowsTheNext()
        {
            BootScene s = UiScene();
            ToastUtil.Show("a");
            ToastUtil.Show("b");
            Assert.True(s.Toast.gameObject.activeSelf);
            // A second toast waits while the first shows; the first is replaced by the second,
            // which then hides.
            Assert.Equal("a", s.Toast.text.text);
            TestEnv.RunUntil(() => s.Toast.text.text == "b", 200);
            TestEnv.RunUntil(() => !s.Toast.gameObject.activeSelf, 200);
        }

        [Fact]
        public void UpdateNewApkViewDownloadsInstallsAndHidesOnCancelOrFailure()
        {
            BootScene s = UiScene();
            StartServer();
            // 70000 bytes is large enough for the download to report progress over more than one
            // step before install is called.
            TestEnv.Write(Path.Combine(srvDir, "apk/game.apk"), new string('a', 70000));
            com.veltanix.qmyy.Instance = new com.veltanix.qmyy();
            UpdateNewApkView view = ApkView("game.apk");
            TestEnv.RunUntil(() => com.veltanix.qmyy.Instance.Calls.Count > 0);
            Assert.Equal(1f, view.mSlider.value);
            Assert.Equal(70000, new FileInfo(Ext("Apks/game.apk")).Length);
            Assert.Contains("InstallNewApk", com.veltanix.qmyy.Instance.Calls[0]);
            // Returning without installing shows the cancel toast, and the view hides within 300.
            EngineHost.Pause(true);
            EngineHost.Pause(false);                 // back from the installer without installing
            Assert.Equal("取消安装!", s.Toast.text.text);
            TestEnv.RunUntil(() => !view.gameObject.activeSelf, 300);

            view = ApkView("missing.apk");
            // An APK the server does not have gives the failure toast, and the view hides as well.
            TestEnv.RunUntil(() => s.Toast.text.text == "下载失败!");
            TestEnv.RunUntil(() => !view.gameObject.activeSelf, 300);
        }

        UpdateNewApkView ApkView(string file)
        {
            GameObject go = new GameObject("apk_view");
            UpdateNewApkView view = go.AddComponent<UpdateNewApkView>();
            view.mSlider = go.AddComponent<Slider>();
            view.mText = go.AddComponent<Text>();
            // SendMessage calls the view's methods by name, setting the APK URL and then the
            // version, which starts the download.
            go.SendMessage("SetDownloadApkUrl", "http://127.0.0.1:" + srv.Port + "/apk/" + file);
            go.SendMessage("SetDownloadApkVersion", "1.2.0");
            return view;
        }
    }
}
