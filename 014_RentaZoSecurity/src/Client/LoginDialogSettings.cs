/*
 * Holds what a login dialog returned: the server URL and its unified form, the chosen login mode,
 * the user name, the password and whether that password is already hashed.
 */
using RentaZo.Security.Client.Login;

namespace RentaZo.Security.Client
{
	public class LoginDialogSettings
	{
		public LoginDialogSettings(string serverUrl, string unifiedServerUrl, LoginMode selectedAuthType, string username, string password, bool passwordIsHashed = false)
		{
			ServerUrl = serverUrl;
			UnifiedServerUrl = unifiedServerUrl;

			selectedAuthenticationType = selectedAuthType;

			UserName = username;
			Password = password;

			PasswordIsHashed = passwordIsHashed;
		}

		public string ServerUrl { get; private set; }
		public string UnifiedServerUrl { get; private set; }

		public LoginMode SelectedAuthenticationType
		{
			get
			{
				return selectedAuthenticationType;
			}
		}

		public string UserName { get; private set; }
		public string Password { get; set; }
		public bool PasswordIsHashed { get; set; }

		/// <summary>
		/// The constructor always overwrites the Auto initializer, and because the property has no
		/// setter, the mode is fixed after construction.
		/// </summary>
		private LoginMode selectedAuthenticationType = LoginMode.Auto;
	}
}
