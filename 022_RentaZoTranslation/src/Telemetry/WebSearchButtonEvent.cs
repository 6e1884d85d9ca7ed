/*
 * Sends only a constant event name to telemetry, with no optional properties attached.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
namespace RentaZo.Translation.Telemetry;

internal class WebSearchButtonEvent : ITelemetryEvent
{
	public string EventName => "WebSearch_ButtonOrContext";

	public IReadOnlyDictionary<string, string> OptionalProperties => null;
}
