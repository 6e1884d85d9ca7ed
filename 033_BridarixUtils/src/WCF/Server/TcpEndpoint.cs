namespace Bridarix.Utils.WCF.Server
{
	public class TcpEndpoint : Endpoint
	{
		public bool UseTLS;
		public string CertificateThumbprint;

		public override BindingProtocol Protocol => UseTLS ? BindingProtocol.SecureTcp : BindingProtocol.Tcp;

		public override string GetProtocolScheme() => "net.tcp";

		public override string GetDescription() => UseTLS ? "tcp with TLS" : "tcp";
	}
}
