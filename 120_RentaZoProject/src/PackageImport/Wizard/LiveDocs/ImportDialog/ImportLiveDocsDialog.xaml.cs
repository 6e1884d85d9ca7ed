/*
 * Implements the single-package dialog for choosing a LiveDocs to import into. Its view model
 * enables OK only while the shared control view model has a selection, and it rechecks OK whenever
 * SelectedLD changes. On OK it warns when the package has languages the target lacks, then has the
 * window store the options, set DialogResult and close.
 */
using System;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog
{
	internal partial class ImportLiveDocsDialog : Window, IImportLiveDocsDialog
	{
		/// <summary>
		/// Null until OK is accepted.
		/// </summary>
		public ImportIntoLiveDocsOptions Result { get; private set; }

		public ImportLiveDocsDialog(ImportLiveDocsControlViewModel controlViewModel)
		{
			this.InitializeComponent();

			if (!WPFDesignHelper.IsDesigning())
			{
				// Localize the controls.
				ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}

			this.DataContext = new ImportLiveDocsDialogViewModel(controlViewModel);
		}

		public void CloseWithResult(ImportIntoLiveDocsOptions result)
		{
			this.Result = result;
			this.DialogResult = true;
			this.Close();
		}

		public void WarnImportMissingLanguages(string liveDocsName)
		{
			var dialog = new MissingLanguagesDialog(liveDocsName)
			{
				Owner = this
			};
			dialog.ShowDialog();
		}
	}

	internal class ImportLiveDocsDialogViewModel : ViewModelBase
	{
		public ImportLiveDocsControlViewModel ImportLiveDocsControlViewModel { get; }

		public RelayCommand<IImportLiveDocsDialog> OkCommand { get; }

		public ImportLiveDocsDialogViewModel(ImportLiveDocsControlViewModel viewModel)
		{
			this.ImportLiveDocsControlViewModel = viewModel;
			this.OkCommand = new RelayCommand<IImportLiveDocsDialog>(
				this.CloseDialogWithResult,
				_ => this.ImportLiveDocsControlViewModel.SelectedLD != null);
			// The command does not requery on its own, so OK is rechecked when the selection changes.
			this.ImportLiveDocsControlViewModel.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(ImportLiveDocsControlViewModel.SelectedLD))
					this.OkCommand.RaiseCanExecuteChanged();
			};
		}

		private void CloseDialogWithResult(IImportLiveDocsDialog dialog)
		{
			// Not null here, because the OK command is enabled only while an entry is selected.
			var selectedLD = this.ImportLiveDocsControlViewModel.SelectedLD;

			// For example, package languages {en, de} against target {en} leave de, so the warning
			// shows; the dialog still closes with that target afterwards.
			var missingLanguages = this.ImportLiveDocsControlViewModel.PackageLDLangCodes
				.Except(selectedLD.LanguageCodes);
			if (missingLanguages.Any())
			{
				// Single expects exactly one package item, as the single-package constructor
				// supplies, and throws otherwise.
				dialog.WarnImportMissingLanguages(this.ImportLiveDocsControlViewModel.PackageLDs.Single().Name);
			}

			dialog.CloseWithResult(new ImportIntoLiveDocsOptions(selectedLD));
		}
	}
}
