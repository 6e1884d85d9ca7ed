/*
 * Code-behind for a single notification setting's content control; its only work is loading the
 * XAML-defined layout when the control is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls;
using RentaZo.Common;
using System.Windows.Media.Animation;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for NotificationSettingView.xaml
    /// </summary>
    [NonLocalized]
    internal partial class NotificationSettingView : ContentControl
    {
        #region Constructors

        public NotificationSettingView()
        {
            // Builds the element tree from the paired XAML, so named parts exist only after this
            // call returns.
            this.InitializeComponent();
        }
        
        #endregion
    }
}
