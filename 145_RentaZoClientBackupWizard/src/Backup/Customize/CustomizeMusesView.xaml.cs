/*
 * View for customizing muse items; its code only loads the XAML, and the class is marked
 * NonLocalized.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

[NonLocalized]
internal partial class CustomizeMusesView : UserControl, System.Windows.Markup.IComponentConnector
{
	public CustomizeMusesView()
	{
		InitializeComponent();
	}
}
