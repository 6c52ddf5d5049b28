/*
 * Exercises the encrypted local key-value store, the XXTEA cipher, the FileUtil helpers over the
 * persistent and streaming folders, and keeping a user id across a restart. Each test starts from
 * Setup or TestEnv.Reset, so it gets fresh folders, and Setup also adds a FileUtil component
 * before any static FileUtil or DataUtil call. The assertions rely on this store file layout: the
 * Head bytes, then a 16-byte key, then CR LF, then the encrypted content. Asynchronous reads are
 * driven with TestEnv.RunUntil until IsDown is true or MoveNext returns false.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using com.norvevik.comm;
using com.norvevik.comm.crypto;
using com.norvevik.comm.io;
using com.norvevik.ui.entity;
using com.norvevik.util;
using UnityEngine;
using Xunit;

namespace Norvevik.Tests
{
    /// <summary>Issue 4: the encrypted local store, XXTEA, FileUtil over IOAndroid, SaveUserID.</summary>
    public class DataTests
    {
        /// <summary>
        /// Exact leading bytes a valid store file must start with; the 16 key bytes follow right
        /// after them.
        /// </summary>
        static readonly byte[] Head = Encoding.ASCII.GetBytes("czl\tv:01\r\n");

        /// <summary>
        /// Gives each test fresh folders and a FileUtil component on a new GameObject, then returns
        /// the store path inside the persistent folder.
        /// </summary>
        static string Setup()
        {
            TestEnv.Reset();
            new GameObject("util").AddComponent<FileUtil>();
            return Path.Combine(TestEnv.Persistent, "norvevik.cd");
        }

        /// <summary>
        /// Besides Valid, checks the on-disk layout: with the 10-byte Head, bytes 10 to 25 hold the
        /// key, and CR and LF must sit at offsets 26 and 27.
        /// </summary>
        static void AssertValidFile(string path, LocalData data)
        {
            Assert.True(data.Valid);
            byte[] buf = File.ReadAllBytes(path);
            Assert.Equal(Head, buf.Take(Head.Length));
            Assert.Equal((byte)'\r', buf[Head.Length + 16]);
            Assert.Equal((byte)'\n', buf[Head.Length + 17]);
        }

        [Fact]
        public void LocalData_ValuesOfEachTypeSurviveANewLocalData()
        {
            string path = Setup();
            LocalData data = new LocalData(path);
            AssertValidFile(path, data);
            // One value of each of the four stored types; the non-ASCII string catches encoding
            // loss, and each Set must report success.
            Assert.True(data.Set("n", 42) && data.Set("b", true) && data.Set("s", "héllo") && data.Set("f", 2.5f));
            Assert.True(data.Save());
            // A second save must replace the file, not grow it.
            long size = new FileInfo(path).Length;
            Assert.True(data.Save());
            Assert.Equal(size, new FileInfo(path).Length);

            // A second instance reads only from disk, so this proves the values were written and
            // not just held in memory.
            LocalData again = new LocalData(path);
            AssertValidFile(path, again);
            Assert.Equal(42, again.Get("n", 0));
            Assert.True(again.Get("b", false));
            Assert.Equal("héllo", again.Get("s", (string)null));
            Assert.Equal(2.5f, again.Get("f", 0f));
            // A key that was never set returns the default the caller passes.
            Assert.Equal(7, again.Get("absent", 7));
            Assert.Equal("d", again.Get("n", "d")); // types are kept apart
        }

        [Fact]
        public void LocalData_DamagedFileIsReplacedAndUsable()
        {
            string path = Setup();
            LocalData good = new LocalData(path);
            good.Set("k", 1);
            good.Save();
            byte[] valid = File.ReadAllBytes(path);
            // The key is the 16 bytes after Head; it is used below to build content that decrypts
            // but is not a serialized object.
            byte[] key = valid.Skip(Head.Length).Take(16).ToArray();

            byte[] tampered = (byte[])valid.Clone();
            // Flips bits in one byte near the end of the encrypted content, so the key and head
            // stay intact but decryption fails.
            tampered[tampered.Length - 5] ^= 0x5a;
            byte[] junk = Encoding.ASCII.GetBytes("not a serialized Data object at all");
            // Each entry breaks loading at a different stage: the head check, reading the key,
            // empty content, decryption, and deserialization.
            byte[][] damaged =
            {
                Encoding.ASCII.GetBytes("foreign file content"),                            // wrong head
                Head.Concat(Encoding.ASCII.GetBytes("\r\n")).ToArray(),                      // head, no key
                valid.Take(Head.Length + 18).ToArray(),                                     // head and key, no content
                tampered,                                                                    // content does not decrypt
                valid.Take(Head.Length + 18).Concat(new XXTEACrypto().Encrypt(junk, key)).ToArray(), // decrypts, not Data
            };
            // Each damaged file must be replaced by a valid empty store that accepts and persists
            // new values.
            foreach (byte[] bytes in damaged)
            {
                File.WriteAllBytes(path, bytes);
                LocalData data = new LocalData(path);
                AssertValidFile(path, data);
                // The earlier value 1 must not come back; the default 0 shows the store started
                // empty.
                Assert.Equal(0, data.Get("k", 0));
                Assert.True(data.Set("k", 9) && data.Save());
                // A fresh instance reading 9 proves the rewritten file loads.
                Assert.Equal(9, new LocalData(path).Get("k", 0));
            }
        }

        [Fact]
        public void LocalData_SaveReportsAFailedWrite()
        {
            string path = Setup();
            LocalData data = new LocalData(path);
            data.Set("k", 3);
            File.Delete(path);
            // A directory at the file's path makes the write fail, and Save must then return false
            // instead of throwing.
            Directory.CreateDirectory(path); // the file's place cannot be written
            Assert.False(data.Save());
            Directory.Delete(path);
            // Once the directory is gone the same instance saves again, so a failed Save keeps the
            // in-memory value 3.
            Assert.True(data.Save());
            Assert.Equal(3, new LocalData(path).Get("k", 0));
        }

        [Fact]
        public void DataUtil_SetSaveGet()
        {
            Setup();
            // DataUtil is used through static calls, with no instance or path passed in.
            Assert.True(DataUtil.Set("dt.int", 5) && DataUtil.Set("dt.bool", true) && DataUtil.Set("dt.str", "v") && DataUtil.Set("dt.float", 0.25f));
            Assert.True(DataUtil.Save());
            Assert.Equal(5, DataUtil.Get("dt.int", 0));
            Assert.True(DataUtil.Get("dt.bool", false));
            Assert.Equal("v", DataUtil.Get("dt.str", null));
            Assert.Equal(0.25f, DataUtil.Get("dt.float", 0f));
            // A missing key with a null default yields null.
            Assert.Null(DataUtil.Get("dt.absent", null));
        }

        [Fact]
        public void XXTEA_RoundTripAndWrongKey()
        {
            XXTEACrypto c = new XXTEACrypto();
            byte[] key = Encoding.ASCII.GetBytes("0123456789abcdef");
            // Lengths 0, 5 and 8 cover an empty array, a length that is not a multiple of four
            // bytes, and one that is.
            foreach (int len in new[] { 0, 5, 8 })
            {
                byte[] data = Enumerable.Range(0, len).Select(i => (byte)(i * 7)).ToArray();
                byte[] enc = c.Encrypt(data, key);
                if (len > 4) Assert.NotEqual(data, enc.Take(len));
                // Decrypt must return exactly the original bytes, length included.
                Assert.Equal(data, c.Decrypt(enc, key));
            }
            byte[] secret = c.Encrypt(Encoding.ASCII.GetBytes("some local data"), key);
            // A key differing only in its last byte must yield null, not garbage bytes.
            Assert.Null(c.Decrypt(secret, Encoding.ASCII.GetBytes("0123456789abcdeX")));
            // Ciphertext cut short by one byte is also rejected with null.
            Assert.Null(c.Decrypt(secret.Take(secret.Length - 1).ToArray(), key));
        }

        [Fact]
        public void FileUtil_ExternalWriteReadExistsDelete()
        {
            Setup();
            // Before any write, a missing file reports false and reads as null.
            Assert.False(FileUtil.ExistsExternal("cfg/a.txt"));
            Assert.Null(FileUtil.ReadExternal("cfg/a.txt"));
            Assert.True(FileUtil.WriteExternal("cfg/a.txt", "first, longer text"));
            // Writing a shorter text over a longer one must truncate the file, so the read below
            // returns only "héllo".
            Assert.True(FileUtil.WriteExternal("cfg/a.txt", "héllo"));
            // Relative paths resolve under the persistent folder, and the missing cfg subfolder is
            // created.
            Assert.True(File.Exists(Path.Combine(TestEnv.Persistent, "cfg", "a.txt")));
            Assert.True(FileUtil.ExistsExternal("cfg/a.txt"));
            Assert.Equal("héllo", FileUtil.ReadExternal("cfg/a.txt"));
            Assert.Equal("héllo", FileUtil.ReadExternal<string>(FileUtil.ToExternalAbsolutePath("cfg/a.txt")));
            // Append mode adds the two bytes after the existing text instead of replacing it.
            Assert.True(FileUtil.WriteExternal("cfg/a.txt", new byte[] { 1, 2 }, FileMode.Append));
            Assert.Equal(Encoding.UTF8.GetBytes("héllo").Concat(new byte[] { 1, 2 }), FileUtil.ReadExternalBytes("cfg/a.txt"));
            // 8 is the 6 UTF-8 bytes of "héllo" (é takes two) plus the 2 appended bytes.
            Assert.Equal(8, FileUtil.GetExternalFileSize("cfg/a.txt"));
            Assert.True(FileUtil.DeleteExternalFile("cfg/a.txt"));
            Assert.False(FileUtil.ExistsExternal("cfg/a.txt"));
            // A size of -1, not 0, marks a missing file.
            Assert.Equal(-1, FileUtil.GetExternalFileSize("cfg/a.txt"));
        }

        [Fact]
        public void FileUtil_InternalReadThroughJavaSide()
        {
            Setup();
            // b.txt starts with the UTF-8 byte order mark EF BB BF, followed by "hi".
            File.WriteAllBytes(Path.Combine(TestEnv.Streaming, "b.txt"), new byte[] { 0xEF, 0xBB, 0xBF, (byte)'h', (byte)'i' });
            TestEnv.Write(Path.Combine(TestEnv.Streaming, "cfg", "a.json"), "{\"v\":1}");
            Assert.True(FileUtil.ExistsInternal("cfg/a.json"));
            Assert.True(FileUtil.ExistsInternal(FileUtil.ToInternalAbsolutePath("cfg/a.json")));
            Assert.Equal("{\"v\":1}", FileUtil.ReadInternal("cfg/a.json"));
            Assert.Equal("{\"v\":1}", FileUtil.ReadInternal<string>("cfg/a.json"));
            // The text read drops the byte order mark, while the byte read below keeps all 5
            // bytes.
            Assert.Equal("hi", FileUtil.ReadInternal("b.txt"));
            Assert.Equal(5, FileUtil.ReadInternalBytes("b.txt").Length);
            // 7 is the byte length of {"v":1}.
            Assert.Equal(7, FileUtil.GetInternalFileSize("cfg/a.json"));
            Assert.False(FileUtil.ExistsInternal("cfg/none.json"));
            Assert.Null(FileUtil.ReadInternal("cfg/none.json"));
            Assert.Equal(-1, FileUtil.GetInternalFileSize("cfg/none.json"));

            IIoAsyncOperation op = FileUtil.ReadInternalAsync("cfg/a.json");
            // The internal asynchronous read is already finished when it is returned, so no
            // RunUntil is needed.
            Assert.True(op.IsDown);
            Assert.Null(op.Error);
            Assert.Equal("{\"v\":1}", Encoding.UTF8.GetString(op.Data));
            // A missing internal file also finishes at once, with Error set instead of Data.
            IIoAsyncOperation missing = FileUtil.ReadInternalAsync("cfg/none.json");
            Assert.True(missing.IsDown);
            Assert.NotNull(missing.Error);
        }

        [Fact]
        public void FileUtil_ReadExternalAsyncFinishesWithAllChunks()
        {
            Setup();
            byte[] bytes = new byte[100000]; // four 32 KB reads
            // A fixed seed keeps the content the same on every run.
            new System.Random(4).NextBytes(bytes);
            File.WriteAllBytes(Path.Combine(TestEnv.Persistent, "big.bin"), bytes);
            IIoAsyncOperation op = FileUtil.ReadExternalAsync("big.bin");
            TestEnv.RunUntil(() => op.IsDown);
            Assert.Null(op.Error);
            Assert.Equal(1f, op.Progress);
            Assert.Equal(bytes, op.Data);
            // After completion MoveNext returns false, so a coroutine driving the operation stops.
            Assert.False(op.MoveNext());

            // A missing external file finishes immediately with an error rather than after a read.
            IIoAsyncOperation missing = FileUtil.ReadExternalAsync("none.bin");
            Assert.True(missing.IsDown);
            Assert.NotNull(missing.Error);
        }

        [Fact]
        public void IOiOS_ReadInternalAsyncOfAMissingAssetIsAnError()
        {
            Setup();
            // The only provided file sits under Resources/assets with a .bytes suffix, for
            // cfg/a.txt; cfg/none.txt has no counterpart.
            TestEnv.Write(Path.Combine(TestEnv.Resources, "assets", "cfg", "a.txt.bytes"), "hi");
            foreach (string file in new[] { "cfg/a.txt", "cfg/none.txt" })
            {
                IIoAsyncOperation op = new IOiOS().ReadInternalAsync(file);
                // The operation is pumped through MoveNext until it reports no more steps.
                TestEnv.RunUntil(() => !op.MoveNext());
                Assert.Equal(file == "cfg/a.txt", op.Data != null);
                Assert.Equal(file == "cfg/a.txt", op.Error == null);
            }
        }

        [Fact]
        public void FileUtil_ReadExternalSpriteHasTheImageSize()
        {
            Setup();
            byte[] png = Convert.FromBase64String( // 3x2 RGB PNG
                "iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg==");
            FileUtil.WriteExternal("img/p.png", png);
            // The sprite must cover the whole decoded image, so its rect matches the 3x2 size.
            Sprite sprite = FileUtil.ReadExternal<Sprite>("img/p.png");
            Assert.Equal(3f, sprite.rect.width);
            Assert.Equal(2f, sprite.rect.height);
            Assert.Equal(3, sprite.texture.width);
            Assert.Equal(2, FileUtil.ReadExternal<Texture2D>("img/p.png").height);
            // A missing image gives null rather than an empty sprite.
            Assert.Null(FileUtil.ReadExternal<Sprite>("img/none.png"));
        }

        [Fact]
        public void FileUtil_DeleteDirKeepsRootWithoutRemove()
        {
            Setup();
            string root = Path.Combine(TestEnv.Persistent, "voice");
            TestEnv.Write(Path.Combine(root, "a.amr"), "a");
            TestEnv.Write(Path.Combine(root, "sub", "deep", "b.amr"), "b");
            // With false, DeleteDir removes every file and nested folder but leaves the root in
            // place.
            FileUtil.DeleteDir(root, false);
            Assert.True(Directory.Exists(root));
            Assert.Empty(Directory.GetFileSystemEntries(root));
            // DeleteExternalDirectory takes a path relative to the persistent folder and removes
            // the folder itself.
            Assert.True(FileUtil.DeleteExternalDirectory("voice"));
            Assert.False(Directory.Exists(root));
            TestEnv.Write(Path.Combine(root, "c.amr"), "c");
            // Called without the second argument, DeleteDir removes the root too.
            FileUtil.DeleteDir(root);
            Assert.False(Directory.Exists(root));
            FileUtil.DeleteDir(root); // missing: no-op
        }

        [Fact]
        public void SaveUserID_SurvivesAnEngineRestart()
        {
            TestEnv.Reset();
            // The first environment's folders are kept so a later restart can point back at the
            // same storage.
            string streaming = TestEnv.Streaming, persistent = TestEnv.Persistent, resources = TestEnv.Resources;
            new GameObject("user").AddComponent<SaveUserID>().SaveUser("u-10086");
            TestEnv.Reset(); // another install: nothing held in memory carries over
            // An unknown user reads as an empty string, not null.
            Assert.Equal("", new GameObject("user").AddComponent<SaveUserID>().GetUser());
            // Reset with the saved folders acts as an engine restart on the same storage, so the
            // id can only come from disk.
            EngineHost.Reset(streaming, persistent, resources);
            Assert.Equal("u-10086", new GameObject("user").AddComponent<SaveUserID>().GetUser());
        }
    }
}
