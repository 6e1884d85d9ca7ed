/*
 * Converter that produces the schedule summary line for a ScheduledBackupItem by formatting the
 * start time and inserting it into a localized daily, weekly or monthly pattern; values that are
 * not items give null.
 */
using RentaZo.Common;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
    class ScheduledBackupItemToScheduleTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ScheduledBackupItem backupItem)) { return null; }

            DateTime dt = default;
            // Added to DateTime's default value only so it can be formatted with the culture's
            // short time pattern; 24 hours or more rolls into the next day, and the day is
            // ignored.
            dt = dt.Add(backupItem.Time);
            string time = dt.ToShortTimeString();

            // Pads a one-digit hour only for patterns not ending in M: "9:05" becomes "09:05",
            // while "9:05 AM" is left as is.
            if (!time.EndsWith("M") && time.Split(':')[0].Length == 1)
            {
                time = time.Insert(0, "0");
            }

            if (backupItem.RunsOn == ClientBackup.Logic.Schedule.Recurrence.Daily)
            {
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.ScheduleView.ScheduleItem.Schedule.Daily", null), time);
            }
            else if (backupItem.RunsOn == ClientBackup.Logic.Schedule.Recurrence.Weekly)
            {
                // The DayOfWeek value is formatted by its enum name, such as Monday.
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.ScheduleView.ScheduleItem.Schedule.Weekly", null), backupItem.StartAtDayOfWeek, time);
            }
            else
            {
                // Any recurrence that is neither Daily nor Weekly uses the monthly pattern.
                return string.Format(RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.ScheduleView.ScheduleItem.Schedule.Monthly", null), backupItem.StartDayOfMonth, time);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
