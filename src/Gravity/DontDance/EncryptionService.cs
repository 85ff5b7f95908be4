/*
 * Supplies the AES codec and the HMAC-SHA1 key used for save files, both derived once in Awake
 * from inspector strings. The key and the IV are each produced by PBKDF2 (Rfc2898DeriveBytes) from
 * a password and a salt, so Awake must run before the codec or hmac is used. EncodeString and
 * DecodeString wrap the static EncryptString and DecryptString, and use plain UTF-8 when
 * useEncryption is false.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Gravity.DontDance
{
    public class EncryptionService : MonoBehaviour
    {
        public string password;
        public string passwordSalt;
        public string ivPassword;
        public string ivSalt;
        public string uidSalt;
        /// <summary>
        /// Byte counts passed to GetBytes. AES accepts 16, 24 or 32 key bytes and a 16-byte IV, so
        /// other values make Init throw when it assigns Key or IV.
        /// </summary>
        public int    keySize;
        public int    ivSize;

        private bool useEncryption  = true;

        private SymmetricAlgorithm       codec;
        private KeyedHashAlgorithm       hmac;

        public SymmetricAlgorithm Codec
        {
            get { return this.codec; }
        }

        public KeyedHashAlgorithm Hmac
        {
            get { return this.hmac;  }
        }

        private static EncryptionService instance;

        public static EncryptionService Instance
        {
            get
            {
                // Searches the scene when Awake has not stored the instance yet; returns null,
                // with a log line, if none exists.
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(EncryptionService)) as EncryptionService;
                    if (!instance)
                    {
                        Debug.Log("Can not find EncryptionService instance");
                    }
                }
                
                return instance;
            }
        }

        private void OnDisable()
        {
            instance = null;
        }

        void Awake()
        {
            instance                = this;

            // The salt strings are turned into UTF-8 bytes before derivation.
            byte[] passwordSaltBytes = Encoding.UTF8.GetBytes(this.passwordSalt);
            byte[] keyBytes          = new Rfc2898DeriveBytes(this.password, passwordSaltBytes).GetBytes(keySize);

            byte[] ivSaltBytes       = Encoding.UTF8.GetBytes(this.ivSalt);
            byte[] ivBytes           = new Rfc2898DeriveBytes(this.ivPassword, ivSaltBytes).GetBytes(ivSize);

            Init(keyBytes, ivBytes);
        }

        private void Init(byte[] key, byte[] iv)
        {
            this.codec              = new AesManaged();
            this.codec.Key          = key;
            this.codec.IV           = iv;

            // The HMAC is keyed with the same derived bytes as the AES key.
            this.hmac               = new HMACSHA1(key);
        }

        public byte[] EncodeString(string content)
        {
            byte[] data      = null;
            if (useEncryption)
            {
                data = EncryptString(content, codec);
            }
            else
            {
                data = Encoding.UTF8.GetBytes(content);
            }

            return data;
        }

        public string DecodeString(byte[] data)
        {
            string content  = null;
            if (useEncryption)
            {
                content = DecryptString(data, codec);
            }
            else
            {
                content = Encoding.UTF8.GetString(data);
            }

            return content;
        }

        public byte[] GetHmac(byte[] data)
        {
            return this.hmac.ComputeHash(data);
        }

        public static string DecryptString(byte[] data, SymmetricAlgorithm codec)                
        {
            string content = null;

            // Reads the decrypting stream to the end; a wrong key or damaged data can raise a
            // CryptographicException here.
            using (MemoryStream ms = new MemoryStream(data))
            {
                using (ICryptoTransform transform = codec.CreateDecryptor(codec.Key, codec.IV))
                {
                    using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Read))
                    {
                        using (StreamReader sr = new StreamReader(cs))
                        {
                            content = sr.ReadToEnd();
                        }
                    }
                }
            }

            return content;
        }

        public static byte[] EncryptString(string content, SymmetricAlgorithm codec)
        {
            byte[] data = null;

            using (MemoryStream ms = new MemoryStream())
            {
                using (ICryptoTransform transform = codec.CreateEncryptor(codec.Key, codec.IV))
                {
                    using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(cs))
                        {
                            sw.Write(content);
                        }
                        // Called after the writer is disposed, because disposing it closes the
                        // CryptoStream, which writes the final padded block; MemoryStream.ToArray
                        // still works on a closed stream.
                        data = ms.ToArray();
                    }
                }
            }

            return data;
        }
    }
}
