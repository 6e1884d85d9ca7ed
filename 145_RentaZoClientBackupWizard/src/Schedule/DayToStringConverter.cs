/*
 * One-way WPF converter that turns a DayOfWeek into its localized day name, looked up by key in
 * the shared resource manager singleton; converting back is unsupported.
 */
using RentaZo.Common;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
    class DayToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            RentaZoResourceManager manager = RentaZoResourceManager.Instance;
            // Unboxing requires a boxed DayOfWeek: a null value throws NullReferenceException and
            // any other type throws InvalidCastException.
            switch ((DayOfWeek)value)
            {
                case DayOfWeek.Sunday:
                    return manager.GetString("Common.Days.Sunday");
                case DayOfWeek.Monday:
                    return manager.GetString("Common.Days.Monday");
                case DayOfWeek.Tuesday:
                    return manager.GetString("Common.Days.Tuesday");
                case DayOfWeek.Wednesday:
                    return manager.GetString("Common.Days.Wednesday");
                case DayOfWeek.Thursday:
                    return manager.GetString("Common.Days.Thusday");
                case DayOfWeek.Friday:
                    return manager.GetString("Common.Days.Friday");
                case DayOfWeek.Saturday:
                    return manager.GetString("Common.Days.Saturday");
                // Reached only for integers cast to DayOfWeek outside 0–6, such as (DayOfWeek)7;
                // the binding then receives null.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This throws, so bindings that use this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
