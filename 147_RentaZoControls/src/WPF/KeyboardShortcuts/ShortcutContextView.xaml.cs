using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
	/// <summary>
	/// Interaction logic for ShortcutContextView.xaml
	/// </summary>
	public partial class ShortcutContextView : UserControl
	{
	    public ShortcutContextView()
		{
			InitializeComponent();
	        ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
		}


        /// <summary>
        /// Clearing the selection on focus loss is what collapses the details pane, so only the
        /// focused context shows an expanded shortcut.
        /// </summary>
        private void ShortcutContextView_OnLostFocus(object sender, RoutedEventArgs e)
        {
            //hide the details by removing the previous selection
            lvShortcuts.SelectedItem = null;
        }
	}
}
