/*
 * View for the alerts control. It applies localized texts from the executing assembly after
 * loading its layout, except in the designer.
 */
using System.Reflection;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for SPAlertsControl.xaml
    /// </summary>
    internal partial class SPAlertsView : ViewBase
    {
        public SPAlertsView()
        {
            this.InitializeComponent();
            // Returns early at design time, so localization runs only in a live application.
            if (WPFDesignHelper.IsDesigning())
            {
                return;
            }
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }
}
