using RentaZo.Common.Telemetry.Configuration;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.TelemetrySettings.Converters {
	/// <summary>
	/// Used for radio buttons: the parameter string names the enum value each button stands for.
	/// </summary>
	public class TelemetryCollectionEnabledStateConverter :IValueConverter {

		/// <summary>
		/// Convert the enabled state value into true or false
		/// </summary>
		/// <param name="value">The state</param>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// A value that is null or not the enum throws rather than returning false.
			if (value == null || !(value is TelemetryCollectionEnabledState)) {
				throw new ArgumentException("Value must be of type TelemetryCollectionEnabledState", nameof(value));
			}
			
			if (parameter == null || !(parameter is string)) {
				throw new ArgumentException("Must provide parameter", nameof(parameter));
			}
			
			TelemetryCollectionEnabledState state = (TelemetryCollectionEnabledState) value;
			TelemetryCollectionEnabledState parameterState = TelemetryCollectionEnabledStateHelper.ToTelemetryCollectionEnabledState(parameter as string);
			
			return state == parameterState;
		}

		/// <summary>
		/// Convert the boolean values of the radio buttons into the enabled state enum
		/// </summary>
		/// <param name="value">The boolean value of the radio button selection</param>
		/// <returns>The corresponding value of the radio button that is selected</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			if (value == null || !(value is bool)) {
				throw new ArgumentException("Value must be bool", nameof(value));
			}
			
			if (parameter == null || !(parameter is string)) {
				throw new ArgumentException("Must provide parameter", nameof(parameter));
			}
			
			if ((bool) value == true) {
				return TelemetryCollectionEnabledStateHelper.ToTelemetryCollectionEnabledState(parameter as string);
			}

			// An unchecked button returns null instead of a state.
			return null;
		}
	}
}
