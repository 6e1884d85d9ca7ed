using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, 120's PeopleAndPricesView.) Gives a
    /// header column the width of a vertical scroll bar while the bound visibility is Visible, and no
    /// width otherwise, so the header stays aligned with the list below it.
    /// </summary>
    public class VisibilityToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Visibility visibility && visibility == Visibility.Visible)
                return new GridLength(SystemParameters.VerticalScrollBarWidth);
            return new GridLength(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
