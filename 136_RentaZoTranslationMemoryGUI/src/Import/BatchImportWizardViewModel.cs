namespace RentaZo.TranslationMemory.GUI.Import
{
    using System.ComponentModel;
    using RentaZo.Controls;
    using RentaZo.TranslationMemory.Common;

    /// <summary>
    /// (In no part; written from its caller, TMImportExecuter's batch import, and the pages that exist: the new memory page,
    /// the file list.) The batch import wizard: the start page (where the files go), the new memory page when a new memory
    /// is chosen, then the list of files with their languages and settings. The wizard's final state is what the import
    /// job takes (StartPageViewModel.ServerUrl and ImportMode, TMFilesListViewModel.GetFinalModels).
    /// </summary>
    public class BatchImportWizardViewModel : INotifyPropertyChanged
    {
        public enum Page
        {
            Start,
            NewTmCreation,
            TMFilesList
        }

        private readonly string[] fileNames;
        private readonly TMGlobalInfo selectedTm;
        private readonly ProjectSettingInfos activeProjectInfos;
        private Page currentPage = Page.Start;

        public BatchImportWizardStartPageViewModel StartPageViewModel { get; private set; }
        public BatchImportWizardNewTmCreationPageViewModel NewTmCreationPageViewModel { get; private set; }
        public ImportTMFilesListViewModel TMFilesListViewModel { get; private set; }

        public BatchImportWizardViewModel(string[] fileNames, TMGlobalInfo info, string serverUrl, bool insideDirectEdit, ProjectSettingInfos activeProjectInfos)
        {
            this.fileNames = fileNames;
            this.selectedTm = info;
            this.activeProjectInfos = activeProjectInfos;
            StartPageViewModel = new BatchImportWizardStartPageViewModel(serverUrl, insideDirectEdit);
            TMFilesListViewModel = new ImportTMFilesListViewModel();
            TMFilesListViewModel.WarningOrErrorChangeOccurred += RefreshCanFinish;
            TMFilesListViewModel.FinishedLoading += RefreshCanFinish;
        }

        public Page CurrentPage
        {
            get { return currentPage; }
            private set
            {
                currentPage = value;
                RaisePropertyChanged("CurrentPage");
                RaisePropertyChanged("IsStartPageShown");
                RaisePropertyChanged("IsNewTmCreationPageShown");
                RaisePropertyChanged("IsTMFilesListPageShown");
                RaisePropertyChanged("CanGoBack");
                RaisePropertyChanged("CanGoNext");
                RaisePropertyChanged("CanFinish");
            }
        }

        public bool IsStartPageShown => CurrentPage == Page.Start;
        public bool IsNewTmCreationPageShown => CurrentPage == Page.NewTmCreation;
        public bool IsTMFilesListPageShown => CurrentPage == Page.TMFilesList;

        public bool CanGoBack => CurrentPage != Page.Start;
        public bool CanGoNext => CurrentPage != Page.TMFilesList;

        /// <summary>The import can start from the file list once it holds files, all are read (each has its parser) and none has an error.</summary>
        public bool CanFinish => CurrentPage == Page.TMFilesList && !TMFilesListViewModel.NoDocumentsMessageShown
            && !TMFilesListViewModel.LoadingMessageShown && !TMFilesListViewModel.HasErrors;

        public void GoNext()
        {
            if (CurrentPage == Page.Start && StartPageViewModel.ImportMode != ImportMode.ImportIntoSelected)
            {
                // The page is made again when the mode changed, as its defaults depend on it.
                if (NewTmCreationPageViewModel == null || NewTmCreationPageViewModel.Model.ImportMode != StartPageViewModel.ImportMode)
                {
                    NewTmCreationPageViewModel = new BatchImportWizardNewTmCreationPageViewModel(new BatchImportWizardNewTmCreationPageModel(
                        StartPageViewModel.LocationOfImport, StartPageViewModel.ImportMode, StartPageViewModel.ServerUrl, activeProjectInfos));
                    RaisePropertyChanged("NewTmCreationPageViewModel");
                }
                CurrentPage = Page.NewTmCreation;
                return;
            }
            // The file list is built for the memory settings chosen so far.
            BatchImportWizardTmHelper tmHelper;
            if (StartPageViewModel.ImportMode == ImportMode.ImportIntoSelected)
            {
                tmHelper = new BatchImportWizardTmHelper(selectedTm, null, ImportMode.ImportIntoSelected, null, null);
            }
            else
            {
                BatchImportWizardNewTmCreationPageModel tmModel = NewTmCreationPageViewModel.Model;
                // Delimited text files name no languages: a memory per file takes the languages chosen on the new memory page.
                tmHelper = new BatchImportWizardTmHelper(selectedTm, tmModel, StartPageViewModel.ImportMode,
                    tmModel.SourceLanguageModel.SelectedLangItem.ShortName, tmModel.TargetLanguageModel.SelectedLangItem.ShortName);
            }
            TMFilesListViewModel.SetModel(new ImportTMFilesListModel(fileNames, tmHelper));
            CurrentPage = Page.TMFilesList;
        }

        public void GoBack()
        {
            if (CurrentPage == Page.TMFilesList && StartPageViewModel.ImportMode != ImportMode.ImportIntoSelected)
            {
                CurrentPage = Page.NewTmCreation;
            }
            else
            {
                CurrentPage = Page.Start;
            }
        }

        /// <summary>The file list tells when an item's warnings or errors change, so the finish button follows.</summary>
        public void RefreshCanFinish()
        {
            RaisePropertyChanged("CanFinish");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
