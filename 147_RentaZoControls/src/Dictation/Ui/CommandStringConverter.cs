/*
 * Converts between a dictation command's text plus its has-parameter flag and the single quoted
 * string shown in WPF bindings. Convert appends the localized parameter placeholder when the flag
 * is set and wraps the result in double quotes. ConvertBack strips those quotes and splits the
 * placeholder off again to recover the flag.
 */
using RentaZo.Common;
using System;
using System.Text;
using System.Windows.Data;

namespace RentaZo.Controls.Dictation.Ui
{
  public class CommandStringConverter : IMultiValueConverter
  {
    private static string quoteMarkerString = "\"";

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Missing or wrongly typed inputs give an empty string instead of an exception.
      if (values.Length < 2)
        return string.Empty;

      var commandText = values[0] as string;
      if (string.IsNullOrWhiteSpace(commandText))
        return string.Empty;

      if (!(values[1] is bool))
        return string.Empty;
      var hasParameter = (bool) values[1];
      if (hasParameter)
        commandText = commandText + " " + RentaZoResourceManager.Instance.GetString("HeyRentaZo.DictationCommands.Parameter");

      // Quotes are added only where they are missing, so text that is already quoted isn't quoted
      // twice; open with the flag set becomes "open " followed by the placeholder, all inside one
      // pair of quotes.
      if (!commandText.StartsWith(quoteMarkerString))
        commandText = quoteMarkerString + commandText;
      if (!commandText.EndsWith(quoteMarkerString))
        commandText += quoteMarkerString;

      return commandText;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
      var commandText = value as string;
      if (string.IsNullOrWhiteSpace(commandText))
        return new object[] { string.Empty, false };

      if (commandText.StartsWith(quoteMarkerString))
        commandText = commandText.Substring(quoteMarkerString.Length);
      if (commandText.EndsWith(quoteMarkerString))
        commandText = commandText.Substring(0, commandText.Length - quoteMarkerString.Length);

      var parameterPartIndex = commandText.IndexOf(" " + RentaZoResourceManager.Instance.GetString("HeyRentaZo.DictationCommands.Parameter"));
      // Requires an index above zero, so a placeholder at the very start with no command text
      // before it is not read as a parameter.
      if (parameterPartIndex > 0)
        return new object[] { commandText.Substring(0, parameterPartIndex), true };

      return new object[] { commandText, false };
    }
  }
}
