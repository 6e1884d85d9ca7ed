/*
 * Lets a date and time be bound from XAML through two dependency properties, Value and
 * DateTimeFormatString. The constructor overrides the registered format default with the current
 * culture's short date and short time patterns joined by one space; for example, en-US gives
 * "M/d/yyyy h:mm tt".
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// Chooses a date and time.
    /// </summary>
    [RentaZo.Utils.Gui.NonLocalized]
    public partial class DateTimePickerContainer : UserControl
    {
        public DateTimePickerContainer()
        {
            InitializeComponent();

            DateTimeFormatString = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                                   CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
        }


        public string DateTimeFormatString
        {
            get { return (string)GetValue(DateTimeFormatStringProperty); }
            set { SetValue(DateTimeFormatStringProperty, value); }
        }

        /// <summary>
        /// This full-pattern default is read once, when the type is initialised, and comes back
        /// only if the local value set by the constructor is cleared.
        /// </summary>
        public static readonly DependencyProperty DateTimeFormatStringProperty =
            DependencyProperty.Register("DateTimeFormatString", typeof(string), typeof(DateTimePickerContainer),
            new PropertyMetadata(CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern));


        public DateTime Value
        {
            get { return (DateTime)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Defaults to default(DateTime), which equals DateTime.MinValue.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(DateTime), typeof(DateTimePickerContainer),
            new PropertyMetadata(new DateTime()));
    }
}
