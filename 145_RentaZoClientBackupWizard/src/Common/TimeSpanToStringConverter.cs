/*
 * Formats a TimeSpan as localized text: a fixed text for non-TimeSpan values, seconds up to a
 * minute, a one-minute text below 90 seconds, and rounded minutes beyond that.
 */
using System;
using System.Windows.Data;
using RentaZo.Common;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class TimeSpanToStringConverter : IValueConverter
    {
        private string CalculatingText = RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Progress.Calculating");
        private string SecondsPattern = RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Progress.Seconds");
        private string MinutesPattern = RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Progress.Minutes");
        private string OneMinuteText = RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.Progress.OneMinute");

        public object Convert(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is TimeSpan elapsed))
                return CalculatingText;

            // Seconds are rounded first, so 60.4 becomes 60 and uses the seconds pattern, while
            // 60.6 becomes 61 and moves on.
            var totalSeconds = Math.Round(elapsed.TotalSeconds);

            if (totalSeconds > 60)
            {
                if (totalSeconds < 90)
                {
                    return OneMinuteText;
                }

                // Minutes round to even, so 150 seconds is 2.5 minutes and displays as 2.
                return string.Format(MinutesPattern, Math.Round(elapsed.TotalMinutes));
            }

            return string.Format(SecondsPattern, totalSeconds);
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
