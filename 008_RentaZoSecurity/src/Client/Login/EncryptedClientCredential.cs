/*
 * Holds a credential in its transport form: the user name in clear and the password as bytes
 * encrypted through a login ticket.
 */
using System;
using System.Security;

namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class EncryptedClientCredential
	{
		public readonly string UserName;
		public readonly byte[] EncryptedPassword;
		public readonly bool IsEncryptedPasswordHashed;

		public EncryptedClientCredential(string userName, byte[] encryptedPassword, bool isEncryptedPasswordHashed)
		{
			UserName = userName;
			EncryptedPassword = encryptedPassword;
			IsEncryptedPasswordHashed = isEncryptedPasswordHashed;
		}

		public static EncryptedClientCredential Create(ClientCredential clientCredential, LoginTicket loginTicket)
		{
			// Only the password is encrypted. The user name and the hashed flag are copied as they
			// are, so the flag describes the password as it was before encryption.
			byte[] enc = loginTicket.EncryptPasswordWithRndId(clientCredential.Password);
			return new EncryptedClientCredential(clientCredential.UserName, enc, clientCredential.IsPasswordHashed);
		}
	}
}
