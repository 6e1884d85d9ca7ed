/*
 * Hosts the import dialog window. The constructor makes the given view model the window's
 * DataContext and hands the view model a reference back to this window. The view model later uses
 * that reference to set the dialog result and close the window.
 */
using System.Diagnostics.Eventing.Reader;
using RentaZo.Common;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.CommonControls.WPF;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.CommonControls.RegexAssistant
{
    public partial class ImportRegexDialog : Window
    {
        private ImportRegexDialogViewModel viewModel;

        public ImportRegexDialog(ImportRegexDialogViewModel viewModel)
        {
            InitializeComponent();
            this.SetAllWPFTexts(Assembly.GetExecutingAssembly());
            this.ViewModel = viewModel;
            // The back-reference must be set before the import command runs. Import sets
            // DialogResult and calls Close through it, and the debouncer callback reaches the
            // Dispatcher through it.
            this.ViewModel.ImportRegexDialog = this;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            this.HideMinimizeAndMaximizeButtons();
        }

        public ImportRegexDialogViewModel ViewModel
        {
            get => viewModel;
            // Assigning the view model also makes it the DataContext, so the window's bindings
            // always follow the value stored here.
            private set
            {
                viewModel = value;
                DataContext = viewModel;
            }
        }
    }
}
