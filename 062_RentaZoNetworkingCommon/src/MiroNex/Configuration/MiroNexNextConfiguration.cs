/*
 * Immutable configuration bundle sent as one data contract: the version, a client connect address,
 * whether users may request a new password, discussion settings, a login message, and whether OIDC
 * login is enabled along with its backend base URL.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.Admin.Discussion;
using RentaZo.Networking.Common.MiroNex.Admin.Notifications.LogInMessage;


namespace RentaZo.Networking.Common.MiroNex.Configuration
{
	[DataContract]
	public class MiroNexNextConfiguration
	{
		[DataMember]
		public readonly RentaZoVersion RentaZoVersion;

		[DataMember]
		public readonly string ClientConnectAddress;

		[DataMember]
		public readonly bool CanUsersRequestNewPassword;

		[DataMember]
		public readonly DiscussionConfiguration DiscussionConfiguration;

		[DataMember]
		public readonly LoginMessageDetails LoginMessage;

		[DataMember]
		public readonly bool OidcLoginEnabled;

		[DataMember]
		public readonly string OidcBackendBaseUrl;
		
		/// <summary>
		/// Arguments are stored in the order given, with no checks; the two strings and the two
		/// bools share types, so a call that swaps either pair still compiles.
		/// </summary>
		public MiroNexNextConfiguration(RentaZoVersion rentaZoVersion, string clientConnectAddress, bool canUsersRequestNewPassword, DiscussionConfiguration discussionConfiguration, LoginMessageDetails loginMessage, bool oidcLoginEnabled, string oidcBackendBaseUrl)
		{
			RentaZoVersion = rentaZoVersion;
			ClientConnectAddress = clientConnectAddress;
			CanUsersRequestNewPassword = canUsersRequestNewPassword;
			DiscussionConfiguration = discussionConfiguration;
			LoginMessage = loginMessage;
			OidcLoginEnabled = oidcLoginEnabled;
			OidcBackendBaseUrl = oidcBackendBaseUrl;
		}
	}
}
