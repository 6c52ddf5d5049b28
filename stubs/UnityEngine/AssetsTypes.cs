// Stand-in for Unity's asset types (engine not available here): TextAsset, Texture2D (+ TextureFormat),
// Sprite, AudioClip, Font and CharacterInfo. Plain data holders built from file bytes; images are
// decoded with StbImageSharp so width and height are real; nothing is rendered or played.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>A text or binary file asset: raw bytes, text decoded as UTF-8 (BOM dropped).</summary>
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        /// <summary>NOT Unity API (stand-in, for Resources and tests): an asset named name holding bytes.</summary>
        public TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            _bytes = bytes ?? new byte[0];
        }

        public byte[] bytes { get { return (byte[])_bytes.Clone(); } }

        public string text { get { return Assets.DecodeText(_bytes); } }

        public override string ToString() { return text; }
    }

    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    /// <summary>A texture: its size only; LoadImage decodes PNG/JPEG/BMP/TGA/GIF/PSD to get the size.</summary>
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>The format and mipmap flag are not kept: nothing is rendered.</summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Decodes the image; on success the texture takes its size.
        /// Undecodable data returns false and leaves the texture as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
                return false;
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = img.Width;
                height = img.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>A rectangle of a texture with a pivot (normalised, as passed to Create).</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null)
                return null;
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
        }
    }

    /// <summary>A sound: name and, where the bytes are a PCM WAV file, its real length. Never plays.</summary>
    public class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        private int samples, frequency;

        /// <summary>Seconds; 0 when the bytes were not a WAV file the stand-in could measure.</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        private AudioClip() { }

        /// <summary>NOT Unity API (stand-in, for WWW, Resources and tests): a clip made from a file's
        /// bytes. A RIFF/WAVE header gives the sample frames and frequency; other formats (mp3, ogg)
        /// give a clip of unknown length (0).</summary>
        public static AudioClip FromBytes(string name, byte[] data)
        {
            var clip = new AudioClip { name = name };
            if (data == null || data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF"
                || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
                return clip;
            int blockAlign = 0;
            for (int pos = 12; pos + 8 <= data.Length;)
            {
                string id = Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                if (size < 0) break;
                if (id == "fmt " && pos + 8 + 14 <= data.Length)
                {
                    clip.frequency = BitConverter.ToInt32(data, pos + 12);
                    blockAlign = BitConverter.ToInt16(data, pos + 20);
                }
                else if (id == "data" && blockAlign > 0)
                {
                    clip.samples = Math.Min(size, data.Length - pos - 8) / blockAlign;
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            return clip;
        }
    }

    /// <summary>A font: holds the glyph table it is given.</summary>
    public class Font : Object
    {
        public Font(string name) { this.name = name; }

        public CharacterInfo[] characterInfo { get; set; }
    }

    /// <summary>One glyph: character code, texture coordinates, quad and advance (fields, as MyFont writes them).</summary>
    public struct CharacterInfo
    {
        public int index;
        public Rect uv;
        public Rect vert;
        public float width;
    }

    /// <summary>Helpers shared by the asset stand-ins (not Unity API).</summary>
    internal static class Assets
    {
        internal static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg", ".bmp", ".tga", ".gif", ".psd" };
        internal static readonly string[] AudioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

        internal static bool HasExt(string path, string[] exts)
        {
            return Array.IndexOf(exts, Path.GetExtension(path).ToLowerInvariant()) >= 0;
        }

        internal static string DecodeText(byte[] data)
        {
            if (data == null) return null;
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }

        /// <summary>A texture named name from image bytes, or null when they do not decode.</summary>
        internal static Texture2D MakeTexture(string name, byte[] data)
        {
            var tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            if (!tex.LoadImage(data))
                return null;
            tex.name = name;
            return tex;
        }
    }
}
