/*
 * WPF window telling the user a font is not installed: the constructor localizes its texts,
 * centers on the owner, binds the view model and writes the message; the OK button only closes it.
 */
using System.Reflection;
using System.Windows;
using RentaZo.Common;

namespace RentaZo.Controls
{
    /// <summary>
    /// Interaction logic for MissingUnknownFontDialogView.xaml
    /// </summary>
    public partial class MissingUnknownFontDialogView : Window
    {
        public MissingUnknownFontDialogView(MissingUnknownFontDialogViewModel vm)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            this.DataContext = vm;
            // The font name fills placeholder {0} of the localized text; a null view model throws
            // here.
            content.Text = string.Format(RentaZoResourceManager.Instance.GetString("MissingUnknownFontDialog.NotInstalledFontWarning"), vm.FontName);
        }

        private void buttonOKClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
