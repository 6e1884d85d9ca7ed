/*
 * Telemetry event that reports its fixed name together with a property map rebuilt on each read
 * from a constant MeasurementType and six caller-set strings.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;
namespace RentaZo.Translation.Telemetry;

public class SpellCheckEvent : ITelemetryEvent
{
	public string EventName => "SpellCheck";

	public string DocumentIdHash { get; set; }

	public string TargetLangCode { get; set; }

	public string CheckGrammarAsYouType { get; set; }

	public string CheckGrammarWithSpelling { get; set; }

	public string SizeOfTheDocument { get; set; }

	public string UsedOfficeVersion { get; set; }

	/// <summary>
	/// All seven keys are always present, and any property left unset is sent as a null value
	/// rather than left out.
	/// </summary>
	public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
	{
		["MeasurementType"] = "spelling.grammar",
		["DocumentIdHash"] = DocumentIdHash,
		["TargetLangCode"] = TargetLangCode,
		["CheckGrammarAsYouType"] = CheckGrammarAsYouType,
		["CheckGrammarWithSpelling"] = CheckGrammarWithSpelling,
		["SizeOfTheDocument"] = SizeOfTheDocument,
		["UsedOfficeVersion"] = UsedOfficeVersion
	};
}
