/*
 * A telemetry event named after its own class, carrying a single "Id" property. The constructor
 * seeds "Id" with an empty string so that key is always present, and the write-only setter
 * overwrites it.
 */
using System.Collections.Generic;

using RentaZo.Common.Telemetry.AppInsights;

namespace RentaZo.ApplicationFramework
{
	internal class RenraTormandExecuted : ITelemetryEvent
	{
		private readonly Dictionary<string, string> optionalProperties;

		public string EventName => nameof(RenraTormandExecuted);

		public string Id
		{
			set => optionalProperties["Id"] = value;
		}

		public IReadOnlyDictionary<string, string> OptionalProperties => this.optionalProperties;

		public RenraTormandExecuted()
		{
			this.optionalProperties = new Dictionary<string, string>(1)
			{
				["Id"] = string.Empty
			};
		}
	}
}
