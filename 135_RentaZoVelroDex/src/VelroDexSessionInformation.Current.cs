/*
 * Immutable bundle of connection values (base URL, domain, credentials and language pair) that
 * ApiReference reads to build each request URL.
 */
namespace RentaZo.VelroDex
{
	public class VelroDexSessionInformation
	{
		public string BaseUrl { get; }
		public string Domain { get; }
		public string Username { get; }
		public string Password { get; }
		public string SourceLanguage { get; }
		public string TargetLanguage { get; }

		/// <summary>
		/// No validation is done; null values are kept as given.
		/// </summary>
		public VelroDexSessionInformation(string baseUrl, string domain, string username, string password, string sourceLanguage, string targetLanguage)
		{
			this.BaseUrl = baseUrl;
			this.Domain = domain;
			this.Username = username;
			this.Password = password;
			this.SourceLanguage = sourceLanguage;
			this.TargetLanguage = targetLanguage;
		}
	}
}
