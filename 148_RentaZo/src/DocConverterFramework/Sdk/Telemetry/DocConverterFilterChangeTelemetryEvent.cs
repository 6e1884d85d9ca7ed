using System.Collections.Generic;
using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.DocConverterFramework.Sdk.Telemetry
{
	/// <summary>
	/// Telemetry event for a filter configuration changed in its settings UI; the properties are the changed
	/// configuration values.
	/// </summary>
	public class DocConverterFilterChangeTelemetryEvent : ITelemetryEvent
	{
		public string EventName => DocConverterTelemetryForFilterChange.Name;

		public IReadOnlyDictionary<string, string> OptionalProperties { get; set; }
	}
}
