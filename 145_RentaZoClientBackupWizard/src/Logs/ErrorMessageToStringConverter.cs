/*
 * Converts an error message for WPF display by trimming its trailing whitespace; values that are
 * not strings give null, and converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Logs
{
  internal class ErrorMessageToStringConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is string err)
        return err.TrimEnd();
      
      return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
