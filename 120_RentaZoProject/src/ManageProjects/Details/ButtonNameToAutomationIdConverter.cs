/*
 * Builds a UI automation id from a bound button caption by prefixing "btn" and dropping spaces, so
 * "Open Project" becomes "btnOpenProject". Null or non-string values yield an empty string, and
 * converting back is not supported.
 */
using System;
using System.Windows.Data;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectList;
using RentaZo.Project.ServerProject;

namespace RentaZo.Project.ManageProjects.Details
{
    /// <summary>
    /// Converts a button name to an automation id.
    /// </summary>
    public class ButtonNameToAutomationIdConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string buttonName = value as string;
            if (buttonName != null)
            {
                string id = "btn";
                // Only the space character splits; repeated spaces give empty pieces that add
                // nothing, so "A  B" still becomes "btnAB".
                string[] splittedName = buttonName.Split(' ');
                foreach (var name in splittedName)
                    id += name;
                return id;
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
