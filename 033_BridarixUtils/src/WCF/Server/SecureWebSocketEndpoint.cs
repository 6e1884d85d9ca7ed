/*
 * Endpoint for secure websocket that copies its settings from an HTTPS endpoint, while non-HTTPS
 * endpoints pass through unchanged.
 */
using System.Xml.Serialization;

namespace Bridarix.Utils.WCF.Server
{
	internal class SecureWebSocketEndpoint : Endpoint
	{
		public string CertificateThumbprint;

		/// <summary>
		/// Protocol is computed and not stored, so XmlIgnore keeps it out of the XML form.
		/// </summary>
		[XmlIgnore]
		public override BindingProtocol Protocol
		{
			get { return BindingProtocol.SecureWebSocket; }
		}

		private SecureWebSocketEndpoint()
		{
		}

		public static Endpoint CreateFromHttpsEndpointIfPossible(HttpEndpoint original)
		{
			// When HTTPS is off, the same HttpEndpoint instance is returned, not a converted one.
			if (!original.UseHttps) return original;

			var res = new SecureWebSocketEndpoint
			{
				Enabled = original.Enabled,
				IpFilterConfig = original.IpFilterConfig,
				BaseAddress = original.BaseAddress,
				CertificateThumbprint = original.CertificateThumbprint,
			};
			return res;
		}

		public override string GetProtocolScheme()
		{
			// The scheme is https even though the protocol is websocket.
			return "https";
		}

		public override string GetDescription()
		{
			return "secure websocket over https (secure http)";
		}
	}
}
