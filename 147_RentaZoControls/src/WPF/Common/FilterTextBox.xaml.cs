/*
 * Provides a search box whose FilterText binds two-way by default and starts empty, and whose
 * WatermarkText has no default, so it is null until set. ClearFilterCommand, created in the
 * constructor, resets FilterText to an empty string, and a two-way binding pushes that back to the
 * source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Command;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// User control to automatically filter by text in a field, similar to the Apple/Windows explorer search
    /// </summary>
    [NonLocalized]
    public partial class FilterTextBox : UserControl
    {
        public static readonly DependencyProperty FilterTextProperty = DependencyProperty.Register("FilterText", typeof(string), typeof(FilterTextBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register("WatermarkText", typeof(string), typeof(FilterTextBox));

        public FilterTextBox()
        {
            this.InitializeComponent();

            // Assigned only here; the private setter raises no change notification.
            this.ClearFilterCommand = new RelayCommand(this.clearFilter);
        }

        public string FilterText
        {
            get { return (string)this.GetValue(FilterTextProperty); }
            set { this.SetValue(FilterTextProperty, value); }
        }

        public string WatermarkText
        {
            get { return (string)this.GetValue(WatermarkTextProperty); }
            set { this.SetValue(WatermarkTextProperty, value); }
        }

        public RelayCommand ClearFilterCommand { get; private set; }

        private void clearFilter()
        {
            // Uses an empty string rather than null, matching the registered default.
            this.FilterText = string.Empty;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.MessageBox.Show(this.FilterText);
        }
    }
}
