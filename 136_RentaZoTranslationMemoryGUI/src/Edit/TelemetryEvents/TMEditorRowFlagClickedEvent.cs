/*
 * Telemetry event for a clicked row flag command, with a fixed name and no extra properties.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.Edit.TelemetryEvents
{
	internal class TMEditorRowFlagClickedEvent : ITelemetryEvent
	{
		public string EventName => "TMEditor.RowFlagClicked";

		public IReadOnlyDictionary<string, string> OptionalProperties => null;
	}
}
