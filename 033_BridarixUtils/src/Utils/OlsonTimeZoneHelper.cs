using System;
using System.Linq;
using TimeZoneConverter;

namespace Bridarix.Utils.Utils
{
	public static class OlsonTimeZoneHelper
	{
		/// <summary>
		/// The Olson (IANA) id of the machine's time zone; null when the zone has none.
		/// </summary>
		public static string GetOlsonIdOfLocalTimeZone()
		{
			string id = TimeZoneInfo.Local.Id;
			// Outside Windows the local zone already carries its Olson id.
			if (TZConvert.KnownIanaTimeZoneNames.Contains(id))
				return id;
			string iana;
			return TZConvert.TryWindowsToIana(id, out iana) ? iana : null;
		}
	}
}
