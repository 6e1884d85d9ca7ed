/*
 * Turns a project activity value into a localized role label for WPF bindings: the value's text is
 * parsed as a UC3ProjectActivities name, and that name is looked up under the
 * "Project.LanguageTerminal.Roles." resource prefix. A null value gives an empty string.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
    public class LTProjectActivityToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UC3ProjectActivities projectActivity;
            if (value != null)
            {
                Enum.TryParse(value.ToString(), out projectActivity);
                return RentaZoResourceManager.Instance.GetString($"Project.LanguageTerminal.Roles.{projectActivity.ToString()}");
            }
            else
            {
                return string.Empty;
            } 
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only, so any call back from the view throws.
            throw new NotImplementedException();
        }
    }
}
