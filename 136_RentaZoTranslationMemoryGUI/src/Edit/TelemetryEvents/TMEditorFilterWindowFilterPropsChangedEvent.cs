/*
 * Telemetry event for an edited filter property in the filter window, carrying the operator and
 * property name both before and after the change so the two can be compared.
 */
using RentaZo.Common.Telemetry.AppInsights;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.Edit.TelemetryEvents
{
	internal class TMEditorFilterWindowFilterPropsChangedEvent : ITelemetryEvent
	{
		public string EventName => "TMEditor.FilterWindow.FilterPropsChanged";

		public string FilterPropsOperatorPrevious
		{
			get;
			set;
		}

		public string FilterPropsOperatorCurrent
		{
			get;
			set;
		}

		public string FilterPropsPropertyNamePrevious
		{
			get;
			set;
		}

		public string FilterPropsPropertyNameCurrent
		{
			get;
			set;
		}

		/// <summary>
		/// A fresh dictionary is built on every read from the four values, and any value left unset
		/// is sent as null.
		/// </summary>
		public IReadOnlyDictionary<string, string> OptionalProperties => new Dictionary<string, string>
		{
			["FilterProps.OperatorPrevious"] = FilterPropsOperatorPrevious,
			["FilterProps.OperatorCurrent"] = FilterPropsOperatorCurrent,
			["FilterProps.PropertyNamePrevious"] = FilterPropsPropertyNamePrevious,
			["FilterProps.PropertyNameCurrent"] = FilterPropsPropertyNameCurrent
		};
	}
}
