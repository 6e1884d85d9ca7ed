using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Security;
using RentaZo.Security.Client.Login;

namespace RentaZo.Controls.LanguageTerminal
{
	/// <summary>
	/// Language Terminal helpers for the UI. Written from its callers (no part holds it).
	/// </summary>
	public static class LTHelper
	{
		/// <summary>
		/// Before the Language Terminal user changes: when sessions signed in with the current LT account are open,
		/// asks whether to go on. Returns true when the user keeps the current account (the change must not happen).
		/// </summary>
		public static bool CheckForLTSessionsBeforeChangeUser()
		{
			bool ltSessionOpen = ClientSessionManager.Instance.GetServerInfos()
				.Any( serverInfo => ( serverInfo.LoginMode & LoginMode.LT ) != 0 && serverInfo.IsLoggedIn() );
			if ( !ltSessionOpen )
				return false;

			string msg = RentaZoResourceManager.Instance.GetString( "LTHelper.ChangeUserWithOpenSessions" );
			string caption = RentaZoResourceManager.Instance.GetString( "LTHelper.ChangeUserWithOpenSessionsCaption" );
			return MessageBox.Show( msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) != DialogResult.Yes;
		}

		/// <summary>
		/// Opens a signed-in page of the user's account in the default browser: the service gives its link.
		/// </summary>
		public static void OpenAuthenticatedPageInBrowser( ProxyWrappers.UserServiceWrapper.UserLinks link )
		{
			System.Diagnostics.Process.Start( ProxyWrappers.UserServiceWrapper.DownloadAuthenticatedLink( link ) );
		}
	}
}
