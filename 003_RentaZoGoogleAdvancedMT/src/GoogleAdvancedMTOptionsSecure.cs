/*
 * Secure part of the plugin settings: the service-account credential object, the path of its JSON
 * file and the certificate string.
 */
namespace RentaZo.GoogleAdvancedMT
{
	public class GoogleAdvancedMTOptionsSecure
	{
		private CredentialJSON credential;
		public string CredentialJSONPath;
		private string certificate;

		public CredentialJSON Credential
		{
			get { return credential; }
			set { credential = value; }
		}

		public string Certificate
		{
			get { return certificate; }
			set { certificate = value; }
		}

	}
}
