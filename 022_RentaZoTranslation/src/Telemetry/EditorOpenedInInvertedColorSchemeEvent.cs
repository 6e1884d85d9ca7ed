/*
 * Fixed-name telemetry event whose optional properties are null, so only the event itself is
 * recorded.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
namespace RentaZo.Translation.Telemetry;

public class EditorOpenedInInvertedColorSchemeEvent : ITelemetryEvent
{
	public string EventName => "EditorOpenedInInvertedColorSchemeEvent";

	public IReadOnlyDictionary<string, string> OptionalProperties => null;
}
