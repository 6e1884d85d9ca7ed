/*
 * Code-behind for a WPF user control marked NonLocalized; the constructor only loads the content
 * defined in XAML.
 */
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for NotificationSettingsGroupView.xaml
    /// </summary>
    [NonLocalized]
    internal partial class NotificationSettingsGroupView : UserControl
    {
        public NotificationSettingsGroupView()
        {
            InitializeComponent();
        }
    }
}
