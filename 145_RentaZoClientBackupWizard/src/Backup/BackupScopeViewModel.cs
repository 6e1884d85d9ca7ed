/*
 * Drives the backup scope page of the wizard. It holds six scopes (projects, translation memories,
 * term bases, corpora, light resources and muses), the target file path and the options flag.
 * Dialog requests go through Context to the view that registered itself. A backup runs by checking
 * that RentaZo is not running, building BackupSettings from the scopes, navigating to the progress
 * page and awaiting DoBackup. Leaving the page stores the current settings through MainViewModel.
 * The BackUp command is enabled only when a path is set and at least one item or the options flag
 * is selected.
 */
#nullable enable

using RentaZo.ClientBackup.Configuration;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;
using RentaZo.ClientBackup.Wizard.Backup.Customize;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.ClientBackup.Wizard.Schedule;
using RentaZo.Controls.WPF.Common;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace RentaZo.ClientBackup.Wizard.Backup
{
    internal class BackupScopeViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
    {
        /// <summary>
        /// Bridge to the view. It is filled when the view calls Context.Initialize, and every
        /// dialog request here goes through it.
        /// </summary>
        private readonly Common.Context<IBackupScopeContext> context = new Common.Context<IBackupScopeContext>();
        private string? backupFilePath;
        /// <summary>
        /// Set while a backup is awaited so that a second BackUp execution returns at once.
        /// </summary>
        private bool backUpCommandIsExecuting;
        private bool backUpRentaZoOptions;
        /// <summary>
        /// Base name without extension, fixed at construction and used by GetInitialBackupFilePath
        /// when no path is set.
        /// </summary>
        private readonly string defaultBackupName;

        public BackupScopeViewModel(BackupSettings backupSettings, string? selectedProjectName = null)
        {
            ProjectScope = new ProjectScope(new ProjectRegistry(), new LightResourceRegistry(), backupSettings);
            TranslationMemoryScope = new TranslationMemoryScope(new TranslationMemoryRegistry(), ProjectScope, backupSettings);
            TermBaseScope = new TermBaseScope(new TermBaseRegistry(), ProjectScope, backupSettings);
            CorpusScope = new CorpusScope(new CorpusRegistry(), ProjectScope, backupSettings);
            LightResourceScope = new LightResourceScope(new LightResourceRegistry(), ProjectScope, backupSettings);
            MuseScope = new MuseScope(new MuseRegistry(), ProjectScope, backupSettings);
            // The default name carries today's date, e.g. "Alpha 2024-05-01" or "rentaZo backup
            // 2024-05-01".
            if (!string.IsNullOrWhiteSpace(selectedProjectName))
                this.defaultBackupName = string.Format("{0} {1:yyyy-MM-dd}", selectedProjectName, DateTime.Now);
            else
                this.defaultBackupName = string.Format("rentaZo backup {0:yyyy-MM-dd}", DateTime.Now);
            // Initialize runs before the commands are assigned, so any setter it triggers sees
            // BackUpCommand still null.
            Initialize(backupSettings);
            BrowseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(Browse);
            // CanExecute is re-queried by the path and options setters and by scope
            // SelectedItemsCount changes.
            BackUpCommand = new GalaSoft.MvvmLight.Command.RelayCommand(BackUp, () => !string.IsNullOrEmpty(BackupFilePath) && HasContentToBackUp);
            CreateScheduleCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CreateSchedule);
            CustomizeProjectsCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CustomizeProjects);
            CustomizeTranslationMemoriesCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CustomizeTranslationMemories);
            CustomizeTermBasesCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CustomizeTermBases);
            CustomizeCorporaCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CustomizeCorpora);
            CustomizeMusesCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CustomizeMuses);
            CustomizeLightResourcesCommand = new GalaSoft.MvvmLight.Command.RelayCommand(CustomizeLightResources);
            ChangeReferenceResourcesCommand = new GalaSoft.MvvmLight.Command.RelayCommand(BackUpReferenceResources);

            // Subscribing only after BackUpCommand exists matters because OnScopePropertyChanged
            // calls it without a null check.
            this.ProjectScope.PropertyChanged += OnScopePropertyChanged;
            this.TranslationMemoryScope.PropertyChanged += OnScopePropertyChanged;
            this.TermBaseScope.PropertyChanged += OnScopePropertyChanged;
            this.CorpusScope.PropertyChanged += OnScopePropertyChanged;
            this.LightResourceScope.PropertyChanged += OnScopePropertyChanged;
            this.MuseScope.PropertyChanged += OnScopePropertyChanged;
        }

        public Common.Context<IBackupScopeContext> Context
        {
            get
            {
                return this.context;
            }
        }

        public PageCategory PageCategory
        {
            get
            {
                return PageCategory.Backup;
            }
        }

        public ProjectScope ProjectScope { get; }
        public TranslationMemoryScope TranslationMemoryScope { get; }
        public TermBaseScope TermBaseScope { get; }
        public CorpusScope CorpusScope { get; }
        public LightResourceScope LightResourceScope { get; }
        public MuseScope MuseScope { get; }

        public bool BackUpRentaZoOptions
        {
            get => this.backUpRentaZoOptions;
            set
            {
                // The null-conditional call covers the constructor phase, when Initialize sets
                // this property before BackUpCommand is assigned.
                if (this.Set(ref this.backUpRentaZoOptions, value))
                    this.BackUpCommand?.RaiseCanExecuteChanged();
            }
        }

        public string? BackupFilePath
        {
            get
            {
                return this.backupFilePath;
            }
            set
            {
                if (this.Set(ref this.backupFilePath, value))
                    this.BackUpCommand?.RaiseCanExecuteChanged();
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand BrowseCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand BackUpCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand CreateScheduleCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand CustomizeProjectsCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand CustomizeTranslationMemoriesCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand CustomizeTermBasesCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand CustomizeCorporaCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand CustomizeMusesCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand CustomizeLightResourcesCommand { get; }
        public GalaSoft.MvvmLight.Command.RelayCommand ChangeReferenceResourcesCommand { get; }

        private bool HasContentToBackUp
        {
            get
            {
                // The selected counts of the six scopes are added up. For example, 0+2+0+0+0+0 = 2
                // enables backup, while all zeros enable it only if BackUpRentaZoOptions is true.
                return new[]
                    {
                    ProjectScope.SelectedItemsCount,
                    TranslationMemoryScope.SelectedItemsCount,
                    TermBaseScope.SelectedItemsCount,
                    CorpusScope.SelectedItemsCount,
                    LightResourceScope.SelectedItemsCount,
                    MuseScope.SelectedItemsCount,
                }.Sum() > 0
                || BackUpRentaZoOptions;
            }
        }

        private void OnScopePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof yields the plain string "SelectedItemsCount", so this one test matches that
            // property on every subscribed scope, not just ProjectScope.
            if (e.PropertyName == nameof(ProjectScope.SelectedItemsCount))
            {
                this.BackUpCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Builds a starting path. It uses the current path if set, else the default name in the
        /// saved backup folder, else the default name in the Personal folder. When initForDefault
        /// is true, the result is also made unique on disk.
        /// </summary>
        private string GetInitialBackupFilePath(bool initForDefault = false)
        {
            string fileName = this.backupFilePath;

            if (string.IsNullOrWhiteSpace(fileName))
            {
                if (!string.IsNullOrWhiteSpace(BackupWizardPreferencesStore.Instance.Data.BackupFolderPath))
                {
                    fileName = System.IO.Path.Combine(BackupWizardPreferencesStore.Instance.Data.BackupFolderPath, this.defaultBackupName + ".mqbk");
                }
                else
                    fileName = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), this.defaultBackupName + ".mqbk");
            }

            // For a browse (initForDefault false), a path whose folder no longer exists falls back
            // to the Personal folder. For a default (initForDefault true), a path longer than 260
            // characters falls back there instead, keeping the file name.
            if ((!Directory.Exists(System.IO.Path.GetDirectoryName(fileName)) && !initForDefault) || (fileName.Length > 260 && initForDefault))
            {
                fileName = System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), System.IO.Path.GetFileName(fileName));
            }

            if (!initForDefault)
                return fileName;

            // The base name is taken once, so suffixes do not stack. "Alpha.mqbk" becomes
            // "Alpha_1.mqbk", then "Alpha_2.mqbk", until a name is free.
            var fileNameNoExtension = Path.GetFileNameWithoutExtension(fileName);
            var index = 1;
            while (File.Exists(fileName))
            {
                fileName = Path.Combine(System.IO.Path.GetDirectoryName(fileName), $"{fileNameNoExtension}_{index++}.mqbk");
            }
            return fileName;
        }

        private async void Browse()
        {
            // The dialog is seeded without the uniqueness step, so an existing file can be chosen
            // and overwritten.
            var initialFilePath = GetInitialBackupFilePath();
            string? filePath = null;
            do
            {
                // Cancelling returns at once and leaves BackupFilePath and the saved folder
                // unchanged.
                var dialogResult = await this.Context.Invoke((IBackupScopeContext c) => c.ShowSaveBackupFileDialog(initialFilePath, out filePath));
                if (!dialogResult)
                    return;
            } while (filePath?.Length > 260); //this path is used in project back up, we should be careful not to exceed default max limitation

            // The chosen folder is saved as a preference, so the next default path starts there.
            this.BackupFilePath = filePath;
            BackupWizardPreferencesStore.Instance.Data.BackupFolderPath = Path.GetDirectoryName(filePath);
            BackupWizardPreferencesStore.Instance.Save();
        }

        private async void BackUp()
        {
            // async void can be re-entered while the first run awaits. This flag makes a second
            // call a no-op until the finally block clears it.
            if (this.backUpCommandIsExecuting)
                return;

            try
            {
                this.backUpCommandIsExecuting = true;

                await TryBackUp();
            }
            finally
            {
                this.backUpCommandIsExecuting = false;
            }
        }

        private async Task TryBackUp()
        {
            // The check repeats after each prompt. A primary answer checks again, and any other
            // answer abandons the backup before settings are built.
            while (Bridarix.Utils.Threading.NamedSystemLock.ExistsWithName(RentaZo.Common.Application.AppMutexNames.RentaZoClientRunning))
            {
                var dialogResult = await this.Context.Invoke((IBackupScopeContext c) => c.ShowRentaZoIsRunningDialog());
                if (!dialogResult)
                    return;
            }

            BackupSettings backupSettings = CreateBackupSettings();

            // The progress view model is disposed in finally, whether DoBackup completes or
            // throws.
            var backupProgressViewModel = new BackupProgressViewModel(backupSettings);
            try
            {
                NavigationService.Instance.NavigateTo(backupProgressViewModel);
                await backupProgressViewModel.DoBackup();

            }
            finally
            {
                backupProgressViewModel?.Dispose();
            }
        }

        private BackupSettings CreateBackupSettings()
        {
            // A null BackUp value maps to false, so only an explicit true sets the "all" flag. The
            // selected ids are passed in either case.
            BackupSettings backupSettings = new(BackupFilePath)
            {
                BackupAllProjects = this.ProjectScope.BackUp ?? false,
                SelectedProjects = this.ProjectScope.SelectedItemIds,
                BackupAllTranslationMemories = this.TranslationMemoryScope.BackUp ?? false,
                SelectedTranslationMemories = this.TranslationMemoryScope.SelectedItemIds,
                BackupAllTermBases = this.TermBaseScope.BackUp ?? false,
                SelectedTermBases = this.TermBaseScope.SelectedItemIds,
                BackupAllCorpora = this.CorpusScope.BackUp ?? false,
                SelectedCorpora = this.CorpusScope.SelectedItemIds,
                BackupAllLightResources = this.LightResourceScope.BackUp ?? false,
                SelectedLightResources = this.LightResourceScope.SelectedItemIds,
                BackupAllMuses = this.MuseScope.BackUp ?? false,
                SelectedMuses = this.MuseScope.SelectedItemIds,
                BackUpRentaZoOptions = this.BackUpRentaZoOptions
            };
            return backupSettings;
        }

        private async void CreateSchedule()
        {
            // The schedule dialog starts from a snapshot of the current page selections.
            AddScheduleDialogViewModel viewModel = new(null);
            viewModel.InitializeSettings(this.CreateBackupSettings());
            await this.Context.Invoke((IBackupScopeContext c) => c.ShowAddScheduleDialog(viewModel, AddScheduleDialogClosedByPrimary));
        }
        private void AddScheduleDialogClosedByPrimary(AddScheduleDialogViewModel obj)
        {
            var scheduleItem = obj.GetScheduledBackupItem();
            // Runs only when the schedule dialog is closed with its primary button. The item is
            // converted and passed to EditOrAdd.
            MainViewModel.Instance.GetScheduledBackupConfigStore().EditOrAdd(ScheduledBackupConfigConverter.ToData(scheduleItem), true);
        }


        private void Initialize(BackupSettings? backupSettings)
        {
            this.BackupFilePath = backupSettings?.BackupFilePath;
            // A stored path over 260 characters is discarded rather than shortened, leaving the
            // user to pick a new one.
            if (this.BackupFilePath?.Length > 260) //this path is used in project back up, we should be careful not to exceed default max limitation
                this.BackupFilePath = null;
            // A default path is generated only when a backup folder preference exists. Otherwise
            // the path stays null and BackUp stays disabled until Browse is used.
            if (this.BackupFilePath == null && !string.IsNullOrWhiteSpace(BackupWizardPreferencesStore.Instance.Data.BackupFolderPath))
            {
                this.BackupFilePath = GetInitialBackupFilePath(true);
            }
            this.ProjectScope.Initialize();
            this.TranslationMemoryScope.Initialize();
            this.TermBaseScope.Initialize();
            this.CorpusScope.Initialize();
            this.LightResourceScope.Initialize();
            this.MuseScope.Initialize();

            // With no backupSettings, the options backup defaults to on.
            this.BackUpRentaZoOptions = backupSettings?.BackUpRentaZoOptions ?? true;
        }

        private Task ShowCustomizeDialog<TScope>(CustomizeViewModel<TScope> viewModel)
            where TScope : IScope<ScopeItem>
        {
            // Wraps the generic view call so each Customize method only builds its scope-specific
            // view model.
            return this.Context.Invoke((IBackupScopeContext c) => c.ShowCustomizeDialog<TScope>(viewModel));
        }

        private async void CustomizeProjects()
        {
            var viewModel = new CustomizeProjectsViewModel(ProjectScope);
            await this.ShowCustomizeDialog(viewModel);
        }

        private async void CustomizeTranslationMemories()
        {
            var viewModel = new CustomizeTranslationMemoriesViewModel(TranslationMemoryScope);
            await this.ShowCustomizeDialog(viewModel);
        }

        private async void CustomizeTermBases()
        {
            var viewModel = new CustomizeTermBasesViewModel(TermBaseScope);
            await this.ShowCustomizeDialog(viewModel);
        }

        private async void CustomizeCorpora()
        {
            var viewModel = new CustomizeCorporaViewModel(CorpusScope);
            await this.ShowCustomizeDialog(viewModel);
        }

        private async void CustomizeMuses()
        {
            var viewModel = new CustomizeMusesViewModel(MuseScope);
            await this.ShowCustomizeDialog(viewModel);
        }

        private async void CustomizeLightResources()
        {
            var viewModel = new CustomizeLightResourcesViewModel(LightResourceScope);
            await this.ShowCustomizeDialog(viewModel);
        }

        private async void BackUpReferenceResources()
        {
            // The reference-resources dialog works on ProjectScope, the same scope the project
            // customize dialog uses.
            var viewModel = new BackupReferenceResourcesDialogViewModel(this.ProjectScope);
            await Context.Invoke((IBackupScopeContext c) => c.ShowBackUpReferenceResourcesDialog(viewModel));
        }

        public void NavigatedTo()
        {
        }

        public void NavigatedFrom()
        {
            // The current selections are stored when leaving the page.
            // BackupSuccessfulViewModel.NavigatedTo clears them once a backup has finished.
            MainViewModel.Instance.SaveBackupSettings(CreateBackupSettings());
        }

    }
}
