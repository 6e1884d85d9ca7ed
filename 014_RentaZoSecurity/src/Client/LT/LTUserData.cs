/*
 * Plain holders for Language Terminal login data: one wraps a credential for the login dialog, and
 * the other carries the MQ and LT user names plus an LT-only flag.
 */
namespace RentaZo.Security.Client.LT
{
	public class LTLoginDialogSettings
	{
		public RentaZo.Common.LanguageTerminal.LTCredential UserData;

		public LTLoginDialogSettings(RentaZo.Common.LanguageTerminal.LTCredential userData)
		{
			this.UserData = userData;
		}
	}

	public class LTLoginDialogParams 
	{	
		public LTLoginDialogParams(string mqUserName, string ltUserName, bool ltOnlyUser)
		{
			MQUserName = mqUserName;
			LTUserName = ltUserName;
			LTOnlyUser = ltOnlyUser;
		}

		public string MQUserName { get; set; }

		public string LTUserName { get; set; }

		public bool LTOnlyUser { get; set; }
	}
}
