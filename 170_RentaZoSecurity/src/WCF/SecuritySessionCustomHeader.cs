/*
 * Names and the XML namespace of custom message headers for the security session id, UI culture,
 * not-authenticated flag, active broadcasts and server project on master.
 */
using System.ServiceModel;

namespace RentaZo.Security.WCF
{
	public static class SecuritySessionCustomHeader
	{
		public static readonly string SessionIdHeaderName = "SecuritySessionId";
		public static readonly string UICultureNameHeaderName = "UICultureName";
		public static readonly string NotAuthHeaderName = "NotAuth";
		public static readonly string HeaderNamespace = "http://vendor.example/product";
		public static readonly string ActiveBroadcastMessagesHeaderName = "ActiveBroadcasts";
		public static readonly string ServerProjectGuidOnMasterName = "ServerProjectGuidOnMaster";
	}
}
