/*
 * Saves objects to files and loads them back. Write packs an object to MessagePack bytes with
 * ObjectPacker, can encrypt them with Rijndael, and writes them after a 4-byte length header; Read
 * undoes the same steps in reverse order. The Offline variants take the same path but call
 * EncryptOffline and DecryptOffline, which use the same cipher settings and configured key
 * strings. A file must be read with the encrypt and header choices it was written with, or the
 * length or the padding will not match. The class also builds directory paths and hashes packed
 * objects.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Library.Common;
using MsgPack;
using UnityEngine;

public static class cIOManager
{
    public const string MOUNT_NAME = "TESTSAVE";
    /// <summary>
    /// Used as both key size and block size, so each cipher block is 32 bytes and ciphertext length
    /// is a multiple of 32.
    /// </summary>
    private static readonly int AES_BIT = 256;

    private static string cacheStrageMountName = "AppData";

    private static bool isInitialized;

    private static nn.account.Uid userId;

    public enum eDirectory
    {
        Data,
        Persitent,
        Cache,
        StreamingAssets,
    }

    #region Write

    /// <summary>
    /// The packed bytes go to WriteBytes with the header on; Read&lt;T&gt; with the same is_encrypt
    /// value restores the object.
    /// </summary>
    public static void Write<T>(string filename, T data, bool is_encrypt = true) where T : class
    {
        var op = new ObjectPacker();
        var bytes = op.Pack(data);

        WriteBytes(filename, bytes, is_encrypt);
    }

    public static void WriteOffline<T>(string filename, T data, bool is_encrypt) where T : class
    {
        var op = new ObjectPacker();
        var bytes = op.Pack(data);

        WriteBytesOffline(filename, bytes, is_encrypt);
    }

    /// <summary>
    /// File.Create replaces any existing file. The header stores the length of the bytes actually
    /// written, after encryption, as a 4-byte int: 40 plain bytes encrypt to 64, so the file holds
    /// 4 + 64 = 68 bytes.
    /// </summary>
    public static void WriteBytes(string filename, byte[] bytes, bool is_encrypt, bool is_write_header = true)
    {
        using (var stream = File.Create(filename))
        {
            using (var writer = new BinaryWriter(stream))
            {
                byte[] writeBytes = bytes;

                if (is_encrypt)
                {
                    writeBytes = Encrypt(writeBytes);
                }

                var leng = writeBytes.Length;

                if (is_write_header)
                {
                    writer.Write(leng);
                }

                writer.Write(writeBytes);
            }
        }
    }

    public static void WriteBytesOffline(string filename, byte[] bytes, bool is_encrypt)
    {
        using (var stream = File.OpenWrite(filename))
        {
            using (var writer = new BinaryWriter(stream))
            {
                byte[] writeBytes = bytes;

                if (is_encrypt)
                {
                    writeBytes = EncryptOffline(writeBytes);
                }

                var leng = writeBytes.Length;
                // There is no option to skip the header here, so ReadBytesOffline must be called
                // with is_read_header left true.
                writer.Write(leng);
                writer.Write(writeBytes);
            }
        }
    }

    #endregion

    #region Read

    /// <summary>
    /// Expects a file written by Write&lt;T&gt; with the same encryption setting, and T must match
    /// the type that was packed.
    /// </summary>
    public static T Read<T>(string filename, bool is_decrypt = true) where T : class
    {
        var op = new ObjectPacker();

        return op.Unpack<T>(ReadBytes(filename, is_decrypt));
    }

    public static T ReadOffline<T>(string filename, bool is_decrypt) where T : class
    {
        var op = new ObjectPacker();

        return op.Unpack<T>(ReadBytesOffline(filename, is_decrypt));
    }

    /// <summary>
    /// With a header, the first 4 bytes give the payload length; without one, the whole file length
    /// is used, so reading a headered file this way treats the header as payload. If the file is
    /// shorter than the stored length, BinaryReader.ReadBytes returns only the bytes present.
    /// </summary>
    public static byte[] ReadBytes(string filename, bool is_decrypt, bool is_read_header = true)
    {
        using (var stream = File.OpenRead(filename))
        {
            using (var reader = new BinaryReader(stream))
            {
                var leng = is_read_header ? reader.ReadInt32() : (int)stream.Length;
                var bytes = reader.ReadBytes(leng);

                if (is_decrypt)
                {
                    bytes = Decrypt(bytes);
                }

                return bytes;
            }
        }
    }

    public static byte[] ReadBytesOffline(string filename, bool is_decrypt, bool is_read_header = true)
    {
        using (var stream = File.OpenRead(filename))
        {
            using (var reader = new BinaryReader(stream))
            {
                var leng = is_read_header ? reader.ReadInt32() : (int)stream.Length;
                var bytes = reader.ReadBytes(leng);

                if (is_decrypt)
                {
                    bytes = DecryptOffline(bytes);
                }

                return bytes;
            }
        }
    }

    /// <summary>
    /// Same parsing as ReadBytes, but over a byte array already in memory. It logs the header
    /// length next to the buffer length so a mismatch shows up, and it decrypts with Decrypt.
    /// </summary>
    public static byte[] AnalyzeBytes(byte[] data, bool is_decrypt, bool is_read_header = true)
    {
        using (var s = new System.IO.MemoryStream(data))
        {
            using (var reader = new BinaryReader(s))
            {
                var leng = is_read_header ? reader.ReadInt32() : (int)s.Length;
                Debug.Log("AnalyzeBytes len=" + leng + " s.Length=" + s.Length);
                var bytes = reader.ReadBytes(leng);

                if (is_decrypt)
                {
                    bytes = Decrypt(bytes);
                }

                return bytes;
            }
        }
    }

    #endregion

    /// <summary>
    /// Each path gets a trailing slash so a file name can be appended directly. StreamingAssets
    /// yields a jar:file URL into the package's assets folder rather than a plain directory, and a
    /// value outside the switch yields just "/".
    /// </summary>
    public static string GetDirectory(eDirectory type)
    {
        Debug.Log("GetDirectoryType:" + (int)type);

        string path = string.Empty;

        switch (type)
        {
            case eDirectory.Data:
                path = Application.dataPath;
                break;

            case eDirectory.Persitent:
                path = Application.persistentDataPath;
                break;

            case eDirectory.Cache:
                path = Application.temporaryCachePath;
                break;

            case eDirectory.StreamingAssets:
                path = "jar:file://" + Application.dataPath + "!/" + ("assets");
                break;
        }

        path += "/";

        return path;
    }

    /// <summary>
    /// Returns Application.temporaryCachePath without the trailing slash that
    /// GetDirectory(eDirectory.Cache) adds.
    /// </summary>
    public static string GetCacheDirectory()
    {
        string path = string.Empty;

        path = Application.temporaryCachePath;

        return path;
    }

    /// <summary>
    /// Packs data the same way Write&lt;T&gt; does, so objects with equal packed bytes give the
    /// same string from cUtility.GetHashSHA256.
    /// </summary>
    public static string GetHash<T>(T data)
    {
        var op = new ObjectPacker();
        var bytes = op.Pack(data);

        return cUtility.GetHashSHA256(bytes);
    }

    #region Cryptography

    /// <summary>
    /// Encrypt
    /// </summary>
    public static byte[] Encrypt(byte[] bytes)
    {
        // Create RijndaelManaged Object
        using (var rijndael = new RijndaelManaged())
        {
            // Decrypt and DecryptOffline use the same padding, mode and sizes; changing any of
            // them here leaves earlier files unreadable. PKCS7 pads to the 32-byte block, so 10
            // input bytes become 32, and exactly 32 become 64 because a full padding block is
            // added.
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Mode = CipherMode.ECB;

            rijndael.KeySize = AES_BIT;
            rijndael.BlockSize = AES_BIT;

            byte[] key = null;
            byte[] vector = null;

            // Key and vector are the UTF-8 bytes of the configured strings; the key's byte length
            // must be a legal Rijndael key size, or CreateEncryptor throws.
            key = System.Text.Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_KEY"));
            vector = System.Text.Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_IV"));

            // Create Encryptor
            using (var encryptor = rijndael.CreateEncryptor(key, vector))
            {
                // Create MemoryStream, CryptoStream
                using (var ms = new MemoryStream())
                using (var crs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    // Write and End Transformation
                    var input = bytes;
                    crs.Write(input, 0, input.Length);
                    // FlushFinalBlock writes the padded last block; without it the final block
                    // would be missing from ms.
                    crs.FlushFinalBlock();

                    return ms.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// OfflineEncrypt
    /// </summary>
    public static byte[] EncryptOffline(byte[] bytes)
    {
        // Create RijndaelManaged Object
        using (var rijndael = new RijndaelManaged())
        {
            // Same settings and configured strings as Encrypt, so for the same input both give the
            // same bytes.
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Mode = CipherMode.ECB;

            rijndael.KeySize = AES_BIT;
            rijndael.BlockSize = AES_BIT;

            byte[] key = null;
            byte[] vector = null;

            key = System.Text.Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_KEY"));
            vector = System.Text.Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_IV"));

            // Create Encryptor
            using (var encryptor = rijndael.CreateEncryptor(key, vector))
            {
                // Create MemoryStream,CryptoStream
                using (var ms = new MemoryStream())
                using (var crs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    // Write and End Transformation
                    var input = bytes;
                    crs.Write(input, 0, input.Length);
                    crs.FlushFinalBlock();

                    return ms.ToArray();
                }
            }
        }
    }

    /// <summary>
    /// Decrypt
    /// </summary>
    public static byte[] Decrypt(byte[] bytes)
    {
        // Create RijndaelManaged Object
        using (var rijndael = new RijndaelManaged())
        {
            // Settings must match the ones used to encrypt; otherwise the read fails the padding
            // check or yields other bytes.
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Mode = CipherMode.ECB;

            rijndael.KeySize = AES_BIT;
            rijndael.BlockSize = AES_BIT;

            byte[] key = null;
            byte[] vector = null;

            key = System.Text.Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_KEY"));
            vector = System.Text.Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_IV"));

            // Create Decryptor
            using (var decryptor = rijndael.CreateDecryptor(key, vector))
            {
                // Create buffer
                var input = bytes;
                // Under PKCS7 the plaintext is always shorter than the ciphertext, so a buffer the
                // size of the input is enough.
                var decryptedData = new byte[input.Length];

                // Create MemoryStream, CryptoStream
                using (var ms = new MemoryStream(input))
                using (var crs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    // Read and End Transformation
                    int total = 0, n;
                    // CryptoStream.Read may return fewer bytes than asked, so the loop reads until
                    // the buffer is full or Read returns 0. Bad padding raises a
                    // CryptographicException during the read.
                    while (total < decryptedData.Length && (n = crs.Read(decryptedData, total, decryptedData.Length - total)) > 0)
                    {
                        total += n;
                    }
                    // Trims the buffer to the bytes actually decrypted: a 64-byte ciphertext of 40
                    // plain bytes leaves total at 40, and the padding is gone.
                    System.Array.Resize(ref decryptedData, total);

                    return decryptedData;
                }
            }
        }
    }

    /// <summary>
    /// OfflineDecrypt
    /// </summary>
    public static byte[] DecryptOffline(byte[] bytes)
    {
        // Create RijndaelManaged Object
        using (var rijndael = new RijndaelManaged())
        {
            // Same settings and configured strings as Decrypt, so it reads what either Encrypt or
            // EncryptOffline produced.
            rijndael.Padding = PaddingMode.PKCS7;
            rijndael.Mode = CipherMode.ECB;

            rijndael.KeySize = AES_BIT;
            rijndael.BlockSize = AES_BIT;

            byte[] key = null;
            byte[] vector = null;

            key = System.Text.Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_KEY"));
            vector = System.Text.Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_IV"));

            // Create Decryptor
            using (var decryptor = rijndael.CreateDecryptor(key, vector))
            {
                // Create buffer
                var input = bytes;
                var decryptedData = new byte[input.Length];

                // Create MemoryStream, CryptoStream
                using (var ms = new MemoryStream(input))
                using (var crs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    // Read and End Transformation
                    int total = 0, n;
                    while (total < decryptedData.Length && (n = crs.Read(decryptedData, total, decryptedData.Length - total)) > 0)
                    {
                        total += n;
                    }
                    System.Array.Resize(ref decryptedData, total);

                    return decryptedData;
                }
            }
        }
    }

    #endregion
}
