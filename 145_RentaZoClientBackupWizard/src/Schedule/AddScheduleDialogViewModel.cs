/*
 * Holds the state of the add/edit schedule dialog: name, target folder, recurrence, start day,
 * time, retention and six resource scopes. The name is validated on every set. IsPrimaryEnabled
 * depends on name, path and scope state, so each setter that affects it raises its change, and
 * scope BackUp changes are forwarded through Scope_PropertyChanged. Commands call into Context,
 * which the dialog sets before showing, to browse for a folder or open customize dialogs.
 * GetScheduledBackupItem turns the current values into a new item or updates the edited item in
 * place.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Schedule;
using RentaZo.ClientBackup.Wizard.Backup;
using RentaZo.ClientBackup.Wizard.Backup.BackupScopes;
using RentaZo.ClientBackup.Wizard.Backup.Customize;
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
  internal class AddScheduleDialogViewModel : Controls.WPF.Common.ViewModelBase
  {
    private string name;
    private string nameError;
    private string backupPath;
    private DateTime selectedTime;
    private Recurrence selectedRunsItem;
    /// <summary>
    /// Defaults to the first day of the month; selectedStartDayOfWeek defaults to Sunday, the zero
    /// value of DayOfWeek.
    /// </summary>
    private int selectedStartDayOfMonth = 1;
    private DayOfWeek selectedStartDayOfWeek;
    private bool keepBackUps;
    private int numberOfBackUps = 1;

    /// <summary>
    /// The characters Windows does not allow in file names; a name containing any of them is
    /// rejected.
    /// </summary>
    private readonly char[] errorChars = new char[] { '\\', '/', ':', '?', '"', '*', '<', '>', '|' };
    
    /// <summary>
    /// Context
    /// </summary>
    public IAddScheduleDialogContext Context;

    public string Name
    {
      get => name;
      set
      {
        // A null name counts as empty. Checks run in order and only the first failure is reported:
        // invalid characters, then a name already used (the store receives the edited item's Id,
        // or null for a new item), then more than 100 characters. For example, "a/b" reports
        // InvalidChars even if that name is also taken.
        var containsErrorChar = (value ?? string.Empty).IndexOfAny(errorChars) >= 0;
        if (containsErrorChar)
        {
          NameError = RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.ScheduleDialog.NameError.InvalidChars", null);
        }
        else if (MainViewModel.Instance.GetScheduledBackupConfigStore().IsBackUpNameUsed(value, BackupItem?.Id))
        {
          NameError = RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.ScheduleDialog.NameError.AlreadyExists", null);
        }
        else if (value?.Length > 100)
        {
          NameError = RentaZoResourceManager.Instance.GetTrickyString("BackupWizard.ScheduleDialog.NameError.TooLong", null);
        }
        else
        {
          NameError = null;
        }

        // The error is computed before the value is stored, and IsPrimaryEnabled is re-raised
        // because it depends on both Name and NameError.
        this.Set(ref name, value);
        this.RaisePropertyChanged(nameof(IsPrimaryEnabled));
      }
    }

    public string NameError
    {
      get => nameError;
      set => Set(ref nameError, value);
    }

    public string BackUpPath
    {
      get => backupPath;
      set
      {
        Set(ref backupPath, value);
        this.RaisePropertyChanged(nameof(IsPrimaryEnabled));
      }
    }

    public DateTime SelectedTime
    {
      get => selectedTime;
      set => Set(ref selectedTime, value);
    }

    public Recurrence SelectedRunsItem
    {
      get => selectedRunsItem;
      set
      {
        this.Set(ref selectedRunsItem, value);
        this.RaisePropertyChanged(nameof(IsPrimaryEnabled));
      }
    }

    /// <summary>
    /// Always 1 to 31, whatever the month, built as a new list on each read.
    /// </summary>
    public List<int> DayOfMonthItems => Enumerable.Range(1, 31).ToList();

    public int SelectedStartDayOfMonth
    {
      get => selectedStartDayOfMonth;
      set
      {
        this.Set(ref selectedStartDayOfMonth, value);
        this.RaisePropertyChanged(nameof(IsPrimaryEnabled));
      }
    }

    /// <summary>
    /// Listed Monday first, unlike the enum, where Sunday is 0.
    /// </summary>
    public List<DayOfWeek> DayOfWeekItems => new List<DayOfWeek>() {
        DayOfWeek.Monday,
        DayOfWeek.Tuesday,
        DayOfWeek.Wednesday,
        DayOfWeek.Thursday,
        DayOfWeek.Friday,
        DayOfWeek.Saturday,
        DayOfWeek.Sunday,
    };

    public DayOfWeek SelectedStartDayOfWeek
    {
      get => selectedStartDayOfWeek;
      set
      {
        this.Set(ref selectedStartDayOfWeek, value);
        this.RaisePropertyChanged(nameof(IsPrimaryEnabled));
      }
    }
    public bool KeepBackUps
    {
      get => keepBackUps;
      set => this.Set(ref keepBackUps, value);
    }

    public int NumberOfBackUps
    {
      get => numberOfBackUps;
      set
      {
        // Values below 1 are ignored without notification, so decrementing from 1 leaves 1; there
        // is no upper limit.
        if (value < 1)
        {
          return;
        }

        this.Set(ref numberOfBackUps, value);
      }
    }

    /// <summary>
    /// For example, with a valid name and a path set, the button stays disabled only if every scope
    /// is off and options backup is off.
    /// </summary>
    public bool IsPrimaryEnabled => !string.IsNullOrEmpty(Name)
        && string.IsNullOrEmpty(NameError)
        && !string.IsNullOrEmpty(BackUpPath)
        && !IsScopeEmpty;

    /// <summary>
    /// Empty only when all six scopes report BackUp as false and options backup is off.
    /// </summary>
    private bool IsScopeEmpty => this.ProjectScope.BackUp == false
      && this.TranslationMemoryScope.BackUp == false
      && this.TermBaseScope.BackUp == false
      && this.CorpusScope.BackUp == false
      && this.MuseScope.BackUp == false
      && this.LightResourceScope.BackUp == false
      && !this.BackUpRentaZoOptions;

    public RelayCommand CustomizeCommand { get; }

    public RelayCommand BrowseCommand { get; }

    public RelayCommand IncrementNumberOfBackUpsCommand { get; }

    public RelayCommand DecrementNumberOfBackUpsCommand { get; }

    internal void InitializeSettings(BackupSettings backupSettings)
    {
      // ProjectScope is built first because the other five scopes take it as a constructor
      // argument. Each scope is initialized before its PropertyChanged is subscribed.
      var isLive = true;
      this.ProjectScope = new ProjectScope(new ProjectRegistry(), new LightResourceRegistry(), backupSettings, isLive);
      this.TranslationMemoryScope = new TranslationMemoryScope(new TranslationMemoryRegistry(), ProjectScope, backupSettings, isLive);
      this.TermBaseScope = new TermBaseScope(new TermBaseRegistry(), ProjectScope, backupSettings, isLive);
      this.CorpusScope = new CorpusScope(new CorpusRegistry(), ProjectScope, backupSettings, isLive);
      this.LightResourceScope = new LightResourceScope(new LightResourceRegistry(), ProjectScope, backupSettings, isLive);
      this.MuseScope = new MuseScope(new MuseRegistry(), ProjectScope, backupSettings, isLive);

      this.ProjectScope.Initialize();
      this.ProjectScope.PropertyChanged += this.Scope_PropertyChanged;

      this.TranslationMemoryScope.Initialize();
      this.TranslationMemoryScope.PropertyChanged += this.Scope_PropertyChanged;

      this.TermBaseScope.Initialize();
      this.TermBaseScope.PropertyChanged += this.Scope_PropertyChanged;

      this.CorpusScope.Initialize();
      this.CorpusScope.PropertyChanged += this.Scope_PropertyChanged;

      this.LightResourceScope.Initialize();
      this.LightResourceScope.PropertyChanged += this.Scope_PropertyChanged;

      this.MuseScope.Initialize();
      this.MuseScope.PropertyChanged += this.Scope_PropertyChanged;

      // With no saved settings, which is the case for a new item, options backup defaults to on.
      this.BackUpRentaZoOptions = backupSettings?.BackUpRentaZoOptions ?? true;
    }

    private void Scope_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // All six nameof expressions yield "BackUp", so this is a single check for that property
      // name from any scope.
      if (e.PropertyName == nameof(this.ProjectScope.BackUp) ||
        e.PropertyName == nameof(this.TranslationMemoryScope.BackUp) ||
        e.PropertyName == nameof(this.TermBaseScope.BackUp) ||
        e.PropertyName == nameof(this.CorpusScope.BackUp) ||
        e.PropertyName == nameof(this.MuseScope.BackUp) ||
        e.PropertyName == nameof(this.LightResourceScope.BackUp))
      {
        this.RaisePropertyChanged(nameof(IsPrimaryEnabled));
      }
    }

    public ProjectScope ProjectScope { get; private set; }

    public TranslationMemoryScope TranslationMemoryScope { get; private set; }

    public TermBaseScope TermBaseScope { get; private set; }

    public CorpusScope CorpusScope { get; private set; }

    public LightResourceScope LightResourceScope { get; private set; }

    public MuseScope MuseScope { get; private set; }

    public bool BackUpRentaZoOptions
    {
      get => this.backUpRentaZoOptions;
      set
      {
        this.Set(ref this.backUpRentaZoOptions, value);
        this.RaisePropertyChanged(nameof(IsPrimaryEnabled));
      }
    }

    public RelayCommand CustomizeProjectsCommand { get; }

    public RelayCommand CustomizeTranslationMemoriesCommand { get; }

    public RelayCommand CustomizeTermBasesCommand { get; }

    public RelayCommand CustomizeCorporaCommand { get; }

    public RelayCommand CustomizeMusesCommand { get; }

    public RelayCommand CustomizeLightResourcesCommand { get; }

    public RelayCommand ChangeReferenceResourcesCommand { get; }

    /// <summary>
    /// The backup options to customize
    /// </summary>
    private bool backUpRentaZoOptions;
    public ScheduledBackupItem BackupItem { get; private set; }

    public AddScheduleDialogViewModel(ScheduledBackupItem backupItem = null)
    {
      // BackupItem is set before Name so that the duplicate-name check in the Name setter sees the
      // edited item's Id.
      this.BackupItem = backupItem;

      if (backupItem is null)
      {
        // A new item defaults to daily at 04:00, keeping one backup. Only the time-of-day part of
        // SelectedTime is used later.
        SelectedRunsItem = Recurrence.Daily;
        SelectedTime = default(DateTime).AddHours(4);
        KeepBackUps = true;
        NumberOfBackUps = 1;
      }
      else
      {
        // Values are assigned through the properties, so an edited item's name is validated as if
        // typed.
        Name = backupItem.Name;
        BackUpPath = backupItem.Path;
        SelectedRunsItem = backupItem.RunsOn;
        SelectedStartDayOfMonth = backupItem.StartDayOfMonth;
        SelectedStartDayOfWeek = backupItem.StartAtDayOfWeek;
        // The stored TimeSpan is added to default(DateTime) so that the picker holds it as a time
        // of day.
        SelectedTime = default(DateTime).Add(backupItem.Time);
        KeepBackUps = backupItem.KeepBackups;
        NumberOfBackUps = backupItem.NumberOfBackUpsToKeep;
      }

      // Scopes are built after the scalar values; for a new item the settings are null.
      this.InitializeSettings(backupItem?.ScheduleBackupSettings);

      this.BrowseCommand = new RelayCommand(Browse);
      // Both commands go through the property setter, so the minimum of 1 still applies.
      this.IncrementNumberOfBackUpsCommand = new RelayCommand(() => NumberOfBackUps += 1);
      this.DecrementNumberOfBackUpsCommand = new RelayCommand(() => NumberOfBackUps -= 1);

      this.CustomizeProjectsCommand = new RelayCommand(CustomizeProjects);
      this.CustomizeTranslationMemoriesCommand = new RelayCommand(CustomizeTranslationMemories);
      this.CustomizeTermBasesCommand = new RelayCommand(CustomizeTermBases);
      this.CustomizeCorporaCommand = new RelayCommand(CustomizeCorpora);
      this.CustomizeMusesCommand = new RelayCommand(CustomizeMuses);
      this.CustomizeLightResourcesCommand = new RelayCommand(CustomizeLightResources);
      this.ChangeReferenceResourcesCommand = new RelayCommand(BackUpReferenceResources);
    }

    private void Browse()
    {
      // Starts from the current path or the Personal folder. BackUpPath changes only when the
      // folder dialog returns a folder.
      string initialDir = this.BackUpPath ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal);

      if (Context.ShowSaveBackupFileDialog(initialDir, out string directoryPath))
      {
        BackUpPath = directoryPath;
      }
    }
    
    /// <summary>
    /// Each customize command wraps the matching scope in its own view model; edits reach the scope
    /// only through UpdateItems on a primary close.
    /// </summary>
    private async void CustomizeProjects()
    {
      var viewModel = new CustomizeProjectsViewModel(ProjectScope);
      await Context.ShowCustomizeDialog(viewModel);
    }

    private async void CustomizeTranslationMemories()
    {
      var viewModel = new CustomizeTranslationMemoriesViewModel(TranslationMemoryScope);
      await Context.ShowCustomizeDialog(viewModel);
    }

    private async void CustomizeTermBases()
    {
      var viewModel = new CustomizeTermBasesViewModel(TermBaseScope);
      await Context.ShowCustomizeDialog(viewModel);
    }

    private async void CustomizeCorpora()
    {
      var viewModel = new CustomizeCorporaViewModel(CorpusScope);
      await Context.ShowCustomizeDialog(viewModel);
    }

    private async void CustomizeMuses()
    {
      var viewModel = new CustomizeMusesViewModel(MuseScope);
      await Context.ShowCustomizeDialog(viewModel);
    }

    private async void CustomizeLightResources()
    {
      var viewModel = new CustomizeLightResourcesViewModel(LightResourceScope);
      await Context.ShowCustomizeDialog(viewModel);
    }

    private async void BackUpReferenceResources()
    {
      var viewModel = new BackupReferenceResourcesDialogViewModel(ProjectScope);
      await Context.ShowBackUpReferenceResourcesDialog(viewModel);
    }

    /// <summary>
    /// A new item gets DateTime.Now as its creation time and no last-backup value. An existing item
    /// keeps its CreatedOn and LastBackup, is updated in place, and the same instance is returned.
    /// </summary>
    internal ScheduledBackupItem GetScheduledBackupItem()
    {
      if (this.BackupItem == null)
      {
        return new ScheduledBackupItem(Name, DateTime.Now, true,
          SelectedRunsItem, SelectedStartDayOfMonth, SelectedStartDayOfWeek,
          SelectedTime.TimeOfDay,
          BackUpPath, null, GetScheduleBackupSettings(),
        KeepBackUps, NumberOfBackUps);
      }

      this.BackupItem.SetParams(Name, BackupItem.CreatedOn, true,
          SelectedRunsItem, SelectedStartDayOfMonth, SelectedStartDayOfWeek,
          SelectedTime.TimeOfDay,
          BackUpPath, BackupItem.LastBackup, GetScheduleBackupSettings(),
        KeepBackUps, NumberOfBackUps);

      return this.BackupItem;
    }

    /// <summary>
    /// A BackupAll flag is true only when the scope's BackUp is true; the selected IDs are copied
    /// alongside it in every case.
    /// </summary>
    private BackupSettings GetScheduleBackupSettings() => new BackupSettings()
    {
      BackupAllProjects = ProjectScope.BackUp == true,
      SelectedProjects = ProjectScope.SelectedItemIds,

      BackupAllTranslationMemories = TranslationMemoryScope.BackUp == true,
      SelectedTranslationMemories = TranslationMemoryScope.SelectedItemIds,

      BackupAllTermBases = TermBaseScope.BackUp == true,
      SelectedTermBases = TermBaseScope.SelectedItemIds,

      BackupAllCorpora = CorpusScope.BackUp == true,
      SelectedCorpora = CorpusScope.SelectedItemIds,

      BackupAllLightResources = LightResourceScope.BackUp == true,
      SelectedLightResources = LightResourceScope.SelectedItemIds,

      BackupAllMuses = MuseScope.BackUp == true,
      SelectedMuses = MuseScope.SelectedItemIds,

      BackUpRentaZoOptions = BackUpRentaZoOptions
    };
  }
}
