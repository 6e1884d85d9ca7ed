// Stand-in for the Extended WPF Toolkit's DateTimePicker (not served by any registry): a WPF
// DatePicker whose Value carries the date picked in the calendar and keeps its time of day.
// ValueChanged is raised whenever Value changes; IsOpen tells whether the calendar is open.
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class DateTimePicker : DatePicker
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(DateTime?), typeof(DateTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimePicker));

        private bool showingValue;

        public DateTimePicker()
        {
            SelectedDateChanged += (s, e) =>
            {
                if (!showingValue)
                    Value = SelectedDate.HasValue ? SelectedDate.Value.Date + (Value?.TimeOfDay ?? TimeSpan.Zero) : (DateTime?)null;
            };
        }

        public DateTime? Value { get => (DateTime?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        public DateTimeFormat Format { get; set; }
        public string FormatString { get; set; }
        public bool AutoCloseCalendar { get; set; }
        public bool ShowButtonSpinner { get; set; }
        public MouseWheelActiveTrigger MouseWheelActiveTrigger { get; set; }

        public bool IsOpen => IsDropDownOpen;

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (DateTimePicker)d;
            picker.showingValue = true;
            picker.SelectedDate = ((DateTime?)e.NewValue)?.Date;
            picker.showingValue = false;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }
}
