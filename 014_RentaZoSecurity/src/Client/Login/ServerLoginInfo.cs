using System;
using RentaZo.Activator.Common;

namespace RentaZo.Security.Client.Login
{
	[Serializable]
	public class ServerLoginInfoRequest
	{
		public readonly ClientProduct ClientProduct;

		public ServerLoginInfoRequest(ClientProduct clientProduct)
		{
			ClientProduct = clientProduct;
		}
	}

	[Serializable]
	public class ClientProduct
	{
		public readonly string Name;

		public readonly RentaZoVersion Version;

		public ClientProduct(string name, RentaZoVersion version)
		{
			Name = name;
			Version = version;
		}
	}

	[Serializable]
	public class ServerLoginInfo
	{
		public readonly bool IsGuestEnabled;
		
		public readonly RentaZoVersion ServerVersion;
		
		public readonly SsoType SupportedSsoTypes;
		
		public readonly LoginTicket LoginTicket;

		// Client version that has at least the same major and minor version number as ServerVersion 
		// and has revision and build numbers lower or equal to the server's.
		public readonly RentaZoVersion MinClientVersion;

		/// <summary>
		/// Marked optional so data serialized without this field still deserializes, with the field
		/// left false.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public readonly bool IsCloudServer;

		public ServerLoginInfo(RentaZoVersion serverVersion, RentaZoVersion minClientVersion, bool isGuestEnabled, SsoType supportedSsoTypes, LoginTicket loginTicket, bool isCloudServer)
		{
			IsGuestEnabled = isGuestEnabled;
			ServerVersion = serverVersion;
			SupportedSsoTypes = supportedSsoTypes;
			LoginTicket = loginTicket;
			MinClientVersion = minClientVersion;
			IsCloudServer = isCloudServer;
		}
	}
}
