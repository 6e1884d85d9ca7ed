/*
 * Serializable guest-login request naming only the client product. The UI language starts as en-us
 * and, like the product, can be changed afterwards.
 */
using System;


namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class GuestClientLoginInfo
	{
		private ClientProduct clientProduct;
		private string uiLang;

		public GuestClientLoginInfo(ClientProduct clientProduct)
		{
			this.clientProduct = clientProduct;
			this.uiLang = "en-us";
		}

		public ClientProduct ClientProduct
		{
			get { return this.clientProduct; }
			set { clientProduct = value; }
		}

		public string UiLang
		{
			get { return this.uiLang; }
			set { uiLang = value; }
		}
	}
	
}
