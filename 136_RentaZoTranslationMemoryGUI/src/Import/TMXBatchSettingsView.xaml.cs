using System;
using System.Windows;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.TranslationMemory.GUI.Import {
	/// <summary>
	/// Interaction logic for TMXBatchSettingsView.xaml
	/// </summary>
	public partial class TMXBatchSettingsView : Window {
		/// <summary>
		/// Constructor.
		/// </summary>
		public TMXBatchSettingsView(TMXBatchSettingsViewModel viewModel) {
			InitializeComponent();
			this.DataContext = viewModel;
			// Localization is skipped in the designer, where the texts cannot be set.
			if (!WPFDesignHelper.IsDesigning()) {
				ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}

		/// <summary>
		/// Select import log folder button handler.
		/// </summary>
		public void ButtonSelectImportLogClicked(object sender, RoutedEventArgs e) {
			using (OpenFolderDialog dialog = new OpenFolderDialog()) {
				// The dialog always starts at the Desktop, not at the current LogPath.
				dialog.InitialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				// Assigning through the view model raises PropertyChanged, so the bound text box
				// updates. Cancelling the dialog leaves LogPath untouched.
				if (dialog.ShowDialog(WpfWindowHelper.GetNativeWindow(this)) == System.Windows.Forms.DialogResult.OK)
					(this.DataContext as TMXBatchSettingsViewModel).LogPath = dialog.SelectedPath;
			}
		}

		/// <summary>
		/// OK button handler.
		/// </summary>
		public void ButtonOkClicked(object sender, RoutedEventArgs e) {
			// Setting DialogResult closes a window opened with ShowDialog and reports true to the
			// caller.
			this.DialogResult = true;
		}

		/// <summary>
		/// Cancel button handler.
		/// </summary>
		public void ButtonCancelClicked(object sender, RoutedEventArgs e) {
			this.Close();
		}
	}
}
