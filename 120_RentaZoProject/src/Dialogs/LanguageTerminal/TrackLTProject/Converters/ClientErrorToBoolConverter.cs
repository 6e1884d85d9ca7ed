/*
 * Multi-value converter over an error flag, a user role and a third value. It returns true when at
 * least three values are given and the flag is set for a project manager, or when the third value
 * is null; otherwise false. A first value that is not a bool counts as no error, and ConvertBack
 * returns null.
 */
using RentaZo.Common.LanguageTerminal.Data;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject.Converters
{
    public class ClientErrorToBoolConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool hasError = false;
            if (values != null && values.Length > 0)
            {
                hasError = values[0] is bool ? (bool)values[0] : false;

                if (values.Length > 1)
                {
                    // The second value is cast without a check, so it must be a role value.
                    var role = (LTUserRoles)values[1];

                    if ((values.Length > 2 && hasError && role == LTUserRoles.ProjectManager) || values[2] == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public object[] ConvertBack(object values, Type[] targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
