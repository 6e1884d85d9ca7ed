/*
 * Converter that shows an element only for monthly recurrence, so monthly-only controls are
 * collapsed for daily or weekly schedules.
 */
using RentaZo.ClientBackup.Logic.Schedule;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
    class MonthlyRecurrenceToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed rather than Hidden, so the control takes no layout space; a null value
            // throws when unboxed.
            return (Recurrence)value == Recurrence.Monthly? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
