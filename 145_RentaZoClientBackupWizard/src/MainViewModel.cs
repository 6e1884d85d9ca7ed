/*
 * Serves as the wizard's single shell view model: it owns the current page, swaps pages through
 * NavigateTo and mirrors the new page's category into five selection flags. Every Navigate entry
 * point does nothing while IsBusy or preventNavigation is set. Settings that pages save are kept
 * here and handed to the next backup or restore page until they are cleared. A counter lets nested
 * callers share one overlay grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Restore;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Logs;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.ClientBackup.Wizard.Restore;
using RentaZo.ClientBackup.Wizard.Schedule;
using RentaZo.ClientBackup.Wizard.Settings;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard;

internal class MainViewModel : ViewModelBase, INavigable, IMainViewModel
{
    /// <summary>
    /// Built when the type is first used; the constructor reads SettingsStore.Instance.Data, so
    /// settings must be available before anything touches Instance.
    /// </summary>
    internal static IMainViewModel Instance { get; private set; } = new MainViewModel();

    /// <summary>
    /// Forwards to the base IsBusy, which every Navigate method checks first.
    /// </summary>
    bool IMainViewModel.IsBusy {
        get => IsBusy;
        set => IsBusy = value;
    }

    IPageViewModel currentViewModel;
    BackupSettings backupSettings;
    RestoreSettings restoreSettings;
    /// <summary>
    /// True only while NavigateTo updates the selection flags; the Navigate methods return early
    /// while it is set, so a selection change raised by those setters that runs a navigation
    /// command cannot start a nested navigation.
    /// </summary>
    bool preventNavigation;
    ScheduledBackupConfigStore scheduledBackupConfigStore;
    int overlayCounter;

    public int OverlayCounter {
        get => overlayCounter;
        // Set stores the value and raises the change first, then the value is clamped at zero and
        // visibility follows: from 0, one hide gives -1, which is reset to 0 and hides the grid;
        // two shows and one hide leave 1 and the grid visible.
        set {
            Set(ref overlayCounter, value);

            if (overlayCounter < 0) {
                overlayCounter = 0;
            }

            if (overlayCounter == 0) {
                OverlayGridVisible = false;
            }

            if (overlayCounter > 0) {
                OverlayGridVisible = true;
            }

        }
    }
    bool overlayGridVisible;

    public bool OverlayGridVisible {
        get => overlayGridVisible;
        set => Set(ref overlayGridVisible, value);
    }

    /// <summary>
    /// When the setting is on, history older than 30 days is pruned at startup, before any page is
    /// shown.
    /// </summary>
    protected MainViewModel()
    {
        NavigationService.Initialize(this);
        scheduledBackupConfigStore = new();
        historyStore = new HistoryStore();
        if (SettingsStore.Instance.Data.DeleteLogsOlderThan30Days) {
            historyStore.DeletePackagesOlderThan30Days();
        }
            
        NavigateToBackupCommand = new RelayCommand(NavigateToBackup);
        NavigateToRestoreCommand = new RelayCommand(NavigateToRestore);
        NavigateToLogsCommand = new RelayCommand(NavigateToLogs);
        NavigateToScheduleCommand = new RelayCommand(NavigateToSchedule);
        NavigateToSettingsCommand = new RelayCommand(NavigateToSettings);
        HelpCommand = new RelayCommand(ShowHelp);
    }

    public IPageViewModel CurrentViewModel {
        get => currentViewModel;
        private set => Set(ref currentViewModel, value);
    }

    HistoryStore historyStore;
    public IHistoryStore HistoryStore => historyStore;

    bool isBackupPageSelected;

    public bool IsBackupPageSelected {
        get => isBackupPageSelected;
        set => Set(ref isBackupPageSelected, value);
    }

    bool isRestorePageSelected;

    public bool IsRestorePageSelected {
        get => isRestorePageSelected;
        set => Set(ref isRestorePageSelected, value);
    }

    bool isLogsPageSelected;

    public bool IsLogsPageSelected {
        get => isLogsPageSelected;
        set => Set(ref isLogsPageSelected, value);
    }

    bool isSchedulePageSelected;

    public bool IsSchedulePageSelected {
        get => isSchedulePageSelected;
        set => Set(ref isSchedulePageSelected, value);
    }
    
    bool isSettingsPageSelected;

    public bool IsSettingsPageSelected {
        get => isSettingsPageSelected;
        set => Set(ref isSettingsPageSelected, value);
    }

    public RelayCommand NavigateToBackupCommand { get; }
    public RelayCommand NavigateToRestoreCommand { get; }
    public RelayCommand NavigateToLogsCommand { get; }
    public RelayCommand NavigateToScheduleCommand { get; }
    
    public RelayCommand NavigateToSettingsCommand { get; }
    public RelayCommand HelpCommand { get; }

    void ShowHelp() => HelpHelper.ShowHelp("rentazo-backup-wizard.html");

    public void NavigateToBackup()
    {
        // Passes the last saved settings, which are null if none were saved or they were cleared.
        NavigateToBackup(backupSettings);
    }

    /// <summary>
    /// Builds a new backup selection from the GUIDs that match projects in the ProjectRegistry and
    /// empties every other resource list. A null or empty list reopens the page with the saved
    /// settings instead. If GUIDs were given but none match, the page opens with no projects
    /// selected.
    /// </summary>
    public void NavigateToBackup(IEnumerable<System.Guid> projectGuids)
    {
        if (IsBusy || preventNavigation)
        {
            return;
        }

        var selectedProjectGuids = projectGuids?.ToHashSet();
        if (selectedProjectGuids?.Any() == true)
        {
            var projectRegistry = new ProjectRegistry();
            var selectedProjectIds = projectRegistry.GetAllProjects()
                .Where(p => selectedProjectGuids.Contains(p.CoreInfo.ID))
                .Select(p => new BackupItemId(p.CoreInfo.ID, p.CoreInfo.Name))
                .ToHashSet();
            
            backupSettings = new BackupSettings
            {
                SelectedProjects = selectedProjectIds,
                SelectedTranslationMemories = new (),
                SelectedTermBases = new (),
                SelectedCorpora = new (),
                SelectedMuses = new (),
                SelectedLightResources = new ()
            };

            // A name is passed only when exactly one project matched; two GUIDs that match one
            // registry project still give that name.
            var projectName = selectedProjectIds?.Count == 1 ? selectedProjectIds.First().Name : null;
            NavigateToBackup(backupSettings, projectName);
        }
        else
        {
            NavigateToBackup();
        }
    }

    void NavigateToBackup(BackupSettings settings, string selectedProjectName = null)
    {
        if (IsBusy || preventNavigation)
        {
            return;
        }
        System.Windows.Application.Current.MainWindow.Activate();
        NavigateTo(() => new BackupScopeViewModel(settings, selectedProjectName));
    }

    public void NavigateToRestore()
    {
        if (IsBusy || preventNavigation)
        {
            return;
        }
        System.Windows.Application.Current.MainWindow.Activate();
        NavigateTo(() => new RestoreViewModel(restoreSettings));
    }

    void NavigateToLogs()
    {
        if (IsBusy || preventNavigation)
        {
            return;
        }
        NavigateTo(() => new LogsViewModel());
    }

    void NavigateToSettings()
    {
        if (IsBusy || preventNavigation)
        {
            return;
        }
        NavigateTo(() => new SettingsViewModel());
    }

    public void NavigateToSchedule()
    {
        if (IsBusy || preventNavigation)
        {
            return;
        }
        // Both stores are reloaded before the schedule page is built, so it starts from the saved
        // data.
        scheduledBackupConfigStore.Reload();
        historyStore.Reload();
        NavigateTo(() => new ScheduleViewModel());
    }
    
    /// <summary>
    /// Does no busy check itself, so callers that use it directly, such as MainWindow's startup and
    /// event handlers, still navigate. The old page gets NavigatedFrom before the factory runs.
    /// </summary>
    public void NavigateTo(Func<IPageViewModel> createViewModel)
    {
        CurrentViewModel?.NavigatedFrom();
        CurrentViewModel = createViewModel();
        CurrentViewModel?.NavigatedTo();

        try
        {
            preventNavigation = true;
            // At most one flag becomes true; a category outside these five leaves all five false.
            IsBackupPageSelected = CurrentViewModel.PageCategory == PageCategory.Backup;
            IsRestorePageSelected = CurrentViewModel.PageCategory == PageCategory.Restore;
            IsSchedulePageSelected = CurrentViewModel.PageCategory == PageCategory.Schedule;
            IsLogsPageSelected = CurrentViewModel.PageCategory == PageCategory.Logs;
            IsSettingsPageSelected = CurrentViewModel.PageCategory == PageCategory.Settings;
        }
        finally
        {
            preventNavigation = false;
        }
    }

    /// <summary>
    /// The next NavigateToBackup or NavigateToRestore opens with what pages store here; the Clear
    /// methods reset it to null.
    /// </summary>
    public void SaveBackupSettings(BackupSettings backupSettings)
    {
        this.backupSettings = backupSettings;
    }
    public void SaveRestoreSettings(RestoreSettings restoreSettings)
    {
        this.restoreSettings = restoreSettings;
    }

    public void ClearBackupSettings()
    {
        backupSettings = null;
    }

    public void ClearRestoreSettings()
    {
        restoreSettings = null;
    }

    public IScheduledBackupConfigStore GetScheduledBackupConfigStore()
    {
        return scheduledBackupConfigStore;
    }

    /// <summary>
    /// Each show should be matched by one hide; extra hides are absorbed by the clamp at zero.
    /// </summary>
    public void ShowOverlayGrid() => OverlayCounter++;

    public void HideOverlayGrid() => OverlayCounter--;

}
