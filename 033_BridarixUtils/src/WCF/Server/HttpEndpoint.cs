namespace Bridarix.Utils.WCF.Server
{
	public class HttpEndpoint : Endpoint
	{
		public bool UseHttps;
		public string CertificateThumbprint;

		public override BindingProtocol Protocol => UseHttps ? BindingProtocol.Https : BindingProtocol.Http;

		public override string GetProtocolScheme() => UseHttps ? "https" : "http";

		public override string GetDescription() => UseHttps ? "https (secure http)" : "http";
	}
}
