/*
 * Converts a two-value binding of a long and a double into a minimum column width: 0.0 when the
 * long is zero, otherwise the double plus 8. Example: (40, 25.5) gives 33.5. Any other count or
 * types throw, and ConvertBack is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project
{
	internal class SPProgressColumnMinWidthConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length != 2 || !(values[0] is long) || !(values[1] is double))
				throw new NotImplementedException("SPProgressColumnMinWidthConverter can only convert from a long and a double value");

			// If the value is 0%, there is no progress bar, so the minimums are irrelevant
			if ((long)values[0] == 0) return 0.0;

			return (double)values[1] + 8.0;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
