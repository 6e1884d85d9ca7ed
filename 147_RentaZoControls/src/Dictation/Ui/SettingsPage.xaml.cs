/*
 * Code-behind for the dictation settings page: after loading its XAML, it applies the localized
 * texts and binds the given view model.
 */
using System.Reflection;
using System.Windows.Controls;

namespace RentaZo.Controls.Dictation.Ui
{
    public partial class SettingsPage : Page
    {
        public SettingsPage(SettingsPageViewModel viewModel)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            this.DataContext = viewModel;
        }

        internal void CleanUp()
        {
            // Expects DataContext to still be the SettingsPageViewModel. Only its general settings
            // part is cleaned up, which deregisters that part from the service.
            SettingsPageViewModel viewModel = this.DataContext as SettingsPageViewModel;
            viewModel.GeneralSettingsViewModel.CleanUp();
        }
    }
}
