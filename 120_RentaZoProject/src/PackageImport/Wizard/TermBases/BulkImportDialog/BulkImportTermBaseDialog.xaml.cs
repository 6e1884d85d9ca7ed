/*
 * Provides the modal dialog that picks one term base import option for all package term bases at
 * once, along with its view model and result type. The view model wraps the shared term base
 * selection model and enables OK only when the option needs no term base or one is selected. On OK
 * it finds package term bases with languages missing from the selected one, asks the window to
 * warn about them, then closes the window with a result the caller reads from Result.
 */
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.PackageImport.Models.Package;
using RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog;

namespace RentaZo.Project.PackageImport.Wizard.TermBases.BulkImportDialog
{
    /// <summary>
    /// Interaction logic for BulkImportTermbaseDialog.xaml
    /// </summary>
    internal partial class BulkImportTermbaseDialog : Window, IBulkImportTermbaseDialog
    {
        /// <summary>
        /// Set only by CloseWithResult, just before the dialog closes with a true result; it stays
        /// null otherwise.
        /// </summary>
        public TBBulkActionResult Result;

        public BulkImportTermbaseDialog(ImportTermbaseControlViewModel controlViewModel, bool isRemote)
        {
            InitializeComponent();

            if (!Controls.WPFDesignHelper.IsDesigning())
            {
                Controls.ControlLocalizer.Instance.SetAllWPFTexts(
                    System.Reflection.Assembly.GetExecutingAssembly(),
                    this);
            }

            // The view model calls back into a window through the IBulkImportTermbaseDialog passed
            // to its OK command.
            DataContext = new BulkImportTermbaseDialogViewModel(controlViewModel, isRemote);
        }

        public void CloseWithResult(TBImportOption importOption, ImportIntoTermBaseOptions result)
        {
            // Result is stored before DialogResult is set, so it is ready once ShowDialog returns
            // true to the caller.
            Result = new TBBulkActionResult(importOption, result);

            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Returns null when the warning is cancelled, otherwise the user's choice whether to add
        /// the missing languages; termBaseName is null when several term bases are affected.
        /// </summary>
        public bool? WarnImportMissingLanguages(string? termBaseName)
        {
            var missingLanguagesDialog = new MissingLanguagesDialog(termBaseName) { Owner = this };
            bool? dialogResult = missingLanguagesDialog.ShowDialog();
            if (dialogResult != true)
            {
                return null;
            }

            return missingLanguagesDialog.AddMissingLanguages;
        }
    }

    /// <summary>
    /// ViewModel class for the TB ImportPackage wizard bulk import dialog.
    /// </summary>
    internal class BulkImportTermbaseDialogViewModel : ViewModelBase
    {
        public BulkImportTermbaseDialogViewModel(ImportTermbaseControlViewModel viewModel, bool isRemote)
        {
            ImportTermbaseControlViewModel = viewModel;
            // Listening to the shared control model lets the OK button's enabled state follow
            // search and selection changes.
            viewModel.PropertyChanged += ControlViewModel_PropertyChanged;

            IsRemote = isRemote;

            OkCommand = new RelayCommand<IBulkImportTermbaseDialog>(
                CloseDialogWithResult,
                CanExecuteOkCommand);
        }

        public ImportTermbaseControlViewModel ImportTermbaseControlViewModel { get; }

        private TBImportOption importOption;

        public TBImportOption ImportOption
        {
            get => importOption;
            set
            {
                Set(ref importOption, value);
                // Any option other than ImportIntoTB drops the selection, so an earlier term base
                // choice is not carried into the result.
                if (value != TBImportOption.ImportIntoTB)
                {
                    // Clear SelectedTB when not importing into a TB
                    ImportTermbaseControlViewModel.SelectedTB = null;
                }

                OkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsRemote { get; }

        public bool IsLocal => !IsRemote;

        public RelayCommand<IBulkImportTermbaseDialog> OkCommand { get; }

        private bool CanExecuteOkCommand(IBulkImportTermbaseDialog? arg)
        {
            // OK is blocked only for ImportIntoTB without a selected term base; every other option
            // can be confirmed at once.
            return ImportOption != TBImportOption.ImportIntoTB || ImportTermbaseControlViewModel.SelectedTB != null;
        }

        private void ControlViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changing the search keyword can change which term base is selected, so the OK state
            // is re-evaluated on search changes and on changes to SelectedTB itself.
            if (e.PropertyName == nameof(ImportTermbaseControlViewModel.SearchKeyword)
                || e.PropertyName == nameof(ImportTermbaseControlViewModel.SelectedTB))
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        private void CloseDialogWithResult(IBulkImportTermbaseDialog dialog)
        {
            var selectedTB = ImportTermbaseControlViewModel.SelectedTB;
            // Without a selected term base, the result carries no import target.
            if (selectedTB == null)
            {
                dialog.CloseWithResult(ImportOption, result: default);
                return;
            }

            var warnImportMissingLanguages = false;
            // A package term base counts when it has any language code the selected one lacks; for
            // example, package languages en and de against selected en and fr leave de, so that
            // term base is listed.
            var packageTBsWithMissingLanguages = ImportTermbaseControlViewModel.PackageTBs
                .Where(x => x.LanguageCodes.Except(selectedTB.LanguageCodes).Any())
                .ToList();
            if (packageTBsWithMissingLanguages.Any())
            {
                // The name is given only when exactly one term base is affected; with two or more,
                // the warning gets null.
                bool? result = dialog.WarnImportMissingLanguages(
                    termBaseName: packageTBsWithMissingLanguages.Count == 1
                        ? packageTBsWithMissingLanguages.First().Name
                        : null);

                // Cancelling the warning returns without closing, so the bulk dialog stays open
                // for another choice.
                if (!result.HasValue)
                {
                    return;
                }

                warnImportMissingLanguages = result.Value;
            }

            dialog.CloseWithResult(ImportOption, new ImportIntoTermBaseOptions(selectedTB, warnImportMissingLanguages));
        }
    }

    /// <summary>
    /// Pairs the chosen option with its target; ImportIntoOption is null when no term base was
    /// selected.
    /// </summary>
    internal class TBBulkActionResult
    {
        public TBBulkActionResult(TBImportOption importOption, ImportIntoTermBaseOptions? importIntoOption)
        {
            ImportOption = importOption;
            ImportIntoOption = importIntoOption;
        }

        public TBImportOption ImportOption { get; private set; }

        public ImportIntoTermBaseOptions? ImportIntoOption { get; private set; }
    }
}
