/*
 * Code-behind that sets up the options window and binds it to the supplied view model.
 */
using System.Windows;

namespace RentaZo.GarriVo
{
    /// <summary>
    /// Interaction logic for GarriVoOptionsWindow.xaml
    /// </summary>
    internal partial class GarriVoOptionsWindow : Window
    {
        public GarriVoOptionsWindow(OptionsViewModel optionsVM)
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this object once it is set.
            this.DataContext = optionsVM;
        }
    }
}
