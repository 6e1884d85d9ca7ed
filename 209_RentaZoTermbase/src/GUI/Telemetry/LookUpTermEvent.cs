/*
 * Telemetry event with a constant name whose optional properties are null rather than an empty
 * dictionary.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.Termbase.GUI.Telemetry;

internal class LookUpTermEvent : ITelemetryEvent
{
	public string EventName => "LookUpTerm_ButtonOrHotkey";

	public IReadOnlyDictionary<string, string> OptionalProperties => null;
}
