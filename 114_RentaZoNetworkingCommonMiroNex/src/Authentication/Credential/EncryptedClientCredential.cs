using System;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Credential
{
	/// <summary>
	/// This class is supposed to be used when the client send username + password to the server.
	/// This ensures that the password is not sand as plain text even on the wire.
	/// </summary>
	[Serializable]
	public class EncryptedClientCredential
	{
		/// <summary>
		/// The username also travels in plain text next to the encrypted part.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// UserName + Password encrypted with some asymmetric cryptographic algorithm.
		/// </summary>
		public byte[] EncryptedPassword { get; set; }

		/// <summary>
		/// True, if password is already hashed in a one-way process (SHA256).
		/// In case of LT-Only users, password is hashed at sync time by the Client, then next times the Docs GUI pass plain text password for us to hash (hash(hash(pwd)).
		/// In that case Client does not know that password was hashed, thus pass (isPasswordHashed = false) here.
		/// </summary>
		public bool IsEncryptedPasswordHashed { get; set; }

		/// <summary>
		/// Keeps the array reference passed in, so later changes to that array show through this
		/// object.
		/// </summary>
		public EncryptedClientCredential(string userName, byte[] encryptedPassword, bool isEncryptedPasswordHashed)
		{
			UserName = userName;
			EncryptedPassword = encryptedPassword;
			IsEncryptedPasswordHashed = isEncryptedPasswordHashed;
		}
	}
}
