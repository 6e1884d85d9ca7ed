/*
 * Drives a WPF visibility from a multi-binding whose first value must be a FrameworkElement and
 * whose second a PriceAvailabilities value. The target is hidden only when there is no LT pair. A
 * helper picks one role's price availability from a people-and-prices item view model by role
 * name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
    public class PriceAvailabilityToVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter implementation

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two bound values is treated as a binding setup error, not as a soft
            // failure.
            if (values == null || values.Length < 2)
            {
                throw new ArgumentException("PriceAvailabilityToAlertVisibilityConverter needs 2 values.");
            }

            // The element is only checked for presence and does not affect the result; anything
            // else returns UnsetValue so the binding uses its fallback.
            var element = values[0] as FrameworkElement;
            if (element == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // UnsetValue arrives while the source is still unresolved, and returning it here
            // avoids an invalid cast below.
            if (values[1] == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            // Every other availability, NoPrice included, yields Visible.
            var priceAvailability = (PriceAvailabilities)values[1];
            if (priceAvailability == PriceAvailabilities.NoLTPair)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Role names are matched exactly and case-sensitively, so "reviewer1" gives NoPrice, as
        /// does a known role with no person assigned.
        /// </summary>
        private PriceAvailabilities getPriceAvailabilityForRole(PeopleAndPricesItemViewModel viewModel, string value)
        {
            if (value == "Translator" && viewModel.Translator != null)
            {
                return viewModel.Translator.PriceAvailability;
            }
            if (value == "Reviewer1" && viewModel.Reviewer1 != null)
            {
                return viewModel.Reviewer1.PriceAvailability;
            }
            if (value == "Reviewer2" && viewModel.Reviewer2 != null)
            {
                return viewModel.Reviewer2.PriceAvailability;
            }
            return PriceAvailabilities.NoPrice;
        }

        #endregion
    }
}
