/*
 * One-way converter from a Recurrence value to its localized label, fetched by a key per case from
 * the resource manager singleton; ConvertBack always throws.
 */
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.Common;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
    class RecurrenceToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            RentaZoResourceManager manager = RentaZoResourceManager.Instance;
            // The value must be a boxed Recurrence; null or another type throws while unboxing.
            switch ((Recurrence)value)
            {
                case Recurrence.Daily:
                    return manager.GetString("BackupWizard.Schedule.Recurrence.Daily");
                case Recurrence.Weekly:
                    return manager.GetString("BackupWizard.Schedule.Recurrence.Weekly");
                case Recurrence.Monthly:
                    return manager.GetString("BackupWizard.Schedule.Recurrence.Monthly");
                default:
                    // Any Recurrence value other than Daily, Weekly or Monthly yields null for the
                    // binding.
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
