/*
 * Turns a long into a star-sized GridLength so that columns share the available width in
 * proportion to their values; for example, 3 and 1 give a 3:1 split. Non-long input throws, and
 * ConvertBack is unsupported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project
{
	internal class SPProgressColumnWidthConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is long)) throw new NotImplementedException("ProgressColumnWidthConverter can only convert from long values");

			long l = (long)value;

			return new GridLength(l, GridUnitType.Star);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
