/*
 * A help dialog whose view model exposes one command that opens the global settings form on its
 * help tab, on a separate thread; the window's button just closes it.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Controls;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.Project.Dialogs
{
    public class HelpSettingsViewModel : Controls.WPF.Common.ViewModelBase
    {
        public ICommand OpenOptionCommand { get; set; }

        public HelpSettingsViewModel()
        {
            // Without a can-execute predicate, the command stays enabled.
            OpenOptionCommand = new RelayCommand(Hyperlink_Click);
        }

        public void Hyperlink_Click()
        {
            GlobalSettingsForm.CreateAndShowOnOwnThread("LocationControl", string.Empty, "tabHelp", null);
        }
    }
    /// <summary>
    /// Interaction logic for HelpSettingsWindow.xaml
    /// </summary>
    public partial class HelpSettingsWindow : Window
    {
        public HelpSettingsWindow()
        {
            InitializeComponent();

            DataContext = new HelpSettingsViewModel();

            // Localization must follow InitializeComponent so the XAML elements already exist.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
