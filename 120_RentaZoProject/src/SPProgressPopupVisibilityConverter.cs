/*
 * Multi-binding converter that returns true when at least one of the first two bools is true and
 * the third bool is also true.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project
{
	internal class SPProgressPopupVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Any count other than three, or any value that is not a bool, throws instead of
			// producing a fallback.
			if (values.Length != 3 || !(values[0] is bool) || !(values[1] is bool) || !(values[2] is bool))
				throw new NotImplementedException("SPProgressPopupVisibilityConverter can convert only from three bool values");

			return ((bool)values[0] || (bool)values[1]) && (bool)values[2];
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
