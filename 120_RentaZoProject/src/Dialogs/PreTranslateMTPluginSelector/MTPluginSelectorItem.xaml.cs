/*
 * Code-behind for one language row of the selector: each click handler reads the row's
 * MTPluginSelectorItemViewModel from DataContext and pushes the new AIQE or language state into
 * it. Unchecking the language disables the AIQE box and clears the AIQE selection, then asks the
 * view model to re-raise the plugin list visibility.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.Dialogs.PreTranslateMTPluginSelector
{
    /// <summary>
    /// Interaction logic for MTPluginSelectorItem.xaml
    /// </summary>
    [NonLocalized]
    public partial class MTPluginSelectorItem : UserControl
    {
        private MTPluginSelectorItemViewModel vm;

        public MTPluginSelectorItem()
        {
            InitializeComponent();
        }

        private void AIQECheckBox_Click(object sender, RoutedEventArgs e)
        {
            vm = this.DataContext as MTPluginSelectorItemViewModel;

            if (cbAIQE.IsChecked.Value)
            {
                // Checking AIQE picks the first entry of AvailableAIQEProviders as the provider
                // and marks AIQE as checked.
                vm.SelectedAIQEProvider = vm.AvailableAIQEProviders[0];
                vm.IsAIQEChecked = true;
            }
            else
            {
                DeselectAIQEProvider();
            }
        }

        private void LanguageCheckBox_Click(object sender, RoutedEventArgs e)
        {
            vm = this.DataContext as MTPluginSelectorItemViewModel;
            cbAIQE.IsEnabled = cbLanguage.IsChecked.Value;
            if (!cbAIQE.IsEnabled)
            {
                // A disabled AIQE box must not keep a provider, so the selection is cleared here
                // before visibility is refreshed.
                DeselectAIQEProvider();
            }
            vm.ChangeVisibility();
        }

        private void DeselectAIQEProvider()
        {
            vm.DeselectAIQEProvider();
        }
    }
}
