/*
 * Carries an encrypted auth token, the client product and a UI language code; all three have
 * public setters, so they can change after construction.
 */
using System;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Login
{
	[Serializable]
	public class AuthTokenClientLoginInfo
	{
		public byte[] EncryptedAuthToken { get; set; }
		public ClientProduct ClientProduct { get; set; }
		public string UiLangCode { get; set; }

		public AuthTokenClientLoginInfo(
			byte[] encryptedToken, ClientProduct clientProduct, string uiLangCode)
		{
			EncryptedAuthToken = encryptedToken;
			ClientProduct = clientProduct;
			UiLangCode = uiLangCode;
		}
	}
}
