/*
 * Code-behind for a WPF user control; its only work is loading the XAML-defined layout when
 * constructed.
 */
using RentaZo.CommonControls.WPF;
using RentaZo.Utils.Gui;
using System.Windows.Controls;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
	/// <summary>
	/// Interaction logic for UserPairControl.xaml
	/// </summary>
	[NonLocalized]
	public partial class UserPairControl : UserControl
	{
		public UserPairControl()
		{
			this.InitializeComponent();
		}
	}
}
