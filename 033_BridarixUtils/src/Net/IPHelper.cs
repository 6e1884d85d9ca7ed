using System.Collections.Generic;
using System.Linq;

namespace Bridarix.Utils.Net
{
	public static class IPHelper
	{
		/// <summary>
		/// True when the IPv4 address matches one of the masks; a '*' octet in a mask matches any
		/// value, e.g. 89.233.25.23 matches 89.233.*.*.
		/// </summary>
		public static bool IsAnyMatch(string ip, IEnumerable<string> masks)
		{
			string[] ipParts = ip.Split('.');
			return masks.Any(mask =>
			{
				string[] maskParts = mask.Split('.');
				return maskParts.Length == ipParts.Length
					&& maskParts.Zip(ipParts, (m, p) => m.Trim() == "*" || m.Trim() == p.Trim()).All(b => b);
			});
		}
	}
}
