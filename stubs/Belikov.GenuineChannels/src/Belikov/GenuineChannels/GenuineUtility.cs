// Stand-in for Genuine Channels' GenuineUtility (not served by any registry): only the member the
// program's files call.
using System;

namespace Belikov.GenuineChannels
{
	public static class GenuineUtility
	{
		/// <summary>
		/// Splits a Genuine Channels URL ("gtcp://host:port/object.rem") into the host URL it returns
		/// ("gtcp://host:port") and the object URI ("/object.rem", null when there is none). Returns
		/// null for a URL of another scheme.
		/// </summary>
		public static string Parse(string url, out string objectURI)
		{
			objectURI = null;
			int scheme = url == null ? -1 : url.IndexOf("://", StringComparison.Ordinal);
			if (scheme < 1 || char.ToLowerInvariant(url[0]) != 'g')
			{
				return null;
			}
			int slash = url.IndexOf('/', scheme + 3);
			if (slash < 0)
			{
				return url;
			}
			objectURI = url.Substring(slash);
			return url.Substring(0, slash);
		}
	}
}
