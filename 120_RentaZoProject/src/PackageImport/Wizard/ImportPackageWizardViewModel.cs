/*
 * Steps through an ordered list of page factories. Each move saves the current page's state into
 * one shared WizardState and then builds the next page fresh from its factory with that same
 * state, so a page is rebuilt on every visit and keeps data only through the state. The Back, Next
 * and Finish commands can execute based on the page index and the page's errors. Any change of
 * CurrentPage raises IsFirstPage and IsLastPage and re-evaluates those commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.PackageImport.Wizard
{
    /// <summary>
    /// View model for the wizard.
    /// </summary>
    internal class ImportPackageWizardViewModel : ViewModelBase
    {
        private readonly WizardState wizardState;
        private readonly IReadOnlyList<CreateWizardPage> flow;
        /// <summary>
        /// Starts at 0; it changes only in Back and Next, whose CanExecute checks keep it within
        /// the flow.
        /// </summary>
        private int currentPageIdx;

        private WizardPageViewModel currentPage;

        public ImportPackageWizardViewModel(IEnumerable<CreateWizardPage> flow)
        {
            wizardState = new WizardState();
            // A null flow becomes empty. CurrentPage is then null, IsLastPage compares 0 with -1
            // and is false, so Next and Finish cannot execute.
            this.flow = flow?.ToArray() ?? Array.Empty<CreateWizardPage>();
            CurrentPage = this.flow.Any() ? this.flow[currentPageIdx](wizardState) : null;

            BackCommand = new RelayCommand(Back, () => !IsFirstPage);
            // Next needs a non-null page with no errors; with a one-page flow IsLastPage is true,
            // so only Finish can be enabled.
            NextCommand = new RelayCommand(Next, () => !IsLastPage && CurrentPage?.HasErrors == false);
            // IsLastPage is checked first, which keeps CurrentPage from being read when the flow
            // is empty.
            FinishCommand = new RelayCommand<IImportPackageWizard>(Finish, _ => IsLastPage && !CurrentPage.HasErrors);
            HelpCommand = new RelayCommand(Help);

            PropertyChanged += OnPropertyChanged;
        }

        public delegate WizardPageViewModel CreateWizardPage(WizardState wizardState);

        public WizardPageViewModel CurrentPage
        {
            get => currentPage;
            set => Set(ref currentPage, value);
        }

        public bool IsFirstPage => currentPageIdx == 0;

        public bool IsLastPage => currentPageIdx == flow.Count - 1;

        public RelayCommand BackCommand { get; }

        public RelayCommand NextCommand { get; }

        public RelayCommand<IImportPackageWizard> FinishCommand { get; }

        public RelayCommand HelpCommand { get; }

        private void Back()
        {
            CurrentPage?.SaveState();
            // The index moves before the factory is called, so the new page is built for the page
            // it now points to.
            CurrentPage = flow[--currentPageIdx](wizardState);
        }

        private void Next()
        {
            CurrentPage?.SaveState();
            CurrentPage = flow[++currentPageIdx](wizardState);
        }

        private void Finish(IImportPackageWizard wizard)
        {
            CurrentPage?.SaveState();
            // With a null wizard the state is saved but nothing closes.
            wizard?.CloseWithResult(wizardState);
        }

        private void Help()
        {
            HelpHelper.ShowHelp("import-package.html");
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes of CurrentPage refresh the derived properties and the commands'
            // CanExecute.
            if (e.PropertyName == nameof(CurrentPage))
            {
                RaisePropertyChanged(nameof(IsFirstPage));
                RaisePropertyChanged(nameof(IsLastPage));

                BackCommand.RaiseCanExecuteChanged();
                NextCommand.RaiseCanExecuteChanged();
                FinishCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
