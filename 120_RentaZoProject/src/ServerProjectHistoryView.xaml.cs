/*
 * Builds the WPF history view, localizes its texts and binds it to the given view model. In the
 * designer it stops after InitializeComponent, leaving texts and DataContext unset.
 */
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for ServerProjectHistoryView.xaml
    /// </summary>
    internal partial class ServerProjectHistoryView : UserControl
    {
        public ServerProjectHistoryView(ServerProjectHistoryViewModel model)
        {
            InitializeComponent();
            
            if (WPFDesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

            this.tabControl.SelectedIndex = 1;
            this.DataContext = model;
        }
    }
}
