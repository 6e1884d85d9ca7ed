/*
 * Shows a modal warning that names the affected LiveDocs, exposing a warning icon and LiveDocsName
 * for binding; OK sets DialogResult to true, which closes the dialog.
 */
using System.Windows;
using System.Windows.Media;
using RentaZo.Controls;
using RentaZo.Controls.Helpers;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog
{
	/// <summary>
	/// Interaction logic for MissingLanguagesDialog.xaml
	/// </summary>
	public partial class MissingLanguagesDialog : Window
	{
		public ImageSource WarningIconSource { get; } = IconHelper
			.ConvertMessageBoxImageToSource(MessageBoxImage.Warning);

		public MissingLanguagesDialog(string liveDocsName)
		{
			// This property raises no change notification, so it is set before the markup loads;
			// it is null when the caller names no single item.
			this.LiveDocsName = liveDocsName;

			InitializeComponent();

			if (!WPFDesignHelper.IsDesigning())
			{
				// Localize the controls.
				ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}

		public string LiveDocsName { get; }

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
