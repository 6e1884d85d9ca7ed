/*
 * Serializable login request that carries a user name with a password hash instead of a password.
 * Every value stays settable after construction.
 */
using System;
using RentaZo.Activator.Common;


namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class UserNamePwdHashClientLoginInfo
	{
		private string userName;
		private string pwdHash;
		private ClientProduct clientProduct;
		private string uiLang;

		public UserNamePwdHashClientLoginInfo(string userName, string pwdHash)
		{
			this.userName = userName;
			this.pwdHash = pwdHash;
			// Without a product argument, the client product defaults to a fixed product name at
			// version 1.0.0.
			this.clientProduct = new ClientProduct("WSAPI", new RentaZoVersion(1, 0, 0));
			this.uiLang = "en-us";
		}

		public UserNamePwdHashClientLoginInfo(string userName, string pwdHash, ClientProduct clientProduct)
		{
			this.userName = userName;
			this.pwdHash = pwdHash;
			this.clientProduct = clientProduct;
			// Both constructors start with the en-us UI language, which UiLang can change.
			this.uiLang = "en-us";
		}

		public string UserName
		{
			get { return this.userName; }
			set { userName = value; }
		}
		
		public string PwdHash
		{
			get { return this.pwdHash; }
			set { pwdHash = value; }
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
