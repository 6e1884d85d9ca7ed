/*
 * Formats a log duration as a localized seconds or minutes string. Both format strings are read
 * from resources once per converter instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Logs
{
    internal class LogDurationToStringConverter : IValueConverter
    {
        private readonly string MinutesFormat = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString($"BackupWizard.LogDetailsView.Duration.Minutes");
        private readonly string SecondsFormat = RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString($"BackupWizard.LogDetailsView.Duration.Seconds");

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Input that is not a TimeSpan, including null, is shown as zero seconds.
            if (value is not TimeSpan duration) return FormatSeconds(0);

            // Rounding happens before the 60-second check. For example, 59.4 s shows as 59
            // seconds, while 59.6 s rounds to 60 and is shown in minutes as 1.
            long durationInSeconds = (long)Math.Round(duration.TotalSeconds);

            if (durationInSeconds < 60) return FormatSeconds(durationInSeconds);

            // Math.Round rounds halves to even by default. So 90 s (1.5 min) shows 2 minutes, and
            // 150 s (2.5 min) also shows 2.
            return FormatMinutes((long)Math.Round(duration.TotalMinutes));
        }

        private string FormatMinutes(long minutes)
            => String.Format(MinutesFormat, minutes);

        private string FormatSeconds(long seconds)
            => String.Format(SecondsFormat, seconds);

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
