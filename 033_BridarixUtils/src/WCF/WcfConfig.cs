using Bridarix.Utils.Net;

namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// Server-side WCF settings: an optional separate service config file and the IP filter.
	/// </summary>
	public class WcfConfig
	{
		public string WsIfConfigPath;
		public IpFilterConfig IpFilterConfig;
	}
}
