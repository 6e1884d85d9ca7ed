/*
 * Picks the tooltip text for the Find All button from two bound values, a scope and a bool flag.
 * Null, short or mistyped input yields the default find-all text. The active LiveDocs and TM
 * scopes get the disabled tooltip whatever the flag says; otherwise a true flag gives the advanced
 * tooltip, and false gives the default text with " (Alt+N)" appended. Conversion is one way only.
 */
using RentaZo.Controls.FindReplace.Model;
using System;
using System.Globalization;
using System.Windows.Data;
using RentaZo.Common;

namespace RentaZo.Controls.FindReplace.Converters
{
    public class FindAllTooltipConverter : IMultiValueConverter
    {
        // IMultiValueConverter part

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var defaultTooltip = RentaZoResourceManager.Instance.GetTrickyString("QuickFind.FindAll.Tooltip");

            // Only the first two entries are read; any further values are ignored.
            if (values == null || values.Length < 2)
            {
                return defaultTooltip;
            }

            // The as-cast to a nullable enum yields null both for a null entry and for a boxed
            // value of any other type.
            var scopeNullable = values[0] as UserFriendlyScopeNames?;
            if (!scopeNullable.HasValue)
            {
                return defaultTooltip;
            }
            var scope = scopeNullable.Value;

            // A second value that is not a bool also gives the default.
            if (!(values[1] is bool isAdvanced))
            {
                return defaultTooltip;
            }
            
            // Checked before the flag, so these scopes show the disabled tooltip even when
            // isAdvanced is true.
            if (scope == UserFriendlyScopeNames.ActiveLiveDocs || scope == UserFriendlyScopeNames.ActiveTM)
            {
                return RentaZoResourceManager.Instance.GetTrickyString("FindReplace.Advanced.FindAllButton.Disabled.Tooltip");
            }

            if (isAdvanced)
            {
                return RentaZoResourceManager.Instance.GetTrickyString("FindReplace.Advanced.FindAllButton.Tooltip");
            }

            return $"{defaultTooltip} (Alt+N)";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
