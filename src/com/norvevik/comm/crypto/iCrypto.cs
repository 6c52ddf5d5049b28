namespace com.norvevik.comm.crypto
{
    /// <summary>
    /// Symmetric encryption of a whole byte array. Both methods return null on failure (no data
    /// or key, or data that does not decrypt with this key).
    /// </summary>
    public interface iCrypto
    {
        byte[] Encrypt(byte[] data, byte[] key);
        byte[] Decrypt(byte[] data, byte[] key);
    }
}
