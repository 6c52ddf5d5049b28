/*
 * Tests the asset layer: AssetBundleManager and AssertUtil scene loading with dependency reference
 * counts, the sprite, avatar and audio lookups with their caches, and AudioUtil's looping music.
 * Every test first calls TestEnv.Reset and Utilities, then writes its inputs as files: text
 * bundles with a .manifest, or tiny PNG and WAV files built by the helpers here. It then drives
 * frames with TestEnv.RunUntil or EngineHost until the callbacks have arrived. Downloads come from
 * a UpdateServer.FileServer on a free loopback port, and its Requests log shows how many fetches
 * reached the network.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using com.norvevik.comm.assets;
using com.norvevik.util;
using UnityEngine;
using Xunit;

namespace Norvevik.Tests
{
    public class AssetsTests
    {
        /// <summary>
        /// Puts FileUtil and Utils on one new object; every test here calls this right after
        /// TestEnv.Reset, directly or through Bundles, before any asset call.
        /// </summary>
        static GameObject Utilities()
        {
            GameObject go = new GameObject("utils");
            go.AddComponent<FileUtil>();
            go.AddComponent<Utils>();
            return go;
        }

        /// <summary>
        /// Creates the parent folders first, so callers can write to nested paths like
        /// Persistent/Res/Audio without preparing them.
        /// </summary>
        static void WriteBytes(string path, byte[] data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        // a blank PNG (CRCs left zero: the decoder skips them)
        static byte[] Png(int w, int h)
        {
            // The compressed pixel data is (w+1)*h zero bytes: per row, a zero filter byte and
            // then w zero pixel bytes, so the image is blank and only its size matters to the
            // tests.
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(new byte[(w + 1) * h]);
            MemoryStream ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            // Width and height go only into the lowest byte of their 4-byte big-endian fields, so
            // w and h must be below 256; the tests use 1 to 5.
            Chunk(ms, "IHDR", new byte[] { 0, 0, 0, (byte)w, 0, 0, 0, (byte)h, 8, 0, 0, 0, 0 });
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            // Only the two low bytes of the 4-byte length are set, so a chunk's data must stay
            // under 65536 bytes; the four zero bytes written after the data fill the CRC slot.
            s.Write(new byte[] { 0, 0, (byte)(data.Length >> 8), (byte)data.Length });
            s.Write(Encoding.ASCII.GetBytes(type));
            s.Write(data);
            s.Write(new byte[4]);
        }

        // a silent 8 kHz mono 8-bit WAV
        static byte[] Wav(int samples)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // The RIFF size 36 + samples counts everything after its own field. At 8000 one-byte
            // samples per second, a clip lasts samples/8000 seconds: Wav(800) is 0.1 s and
            // Wav(1600) is 0.2 s, the lengths the audio test checks.
            w.Write("RIFF"u8); w.Write(36 + samples); w.Write("WAVEfmt "u8); w.Write(16);
            w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
            w.Write("data"u8); w.Write(samples); w.Write(new byte[samples]);
            return ms.ToArray();
        }

        /// <summary>
        /// The bundles live in the Android folder under StreamingAssets, and the index bundle is
        /// itself named Android.
        /// </summary>
        static string BundleDir { get { return Path.Combine(TestEnv.Streaming, "Android"); } }

        /// <summary>
        /// Each bundle is a text file that starts with StandInAssetBundle followed by the body
        /// lines. When assets are given, a sibling .manifest lists them, and the tests' asset types
        /// (Scene, Sprite, Animator, Prefab) follow from these paths' extensions.
        /// </summary>
        static void Bundle(string name, string body, params string[] assets)
        {
            TestEnv.Write(Path.Combine(BundleDir, name), "StandInAssetBundle\n" + body + "\n");
            if (assets.Length > 0)
                TestEnv.Write(Path.Combine(BundleDir, name + ".manifest"),
                    "ManifestFileVersion: 0\nAssets:\n- " + string.Join("\n- ", assets) + "\nDependencies: []\n");
        }

        // bundled index "Android/Android": scenes a and b, both needing common, read by a fresh manager
        static AssetBundleManager Bundles()
        {
            TestEnv.Reset();
            Utilities();
            // The index names three bundles and two dependency lines, so a and b each depend on
            // common alone.
            Bundle("Android", "bundle a\nbundle b\nbundle common\ndep a common\ndep b common");
            // The 300-character comment line makes a's file several times larger than common's. A
            // size-weighted progress share is then about 0.89 rather than an even 0.5 (roughly 349
            // against 43 bytes if the text is written as is).
            Bundle("a", "asset Assets/scenes/a.unity\n#" + new string('x', 300), "Assets/scenes/a.unity");
            Bundle("b", "asset Assets/scenes/b.unity", "Assets/scenes/b.unity");
            Bundle("common", "asset Assets/ui/btn.png", "Assets/ui/btn.png", "Assets/ui/door.controller", "Assets/ui/panel.prefab");
            BindingFlags f = BindingFlags.NonPublic | BindingFlags.Static;
            // Clearing the static singleton and the remembered scene bundler keeps state from
            // earlier tests out, so InitAssertBundleManager reads this test's index into a new
            // manager.
            typeof(AssetBundleManager).GetField("_instance", f).SetValue(null, null);
            typeof(AssertUtil).GetField("loadedSceneBundler", f).SetValue(null, null);
            AssertUtil.InitAssertBundleManager();
            return AssetBundleManager.Instance;
        }

        static List<KeyValuePair<int, float>> LoadScene(string name, bool release)
        {
            List<KeyValuePair<int, float>> events = new List<KeyValuePair<int, float>>();
            // The listener receives (name, state, progress); only state and progress are kept, in
            // arrival order.
            AssertUtil.OnLoadSceneAsyncDelegate listener = (n, state, p) => events.Add(new KeyValuePair<int, float>(state, p));
            if (release) AssertUtil.LoadSceneAsyncAndRelease(name, listener);
            else AssertUtil.LoadSceneAsync(name, listener);
            // State 0 marks a progress step, so frames run until the latest event carries any
            // other state: 1 when the scene finished loading, -1 for an unknown scene.
            TestEnv.RunUntil(() => events.Count > 0 && events[events.Count - 1].Key != 0);
            return events;
        }

        [Fact]
        public void IndexIsReadAndLoadSceneAsyncReportsProgress()
        {
            AssetBundleManager m = Bundles();
            Assert.True(AssertUtil.GetAssertBundleManagerAvailable());
            Bundler a = m.GetBundler("a"), c = m.GetBundler("common");
            Assert.Equal(new[] { "common" }, a.Depends);
            // FileSize is the bundle file's length on disk, which the progress weighting later
            // relies on.
            Assert.Equal(new FileInfo(Path.Combine(BundleDir, "a")).Length, a.FileSize);
            Assert.Equal(AssetsType.Scene, a.AssetFiles[0].Type);
            Assert.Equal(new[] { AssetsType.Sprite, AssetsType.Animator, AssetsType.Prefab },
                System.Array.ConvertAll(c.AssetFiles, x => x.Type));

            // Events for a must be a run of state-0 steps with non-decreasing progress in [0, 1],
            // ending with exactly (1, 1).
            List<KeyValuePair<int, float>> events = LoadScene("a", false);
            Assert.Equal(new KeyValuePair<int, float>(1, 1f), events[events.Count - 1]);
            float last = 0f;
            for (int i = 0; i < events.Count - 1; i++)
            {
                Assert.Equal(0, events[i].Key);
                Assert.InRange(events[i].Value, last, 1f);
                last = events[i].Value;
            }
            // Progress is weighted by file size. After one of the two bundles has loaded, one step
            // must report a's share of the pair, about 0.89 here, not a count-based 0.5.
            float share = (float)a.FileSize / (a.FileSize + c.FileSize);
            Assert.Contains(events, e => System.Math.Abs(e.Value - share) < 1e-4);
            Assert.Equal(AssetsState.LOADED, c.State);
            // Loading a scene takes one reference on its own bundle and one on each dependency.
            Assert.Equal(1, a.reference);
            Assert.Equal(1, c.reference);

            List<KeyValuePair<int, float>> unknown = new List<KeyValuePair<int, float>>();
            // An unknown scene reports a single (-1, 0) before LoadSceneAsync returns, with no
            // frames run.
            AssertUtil.LoadSceneAsync("nope", (n, s, p) => unknown.Add(new KeyValuePair<int, float>(s, p)));
            Assert.Equal(new[] { new KeyValuePair<int, float>(-1, 0f) }, unknown);
        }

        [Fact]
        public void LoadSceneAsyncAndReleaseUnloadsTheEarlierSceneAfterTenFrames()
        {
            AssetBundleManager m = Bundles();
            Bundler a = m.GetBundler("a"), b = m.GetBundler("b"), c = m.GetBundler("common");
            LoadScene("a", false);
            LoadScene("b", true);
            // Loading b with release leaves a loaded for the next 5 frames; only after 15 frames
            // in all is it unloaded.
            EngineHost.RunFrames(5);
            Assert.NotNull(a.Bundle);
            EngineHost.RunFrames(10);
            Assert.Null(a.Bundle);
            Assert.Equal(AssetsState.UNLOAD, a.State);
            Assert.NotNull(b.Bundle);
            Assert.NotNull(c.Bundle);
            // common's count is back to 1: a's hold was dropped and b's hold added (1 - 1 + 1).
            Assert.Equal(1, c.reference);
        }

        [Fact]
        public void ReleaseLowersOnlyLoadedDependencies()
        {
            AssetBundleManager m = Bundles();
            Bundler a = m.GetBundler("a"), c = m.GetBundler("common");
            // LoadOneBundle loads a alone, without common, so ReleaseBundle has no hold of a's on
            // common to drop.
            Assert.True(m.LoadOneBundle(a));
            m.ReleaseBundle(a);   // common was never loaded: its count stays 0
            Assert.True(m.LoadScene("b"));
            // After b's scene has loaded, AutoUnloadBundler removes a, whose count is 0. common is
            // kept with count 1, which it could not have if the earlier release had taken it to
            // -1.
            m.AutoUnloadBundler();
            Assert.Null(a.Bundle);
            Assert.NotNull(c.Bundle);
            Assert.Equal(1, c.reference);
            Assert.False(m.LoadScene("nope"));
        }

        [Fact]
        public void OverlappingLoadsCountEachUserOfTheSharedBundle()
        {
            AssetBundleManager m = Bundles();
            int done = 0;
            AssertUtil.LoadSceneAsync("a", (n, s, p) => { if (s == 1) done++; });
            AssertUtil.LoadSceneAsync("b", (n, s, p) => { if (s == 1) done++; });
            TestEnv.RunUntil(() => done == 2);
            // Two overlapping loads each take their own reference on the shared bundle, so the
            // count is 2, not 1.
            Assert.Equal(2, m.GetBundler("common").reference);
        }

        [Fact]
        public void LoadOneBundleAnsyOfBytesThatAreNoBundleEndsWithAnError()
        {
            AssetBundleManager m = Bundles();
            TestEnv.Write(Path.Combine(BundleDir, "b"), "not a bundle");
            LoadAnsyOperation op = m.LoadOneBundleAnsy(m.GetBundler("b"));
            // The operation advances only when MoveNext is called, so the test steps it once per
            // frame until it reports no more work.
            TestEnv.RunUntil(() => !op.MoveNext());
            Assert.NotNull(op.Error);
            Assert.Equal(AssetsState.UNEXISTS, m.GetBundler("b").State);
        }

        [Fact]
        public void GetSpriteLooksUpInOrderAndCaches()
        {
            TestEnv.Reset();
            Utilities();
            string f = "ui/order.png";
            // Four candidate files for the same name, in lookup order: the persistent folder,
            // persistent Res, StreamingAssets, then Resources. Their widths 1 to 4 show which one
            // was read.
            string ext = Path.Combine(TestEnv.Persistent, f), extRes = Path.Combine(TestEnv.Persistent, "Res", f);
            string inner = Path.Combine(TestEnv.Streaming, f), res = Path.Combine(TestEnv.Resources, f);
            WriteBytes(ext, Png(1, 1));
            WriteBytes(extRes, Png(2, 1));
            WriteBytes(inner, Png(3, 1));
            WriteBytes(res, Png(4, 1));
            Sprite sp = AssertUtil.GetSprite(f);
            Assert.Equal(1, sp.texture.width);
            File.Delete(ext);
            // A cached sprite is returned even after its source file is deleted; only RemoveSprite
            // makes the next call search again.
            Assert.Same(sp, AssertUtil.GetSprite(f));
            string[] next = { extRes, inner, res };
            // Each round drops the cache entry and deletes the file just used, so the next
            // candidate (width 2, 3, 4) must be found.
            for (int i = 0; i < next.Length; i++)
            {
                AssertUtil.RemoveSprite(f);
                Assert.Equal(i + 2, AssertUtil.GetSprite(f).texture.width);
                File.Delete(next[i]);
            }
            AssertUtil.RemoveSprite(f);
            // With no file left anywhere, GetSprite gives null.
            Assert.Null(AssertUtil.GetSprite(f));

            // Cards: Resources "CardImage/card_<color>_<point>" until a PokeSpriteManager holds them.
            WriteBytes(Path.Combine(TestEnv.Resources, "CardImage", "card_2_11.png"), Png(5, 1));
            Assert.Equal(5, AssertUtil.GetPokeSprite(2, 11).texture.width);
            Sprite[] cards = new Sprite[2];
            for (int i = 0; i < 2; i++)
            {
                cards[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
                cards[i].name = "card_" + (i + 1) + "_11";
            }
            // Once a PokeSpriteManager holds sprites, GetPokeSprite(2, 11) returns the one named
            // card_2_11 (cards[1]) instead of the Resources file.
            new GameObject("cards").AddComponent<PokeSpriteManager>().Sprites = cards;
            Assert.Same(cards[1], AssertUtil.GetPokeSprite(2, 11));
        }

        [Fact]
        public void LoadSpriteAsyncWritesThenReusesItsCacheFile()
        {
            TestEnv.Reset();
            Utilities();
            byte[] png = Png(3, 2);
            WriteBytes(Path.Combine(TestEnv.Root, "web", "pic.png"), png);
            UpdateServer.FileServer server = UpdateServer.FileServer.Start(Path.Combine(TestEnv.Root, "web"), 0);
            try
            {
                string url = "http://127.0.0.1:" + server.Port + "/pic.png";
                // Round one downloads and writes the cache file named by the URL's MD5 plus .png;
                // round two must read that file, since the server logs only one request in all.
                for (int round = 0; round < 2; round++)
                {
                    string got = null;
                    Sprite sp = null;
                    AssertUtil.LoadSpriteAsync(url, (u, s) => { got = u; sp = s; }, "cache");
                    TestEnv.RunUntil(() => got != null);
                    Assert.Equal(3, sp.texture.width);
                    Assert.Equal(png, File.ReadAllBytes(Path.Combine(TestEnv.Persistent, "cache", Utils.Md5(url) + ".png")));
                }
                Assert.Single(server.Requests);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LoadAvatarDownloadsOnceForTwoRequests()
        {
            TestEnv.Reset();
            Utilities();
            byte[] png = Png(2, 2);
            WriteBytes(Path.Combine(TestEnv.Root, "web", "face.png"), png);
            UpdateServer.FileServer server = UpdateServer.FileServer.Start(Path.Combine(TestEnv.Root, "web"), 0);
            try
            {
                string url = "http://127.0.0.1:" + server.Port + "/face.png";
                Sprite first = null, second = null;
                // Both requests start before either finishes: they share one download and get the
                // same Sprite instance.
                AssertUtil.LoadAvatar(url, s => first = s);
                AssertUtil.LoadAvatar(url, s => second = s);
                TestEnv.RunUntil(() => first != null && second != null);
                Assert.Same(first, second);
                Assert.Single(server.Requests);
                // Avatars are cached under avatars with the URL's MD5 as the file name and no
                // extension.
                Assert.Equal(png, File.ReadAllBytes(Path.Combine(TestEnv.Persistent, "avatars", Utils.Md5(url))));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void LoadAudioFromFileThenResources()
        {
            TestEnv.Reset();
            Utilities();
            // Two click.wav files differ in length. The persistent Res copy (800 samples, 0.1 s)
            // must win over Resources (1600 samples, 0.2 s).
            WriteBytes(Path.Combine(TestEnv.Persistent, "Res", "Audio", "click.wav"), Wav(800));
            WriteBytes(Path.Combine(TestEnv.Resources, "Audio", "click.wav"), Wav(1600));
            WriteBytes(Path.Combine(TestEnv.Resources, "Audio", "bgm.wav"), Wav(1600));
            AudioClip c1 = null, c2 = null, bgm = null;
            AssertUtil.LoadAudio("click.wav", c => c1 = c);
            AssertUtil.LoadAudio("click.wav", c => c2 = c);   // waits for the first load
            // bgm.wav exists only in Resources, so that is where it is found; its clip name drops
            // the extension.
            AssertUtil.LoadAudio("bgm.wav", c => bgm = c);
            TestEnv.RunUntil(() => c1 != null && c2 != null && bgm != null);
            Assert.Same(c1, c2);
            Assert.Equal(0.1f, c1.length, 3);
            Assert.Equal("bgm", bgm.name);
            Assert.Equal(0.2f, bgm.length, 3);
            AudioClip again = null;
            // A clip already loaded comes back from the cache before LoadAudio returns, with no
            // frames run.
            AssertUtil.LoadAudio("click.wav", c => again = c);
            Assert.Same(c1, again);
        }

        [Fact]
        public void StartMusicLoopsAndAMissingClipStopsIt()
        {
            TestEnv.Reset();
            GameObject go = Utilities();
            AudioSource src = go.AddComponent<AudioSource>();
            // StartMusic plays through the AudioSource assigned to mAudio, so it must be set
            // before the first frame runs Start.
            go.AddComponent<AudioUtil>().mAudio = src;
            WriteBytes(Path.Combine(TestEnv.Resources, "Audio", "music.wav"), Wav(800));
            string voice = Path.Combine(TestEnv.Persistent, VoiceEngine.RecordingDir);
            TestEnv.Write(Path.Combine(voice, "old.amr"), "rec");
            EngineHost.Frame();   // AudioUtil's Start empties the voice-recording folder
            Assert.Empty(Directory.GetFileSystemEntries(voice));
            AudioUtil.StartMusic("music.wav");
            // The clip loads over later frames, so playback is awaited rather than checked at
            // once.
            TestEnv.RunUntil(() => src.isPlaying);
            Assert.True(src.loop);
            Assert.Equal("music", src.clip.name);
            // Asking for a clip that exists nowhere stops the music that is playing.
            AudioUtil.StartMusic("none.wav");
            TestEnv.RunUntil(() => !src.isPlaying);
        }
    }
}
