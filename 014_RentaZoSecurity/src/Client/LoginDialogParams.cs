/*
 * Carries the inputs for showing the login dialog: the server URL and user name, an optional fixed
 * user, whether the URL may be edited, and the settings from an earlier attempt.
 */
using RentaZo.Security.Client.Login;

namespace RentaZo.Security.Client
{
	/// <summary>
	/// Contains all parameters required to show the dialog and get back the result
	/// </summary>
	public class LoginDialogParams
	{
		/// <summary>
		/// The three display flags (password hint, suppress-login choice and OIDC login) default to
		/// false, and every property stays settable after construction.
		/// </summary>
		public LoginDialogParams(string serverUrl, string username, IForcedLoginUserData fixedUser, bool isUrlEditable,
			LoginDialogSettings prevSettings, bool showPasswordHint = false, bool showSuppressLogin = false,
			bool showOidcLogin = false)
		{
			ServerUrl = serverUrl;
			Username = username;
			IsUrlEditable = isUrlEditable;
			PreviousSettings = prevSettings;
			FixedUser = fixedUser;
			ShowPasswordHint = showPasswordHint;
			ShowSuppressLogin = showSuppressLogin;
			ShowOidcLogin = showOidcLogin;
		}

		public string Username { get; set; }
		public string ServerUrl { get; set; }
		public bool IsUrlEditable { get; set; }
		public bool ShowPasswordHint { get; set; }
		public bool ShowSuppressLogin { get; set; }
		public LoginDialogSettings PreviousSettings { get; set; }
		public IForcedLoginUserData FixedUser { get; set; }
		public bool ShowOidcLogin { get; set; }
	}
}
