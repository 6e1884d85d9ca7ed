/*
 * Builds the server checkout view's XAML content, then hands the executing assembly and the
 * control to the shared localizer to set its texts.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls;
using RentaZo.Controls.WPF.ServerSelector;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project;

public partial class CheckoutFromServerView : UserControl
{
    public CheckoutFromServerView()
    {
        this.InitializeComponent();
        ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
    }
}
