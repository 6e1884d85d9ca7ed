/*
 * Encrypts login parameters with a server's RSA public key, either directly with RSA for short
 * payloads or, for serialized objects, with a fresh AES key that is itself RSA-wrapped. Instance
 * methods reuse one imported RSA provider; the static overloads build an encryptor, use it once
 * and dispose it.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Bridarix.Utils.Serialization;
using RentaZo.Common.WCFCommunication;
using Bridarix.Utils.Security;

namespace RentaZo.Common.WCFCommunication
{
	public class ParameterEncryptor : IDisposable
	{
		private RSACryptoServiceProvider rsaProvider;
		private bool isDisposed;
		public RSAParameters ServerPublicKey { get; private set; }

		public ParameterEncryptor(RSAParameters serverPublicKey)
		{
			ServerPublicKey = serverPublicKey;
			rsaProvider = new RSACryptoServiceProvider();
			rsaProvider.ImportParameters(serverPublicKey);
		}

		public byte[] EncryptPasswordWithRndId(PasswordWithRndId pwdWithGuid)
		{
			// Direct RSA with OAEP off means PKCS#1 v1.5 padding, so the serialized payload must
			// fit the key size minus padding overhead, e.g. at most 117 bytes for a 1024-bit key.
			return rsaProvider.Encrypt(pwdWithGuid.ToBinary(), false);
		}

		public byte[] EncryptObjectWithRndId<T>(ObjectWithRndId<T> objectWithRndId) where T : class, ICompactSerializable
		{
			using (var symAlgo = CreateSymmetricEncryption())
			{
				var keyFormatter = new RSAPKCS1KeyExchangeFormatter(rsaProvider);
				var encryptedSymKey = keyFormatter.CreateKeyExchange(symAlgo.Key);
				var encryptor = symAlgo.CreateEncryptor();
				var dataBytes = objectWithRndId.ToBinary();
				var encryptedData = encryptor.TransformFinalBlock(dataBytes, 0, dataBytes.Length);
				encryptor.Dispose();

				// Output layout is the RSA-wrapped AES key, then the 16-byte IV, then the
				// ciphertext, and the receiver must split it in that order; with a 2048-bit key
				// and 40 bytes of data that is 256 + 16 + 48 = 320 bytes.
				var resultBytes = new byte[encryptedSymKey.Length + symAlgo.IV.Length + encryptedData.Length];
				Buffer.BlockCopy(encryptedSymKey, 0, resultBytes, 0, encryptedSymKey.Length);
				Buffer.BlockCopy(symAlgo.IV, 0, resultBytes, encryptedSymKey.Length, symAlgo.IV.Length);
				Buffer.BlockCopy(encryptedData, 0, resultBytes, encryptedSymKey.Length + symAlgo.IV.Length, encryptedData.Length);
				return resultBytes;
			}
		}

		/// <summary>
		/// AES-128 in CBC mode with PKCS7 padding; each new instance produces its own random key
		/// and IV, so no two payloads share a symmetric key.
		/// </summary>
		public static SymmetricAlgorithm CreateSymmetricEncryption()
		{
			var symAlgo = new AesCryptoServiceProvider();
			symAlgo.Mode = CipherMode.CBC; //Use cipher block chaining
			symAlgo.Padding = PaddingMode.PKCS7;
			symAlgo.KeySize = 128;
			symAlgo.BlockSize = 128;
			return symAlgo;
		}

		public static byte[] EncryptPasswordWithRndId(RSAParameters serverPublicKey, PasswordWithRndId pwdWithGuid)
		{
			using (var encryptor = new ParameterEncryptor(serverPublicKey))
			{
				return encryptor.EncryptPasswordWithRndId(pwdWithGuid);
			}
		}

		public static byte[] EncryptObjectWithRndId<T>(RSAParameters serverPublicKey, ObjectWithRndId<T> objectWithRndId) where T : class, ICompactSerializable
		{
			using (var encryptor = new ParameterEncryptor(serverPublicKey))
			{
				return encryptor.EncryptObjectWithRndId(objectWithRndId);
			}
		}

		public byte[] Encrypt(string secret)
		{
			return Encrypt(Encoding.UTF8.GetBytes(secret));
		}

		public byte[] Encrypt(byte[] secret)
		{
			return rsaProvider.Encrypt(secret, false);
		}

		public static byte[] Encrypt(RSAParameters serverPublicKey, string secret)
		{
			using (var encryptor = new ParameterEncryptor(serverPublicKey))
			{
				return encryptor.Encrypt(secret);
			}
		}

		public static byte[] Encrypt(RSAParameters serverPublicKey, byte[] secret)
		{
			using (var encryptor = new ParameterEncryptor(serverPublicKey))
			{
				return encryptor.Encrypt(secret);
			}
		}

		/// <summary>
		/// Repeated calls are harmless because the provider is disposed only on the first.
		/// </summary>
		public void Dispose()
		{
			if (!isDisposed)
			{
				rsaProvider.Dispose();
			}

			isDisposed = true;
		}
	}
}
