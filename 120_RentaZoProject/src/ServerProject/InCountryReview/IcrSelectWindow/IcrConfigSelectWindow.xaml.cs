/*
 * Code-behind for the configuration dialog. It binds to the view model, sizes the window to the
 * roles shown and the warning, opens the configuration management page in a browser, and closes
 * with a true result on Apply.
 */
using System.Diagnostics;
using System.Windows;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.InCountryReview;
using RentaZo.Security;

namespace RentaZo.Project.ServerProject.InCountryReview.IcrSelectWindow
{
    /// <summary>
    /// Interaction logic for IcrConfigSelectWindow.xaml
    /// </summary>
    partial class IcrConfigSelectWindow
    {
        public IcrConfigSelectWindow(IcrConfigSelectViewModel viewModel)
        {
            InitializeComponent();

            // Localization is skipped in the designer.
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            }

            DataContext = viewModel;

            // With both roles shown, the height is fixed at 160.
            if (viewModel.IsR1Assignment && viewModel.IsR2Assignment)
            {
                this.Height = this.MaxHeight = 160;
            }

            // Adds 100 to whatever height is current, so 160 becomes 260, and pins min and max so
            // the window cannot be resized.
            if (viewModel.NonIcrAssignmentsCount > 0)
            {
                this.Height = this.MaxHeight = this.MinHeight = this.Height + 100;
            }
        }

        private void ManageConfigurationsLink_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is not IcrConfigSelectViewModel viewModel)
            {
                return;
            }

            // Asks the server for its web address at click time, so each click makes a remote
            // call.
            string qTermWebAddress = RemotingObjectFactory.GetServerMainConfigManager(viewModel.RentazoServerUrl).GetServerInfo().QTermWebAddress;
            var urlBuilder = new IcrUrlBuilder(qTermWebAddress);
            // An address that fails validation shows a warning instead of opening a browser.
            if (AuthTokenHelper.MiroNexAddressIsValid(qTermWebAddress))
            {
                Process.Start(urlBuilder.BuildIcrConfigPageUrl(viewModel.RentazoServerUrl));
            }
            else
            {
                string caption = RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Caption");
                string message = RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Message");
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void Apply_Clicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
