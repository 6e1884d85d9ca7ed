/*
 * Bundles client settings in one serializable object: version, connect address, password-reset
 * permission, discussion and login-message settings, and OIDC login data. Every value is set once
 * through the constructor and only read afterwards, since all setters are private. The constructor
 * copies its arguments without checks, so null references and an empty provider array pass through
 * unchanged.
 */
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Admin.Discussion;
using RentaZo.Networking.Common.MiroNex.Admin.Notifications.LogInMessage;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
	[DataContract]
	public class MiroNexNextConfiguration
	{
		[DataMember]
		public RentaZoVersion RentaZoVersion { get; private set; }

		[DataMember]
		public string ClientConnectAddress { get; private set; }

		[DataMember]
		public bool CanUsersRequestNewPassword { get; private set; }

		[DataMember]
		public DiscussionConfiguration DiscussionConfiguration { get; private set; }

		[DataMember]
		public LoginMessageDetails LoginMessage { get; private set; }

		[DataMember]
		public bool OidcLoginEnabled { get; private set; }

		[DataMember]
		public string OidcBackendBaseUrl { get; private set; }

		/// <summary>
		/// The array reference is kept as given, so later changes the caller makes to the array's
		/// slots show through this object.
		/// </summary>
		[DataMember]
		public IdentityProvider[] OidcIdentityProviders { get; private set; }

		public MiroNexNextConfiguration(
		  RentaZoVersion rentaZoVersion, string clientConnectAddress,
		  bool canUsersRequestNewPassword, DiscussionConfiguration discussionConfiguration,
		  LoginMessageDetails loginMessage, bool oidcLoginEnabled,
		  string oidcBackendBaseUrl, IdentityProvider[] oidcIdentityProviders)
		{
			RentaZoVersion = rentaZoVersion;
			ClientConnectAddress = clientConnectAddress;
			CanUsersRequestNewPassword = canUsersRequestNewPassword;
			DiscussionConfiguration = discussionConfiguration;
			LoginMessage = loginMessage;
			OidcLoginEnabled = oidcLoginEnabled;
			OidcBackendBaseUrl = oidcBackendBaseUrl;
			OidcIdentityProviders = oidcIdentityProviders;
		}
	}
}
