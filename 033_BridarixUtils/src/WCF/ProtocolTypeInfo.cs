using System;

namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// What a binding protocol can do: TCP and WebSocket channels carry callbacks, plain HTTP does
	/// not.
	/// </summary>
	public class ProtocolTypeInfo
	{
		public readonly bool SupportsDuplex;
		/// <summary>The URI scheme of the protocol's endpoint addresses.</summary>
		public readonly string AddressPrefix;
		/// <summary>The port used when a server address names none.</summary>
		public readonly int DefaultPort;

		private ProtocolTypeInfo(bool supportsDuplex, string addressPrefix, int defaultPort)
		{
			SupportsDuplex = supportsDuplex;
			AddressPrefix = addressPrefix;
			DefaultPort = defaultPort;
		}

		public static ProtocolTypeInfo GetProtocolTypeInfo(BindingProtocol protocol)
		{
			switch (protocol)
			{
				case BindingProtocol.Http:
				case BindingProtocol.BasicHttp:
				case BindingProtocol.WSHttp:
					return new ProtocolTypeInfo(false, Uri.UriSchemeHttp, 80);
				case BindingProtocol.Https:
					return new ProtocolTypeInfo(false, Uri.UriSchemeHttps, 443);
				case BindingProtocol.SecureWebSocket:
					return new ProtocolTypeInfo(true, "wss", 443);
				default:
					return new ProtocolTypeInfo(true, Uri.UriSchemeNetTcp, 808);
			}
		}
	}
}
