/*
 * Turns a sort direction into the arrow image shown beside a sort column, looked up by key in the
 * application resources; None gives no image.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project
{
	internal class SortDirectionImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Any other input type throws, and ConvertBack is unsupported, so bind it only one-way
			// to a SortDirection.
			if (!(value is SortDirection))
			{
				throw new NotImplementedException("SortDirectionImageConverter can only convert from SortDirection");
			}
			switch ((SortDirection)value)
			{
				case SortDirection.None:
					return null;
				case SortDirection.Ascending:
					return System.Windows.Application.Current.Resources["AscendingImage"];
				case SortDirection.Descending:
					return System.Windows.Application.Current.Resources["DescendingImage"];
				default:
					return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
