/*
 * Telemetry event with a fixed name and no optional properties, so only the fact that it occurred
 * is recorded.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
namespace RentaZo.Translation.Telemetry;

internal class AntidoteButtonEvent : ITelemetryEvent
{
	public string EventName => "Antidote_Button";

	public IReadOnlyDictionary<string, string> OptionalProperties => null;
}
