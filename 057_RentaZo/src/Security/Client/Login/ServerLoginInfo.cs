/*
 * Serializable description of a server's login capabilities: version limits, guest and SSO
 * support, a LoginTicket with the key for encrypting credentials, and server kind flags. The
 * constructor sets only the first seven fields; the OIDC fields stay false or null until assigned
 * directly.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Activator.Common;

namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class ServerLoginInfo
	{
		public readonly bool IsGuestEnabled;
		public readonly RentaZoVersion ServerVersion;
		public readonly SsoType SupportedSsoTypes;
		public readonly LoginTicket LoginTicket;
		public readonly RentaZoVersion MinClientVersion;
		/// <summary>
		/// OptionalField lets runtime deserialization accept data lacking these fields, leaving
		/// them false or null.
		/// </summary>
		[OptionalField] public readonly bool IsCloudServer;
		[OptionalField] public readonly bool IsStandaloneCALServer;
		[OptionalField] public bool IsOidcLoginEnabled;
		[OptionalField] public string OidcBackendBaseUrl;
		[OptionalField] public string OidcLoginPageUrl;

		public ServerLoginInfo(RentaZoVersion serverVersion, RentaZoVersion minClientVersion, bool isGuestEnabled, SsoType supportedSsoTypes, LoginTicket loginTicket, bool isCloudServer, bool isStandaloneCALServer)
		{
			IsGuestEnabled = isGuestEnabled;
			ServerVersion = serverVersion;
			SupportedSsoTypes = supportedSsoTypes;
			LoginTicket = loginTicket;
			MinClientVersion = minClientVersion;
			IsCloudServer = isCloudServer;
			IsStandaloneCALServer = isStandaloneCALServer;
		}
	}
}
