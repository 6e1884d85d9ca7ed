/*
 * Telemetry event that sends only its fixed name, with no optional properties attached.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
namespace RentaZo.Translation.Telemetry;

internal class ConfirmWithoutUpdateButtonEvent : ITelemetryEvent
{
	public string EventName => "ConfirmWithoutUpdate_ButtonOrHotkey";

	public IReadOnlyDictionary<string, string> OptionalProperties => null;
}
