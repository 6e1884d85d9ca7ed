/*
 * Telemetry event with a fixed name whose property map is built as a new dictionary on every read,
 * from a constant MeasurementType and four string values the caller sets.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
namespace RentaZo.Translation.Telemetry;

public class AntidoteUsageEvent : ITelemetryEvent
{
	public string EventName => "Antidote.Usage";

	public string ProjectIdHash { get; set; }

	public string SegmentsSent { get; set; }

	public string SegmentsCorrected { get; set; }

	public string TargetLangCode { get; set; }

	/// <summary>
	/// Unset properties still appear as keys, with null values.
	/// </summary>
	public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
	{
		["MeasurementType"] = "antidote.usage",
		["ProjectIdHash"] = ProjectIdHash,
		["SegmentsSent"] = SegmentsSent,
		["SegmentsCorrected"] = SegmentsCorrected,
		["TargetLangCode"] = TargetLangCode
	};
}
