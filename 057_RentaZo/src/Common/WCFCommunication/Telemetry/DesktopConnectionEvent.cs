/*
 * Telemetry event for a desktop connection attempt, exposing server URL, discovered endpoints and
 * failure text as string properties rebuilt on each read.
 */
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.WCFCommunication.Telemetry
{
	internal class DesktopConnectionEvent : ITelemetryEvent
	{
		public string EventName => "DesktopConnectionEvent";

		public string ServerUrl { get; set; }

		public IEnumerable<string> DiscoveredApiList { get; set; }

		public string Fail { get; set; }

		public IReadOnlyDictionary<string, string> OptionalProperties
		{
			get
			{
				var optionalProps = new Dictionary<string, string>();
				optionalProps["ServerUrl"] = ServerUrl?.ReplaceHostWithPlussign();
				// Joins with comma and space, e.g. ["a","b"] gives "a, b"; a null or empty list
				// gives an empty string, avoiding Aggregate's throw on empty input.
				optionalProps["DiscoveredApiList"] = DiscoveredApiList?.Any() == true
					? DiscoveredApiList.Aggregate((ep1, ep2) => ep1 + ", " + ep2)
					: "";
				optionalProps["Fail"] = this.Fail;

				return optionalProps;
			}
		}

	}
}
