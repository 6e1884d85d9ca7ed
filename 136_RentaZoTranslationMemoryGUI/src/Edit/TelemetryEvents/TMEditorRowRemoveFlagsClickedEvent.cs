/*
 * Telemetry event for a clicked remove-flags row command, with a fixed name and null instead of
 * extra properties.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.Edit.TelemetryEvents
{
	internal class TMEditorRowRemoveFlagsClickedEvent : ITelemetryEvent
	{
		public string EventName => "TMEditor.RowRemoveFlagsClicked";

		public IReadOnlyDictionary<string, string> OptionalProperties => null;
	}
}
