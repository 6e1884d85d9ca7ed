/*
 * Implements a dialog that picks one LiveDocs action for all of a package's LiveDocs at once. The
 * window hosts a view model that wraps a shared ImportLiveDocsControlViewModel, and the OK command
 * is enabled unless the option is ImportIntoLD with no target selected. On OK the view model first
 * warns through the dialog interface when any package LiveDocs has languages the target lacks. The
 * window then stores an LDBulkActionResult, sets DialogResult and closes.
 */
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.BulkImportDialog
{
	internal partial class BulkImportLiveDocsDialog : Window, IBulkImportLiveDocsDialog
	{
		/// <summary>
		/// Stays null unless CloseWithResult runs, so callers read it only after a true dialog
		/// result.
		/// </summary>
		public LDBulkActionResult Result;

		public BulkImportLiveDocsDialog(ImportLiveDocsControlViewModel controlViewModel, bool isRemote)
		{
			this.InitializeComponent();

			if (!WPFDesignHelper.IsDesigning())
			{
				// Localize the controls.
				ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}

			this.DataContext = new BulkImportLiveDocsDialogViewModel(controlViewModel, isRemote);
		}

		public void CloseWithResult(LDImportOption importOption, ImportIntoLiveDocsOptions result)
		{
			this.Result = new LDBulkActionResult(importOption, result);
			this.DialogResult = true;
			this.Close();
		}

		/// <summary>
		/// The warning is modal and owned by this window, so closing waits until the user dismisses
		/// it.
		/// </summary>
		public void WarnImportMissingLanguages(string liveDocsName)
		{
			var dialog = new MissingLanguagesDialog(liveDocsName)
			{
				Owner = this
			};
			dialog.ShowDialog();
		}
	}

	internal class BulkImportLiveDocsDialogViewModel : ViewModelBase
	{
		private LDImportOption importOption;

		public ImportLiveDocsControlViewModel ImportLiveDocsControlViewModel { get; }

		public LDImportOption ImportOption
		{
			get => importOption;
			set
			{
				Set(ref importOption, value, nameof(ImportOption));

				// Any other option clears the target so a stale selection never reaches the
				// result.
				if (value != LDImportOption.ImportIntoLD)
				{
					ImportLiveDocsControlViewModel.SelectedLD = null;
				}

				// The enabled state of OK depends on the option, so it is rechecked on every
				// change.
				OkCommand.RaiseCanExecuteChanged();
			}
		}

		public bool IsRemote { get; }

		public bool IsLocal => !IsRemote;

		public RelayCommand<IBulkImportLiveDocsDialog> OkCommand { get; }

		public BulkImportLiveDocsDialogViewModel(
			ImportLiveDocsControlViewModel viewModel,
			bool isRemote)
		{
			this.ImportLiveDocsControlViewModel = viewModel;
			this.ImportLiveDocsControlViewModel.PropertyChanged += this.ControlViewModel_PropertyChanged;
			this.IsRemote = isRemote;

			this.OkCommand = new RelayCommand<IBulkImportLiveDocsDialog>(
				this.CloseDialogWithResult,
				this.CanExecuteOkCommand);
		}

		private bool CanExecuteOkCommand(IBulkImportLiveDocsDialog arg)
		{
			if (ImportOption != LDImportOption.ImportIntoLD)
			{
				return true;
			}

			return ImportLiveDocsControlViewModel.SelectedLD != null;
		}

		/// <summary>
		/// Filtering may hide the selected item, so OK state is rechecked when the keyword or the
		/// selection changes.
		/// </summary>
		private void ControlViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ImportLiveDocsControlViewModel.SearchKeyword)
				|| e.PropertyName == nameof(ImportLiveDocsControlViewModel.SelectedLD))
			{
				OkCommand.RaiseCanExecuteChanged();
			}
		}

		private void CloseDialogWithResult(IBulkImportLiveDocsDialog dialog)
		{
			var selectedLD = ImportLiveDocsControlViewModel.SelectedLD;

			// Reached when the option is not ImportIntoLD, because the option setter cleared the
			// selection; only the option is returned.
			if (selectedLD == null)
			{
				dialog.CloseWithResult(ImportOption, null);
				return;
			}

			// A package LiveDocs is affected when it has a language code missing from the target.
			// For example, package {en, de} against target {en} is affected because of de.
			var missingLDs = ImportLiveDocsControlViewModel.PackageLDs
				.Where(x => x.LanguageCodes.Except(selectedLD.LanguageCodes).Any())
				.ToList();
			if (missingLDs.Any())
			{
				// The warning names the item only when exactly one is affected; with several it
				// passes null.
				dialog.WarnImportMissingLanguages(missingLDs.Count == 1 ? missingLDs.First().Name : null);
			}

			dialog.CloseWithResult(ImportOption, new ImportIntoLiveDocsOptions(selectedLD));
		}
	}

	/// <summary>
	/// Pairs the chosen option with the import-into options, which are null when no target was
	/// selected.
	/// </summary>
	internal class LDBulkActionResult
	{
		public LDBulkActionResult(
			LDImportOption importOption,
			ImportIntoLiveDocsOptions importIntoOption)
		{
			this.ImportOption = importOption;
			this.ImportIntoOption = importIntoOption;
		}

		public LDImportOption ImportOption { get; private set; }

		public ImportIntoLiveDocsOptions ImportIntoOption { get; private set; }
	}
}
