/*
 * Sizes a message dialog to its content. The constructor records the XAML height and watches the
 * message TextBlock's Text, resizing to that height plus the laid-out message height. Expanding
 * the details grows the window by the measured details text, and collapsing returns to the height
 * saved at expansion. Every resize goes through setDesiredPlusHeight, which caps the window at
 * 500, and the Text watcher is removed on Closed because AddValueChanged keeps a reference to the
 * dialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.WPF.Common
{
    [NonLocalized]
    public partial class DetailedMessageDialog : Window
    {
        private double referenceHeight;
        private readonly double originalHeight = double.NaN;

        private static readonly double maxHeight = 500;

        public DetailedMessageDialog()
        {
            InitializeComponent();
            // Read after InitializeComponent so it holds the XAML Height; if XAML sets none it is
            // NaN, the sums stay NaN, Math.Min returns NaN and the window stays auto-sized.
            this.originalHeight = this.Height;

            DependencyPropertyDescriptor dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));
            dependencyPropertyDescriptor.AddValueChanged(txtMessage, this.txtMessage_TextChanged);
            this.Closed += (s, args) => dependencyPropertyDescriptor.RemoveValueChanged(txtMessage, this.txtMessage_TextChanged);
        }

        public DetailedMessageDialog(DetailedMessageDialogViewModel vm)
            : this()
        {
            this.DataContext = vm;
        }

        private void epDetails_Collapsed(object sender, RoutedEventArgs e)
        {
            //returning to the default size
            this.Height = referenceHeight;
        }

        private void epDetails_Expanded(object sender, RoutedEventArgs e)
        {
            DetailedMessageDialogViewModel vm = this.DataContext as DetailedMessageDialogViewModel;
            if (vm == null)
                return;

            // Saved for the Collapsed handler; with a base of 260 and details measuring 400, the
            // window asks for 660 and is capped at 500.
            referenceHeight = this.ActualHeight;
            Size size = this.measureString(txtDetails, vm.Details);
            this.setDesiredPlusHeight(referenceHeight + size.Height);
        }

        private void txtMessage_TextChanged(object sender, EventArgs e)
        {
            // The value changes before layout, so ActualHeight is read once the new text is laid out.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                this.setDesiredPlusHeight(this.originalHeight + this.txtMessage.ActualHeight)));
        }

        /// <summary>
        /// No MaxTextWidth is set, so the text does not wrap and its height counts only explicit
        /// line breaks.
        /// </summary>
        private Size measureString(TextBox tbStyleReference, String candidate)
        {
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(tbStyleReference.FontFamily, tbStyleReference.FontStyle, tbStyleReference.FontWeight, tbStyleReference.FontStretch),
                tbStyleReference.FontSize,
                Brushes.Black);
            return new Size(formattedText.Width, formattedText.Height);
        }

        private void setDesiredPlusHeight(double desiredHeight)
        {
            this.Height = Math.Min(desiredHeight, maxHeight);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is allowed only when the window was opened with ShowDialog;
            // otherwise it throws InvalidOperationException.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
