/*
 * Dialog that edits the partial-delivery option: the constructor copies the given value into the
 * checkbox, Save closes the dialog with a true result, and the caller reads AllowPartialDelivery
 * afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RentaZo.CommonControls.WPF;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.Project.ServerProject.PackageHub
{
	/// <summary>
	/// Interaction logic for PackageOptionsWindow.xaml
	/// </summary>
	public partial class PackageOptionsWindow : Window
	{
		public PackageOptionsWindow(bool allowPartialDelivery)
		{
			InitializeComponent();
			if (WPFDesignHelper.IsDesigning()) return;
			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

			cbAllowPartialDelivery.IsChecked = allowPartialDelivery;
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			this.HideMinimizeAndMaximizeButtons();
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a window opened with ShowDialog, which then returns
			// true.
			this.DialogResult = true;
		}

		public bool AllowPartialDelivery { get { return cbAllowPartialDelivery.IsChecked.Value; } }
	}
}
