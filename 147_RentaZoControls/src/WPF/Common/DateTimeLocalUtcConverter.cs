/*
 * Converts a bound DateTime to local time for display and back to UTC when the binding writes it.
 */
using System;
using System.Windows.Data;

namespace RentaZo.Controls.WPF.Common
{
	public class DateTimeLocalUtcConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var data = value as DateTime?;
			// A null or non-DateTime value leaves the nullable empty, so it throws rather than
			// passing through.
			if (!data.HasValue)
			{
				throw new NotImplementedException("DateTimeLocalUtcConverter can only convert from DateTime.");
			}
			return data.Value.ToLocalTime();
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var data = value as DateTime?;
			if (!data.HasValue)
			{
				throw new NotImplementedException("DateTimeLocalUtcConverter can only convert from DateTime.");
			}
			return data.Value.ToUniversalTime();
		}
    }
}
