/*
 * Reduces a viewport width by the system's vertical scroll bar width and then adds 3 units.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project
{
	internal class ViewportWidthConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is double))
			{
				throw new NotImplementedException("ViewportWidthConverter can only convert from double");
			}
			// With a width of 500 and a 17-unit scroll bar this gives 486; non-double input
			// throws.
			return (double)(value) - SystemParameters.VerticalScrollBarWidth + 3;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
