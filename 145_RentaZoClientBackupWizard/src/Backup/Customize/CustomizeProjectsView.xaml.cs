/*
 * View for customizing project items; its code only loads the XAML, and the class is marked
 * NonLocalized.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

[NonLocalized]
internal partial class CustomizeProjectsView : UserControl, System.Windows.Markup.IComponentConnector
{
	public CustomizeProjectsView()
	{
		InitializeComponent();
	}
}
