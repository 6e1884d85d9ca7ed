/*
 * Maps a price offer list to Visibility. A non-empty list of either offer view model type is
 * Visible, while an empty list, null or any other value is Collapsed. Only a Visibility target is
 * accepted and others throw; converting back is not supported.
 */
using RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject.Converters
{
    public class EmptyPriceOfferListToInvisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                throw new InvalidOperationException("The target must be a Visibility.");
            }

            // The type test is on the generic list type, so other collection types holding the
            // same items come out Collapsed.
            if (value is List<PriceOfferViewModel>)
            {
                var list = value as List<PriceOfferViewModel>;
                // Inside this branch value is not null, so only the count decides.
                return list == null || list.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            }

            if (value is List<SPPriceOfferViewModel>)
            {
                var list = value as List<SPPriceOfferViewModel>;
                return list == null || list.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
