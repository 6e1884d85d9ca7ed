/*
 * Shows a message dialog built from FormatableMessageBoxViewModel. Inlines fills a Paragraph's
 * inlines from Message through the SetMarkedText extension, CancelButtonVisibility collapses the
 * cancel button when CancelButtonText is empty, and the OK button closes the window with a true
 * DialogResult.
 */
using RentaZo.Controls.WPF.Common.InlinesLocalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.WPF.Common
{
    [NonLocalized]
    public partial class FormatableMessageBox : Window
    {
        public FormatableMessageBox(FormatableMessageBoxViewModel viewModel)
        {
            InitializeComponent();
            this.DataContext = viewModel;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }

    public class FormatableMessageBoxViewModel
    {
        /// <summary>
        /// The class raises no change notifications, so CancelButtonText has to be set before the
        /// window binds to it.
        /// </summary>
        public Visibility CancelButtonVisibility => string.IsNullOrEmpty(this.CancelButtonText) 
            ? Visibility.Collapsed
            : Visibility.Visible;
        public required string Caption { get; init; }
        public required string OkButtonText { get; init; }
        public string CancelButtonText { get; set; } = string.Empty;
        public required string Message { get; init; }

        public InlineCollection Inlines
        {
            get
            {
                // Each read builds a fresh Paragraph and returns its collection, so every binding
                // gets its own inlines.
                var paragraph = new Paragraph();
                paragraph.Inlines.SetMarkedText(this.Message);
                return paragraph.Inlines;
            }
        }
    }
}
