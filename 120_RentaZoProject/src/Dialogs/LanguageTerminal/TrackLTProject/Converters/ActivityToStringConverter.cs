/*
 * Converts an activity value of either the pricing strategy enum or the UC3 pricing strategy enum
 * to localized text. The resource key is Project.LanguageTerminal.Activities followed by the
 * value's name. Null and values of any other type become an empty string, and converting back is
 * not supported.
 */
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using System;
using System.Windows.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal.TrackLTProject.Converters
{
    public class ActivityToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (value is LTPricingStrategy.Activities)
            {
                // If parsing fails, TryParse sets the enum's default (its first member, Any), so an
                // unknown name looks up the key ending in "Any".
                var activity = LTPricingStrategy.Activities.Any;
                Enum.TryParse<LTPricingStrategy.Activities>(value.ToString(), out activity);

                return RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.Activities." + activity.ToString());
            }
            else if (value is UC3PricingStrategyActivities)
            {
                // Uses the same key prefix as the other enum, so equal names in the two enums
                // share one resource string, and an unparsable name again falls back to Any.
                var activity = UC3PricingStrategyActivities.Any;
                Enum.TryParse<UC3PricingStrategyActivities>(value.ToString(), out activity);

                return RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.Activities." + activity.ToString());
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
