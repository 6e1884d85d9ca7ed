namespace RentaZo.Security.WCF
{
	public static class AddressHelper
	{
		public const string ProductName               = "rentazo";
		public const string DefaultInstanceNameInUrl  = "default";

		/// <param name="serverInstanceConnectName">If null, DefaultInstanceNameInUrl (i.e. "default") used</param>
		public static string GetBaseAddressOnServer(string scheme, string hostNameAndPort, string serverInstanceConnectName)
		{
			if (serverInstanceConnectName == null)
				serverInstanceConnectName = DefaultInstanceNameInUrl;
			return string.Format("{0}://{1}/{2}/{3}", scheme, hostNameAndPort, ProductName, serverInstanceConnectName);
		}

		/// <param name="serverInstanceConnectName">If null, DefaultInstanceNameInUrl (i.e. "default") used</param>
		public static string GetBaseAddressOnServer(string scheme, string hostName, int port, string serverInstanceConnectName)
		{
			if (serverInstanceConnectName == null)
				serverInstanceConnectName = DefaultInstanceNameInUrl;
			return string.Format("{0}://{1}:{2}/{3}/{4}", scheme, hostName, port, ProductName, serverInstanceConnectName);
		}
	}
}
