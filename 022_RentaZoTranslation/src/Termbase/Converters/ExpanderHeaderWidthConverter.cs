/*
 * WPF value converter that scales a bound number to 94 percent of its value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace RentaZo.Translation.Termbase.Converters;

public class ExpanderHeaderWidthConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		// The value is rounded to an int first, so 200 gives 188.0, while 100.6 becomes 101 and
		// then 94.94; the result is a double.
		return System.Convert.ToInt32(value) * 0.94;
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		throw new NotImplementedException();
	}
}
