/*
 * Drives the OK action of the termbase dialog: OK is enabled only while a termbase is selected,
 * and confirming checks for package languages that the target lacks before it closes the dialog
 * with the chosen options.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using System;
using System.Linq;
using System.Windows.Input;

namespace RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog
{
	internal class ImportTermbaseDialogViewModel : ViewModelBase
	{
		public ImportTermbaseDialogViewModel(ImportTermbaseControlViewModel viewModel)
		{
			ImportTermbaseControlViewModel = viewModel;

			OkCommand = new RelayCommand<IImportTermbaseDialog>(CloseDialogWithResult, _ => ImportTermbaseControlViewModel.SelectedTB != null);

			// RequerySuggested holds handlers weakly, so the handler is kept in a field.
			_requerySuggestedHandler = (s, e) => OkCommand.RaiseCanExecuteChanged();
			CommandManager.RequerySuggested += _requerySuggestedHandler;
		}

		private readonly EventHandler _requerySuggestedHandler;

		public ImportTermbaseControlViewModel ImportTermbaseControlViewModel { get; }
		public RelayCommand<IImportTermbaseDialog> OkCommand { get; }

		private void CloseDialogWithResult(IImportTermbaseDialog dialog)
		{
			var targetTB = ImportTermbaseControlViewModel.SelectedTB;
			var importMissingLanguages = false;

			// Lists package codes absent from the target; for example, package codes en-US and
			// de-DE against a target with en-US leave de-DE.
			var missingLanguages = ImportTermbaseControlViewModel.PackageTBLangCodes.Except(targetTB.LanguageCodes);
			if (missingLanguages.Any())
			{
				// Single() expects exactly one package termbase; a null answer cancels and leaves
				// the dialog open.
				var dialogResult = dialog.WarnImportMissingLanguages(ImportTermbaseControlViewModel.PackageTBs.Single().Name);
				if (!dialogResult.HasValue)
				{
					return;
				}
				importMissingLanguages = dialogResult.Value;
			}

			dialog.CloseWithResult(new ImportIntoTermBaseOptions(targetTB, importMissingLanguages));
		}
	}
}
