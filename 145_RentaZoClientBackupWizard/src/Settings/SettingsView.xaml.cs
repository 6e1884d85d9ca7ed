/*
 * Code-behind for the settings view; it loads its XAML and, outside the designer, applies
 * localized texts to it.
 */
using System.Windows.Controls;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.ClientBackup.Wizard.Settings;

/// <summary>
/// Interaction logic for SettingsView.xaml
/// </summary>
public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
        if(!WPFDesignHelper.IsDesigning())
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
    }
}
