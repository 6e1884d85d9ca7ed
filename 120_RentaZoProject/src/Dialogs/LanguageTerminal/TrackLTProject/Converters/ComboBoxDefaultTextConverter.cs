/*
 * Returns true only when, of at least three values, the first is a true bool, the second is the
 * project manager role and the third is null. Any other input, including a null array, gives
 * false, and ConvertBack returns null.
 */
using RentaZo.Common.LanguageTerminal.Data;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject.Converters
{
    public class ComboBoxDefaultTextConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length > 0 && values[0] is bool)
            {
                bool isNew = (bool)values[0];

                if (values.Length > 1)
                {
                    // The cast requires the second value to be a role; anything else throws.
                    var role = (LTUserRoles)values[1];

                    if (values.Length > 2 && isNew && role == LTUserRoles.ProjectManager && values[2] == null)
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
