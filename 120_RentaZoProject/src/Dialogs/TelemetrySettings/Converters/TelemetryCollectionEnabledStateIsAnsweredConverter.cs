using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.TelemetrySettings.Converters {
	/// <summary>
	/// One-way only: true once any answer other than Unanswered is present.
	/// </summary>
	public class TelemetryCollectionEnabledStateIsAnsweredConverter :IValueConverter {

		/// <summary>
		/// Tells us if the state is answered or not
		/// </summary>
		/// <param name="value">Value must be a telemetry collected enabledState</param>
		/// <returns>Boolean that indicates whether the state is answered or not</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (value == null || !(value is Common.Telemetry.Configuration.TelemetryCollectionEnabledState)) {
				throw new ArgumentException("Value must be of type TelemetryCollectionEnabledState", nameof(value));
			}
			
			var state = ( Common.Telemetry.Configuration.TelemetryCollectionEnabledState ) value;

			return state != Common.Telemetry.Configuration.TelemetryCollectionEnabledState.Unanswered;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			// One-way only; binding back to the source throws.
			throw new NotSupportedException();
		}
	}
}
