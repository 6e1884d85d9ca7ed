/*
 * Returns true when the first value is a true bool and the second is the project manager role; any
 * third value is ignored. A null array, a non-bool first value or a missing second value gives
 * false, and ConvertBack returns null.
 */
using RentaZo.Common.LanguageTerminal.Data;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject.Converters
{
    public class IsNewAndPMUserToBoolConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length > 0 && values[0] is bool)
            {
                bool isNew = (bool)values[0];

                if (values.Length > 1)
                {
                    // The second value is cast without a check and must be a role.
                    var role = (LTUserRoles)values[1];

                    if (isNew && role == LTUserRoles.ProjectManager)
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
