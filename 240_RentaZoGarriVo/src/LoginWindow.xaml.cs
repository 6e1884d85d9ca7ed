/*
 * Code-behind that sets up the login window and binds it to the supplied view model.
 */
using System.Windows;

namespace RentaZo.GarriVo
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    internal partial class LoginWindow : Window
    {
        public LoginWindow(LoginViewModel loginVM)
        {
            InitializeComponent();
            // Bindings declared in the XAML read from this view model.
            this.DataContext = loginVM;
        }
    }
}
