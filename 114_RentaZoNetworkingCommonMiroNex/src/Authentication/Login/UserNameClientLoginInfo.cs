using System;
using RentaZo.Networking.Common.MiroNex.Authentication.Credential;
using RentaZo.Networking.Common.MiroNex.Authentication.Enums;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Login
{
	/// <summary>
	/// The fields are readonly, so the object cannot change after construction. Serialization still
	/// works because it is field-based.
	/// </summary>
	[Serializable]
	public class UserNameClientLoginInfo
	{
		/// <summary>
		/// This is the original username and password encrypted with the public key we have given to the client.
		/// </summary>
		public readonly EncryptedClientCredential EncryptedClientCredential;

		/// <summary>
		/// The client product's name and version from the client application.
		/// </summary>
		public readonly ClientProduct ClientProduct;

		/// <summary>
		/// UI language code of the client application.
		/// </summary>
		public readonly string UILangCode;

		/// <summary>
		/// Client-declared login modes. The server can use them to decide which flow to offer.
		/// </summary>
		public readonly LoginMode SupportedLoginModes;

		public UserNameClientLoginInfo(
			EncryptedClientCredential encryptedClientCredential, ClientProduct clientProduct, string uiLangCode, LoginMode supportedLoginModes)
		{
			EncryptedClientCredential = encryptedClientCredential;
			ClientProduct = clientProduct;
			UILangCode = uiLangCode;
			SupportedLoginModes = supportedLoginModes;
		}
	}
}
