/*
 * Hides the bound element when the double value is exactly zero and shows it otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project
{
	internal class SPProgressScrollBarButtonVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(!(value is double))
				throw new NotImplementedException("SPProgressScrollBarButtonVisibilityConverter can convert only from bool values");

			// Hidden still reserves layout space, unlike Collapsed, so the surrounding layout does
			// not shift.
			if((double)value == 0)
				return Visibility.Hidden;

			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
