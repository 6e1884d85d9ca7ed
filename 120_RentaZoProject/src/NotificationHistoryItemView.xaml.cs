/*
 * Code-behind for a user control that only loads its XAML and, unlike the history views, never
 * calls the control localizer.
 */
using RentaZo.Utils.Gui;
using System.Windows.Controls;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for NotificationHistoryItemView.xaml
    /// </summary>
    [NonLocalized]
    partial class NotificationHistoryItemView : UserControl
    {
        public NotificationHistoryItemView()
        {
            InitializeComponent();
        }
    }
}
