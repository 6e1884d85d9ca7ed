using RentaZo.Networking.Common.Security;
using RentaZo.Security.LT;

namespace RentaZo.Controls.LanguageTerminal
{
	/// <summary>
	/// Asks a RentaZo server which Language Terminal user the current session belongs to (in no
	/// part of the first commit; written from its caller, 120's LTClientCommon role check).
	/// </summary>
	public class ClientLTSecurityHelper
	{
		private readonly string serverUrl;

		public ClientLTSecurityHelper(string serverUrl)
		{
			this.serverUrl = serverUrl;
		}

		/// <summary>
		/// Returns null when the session's user is no LT user.
		/// </summary>
		public LTUserInSession GetCurrentLTUser()
		{
			CurrentLTUser user = RemotingObjectFactory.GetSecurityManager(serverUrl).GetCurrentLTUser();
			if (user == null)
			{
				return null;
			}
			return new LTUserInSession(user.LTUserId, user.UserName, user.UserType, user.Role);
		}
	}
}
