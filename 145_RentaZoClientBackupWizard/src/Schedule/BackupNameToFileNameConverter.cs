using RentaZo.ClientBackup.Logic.Utility;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
  /// <summary>
  /// Converter that takes the backup name and creates the full file name.
  /// </summary>
  class BackupNameToFileNameConverter : IValueConverter
  {
    /// <inheritdoc/>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A non-string value becomes null, which is passed on to the file-name helper as it is.
      var backupName = value as string;
      // The preview uses the current time, so it shows the name the backup would get if it ran
      // now.
      return BackupWizardAppHelper.GetBackupFileName(backupName, DateTime.Now);
    }

    /// <inheritdoc/>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
