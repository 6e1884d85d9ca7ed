/*
 * Wraps one encrypted key byte array, kept by reference and set only at construction.
 */
using System;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Login
{
	[Serializable]
	public class GetAuthTokenParam
	{
		public byte[] EncryptedSecureKey { get; private set; }

		public GetAuthTokenParam(byte[] encryptedSecureKey)
		{
			EncryptedSecureKey = encryptedSecureKey;
		}
	}
}
