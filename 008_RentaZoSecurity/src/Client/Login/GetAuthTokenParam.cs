/*
 * Serializable request carrying an encrypted secure key for fetching an auth token.
 */
using System;


namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class GetAuthTokenParam
	{
		public readonly byte[] EncryptedSecureKey;

		public GetAuthTokenParam(byte[] encryptedSecureKey)
		{
			EncryptedSecureKey = encryptedSecureKey;
		}
	}
	
}
