/*
 * Serializable, readonly request carrying a user name and a password as an encrypted byte array.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public class RegisterQuaroRexRequest
	{
		public readonly string UserName;
		public readonly byte[] EncryptedPassword;

		public RegisterQuaroRexRequest(string userName, byte[] encryptedPassword)
		{
			UserName = userName;
			EncryptedPassword = encryptedPassword;
		}
	}
}
