/*
 * Telemetry event for a clicked row delete command, with a fixed name and null instead of extra
 * properties.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.Edit.TelemetryEvents
{
	internal class TMEditorRowDeleteClickedEvent : ITelemetryEvent
	{
		public string EventName => "TMEditor.RowDeleteClicked";

		public IReadOnlyDictionary<string, string> OptionalProperties => null;
	}
}
