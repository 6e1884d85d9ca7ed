/*
 * Code-behind for a WPF user control that localizes its texts when created and lets a mouse press
 * on an area check the radio button that belongs to it.
 */
namespace RentaZo.Project.ServerProject.CMSGateway {
    using RentaZo.Controls;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    
    /// <summary>
    /// Interaction logic for CGJobsView.xaml
    /// </summary>
    public partial class CGJobsView : UserControl {
        
        public CGJobsView() {
            this.InitializeComponent();
            // In the designer, construction stops here, so localization is skipped and only the
            // texts defined in XAML show.
            if (WPFDesignHelper.IsDesigning()) {
                return;
            }
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }
        
        private void CMSConnection_MouseDown(object sender, MouseButtonEventArgs e) {
            this.rbCMSConnection.IsChecked = true;
        }
        
        private void RentaZoProject_MouseDown(object sender, MouseButtonEventArgs e) {
            this.rbRentaZoProject.IsChecked = true;
        }
    }
}
