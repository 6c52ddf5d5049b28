using System;

namespace com.norvevik.comm.crypto
{
    /// <summary>
    /// XXTEA (Corrected Block TEA) over 32-bit little-endian words with a 128-bit key. A shorter
    /// key is padded with zero bytes, a longer one is cut to 16 bytes.
    /// 加密格式：数据按4字节补齐成字，最后再加一个字保存原数据长度，然后整体加密。
    /// So Decrypt gives back exactly the bytes that were encrypted, and a wrong key or damaged
    /// data shows as a length word that does not fit, which gives null.
    /// </summary>
    public class XXTEACrypto : iCrypto
    {
        private const uint DELTA = 0x9E3779B9;

        public byte[] Encrypt(byte[] data, byte[] key)
        {
            if (data == null || key == null)
            {
                return null;
            }
            // At least one data word, so the block always has the two words XXTEA needs.
            int words = Math.Max((data.Length + 3) >> 2, 1);
            uint[] v = new uint[words + 1];
            ToUInt32Array(data, v);
            v[words] = (uint)data.Length;
            Encode(v, ToKey(key));
            byte[] ret = new byte[v.Length << 2];
            ToByteArray(v, ret, ret.Length);
            return ret;
        }

        public byte[] Decrypt(byte[] data, byte[] key)
        {
            if (data == null || key == null || data.Length < 8 || (data.Length & 3) != 0)
            {
                return null;
            }
            uint[] v = new uint[data.Length >> 2];
            ToUInt32Array(data, v);
            Decode(v, ToKey(key));
            int words = v.Length - 1;
            uint len = v[words];
            // The length word must need exactly the data words in front of it.
            if (len > (uint)(words << 2) || Math.Max((int)((len + 3) >> 2), 1) != words)
            {
                return null;
            }
            byte[] ret = new byte[len];
            ToByteArray(v, ret, (int)len);
            return ret;
        }

        private static uint[] ToKey(byte[] key)
        {
            byte[] k = new byte[16];
            Array.Copy(key, k, Math.Min(key.Length, 16));
            uint[] ret = new uint[4];
            ToUInt32Array(k, ret);
            return ret;
        }

        private static void ToUInt32Array(byte[] src, uint[] dst)
        {
            for (int i = 0; i < src.Length; i++)
            {
                dst[i >> 2] |= (uint)src[i] << ((i & 3) << 3);
            }
        }

        private static void ToByteArray(uint[] src, byte[] dst, int len)
        {
            for (int i = 0; i < len; i++)
            {
                dst[i] = (byte)(src[i >> 2] >> ((i & 3) << 3));
            }
        }

        private static uint MX(uint sum, uint y, uint z, int p, uint e, uint[] k)
        {
            return (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
        }

        private static void Encode(uint[] v, uint[] k)
        {
            int n = v.Length;
            int rounds = 6 + 52 / n;
            uint sum = 0;
            uint z = v[n - 1], y;
            while (rounds-- > 0)
            {
                sum += DELTA;
                uint e = (sum >> 2) & 3;
                int p;
                for (p = 0; p < n - 1; p++)
                {
                    y = v[p + 1];
                    z = v[p] += MX(sum, y, z, p, e, k);
                }
                y = v[0];
                z = v[n - 1] += MX(sum, y, z, p, e, k);
            }
        }

        private static void Decode(uint[] v, uint[] k)
        {
            int n = v.Length;
            int rounds = 6 + 52 / n;
            uint sum = (uint)rounds * DELTA;
            uint y = v[0], z;
            while (rounds-- > 0)
            {
                uint e = (sum >> 2) & 3;
                int p;
                for (p = n - 1; p > 0; p--)
                {
                    z = v[p - 1];
                    y = v[p] -= MX(sum, y, z, p, e, k);
                }
                z = v[n - 1];
                y = v[0] -= MX(sum, y, z, p, e, k);
                sum -= DELTA;
            }
        }
    }
}
