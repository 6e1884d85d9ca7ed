/*
 * Content dialog that shows an error title and message as a popup. ShowAsync sets both texts, then
 * opens the dialog and completes when it closes; the dialog result is discarded.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using System.Reflection;
using RentaZo.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.ClientBackup.Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    [ToDoLocalize]
    internal partial class ErrorDialog : ModernWpf.Controls.ContentDialog
    {
        /// <summary>
        /// TitleText and Message are dependency properties so the dialog's markup can bind to them.
        /// Both default to an empty string.
        /// </summary>
        internal static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register("TitleText", typeof(string), typeof(ErrorDialog), new PropertyMetadata(string.Empty));
        internal string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        internal static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(ErrorDialog), new PropertyMetadata(string.Empty));
        internal string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public ErrorDialog()
        {
            InitializeComponent();
            // Texts are localized only at run time; in the designer the markup's own texts stay.
            if (!WPFDesignHelper.IsDesigning())
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        public async Task ShowAsync(string title, string message)
        {
            // Both values are set before the dialog is shown, so it opens with them already filled
            // in.
            TitleText = title;
            Message = message;
            await ShowAsync(ModernWpf.Controls.ContentDialogPlacement.Popup);
        }
    }
}
