// Stand-in for ModernWpf.MahApps' SimpleTimePicker (not served by any registry): a drop-down of the
// times of day in half-hour steps, shown in the picker's culture; choosing one sets the time of
// SelectedDateTime and keeps its date.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.MahApps.Controls
{
    public class SimpleTimePicker : ComboBox
    {
        private const int StepMinutes = 30;

        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register(nameof(SelectedDateTime), typeof(DateTime?), typeof(SimpleTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((SimpleTimePicker)d).ShowSelectedTime()));

        private CultureInfo culture = CultureInfo.CurrentCulture;
        private bool showing;

        public SimpleTimePicker()
        {
            FillTimes();
        }

        public DateTime? SelectedDateTime { get => (DateTime?)GetValue(SelectedDateTimeProperty); set => SetValue(SelectedDateTimeProperty, value); }

        public CultureInfo Culture
        {
            get => culture;
            set { culture = value ?? CultureInfo.CurrentCulture; FillTimes(); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!showing && SelectedIndex >= 0)
                SelectedDateTime = (SelectedDateTime ?? DateTime.Today).Date.AddMinutes(SelectedIndex * StepMinutes);
        }

        private void FillTimes()
        {
            showing = true;
            Items.Clear();
            for (int minutes = 0; minutes < 24 * 60; minutes += StepMinutes)
                Items.Add(DateTime.Today.AddMinutes(minutes).ToString(culture.DateTimeFormat.ShortTimePattern, culture));
            showing = false;
            ShowSelectedTime();
        }

        private void ShowSelectedTime()
        {
            showing = true;
            SelectedIndex = SelectedDateTime is DateTime time ? (int)(time.TimeOfDay.TotalMinutes / StepMinutes) : -1;
            showing = false;
        }
    }
}
