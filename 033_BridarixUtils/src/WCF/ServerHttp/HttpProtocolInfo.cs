using System.Security.Cryptography.X509Certificates;

namespace Bridarix.Utils.WCF.ServerHttp
{
	/// <summary>
	/// Where an HTTP service is published and, for HTTPS, the certificate that identifies it.
	/// </summary>
	public class HttpProtocolInfo
	{
		public readonly string BaseAddress;
		public readonly bool IsHttpsUsed;
		public readonly X509Certificate2 Certificate;

		public HttpProtocolInfo(string baseAddress, bool isHttpsUsed, X509Certificate2 certificate)
		{
			BaseAddress = baseAddress;
			IsHttpsUsed = isHttpsUsed;
			Certificate = certificate;
		}
	}
}
