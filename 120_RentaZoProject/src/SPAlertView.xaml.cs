/*
 * Shows a single alert as a UserControl and handles three context-menu items that copy text from
 * the bound alert to the clipboard. Each handler casts DataContext to SPAlertViewModelBase. It
 * copies only when the chosen string is non-null, so an alert type that keeps the base class's
 * null path properties copies nothing for those items.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Project.ServerProject.Overview.Alerts;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for SPAlertView.xaml
    /// </summary>
    public partial class SPAlertView : UserControl
    {
        public SPAlertView()
        {
            InitializeComponent();
            // In the designer the constructor stops after InitializeComponent, so localized texts
            // are applied only at run time.
            if (WPFDesignHelper.IsDesigning()) return;
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }
        private void miCopyFullPath_Click(object sender, RoutedEventArgs e)
        {
            SPAlertViewModelBase alert = (SPAlertViewModelBase)this.DataContext;
            if (alert.FirstAlertSourceFullPath != null)
            {
                Clipboard.SetText(alert.FirstAlertSourceFullPath);
            }
        }

        private void miCopyRelativePath_Click(object sender, RoutedEventArgs e)
        {
            SPAlertViewModelBase alert = (SPAlertViewModelBase)this.DataContext;
            if (alert.FirstAlertSourceRelativePath != null)
            {
                Clipboard.SetText(alert.FirstAlertSourceRelativePath);
            }
        }
        private void miCopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            SPAlertViewModelBase alert = (SPAlertViewModelBase)this.DataContext;
            if (alert.FirstAlertSource != null)
            {
                Clipboard.SetText(alert.FirstAlertSource);
            }
        }
    }
}
