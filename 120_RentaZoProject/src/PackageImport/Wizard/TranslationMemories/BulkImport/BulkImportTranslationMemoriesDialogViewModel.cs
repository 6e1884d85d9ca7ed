/*
 * Backs the bulk import dialog, where the user picks one import option for all package translation
 * memories and, for the import-into option, a target from the shared control view model. OK is
 * enabled for any other option, but for import-into only while a target is selected. It is
 * re-evaluated when the option changes and when the control view model reports a search or
 * selection change. Running OK hands the option and the selected target to the dialog, which
 * closes with them.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.BulkImport
{
	internal class BulkImportTranslationMemoriesDialogViewModel : ViewModelBase
	{
		private TMImportOption importOption;

		public ImportTranslationMemoryControlViewModel ImportTranslationMemoryControlViewModel {get;}

		public TMImportOption ImportOption
		{
			get => importOption;
			set
			{
				Set(ref importOption, value);
				// Leaving import-into clears the selection, so no stale target goes into the
				// result.
				if (value != TMImportOption.ImportIntoTM)
					ImportTranslationMemoryControlViewModel.SelectedTM = null;
				OkCommand.RaiseCanExecuteChanged();
			}
		}

		public bool IsRemote {get;}

		public bool IsLocal => !IsRemote;

		public RelayCommand<IBulkImportTranslationMemoriesDialog> OkCommand { get; }


		public BulkImportTranslationMemoriesDialogViewModel(ImportTranslationMemoryControlViewModel viewModel, bool isRemote)
		{
			ImportTranslationMemoryControlViewModel = viewModel;
			viewModel.PropertyChanged += ControlViewModel_PropertyChanged;
			IsRemote = isRemote;
			OkCommand = new RelayCommand<IBulkImportTranslationMemoriesDialog>(CloseDialogWithResult, CanExecuteOkCommand);
		}

		private bool CanExecuteOkCommand(IBulkImportTranslationMemoriesDialog arg)
		{
			if (ImportOption != TMImportOption.ImportIntoTM)
				return true;
			return ImportTranslationMemoryControlViewModel.SelectedTM != null;
		}

		private void ControlViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The re-check runs on search changes and on changes to SelectedTM itself.
			if (e.PropertyName != nameof(ImportTranslationMemoryControlViewModel.SearchKeyword) &&
				e.PropertyName != nameof(ImportTranslationMemoryControlViewModel.SelectedTM))
				return;
			OkCommand.RaiseCanExecuteChanged();
		}

		private void CloseDialogWithResult(IBulkImportTranslationMemoriesDialog dialog)
		{
			dialog.CloseWithResult(ImportOption, ImportTranslationMemoryControlViewModel.SelectedTM);
		}
	}
}
