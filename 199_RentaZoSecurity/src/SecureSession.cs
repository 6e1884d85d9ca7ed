/*
 * Encrypts and decrypts strings for a session that shares a secret key. The client creates a
 * random 32-byte key and the server is given the same bytes. Both sides derive the same Rijndael
 * key and IV, so each can decrypt what the other encrypted. Encrypt and Decrypt hold one lock,
 * because every call reuses the same cached transforms.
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
		private const string Salt = "aagabhbaop baip bapeowibh";

		private readonly object syncRoot = new object();

		private readonly byte[] _secretKey;

		private const int PreferredKeySize = 32;

		private readonly Lazy<ICryptoTransform> _encryptor;

		private readonly Lazy<ICryptoTransform> _decryptor;

		private SecureSession(byte[] secretKey)
		{
			// The array is copied, so later changes to the caller's array do not alter SecretKey.
			// A null argument throws ArgumentNullException here.
			_secretKey = secretKey.ToArray();
			// The Base64 text of the secret is the derivation password. The same secret therefore
			// gives the same output on both sides.
			Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(Convert.ToBase64String(secretKey), Encoding.UTF8.GetBytes(Salt));
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			// The default 256-bit key takes 32 derived bytes. The IV then takes the next 16 bytes,
			// from the 128-bit block size.
			rijndaelManaged.Key = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
			rijndaelManaged.IV = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize / 8);
			// Each transform is created on first use and then shared by every later call.
			_encryptor = new Lazy<ICryptoTransform>(rijndaelManaged.CreateEncryptor);
			_decryptor = new Lazy<ICryptoTransform>(rijndaelManaged.CreateDecryptor);
		}

		public static SecureSession CreateForClient()
		{
			using RNGCryptoServiceProvider rNGCryptoServiceProvider = new RNGCryptoServiceProvider();
			byte[] array = new byte[PreferredKeySize];
			rNGCryptoServiceProvider.GetBytes(array);
			return new SecureSession(array);
		}

		public static SecureSession CreateForServer(byte[] secretKey)
		{
			return new SecureSession(secretKey);
		}

		public byte[] SecretKey
		{
			get
			{
				if (_secretKey == null)
				{
					throw new InvalidOperationException("SecretKey has not been initialized.");
				}
				return _secretKey;
			}
		}

		public string Decrypt(byte[] encryptedData)
		{
			lock (syncRoot)
			{
				using MemoryStream stream = new MemoryStream(encryptedData);
				using CryptoStream stream2 = new CryptoStream(stream, _decryptor.Value, CryptoStreamMode.Read);
				using StreamReader streamReader = new StreamReader(stream2);
				// The decrypted bytes are read as text, with encoding detection falling back to
				// UTF-8, matching the writer in Encrypt.
				return streamReader.ReadToEnd();
			}
		}

		public byte[] Encrypt(string clearText)
		{
			lock (syncRoot)
			{
				using MemoryStream memoryStream = new MemoryStream();
				// This inner block must close before ToArray runs. Closing flushes the writer and
				// writes the final padded block. ToArray still works after the memory stream is
				// closed.
				using (CryptoStream stream = new CryptoStream(memoryStream, _encryptor.Value, CryptoStreamMode.Write))
				{
					using StreamWriter streamWriter = new StreamWriter(stream);
					// Empty text still produces one padded 16-byte block.
					streamWriter.Write(clearText);
				}
				return memoryStream.ToArray();
			}
		}

		public void Dispose()
		{
			// Checking IsValueCreated avoids creating a transform only to dispose it.
			if (_encryptor.IsValueCreated)
			{
				_encryptor.Value.Dispose();
			}
			if (_decryptor.IsValueCreated)
			{
				_decryptor.Value.Dispose();
			}
		}
	}
}
