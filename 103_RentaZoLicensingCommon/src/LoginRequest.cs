/*
 * Serializable login request holding encrypted password bytes and a hashed flag; the constructor
 * refuses a null array but accepts an empty one.
 */
using System;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class LoginRequest
	{
		public readonly bool IsPasswordHashed;
		public readonly byte[] EncryptedPassword;

		public LoginRequest(byte[] encryptedPassword, bool isPasswordHashed)
		{
			if (encryptedPassword == null)
				throw new ArgumentNullException();

			IsPasswordHashed = isPasswordHashed;
			EncryptedPassword = encryptedPassword;
		}
	}
}
