using System.Collections.Generic;

namespace Bridarix.Utils.Net
{
	/// <summary>
	/// Whether incoming calls are filtered by IP, and the address masks let through.
	/// </summary>
	public class IpFilterConfig
	{
		public bool IpFilteringEnabled;
		public List<string> IpAddressesIncluded = new List<string>();
	}
}
