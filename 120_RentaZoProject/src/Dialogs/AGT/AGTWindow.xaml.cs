/*
 * Code-behind for the AGT settings window: it uses the given view model as DataContext, localizes
 * the window's texts and puts the scope selector in two-column mode. OK is refused while the view
 * model reports errors. Otherwise OK copies the selector's Scope into the view model, writes the
 * settings back in automation mode and closes with a true result, while Cancel closes with false.
 */
using RentaZo.Controls;
using MSControls = RentaZo.Controls.WPF.Common;
using RentaZo.CommonControls.WPF;
using System;
using System.Windows;
using System.Windows.Input;

namespace RentaZo.Project.Dialogs.AGT
{
    public partial class AGTWindow : Window
    {
        public AGTWindow(AGTViewModel aGTViewModel)
        {
            InitializeComponent();

            this.DataContext = aGTViewModel;

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.scopeSelector.TwoColumnsMode = true;

        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            this.RemoveIcon();
        }

        /// <summary>
        /// Rejects any typed text that does not parse as an int, such as a letter or a lone minus
        /// sign; pasted text does not raise this event.
        /// </summary>
        private void IntValuePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !int.TryParse(e.Text, out int _);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not AGTViewModel viewModel)
            {
                e.Handled = true;
                return;
            }

            if (viewModel.HasErrors)
            {
                e.Handled = true;
                return;
            }

            // Scope is read from the selector only here, so the view model's Scope is current only
            // after OK is accepted.
            viewModel.Scope = this.scopeSelector.Scope;

            if (viewModel.IsInAutomationContext)
            {
                viewModel.StoreGuiInAutomatedActionSettings();
            }

            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.scopeSelector.UpdateEnabledStates();
            this.scopeSelector.Focus();
        }

        /// <summary>
        /// Shrinks the window to 240 when AGT is unavailable; the height is set only on this change
        /// and never restored.
        /// </summary>
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is AGTViewModel vm && !vm.IsAGTAvailable)
            {
                Height = 240;
            }
        }
    }
}
