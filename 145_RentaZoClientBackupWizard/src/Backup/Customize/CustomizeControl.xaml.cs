/*
 * User control that exposes the columns of its inner GridView, so callers can add or read columns
 * without reaching into its XAML.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.ClientBackup.Wizard.Backup.Customize;

[NonLocalized]
internal partial class CustomizeControl : UserControl, System.Windows.Markup.IComponentConnector
{
	public GridViewColumnCollection Columns => GridView.Columns;

	public CustomizeControl()
	{
		InitializeComponent();
	}
}
