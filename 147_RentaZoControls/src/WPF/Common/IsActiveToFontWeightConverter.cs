/*
 * Maps a nullable boolean to a font weight for bindings: true becomes SemiBold, and false or null
 * become Normal. Binding back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Controls.WPF.Common {
    public class IsActiveToFontWeightConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Any target other than exactly FontWeight throws, so this converter fits only
            // FontWeight properties.
            if (targetType != typeof(FontWeight)) {
                throw new InvalidOperationException("The target must be a FontWeight.");
            }
            bool? nullableBoolValue = (bool?)value;
            return nullableBoolValue.HasValue && nullableBoolValue.Value ?
                FontWeights.SemiBold : FontWeights.Normal;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
