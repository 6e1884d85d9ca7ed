/*
 * Backs the single translation memory import dialog. Its OK command is enabled only while the
 * shared control view model has a selected memory. Running OK passes that memory to the dialog,
 * which closes with it as the result.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog
{
	internal class ImportTranslationMemoryDialogViewModel : ViewModelBase
	{
		public ImportTranslationMemoryControlViewModel ImportTranslationMemoryControlViewModel {get;}

		public RelayCommand<IImportTranslationMemoryDialog> OkCommand {get;}


		public ImportTranslationMemoryDialogViewModel(ImportTranslationMemoryControlViewModel viewModel)
		{
			ImportTranslationMemoryControlViewModel = viewModel;
			// The condition reads SelectedTM each time it is queried, so the enabled state follows
			// the current selection rather than a copy.
			OkCommand = new RelayCommand<IImportTranslationMemoryDialog>(CloseDialogWithResult, _ => ImportTranslationMemoryControlViewModel.SelectedTM != null);
			// The command does not requery on its own, so OK is rechecked when the selection changes.
			ImportTranslationMemoryControlViewModel.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(ImportTranslationMemoryControlViewModel.SelectedTM))
					OkCommand.RaiseCanExecuteChanged();
			};
		}

		private void CloseDialogWithResult(IImportTranslationMemoryDialog dialog)
		{
			dialog.CloseWithResult(ImportTranslationMemoryControlViewModel.SelectedTM);
		}
	}
}
