/*
 * Telemetry event for a filter property added in the filter window, carrying the chosen operator
 * and property name.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.Edit.TelemetryEvents
{
	internal class TMEditorFilterWindowFilterPropsAddedEvent : ITelemetryEvent
	{
		public string EventName => "TMEditor.FilterWindow.FilterPropsAdded";

		public string FilterPropsOperator
		{
			get;
			set;
		}

		public string FilterPropsPropertyName
		{
			get;
			set;
		}

		/// <summary>
		/// A new dictionary is built on each read, so later property changes show up; unset values
		/// go in as null.
		/// </summary>
		public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
		{
			["FilterProps.Operator"] = FilterPropsOperator,
			["FilterProps.PropertyName"] = FilterPropsPropertyName
		};
	}
}
