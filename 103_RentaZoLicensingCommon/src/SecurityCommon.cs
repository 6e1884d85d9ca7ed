namespace RentaZo.Licensing.Common
{
	// Security SOAP headers
	public static class SecurityCommon
	{
		// Header to pass the session key around
		public const string HeaderSessionKey = "MQSecurity_SessionKey";

		/// <summary>
		/// Shares the contract host name but has no version suffix, unlike the data contract
		/// namespace.
		/// </summary>
		public const string HeaderNamespace = "http://contracts.example/rentazo";

		// Header returned by server to tell client that the session is invalid
		public const string HeaderInvalidSession = "MQSecurity_InvalidSession";
	}
}
