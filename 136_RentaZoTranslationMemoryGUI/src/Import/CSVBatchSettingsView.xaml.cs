using System.Windows;
using RentaZo.Controls;
using RentaZo.Controls.WPF;

namespace RentaZo.TranslationMemory.GUI.Import {
	/// <summary>
	/// (In no part; written after TMXBatchSettingsView.) The CSV batch settings form of the batch import wizard.
	/// </summary>
	public partial class CSVBatchSettingsView : Window {
		public CSVBatchSettingsView(CSVBatchSettingsViewModel viewModel) {
			InitializeComponent();
			this.DataContext = viewModel;
			if (!WPFDesignHelper.IsDesigning()) {
				ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}

		public void ButtonOkClicked(object sender, RoutedEventArgs e) {
			this.DialogResult = true;
		}

		public void ButtonCancelClicked(object sender, RoutedEventArgs e) {
			this.Close();
		}
	}
}
