/*
 * Acts as the restore page's view and as the IRestoreContext through which its view model asks for
 * user interaction. When the DataContext becomes a RestoreViewModel, the view passes itself to
 * that model's Context.Initialize. After that, the model's requests for a backup file, a conflict
 * resolution, a running-app confirmation, details or an error message are each shown as a dialog
 * or window by this view.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ModernWpf.Controls;
using RentaZo.ClientBackup.Wizard.Dialogs;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.ClientBackup.Configuration;

namespace RentaZo.ClientBackup.Wizard.Restore {
	/// <summary>
	/// Interaction logic for RestoreView.xaml
	/// </summary>
	internal partial class RestoreView : UserControl, IRestoreContext {
		/// <summary>
		/// A new dialog is created on each ShowRestoreConflictsDialog call. The field holds only
		/// the latest one.
		/// </summary>
		private RestoreConflictsDialog? restoreConflictsDialog = null;
		/// <summary>
		/// Created once in the constructor and reused for every ShowRentaZoIsRunningDialog call.
		/// </summary>
		private RentaZoIsRunningDialog? rentaZoIsRunningDialog = null;

		public RestoreView() {
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning()) {
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
			rentaZoIsRunningDialog = new RentaZoIsRunningDialog();
			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// Null or other DataContext types are ignored. Each later switch to a RestoreViewModel
			// initializes that model's context again.
			if (!(DataContext is RestoreViewModel viewModel)) { return; }
			viewModel.Context.Initialize(this);
		}

		#region IRestoreContext

		public bool ShowOpenBackUpFileDialog(out string? filePath) {
			filePath = null;

			var initialDirectory = BackupWizardPreferencesStore.Instance.Data.BackupFolderPath;
			// A blank saved path or one that no longer exists falls back to the user's Personal
			// (Documents) folder.
			if (string.IsNullOrWhiteSpace(initialDirectory) || !System.IO.Directory.Exists(initialDirectory)) {
				initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			var dialog = new Microsoft.Win32.OpenFileDialog() {
				InitialDirectory = initialDirectory,
				Filter = "rentaZo backup file (*.mqbk;*.mqbkf)|*.mqbk;*.mqbkf",
			};

			// ShowDialog returns bool?, so both cancel and a null result return false and leave
			// filePath null.
			if (dialog.ShowDialog() == true) {
				filePath = dialog.FileName;
				return true;
			} else {
				return false;
			}
		}

		public async Task<bool> ShowRestoreConflictsDialog(RestoreConflictsDialogViewModel viewModel) {
			restoreConflictsDialog = new RestoreConflictsDialog();
			// ShowAsWindow hosts the dialog in its own window, and its nullable bool result is
			// unwrapped with .Value.
			return restoreConflictsDialog.ShowAsWindow(() => restoreConflictsDialog.ShowAsync(viewModel), true).Value;
		}

		public async Task<bool> ShowRentaZoIsRunningDialog() {
			ContentDialogResult result = await rentaZoIsRunningDialog.ShowAsync();
			// Only the primary button yields true. Any other outcome yields false.
			return result == ContentDialogResult.Primary;
		}

		public async Task<bool> ShowDetailsDialog(IEnumerable<string> items) {
			var dialog = new DetailsDialog();
			return dialog.ShowAsWindow(() => dialog.ShowAsync(items), true).Value;
		}

		public Task ShowErrorDialog(string title, string message) {
			// Returns the dialog's task so callers can await its closing.
			return new ErrorDialog().ShowAsync(title, message);
		}

		#endregion
	}
}
