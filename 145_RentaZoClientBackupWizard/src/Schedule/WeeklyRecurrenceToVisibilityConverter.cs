/*
 * Shows a bound element only when the bound Recurrence is Weekly and collapses it for every other
 * value; converting back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RentaZo.ClientBackup.Logic.Schedule;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
	internal class WeeklyRecurrenceToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((Recurrence)value == Recurrence.Weekly) ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
