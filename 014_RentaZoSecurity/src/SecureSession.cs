/*
 * Encrypts and decrypts strings with a symmetric key derived from secret bytes, so two instances
 * built from the same secret produce and read the same ciphertext. CreateForClient makes a fresh
 * random secret and CreateForServer takes the secret from the caller; both go through the private
 * constructor, which derives key and IV with PBKDF2 and creates the transforms lazily. Encrypt and
 * Decrypt share one lock, and Dispose releases only the transforms that were created.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RentaZo.Security
{
    public class SecureSession : IDisposable
    {
        /// <summary>
        /// Salt for key derivation; both sides must use the same value or they derive different
        /// keys.
        /// </summary>
        private const string Salt = "SALT_PLACEHOLDER";
        /// <summary>
        /// Length in bytes of the random secret made by CreateForClient.
        /// </summary>
        private const int PreferredKeySize = 32;

        private readonly byte[] _secretKey;
        private readonly Lazy<ICryptoTransform> _encryptor;
        private readonly Lazy<ICryptoTransform> _decryptor;

        /// <summary>
        /// Encrypt and Decrypt take this lock so calls on one instance never use the shared
        /// transforms at the same time.
        /// </summary>
        private object syncObject = new object();

        private SecureSession(byte[] secretKey)
        {
            // ToArray stores a private copy, so later changes to the caller's array do not alter
            // the stored secret.
            this._secretKey = secretKey.ToArray();
            // The secret is Base64-encoded and used as the PBKDF2 password with the UTF-8 salt and
            // the default iteration count, so equal secrets give equal key and IV.
            var derivedBytes =
                new Rfc2898DeriveBytes(Convert.ToBase64String(secretKey), Encoding.UTF8.GetBytes(Salt));
            var symmetricKey = new RijndaelManaged();

            // With RijndaelManaged's defaults (256-bit key, 128-bit block) this takes 32 bytes for
            // the key, then the next 16 from the same derivation stream for the IV; both sides
            // must take them in this order.
            symmetricKey.Key = derivedBytes.GetBytes(symmetricKey.KeySize / 8);
            symmetricKey.IV = derivedBytes.GetBytes(symmetricKey.BlockSize / 8);

            // The transforms are created on first use and reused by every later call.
            this._encryptor = new Lazy<ICryptoTransform>(symmetricKey.CreateEncryptor);
            this._decryptor = new Lazy<ICryptoTransform>(symmetricKey.CreateDecryptor);
        }

        public static SecureSession CreateForClient()
        {
            // Fills the 32-byte secret from the cryptographic random generator, which is disposed
            // once the session is built.
            using (var rnd = new RNGCryptoServiceProvider())
            {
                byte[] secretKey = new byte[PreferredKeySize];
                rnd.GetBytes(secretKey);

                return new SecureSession(secretKey);
            }
        }

        public static SecureSession CreateForServer(byte[] secretKey)
        {
            return new SecureSession(secretKey);
        }

        /// <summary>
        /// Returns the stored copy of the secret, which CreateForServer needs to derive the same
        /// key and IV.
        /// </summary>
        public byte[] SecretKey
        {
            get
            {
                if (this._secretKey == null)
                {
                    throw new InvalidOperationException("SecretKey has not been initialized.");
                }

                return this._secretKey;
            }
        }

        /// <summary>
        /// Decodes the decrypted bytes as UTF-8, the encoding Encrypt's StreamWriter uses; a wrong
        /// key or broken padding makes the CryptoStream throw CryptographicException.
        /// </summary>
        public string Decrypt(byte[] encryptedData)
        {
            lock (syncObject)
            {
                using (MemoryStream ms = new MemoryStream(encryptedData))
                {
                    using (CryptoStream cs = new CryptoStream(ms, _decryptor.Value, CryptoStreamMode.Read))
                    {
                        using (StreamReader sr = new StreamReader(cs))
                        {
                            var ret = sr.ReadToEnd();
                            return ret;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposing the StreamWriter flushes it and closes the CryptoStream, which writes the
        /// final padded block before ms.ToArray reads it; with PKCS7 padding, for example, five
        /// ASCII characters become 16 bytes.
        /// </summary>
        public byte[] Encrypt(string clearText)
        {
            lock (syncObject)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, _encryptor.Value, CryptoStreamMode.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(cs))
                        {
                            sw.Write(clearText);
                        }
                    }

                    var ret = ms.ToArray();
                    return ret;
                }
            }
        }

        /// <summary>
        /// Disposes only the transforms already created, so a session that was never used does not
        /// create them just to dispose them.
        /// </summary>
        public void Dispose()
        {
            if (this._encryptor.IsValueCreated)
            {
                this._encryptor.Value.Dispose();
            }

            if (this._decryptor.IsValueCreated)
            {
                this._decryptor.Value.Dispose();
            }
        }
    }
}
