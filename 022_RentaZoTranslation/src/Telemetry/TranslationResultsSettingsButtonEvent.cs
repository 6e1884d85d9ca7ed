/*
 * Telemetry event identified only by its constant name; OptionalProperties is null, so nothing
 * else is sent.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
namespace RentaZo.Translation.Telemetry;

internal class TranslationResultsSettingsButtonEvent : ITelemetryEvent
{
	public string EventName => "TranslationResultsSettings_Button";

	public IReadOnlyDictionary<string, string> OptionalProperties => null;
}
