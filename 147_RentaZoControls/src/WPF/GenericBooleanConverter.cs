using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Maps a bool to one of two values (in no part of the first commit; written from HierarchicalListView, its caller).
    /// </summary>
    public class GenericBooleanConverter<T> : IValueConverter
    {
        private readonly T trueValue;
        private readonly T falseValue;

        public GenericBooleanConverter(T trueValue, T falseValue)
        {
            this.trueValue = trueValue;
            this.falseValue = falseValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? trueValue : falseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, trueValue);
        }
    }
}
