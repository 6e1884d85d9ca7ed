/*
 * Drives the restore page of the wizard. Picking a backup file makes the page extract its contents
 * into BackupInfo. The restore command compares that content with the locally registered projects,
 * memories, term bases, corpora, muses, light resources and options to build a conflict list.
 * Default choices favour the backup unless the local copy is newer, earlier choices are reapplied
 * by item Id, and the confirmed choices are stored before restoring. Restoring waits until no
 * running-client lock exists, then navigates to a progress page and starts the restore there. File
 * watchers reload three settings files and refresh Locations until leaving the page disposes them
 * and saves the page state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Threading;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Restore;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Controls.Application.GlobalSettings;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;
using LightResourcePath = RentaZo.Controls.ResFx.LightResourcePath;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.ClientBackup.Wizard.Restore
{
  internal class RestoreViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
  {
    /// <summary>
    /// Pairs each watcher with the exact delegate attached to it so that NavigatedFrom can detach
    /// it. Null means no watchers are active, and NavigatedTo uses that to decide whether to create
    /// them.
    /// </summary>
    private List<(FileSystemWatcher watcher, FileSystemEventHandler handler)> fileWatchers;

    private RestoreLocations locations = new();
    /// <summary>
    /// Replaced with a fresh instance whenever a watched settings file changes, which raises a
    /// change notification for bindings.
    /// </summary>
    public RestoreLocations Locations { get => locations; private set => Set(ref locations, value); }

    private string backupFilePath;
    /// <summary>
    /// Setting this through the property raises a notification that OnPropertyChanged handles by
    /// extracting BackupInfo.
    /// </summary>
    public string BackupFilePath { get => backupFilePath; set => Set(ref backupFilePath, value); }

    private ClientBackup.Logic.Common.Models.BackupInfo backupInfo;
    public ClientBackup.Logic.Common.Models.BackupInfo BackupInfo { get => backupInfo; set => Set(ref backupInfo, value); }

    /// <summary>
    /// Per-item choices keyed by ConflictingItemPair.Id. It stays null until it is restored from
    /// settings or confirmed in the conflicts dialog.
    /// </summary>
    private Dictionary<Guid, ConflictResolution> resolvedConflicts;

    private readonly Context<IRestoreContext> context = new();
    public Context<IRestoreContext> Context => context;

    private readonly PageCategory pageCategory = PageCategory.Restore;
    public PageCategory PageCategory => pageCategory;

    public RelayCommand BrowseCommand { get; }
    public RelayCommand<bool> RestoreCommand { get; }
    public RelayCommand ProjectDetailsCommand { get; }
    public RelayCommand TMDetailsCommand { get; }
    public RelayCommand TBDetailsCommand { get; }
    public RelayCommand CorporaDetailsCommand { get; }
    public RelayCommand MusesDetailsCommand { get; }
    public RelayCommand LightResourcesDetailsCommand { get; }
    public RelayCommand OptionsDetailsCommand { get; }

    public RestoreViewModel(RestoreSettings settings)
    {
      PropertyChanged += OnPropertyChanged;

      if (settings != null)
      {
        // Assigning the field rather than the property skips OnPropertyChanged, so the file is not
        // re-extracted and the BackupInfo carried by the settings is used instead.
        backupFilePath = settings.BackupFilePath;
        BackupInfo = settings.BackupInfo;
        resolvedConflicts = settings.ResolvedConflicts;
      }

      BrowseCommand = new(Browse);
      // The command is enabled only when a backup has been read and reports content, so a null
      // BackupInfo disables it. Its bool argument says whether conflicts are checked before
      // restoring.
      RestoreCommand = new(Restore, _ => BackupInfo is { HasContent: true, });
      ProjectDetailsCommand = new(ProjectDetails);
      TMDetailsCommand = new(TMDetails);
      TBDetailsCommand = new(TBDetails);
      CorporaDetailsCommand = new(CorporaDetails);
      MusesDetailsCommand = new(MusesDetails);
      LightResourcesDetailsCommand = new(LightResourcesDetails);
      OptionsDetailsCommand = new(OptionsDetails);

      // Watching starts at construction, so NavigatedTo only recreates watchers after
      // NavigatedFrom has disposed them.
      InitFileWatchers();
    }

    private void InitFileWatchers()
    {
      // Each entry pairs a watched settings file with the reload call that refreshes its in-memory
      // copy.
      var userSettingsWatcher = (path: UserApplicationData.ConfigPath, handler: new Action(() =>
      {
        UserApplicationData.Reload();
      }));
      var appPreferencesWatcher = (path: AppPreferencesReader.FilePathAppPreferences, handler: new Action(() =>
      {
        AppPreferences.Reload();
      }));
      var lightResourcesWatcher = (path: LightResourcePath.FilePathLRP, handler: new Action(() =>
      {
        LightResourcePath.Reload();
      }));

      List<(string path, Action handler)> watchers = new()
      {
        userSettingsWatcher,
        appPreferencesWatcher,
        lightResourcesWatcher,
      };

      fileWatchers = watchers.Select(item =>
      {
        // The watcher watches the containing directory and filters by file name, so only events
        // for that one file are raised.
        var fileSystemWatcher = new FileSystemWatcher(Path.GetDirectoryName(item.path), Path.GetFileName(item.path));
        // This wide filter lets almost any change to the file, including attribute, size or
        // access-time updates, raise Changed.
        fileSystemWatcher.NotifyFilter = NotifyFilters.FileName
                                       | NotifyFilters.DirectoryName
                                       | NotifyFilters.Attributes
                                       | NotifyFilters.Size
                                       | NotifyFilters.LastWrite
                                       | NotifyFilters.LastAccess
                                       | NotifyFilters.CreationTime
                                       | NotifyFilters.Security
        ;
        fileSystemWatcher.EnableRaisingEvents = true;

        // Only Changed is subscribed, so creating, deleting or renaming the file triggers no
        // reload.
        FileSystemEventHandler handler = (s, e) =>
        {
          item.handler();
          // The reload runs first, so the new RestoreLocations is built after the settings have
          // been refreshed.
          Locations = new RestoreLocations();
        };
        fileSystemWatcher.Changed += handler;

        return (fileSystemWatcher, handler);
      }).ToList();
    }

    /// <summary>
    /// Each details command turns one backup collection into display names and passes them to the
    /// same dialog. Options are listed by file name instead.
    /// </summary>
    private async void ProjectDetails()
    {
      await ShowDetailsDialog(BackupInfo.Projects.Select(x => x.ProjectInfo.CoreInfo.Name));
    }

    private async void TMDetails()
    {
      await ShowDetailsDialog(BackupInfo.TranslationMemories.Select(x => x.ResourceInfo.Name));
    }

    private async void TBDetails()
    {
      await ShowDetailsDialog(BackupInfo.TermBases.Select(x => x.ResourceInfo.Name));
    }

    private async void CorporaDetails()
    {
      await ShowDetailsDialog(BackupInfo.Corpora.Select(x => x.ResourceInfo.Name));
    }

    private async void MusesDetails()
    {
      await ShowDetailsDialog(BackupInfo.Muses.Select(x => x.ResourceInfo.Name));
    }

    private async void LightResourcesDetails()
    {
      await ShowDetailsDialog(BackupInfo.LightResources.Select(x => x.ResourceInfo.Name));
    }

    private async void OptionsDetails()
    {
      await ShowDetailsDialog(BackupInfo.RentaZoOptions.Select(x => x.FileName));
    }

    private async Task ShowDetailsDialog(IEnumerable<string> items)
    {
      await Context.Invoke(c => c.ShowDetailsDialog(items));
    }

    private async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only path changes matter here; other notifications, including the one for BackupInfo, are
      // ignored.
      if (e.PropertyName == nameof(BackupFilePath))
      {
        // An empty or missing path clears BackupInfo, which makes RestoreCommand's enabling
        // condition false.
        if (string.IsNullOrEmpty(BackupFilePath) || !File.Exists(BackupFilePath))
        {
          BackupInfo = null;
          return;
        }

        try
        {
          BackupInfo = new BackupInfoExtractor(BackupFilePath).Extract();
        }
        catch
        {
          // Any exception from extraction shows this error, and then clearing BackupFilePath
          // re-enters this handler. That second pass takes the empty-path branch and sets
          // BackupInfo to null.
          await Context.Invoke(c => c.ShowErrorDialog("Could not read backup file", "Could not read this backup file’s content. The file might be corrupted."));
          BackupFilePath = null;
        }
      }
    }

    private async void Browse()
    {
      string filePath = null;
      // The dialog writes the chosen path into filePath through the out parameter, and its bool
      // result says whether a file was picked.
      var backupIsSelected = await Context.Invoke<bool>(c => c.ShowOpenBackUpFileDialog(out filePath));
      // Cancelling the dialog leaves the current file and BackupInfo unchanged.
      if (!backupIsSelected)
        return;

      // This assignment triggers OnPropertyChanged, which reads the selected backup.
      BackupFilePath = filePath;
    }

    private async void Restore(bool checkConflicts)
    {
      // When checkConflicts is false, the stored resolvedConflicts is passed on as it is, and it
      // may be null.
      if (checkConflicts)
      {
        var conflicts = CollectConflicts();
        if (conflicts.Any())
        {
          // A null result means the dialog was cancelled, so nothing is restored and the earlier
          // choices are kept.
          var updatedConflictResolutions = await ShowConflictsDialog(conflicts);
          if (updatedConflictResolutions == null)
            return;

          // Stored so that a restore that skips checking, or the settings saved in NavigatedFrom,
          // reuse these choices.
          resolvedConflicts = updatedConflictResolutions;
        }
      }

      await TryRestore(resolvedConflicts);
    }

    /// <summary>
    /// Builds one pair for each backup item whose Id also exists locally, in a fixed order:
    /// options, projects, memories, term bases, corpora, muses, light resources.
    /// </summary>
    private IReadOnlyCollection<ConflictingItemPair> CollectConflicts()
    {
      var conflicts = new List<ConflictingItemPair>();

      CollectRentaZoOptionConflict(conflicts);
      CollectProjectConflicts(conflicts);
      CollectTMConflicts(conflicts);
      CollectTBConflicts(conflicts);
      CollectCorpusConflicts(conflicts);
      CollectMuseConflicts(conflicts);
      CollectLightResourceConflicts(conflicts);

      // We already chose a conflict resolution and coming back from the conflict window
      if (resolvedConflicts != null)
      {
        foreach (var conflict in conflicts)
        {
          // Items with no stored resolution, or with a value other than the two handled here, keep
          // the default selection their collector computed.
          if (resolvedConflicts.TryGetValue(conflict.Id, out var resolution))
          {
            if (resolution == ConflictResolution.UseBackupFile)
              conflict.Selection = ConflictingItemSelection.BackUpFile;
            else if (resolution == ConflictResolution.UseRentaZo)
              conflict.Selection = ConflictingItemSelection.RentaZo;
          }
        }
      }

      return conflicts;
    }

    /// <summary>
    /// Options are not matched against a local counterpart. A single pair with the built-in Id is
    /// added whenever the backup contains any options, and the backup is preselected.
    /// </summary>
    private void CollectRentaZoOptionConflict(List<ConflictingItemPair> conflicts)
    {
      if (!BackupInfo.RentaZoOptions.Any())
        return;

      var item = new ConflictingItemPair
      {
        Id = RentaZoOption.BuiltInGuid,
        BackupItem = new ConflictingItem("Options in the backup file", null),
        RentaZoItem = new ConflictingItem("Current rentaZo options", null),
        ItemType = ConflictingItemType.RentaZoOptions,
        Selection = ConflictingItemSelection.BackUpFile,
      };

      conflicts.Add(item);
    }

    private void CollectProjectConflicts(List<ConflictingItemPair> conflicts)
    {
      var localProjects = new ProjectRegistry().GetAllProjects();
      foreach (var backedUpProject in BackupInfo.Projects)
      {
        var projectGuid = backedUpProject.ProjectInfo.CoreInfo.ID;
        // A backed-up project conflicts only with the first local project that has the same ID;
        // unmatched projects produce no pair.
        var localProject = localProjects.FirstOrDefault(p => p.CoreInfo.ID == projectGuid);
        if (localProject != null)
        {
          // Both sides are compared by last access time converted to local time.
          var backedUpModificationTime = backedUpProject.ProjectInfo.LastAccess.AsLocalDateTime();
          var localModificationTime = localProject.LastAccess.AsLocalDateTime();

          // Ties go to the backup. For example, backup 10:00 against local 10:00 selects
          // BackUpFile, while backup 09:30 against local 10:00 selects RentaZo.
          var conflict = new ConflictingItemPair
          {
            Id = projectGuid,
            BackupItem = new ConflictingItem(backedUpProject.ProjectInfo.CoreInfo.Name, backedUpModificationTime),
            RentaZoItem = new ConflictingItem(localProject.CoreInfo.Name, localModificationTime),
            ItemType = ConflictingItemType.Projects,
            Selection = backedUpModificationTime >= localModificationTime
                ? ConflictingItemSelection.BackUpFile
                : ConflictingItemSelection.RentaZo,
          };

          conflicts.Add(conflict);
        }
      }
    }

    /// <summary>
    /// Works like the project collector but matches by resource Guid and compares LastModified.
    /// Reading Value requires the backup's LastModified to be set for every matched memory.
    /// </summary>
    private void CollectTMConflicts(List<ConflictingItemPair> conflicts)
    {
      var localTMs = new TranslationMemoryRegistry().GetAllTranslationMemories();
      foreach (var backedUpTM in BackupInfo.TranslationMemories)
      {
        var tmGuid = backedUpTM.ResourceInfo.Guid;
        var localTM = localTMs.FirstOrDefault(x => x.Guid == tmGuid);
        if (localTM != null)
        {
          var backedUpModificationTime = backedUpTM.LastModified!.Value;
          var localModificationTime = localTM.LastModified;

          var conflict = new ConflictingItemPair
          {
            Id = tmGuid,
            BackupItem = new ConflictingItem(backedUpTM.ResourceInfo.Name, backedUpModificationTime),
            RentaZoItem = new ConflictingItem(localTM.Name, localModificationTime),
            ItemType = ConflictingItemType.TranslationMemories,
            Selection = backedUpModificationTime >= localModificationTime
                ? ConflictingItemSelection.BackUpFile
                : ConflictingItemSelection.RentaZo,
          };

          conflicts.Add(conflict);
        }
      }
    }

    /// <summary>
    /// Mirrors CollectTMConflicts for term bases, with the same rule that ties favour the backup.
    /// </summary>
    private void CollectTBConflicts(List<ConflictingItemPair> conflicts)
    {
      var localTBs = new TermBaseRegistry().GetAllTermBases();
      foreach (var backedUpTB in BackupInfo.TermBases)
      {
        var tbGuid = backedUpTB.ResourceInfo.Guid;
        var localTB = localTBs.FirstOrDefault(x => x.Guid == tbGuid);
        if (localTB != null)
        {
          var backedUpModificationTime = backedUpTB.LastModified!.Value;
          var localModificationTime = localTB.LastModified;

          var conflict = new ConflictingItemPair
          {
            Id = tbGuid,
            BackupItem = new ConflictingItem(backedUpTB.ResourceInfo.Name, backedUpModificationTime),
            RentaZoItem = new ConflictingItem(localTB.Name, localModificationTime),
            ItemType = ConflictingItemType.TermBases,
            Selection = backedUpModificationTime >= localModificationTime
              ? ConflictingItemSelection.BackUpFile
              : ConflictingItemSelection.RentaZo,
          };

          conflicts.Add(conflict);
        }
      }
    }

    /// <summary>
    /// Mirrors the memory collector for corpora, and the resulting pairs are tagged as LiveDocs.
    /// </summary>
    private void CollectCorpusConflicts(List<ConflictingItemPair> conflicts)
    {
      var localCorpora = new CorpusRegistry().GetAllCorpusInfos();
      foreach (var backedUpCorpus in BackupInfo.Corpora)
      {
        var corpusGuid = backedUpCorpus.ResourceInfo.Guid;
        var localLiveDoc = localCorpora.FirstOrDefault(x => x.Guid == corpusGuid);
        if (localLiveDoc != null)
        {
          var backedUpModificationTime = backedUpCorpus.LastModified!.Value;
          var localModificationTime = localLiveDoc.LastModified;

          var conflict = new ConflictingItemPair
          {
            Id = corpusGuid,
            BackupItem = new ConflictingItem(backedUpCorpus.ResourceInfo.Name, backedUpModificationTime),
            RentaZoItem = new ConflictingItem(localLiveDoc.Name, localModificationTime),
            ItemType = ConflictingItemType.LiveDocs,
            Selection = backedUpModificationTime >= localModificationTime
              ? ConflictingItemSelection.BackUpFile
              : ConflictingItemSelection.RentaZo,
          };

          conflicts.Add(conflict);
        }
      }
    }

    /// <summary>
    /// Muses carry no timestamps here, so every match is preselected to the backup copy.
    /// </summary>
    private void CollectMuseConflicts(List<ConflictingItemPair> conflicts)
    {
      var localMuses = new MuseRegistry().GetAllMuses();
      foreach (var backedUpMuse in BackupInfo.Muses)
      {
        var museGuid = backedUpMuse.ResourceInfo.Guid;
        var localMuse = localMuses.FirstOrDefault(x => x.Guid == museGuid);
        if (localMuse != null)
        {
          var conflict = new ConflictingItemPair
          {
            Id = museGuid,
            BackupItem = new ConflictingItem(backedUpMuse.ResourceInfo.Name, null),
            RentaZoItem = new ConflictingItem(localMuse.Name, null),
            ItemType = ConflictingItemType.Muses,
            Selection = ConflictingItemSelection.BackUpFile,
          };

          conflicts.Add(conflict);
        }
      }
    }

    /// <summary>
    /// Light resources are matched by ResourceInfo.Guid on both sides and, having no timestamps,
    /// always default to the backup copy.
    /// </summary>
    private void CollectLightResourceConflicts(List<ConflictingItemPair> conflicts)
    {
      var localLightResources = new LightResourceRegistry().GetAllLightResources();
      foreach (var backedUpLightResource in BackupInfo.LightResources)
      {
        var resGuid = backedUpLightResource.ResourceInfo.Guid;
        var localLightResource = localLightResources.FirstOrDefault(x => x.ResourceInfo.Guid == resGuid);
        if (localLightResource != null)
        {
          var conflict = new ConflictingItemPair
          {
            Id = resGuid,
            BackupItem = new ConflictingItem(backedUpLightResource.ResourceInfo.Name, null),
            RentaZoItem = new ConflictingItem(localLightResource.ResourceInfo.Name, null),
            ItemType = ConflictingItemType.LightResources,
            Selection = ConflictingItemSelection.BackUpFile,
          };

          conflicts.Add(conflict);
        }
      }
    }

    /// <summary>
    /// The parameter shadows the field of the same name, and Restore passes that field in.
    /// </summary>
    private async Task TryRestore(Dictionary<Guid, ConflictResolution> resolvedConflicts)
    {
      // The lock is checked again after each confirmation, so the loop continues until the lock is
      // gone; a false answer abandons the restore.
      while (NamedSystemLock.ExistsWithName(AppMutexNames.RentaZoClientRunning))
      {
        var result = await Context.Invoke(c => c.ShowRentaZoIsRunningDialog());
        if (!result)
        {
          return;
        }
      }

      // A null resolution map becomes an empty one, so the progress page always receives a
      // dictionary.
      var settings = new RestoreSettings
      {
        BackupFilePath = BackupFilePath,
        BackupInfo = BackupInfo,
        ResolvedConflicts = resolvedConflicts ?? new(),
      };
      var restoreProgressViewModel = new RestoreProgressViewModel(settings);
      // Navigating calls this page's NavigatedFrom, which disposes the watchers and saves the
      // settings, before the progress page is shown. DoRestore starts only after that.
      NavigationService.Instance.NavigateTo(restoreProgressViewModel);
      await restoreProgressViewModel.DoRestore();
    }

    private async Task<Dictionary<Guid, ConflictResolution>> ShowConflictsDialog(IReadOnlyCollection<ConflictingItemPair> conflicts)
    {
      // The view model is created before the dialog opens so its resolutions can still be read
      // after the dialog closes.
      var viewModel = new RestoreConflictsDialogViewModel(conflicts);

      var result = await Context.Invoke(c => c.ShowRestoreConflictsDialog(viewModel));
      if (!result)
      {
        return null;
      }

      // The choices are returned only when the dialog result is true; otherwise null tells Restore
      // to stop.
      return viewModel.GetResolvedConflicts();
    }

    public void NavigatedTo()
    {
      // This is null only after NavigatedFrom, because the constructor already created watchers,
      // so no second set is made.
      if (fileWatchers == null)
        InitFileWatchers();
    }

    public void NavigatedFrom()
    {
      // When no watchers exist, the fallback empty list makes the loop do nothing.
      foreach (var (watcher, handler) in fileWatchers ?? new())
      {
        // The handlers are detached and the watchers are stopped and disposed; NavigatedTo
        // creates new ones.
        watcher.Changed -= handler;
        watcher.EnableRaisingEvents = false;
        watcher.Dispose();
      }
      fileWatchers = null;

      // Saves the page state in the same three fields that the constructor reads from
      // RestoreSettings.
      MainViewModel.Instance.SaveRestoreSettings(new RestoreSettings
      {
        BackupFilePath = BackupFilePath,
        BackupInfo = BackupInfo,
        ResolvedConflicts = resolvedConflicts ?? new(),
      });
    }
  }
}
