/*
 * Encrypts values for the server with its RSA public key, using one of two methods. Encrypt and
 * EncryptPasswordWithRndId put the bytes straight through RSA, which is fine for short values.
 * EncryptObjectWithRndId encrypts the serialized object with a fresh AES key and sends that key
 * wrapped in RSA. The static overloads create a throwaway instance for each call and dispose it,
 * so the RSA provider lives only for that one call.
 */
using System;
using System.Security.Cryptography;
using Bridarix.Utils.Security;
using Bridarix.Utils.Serialization;
using System.Text;

namespace RentaZo.Common.WCFCommunication
{
	public class ParameterEncryptor : IDisposable
	{
		#region Properties
		public RSAParameters ServerPublicKey { get; private set; }
		#endregion

		#region Members
		/// <summary>
		/// Holds only the imported public parameters, so it can encrypt but not decrypt.
		/// </summary>
		private RSACryptoServiceProvider rsaProvider;
		private bool isDisposed = false;
		#endregion

		#region Constructor & Destructor
		public ParameterEncryptor(RSAParameters serverPublicKey)
		{
			this.ServerPublicKey = serverPublicKey;
			this.rsaProvider = new RSACryptoServiceProvider();
			this.rsaProvider.ImportParameters(serverPublicKey);
		}
		#endregion

		#region Public Methods

		public byte[] EncryptPasswordWithRndId(PasswordWithRndId pwdWithGuid)
		{
			// Passing false selects PKCS#1 v1.5 padding, so the serialized value must fit in the
			// key size in bytes minus 11, for example 245 bytes with a 2048-bit key.
			return rsaProvider.Encrypt(pwdWithGuid.ToBinary(), false);
		}

		public byte[] EncryptObjectWithRndId<T>(ObjectWithRndId<T> objectWithRndId) where T : class, ICompactSerializable
		{
			using (SymmetricAlgorithm aes = CreateSymmetricEncryption())
			{
				RSAPKCS1KeyExchangeFormatter keyFormatter = new RSAPKCS1KeyExchangeFormatter(this.rsaProvider);
				// Reading aes.Key here makes the provider generate a random key, and aes.IV then
				// gets a random IV. The formatter wraps the key with RSA PKCS#1 padding.
				byte[] encryptedSymmetricKey = keyFormatter.CreateKeyExchange(aes.Key);

				ICryptoTransform encryptor = aes.CreateEncryptor();
				byte[] firstParamInBytes = objectWithRndId.ToBinary();
				byte[] encryptedFirstParam = encryptor.TransformFinalBlock(firstParamInBytes, 0, firstParamInBytes.Length);
				encryptor.Dispose();

				// The receiver splits the output by position: the wrapped key, then the IV, then
				// the ciphertext. With a 2048-bit key and a 20-byte payload, that is 256 bytes of
				// key, 16 bytes of IV and 32 bytes of padded ciphertext, 304 in all.
				byte[] encryptedOut = new byte[encryptedSymmetricKey.Length + aes.IV.Length + encryptedFirstParam.Length];
				Buffer.BlockCopy(encryptedSymmetricKey, 0, encryptedOut, 0, encryptedSymmetricKey.Length);
				Buffer.BlockCopy(aes.IV, 0, encryptedOut, encryptedSymmetricKey.Length, aes.IV.Length);
				Buffer.BlockCopy(encryptedFirstParam, 0, encryptedOut, encryptedSymmetricKey.Length + aes.IV.Length, encryptedFirstParam.Length);

				return encryptedOut;
			}
		}

		/// <summary>
		/// A 128-bit block makes the IV 16 bytes, and PKCS7 pads the ciphertext to a multiple of 16
		/// bytes.
		/// </summary>
		public static SymmetricAlgorithm CreateSymmetricEncryption()
		{
			SymmetricAlgorithm aes = new AesCryptoServiceProvider();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.KeySize = 128;
			aes.BlockSize = 128;
			return aes;
		}

		public static byte[] EncryptPasswordWithRndId(RSAParameters serverPublicKey, PasswordWithRndId pwdWithGuid)
		{
			using (ParameterEncryptor encryptor = new ParameterEncryptor(serverPublicKey))
			{
				return encryptor.EncryptPasswordWithRndId(pwdWithGuid);
			}
		}

		public static byte[] EncryptObjectWithRndId<T>(RSAParameters serverPublicKey, ObjectWithRndId<T> objectWithRndId) where T : class, ICompactSerializable
		{
			using (ParameterEncryptor encryptor = new ParameterEncryptor(serverPublicKey))
			{
				return encryptor.EncryptObjectWithRndId<T>(objectWithRndId);
			}
		}

		public byte[] Encrypt(string secret)
		{
			return this.Encrypt(Encoding.UTF8.GetBytes(secret));
		}

		public byte[] Encrypt(byte[] secret)
		{
			return this.rsaProvider.Encrypt(secret, false);
		}

		public static byte[] Encrypt(RSAParameters serverPublicKey, string secret)
		{
			using (ParameterEncryptor encryptor = new ParameterEncryptor(serverPublicKey))
			{
				return encryptor.Encrypt(secret);
			}
		}

		public static byte[] Encrypt(RSAParameters serverPublicKey, byte[] secret)
		{
			using (ParameterEncryptor encryptor = new ParameterEncryptor(serverPublicKey))
			{
				return encryptor.Encrypt(secret);
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// The flag makes repeated Dispose calls harmless, including the implicit call at the
			// end of each using block.
			if (!this.isDisposed)
				this.rsaProvider.Dispose();
			this.isDisposed = true;
		}

		#endregion
	}
}
