/*
 * Immutable SSO login request holding the client product and the UI language code.
 */
using System;
using RentaZo.Activator.Common;


namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class SsoClientLoginInfo
	{
		public readonly ClientProduct ClientProduct;
		public readonly string UILangCode;

		/// <summary>
		/// Builds the ClientProduct from a name and a version, for callers that have no product
		/// object yet.
		/// </summary>
		public SsoClientLoginInfo(string productName, RentaZoVersion productVersion, string uiLangCode)
		{
			this.ClientProduct = new ClientProduct(productName, productVersion);
			this.UILangCode = uiLangCode;
		}

		public SsoClientLoginInfo(ClientProduct clientProduct, string uiLangCode)
		{
			this.ClientProduct = clientProduct;
			this.UILangCode = uiLangCode;
		}
	}
	
}
