/*
 * Keeps scheduled backup configurations in step with Windows Task Scheduler, where each config has
 * one XML file and one scheduled task whose definition data holds the config Id. Reload rebuilds
 * the in-memory list from the tasks in the backups folder, reads each config's XML file and then
 * overwrites its enabled flag, time and recurrence with what the task currently says. EditOrAdd
 * and Remove change the task, the list and the file together, and EditOrAdd also makes sure a
 * logon-triggered manager task exists. Several queries call Reload first, so they see edits made
 * directly in Task Scheduler. The history methods build a backup scope through the collectors and
 * record a missed, failed or cancelled run as an error entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using Bridarix.Utils;
using RentaZo.ClientBackup.Logic.Backup;
using RentaZo.ClientBackup.Logic.Backup.Collectors;
using RentaZo.ClientBackup.Logic.Common;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Utility;
using Microsoft.Win32.TaskScheduler;

using Task = Microsoft.Win32.TaskScheduler.Task;

namespace RentaZo.ClientBackup.Logic.Schedule
{
    public class ScheduledBackupConfigStore : IScheduledBackupConfigStore
    {
        private const string TaskFolderName = @"\rentaZo\rentaZo translator pro\Backup wizard\Backups";
        private const string ManagerTaskFolderName = @"\rentaZo\rentaZo translator pro\Backup wizard";
        /// <summary>
        /// Each config is stored here as "{Id}.xml", which is the name Reload, Remove and EditOrAdd
        /// all build from the Id.
        /// </summary>
        private readonly string BackupConfigsFolderPath = Path.Combine(BackupWizardAppHelper.BackupWizardAppDataDir, "ScheduledBackups");

        /// <summary>
        /// In-memory cache of loaded configs. Reload clears and refills it, and many public methods
        /// call Reload, so entries read earlier may no longer be in the list afterwards.
        /// </summary>
        private List<ScheduledBackupConfig> backups = new List<ScheduledBackupConfig>();

        public ScheduledBackupConfigStore()
        {
            // Fills the list at construction, so a new store reflects Task Scheduler as it is at
            // that moment.
            Reload();
        }

        /// <summary>
        /// Saves a config and, by default, rebuilds its scheduled task. With updateOrCreateTask
        /// false, only the list and the XML file change and the task is left as it is.
        /// </summary>
        public void EditOrAdd(ScheduledBackupConfig backup, bool updateOrCreateTask = true)
        {
            if (updateOrCreateTask)
            {
                // Remove deletes the old task by the stored config's name, so a renamed config
                // does not leave a task at its old path. It also drops the list entry, so the
                // GetTask call inside EditOrAddTask then finds nothing and a fresh definition is
                // registered.
                Remove(backup.Id);
                EditOrAddTask(backup);
            }

            // Keeps at most one entry per Id. This only has an effect when updateOrCreateTask is
            // false, because otherwise Remove has already dropped the entry.
            if (backups.Any(b => b.Id == backup.Id))
            {
                backups.RemoveAll(b => b.Id == backup.Id);
            }

            backups.Add(backup);
            SerializationHelper.SerializeXML(backup, Path.Combine(BackupConfigsFolderPath, $"{backup.Id}.xml"));
            // Called last, once both the list and the file hold the new config.
            RunTimePlanner.CalculateScheduleNextRunTimes();
        }

        public IReadOnlyCollection<ScheduledBackupConfig> GetScheduledBackupConfigs()
        {
            // Returns the live list and not a copy, so later Reload or EditOrAdd calls change what
            // a caller holding it sees.
            return backups;
        }

        public void Reload()
        {
            backups.Clear();

            // Without the backups folder there are no tasks to read, and the list is left empty.
            TaskFolder folder = TaskService.Instance.GetFolder(TaskFolderName);
            if (folder == null)
            {
                return;
            }

            foreach (var task in folder.Tasks)
            {
                // The task's definition data is the config Id written by EditOrAddTask. Tasks in
                // the folder without a valid Guid there are logged and skipped.
                if (!Guid.TryParse(task.Definition.Data, out Guid id))
                {
                    Log.WriteError("The data in task definition is not a valid Guid.");
                    continue;
                }

                ScheduledBackupConfig backup;
                try
                {
                    // A missing or unreadable XML file for a task is logged and that task is
                    // skipped, so one bad file does not stop the rest from loading.
                    backup = SerializationHelper.DeserializeXML<ScheduledBackupConfig>(Path.Combine(BackupConfigsFolderPath, $"{id}.xml"));
                }
                catch (Exception ex)
                {
                    Log.WriteError("Failed to read scheduled backup config.", ex);
                    continue;
                }

                if (backup != null)
                {
                    try
                    {
                        // Task Scheduler values win over the file, because the user may have
                        // edited the task there. If this fails, the config is still added with
                        // whatever values were set before the failure.
                        OverridePropertiesFromTaskScheduler(backup, task);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteWarning("Failed to override backup config properties from Task scheduler", ex);
                    }

                    if (backup != null)
                    {
                        backups.Add(backup);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the enabled flag, start time and recurrence from the task into the config. Only
        /// the first trigger decides the time and the type, and with no triggers only the enabled
        /// flag is copied.
        /// </summary>
        private void OverridePropertiesFromTaskScheduler(ScheduledBackupConfig backup, Task task)
        {
            backup.IsEnabled = task.Enabled;

            if (task.Definition.Triggers.Count == 0)
            {
                Log.WriteWarning("There is no trigger configured for task (" + backup.Id + ")");
                return;
            }

            var trigger = task.Definition.Triggers.First();

            // Only the time of day is kept, because the date part of the start boundary is just
            // today's date when EditOrAddTask writes it.
            backup.StartAtTime = trigger.StartBoundary.TimeOfDay;

            switch (trigger.TriggerType)
            {
                case TaskTriggerType.Daily:
                    backup.Recurrence = Recurrence.Daily;
                    break;
                case TaskTriggerType.Weekly:
                    backup.Recurrence = Recurrence.Weekly;
                    // A weekly trigger may carry several days, but the config holds one.
                    // ConvertDaysOfWeek picks the first one set.
                    backup.StartAtDayOfWeek = ConvertDaysOfWeek((trigger as WeeklyTrigger).DaysOfWeek);
                    break;
                case TaskTriggerType.Monthly:
                    backup.Recurrence = Recurrence.Monthly;
                    // AddMonthlyTriggers may write two monthly triggers for one config, so all
                    // triggers are read and the smallest start day is kept. For example, start
                    // days {31} and {29} give 29. Triggers that are not monthly add no days, and
                    // if nothing is found the result is 0.
                    backup.StartAtDayOfMonth = task.Definition.Triggers.SelectMany(t => GetStartDays(t as MonthlyTrigger)).OrderBy(d => d).FirstOrDefault();
                    break;
                default:
                    Log.WriteWarning("Scheduled bakup has invalid recurrence (modified in Task scheduler): " + backup.Id);
                    break;
            }
        }

        /// <summary>
        /// Lists the days a monthly trigger fires on. A non-monthly trigger, passed in as null by
        /// the cast, gives no days, and a last-day-of-month trigger is reported as day 31.
        /// </summary>
        private int[] GetStartDays(MonthlyTrigger trigger)
        {
            if (trigger == null)
            {
                return new int[0];
            }

            if (trigger.RunOnLastDayOfMonth)
            {
                return new[] { 31 };
            }

            return trigger.DaysOfMonth;
        }

        /// <summary>
        /// Checks names case-insensitively with invariant culture. Passing the Id of the config
        /// being edited excludes that config, so it does not clash with its own name. With no Id,
        /// Guid.Empty is compared instead, so every config with that name counts.
        /// </summary>
        public bool IsBackUpNameUsed(string name, Guid? guid = null)
        {
            return backups.Any(b => b.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase) && b.Id != (guid ?? Guid.Empty));
        }

        /// <summary>
        /// Deletes the task, the list entry and the XML file for an Id. If the backups folder does
        /// not exist, it returns before touching the list or the file.
        /// </summary>
        public void Remove(Guid id)
        {
            TaskFolder folder = TaskService.Instance.GetFolder(TaskFolderName);
            if (folder == null)
            {
                return;
            }

            var backup = backups.FirstOrDefault(b => b.Id == id);
            if (backup != null)
            {
                backups.Remove(backup);
                // The task name comes from the stored config, so this must happen before any
                // change to its Name is applied. EditOrAdd relies on this by calling Remove before
                // it rebuilds the task.
                folder.DeleteTask(GetTaskName(backup), true);
            }

            string fileName = Path.Combine(BackupConfigsFolderPath, $"{id}.xml");
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        public ScheduledBackupConfig Get(Guid id)
        {
            return backups.FirstOrDefault(b => b.Id == id);
        }

        /// <summary>
        /// Points every loaded task at a new executable. Its actions are replaced by a single
        /// action passing the config Id as the argument, which matches what EditOrAddTask writes.
        /// </summary>
        public void UpdateCliExePath(string path)
        {
            foreach (var backup in backups)
            {
                var task = TaskService.Instance.GetTask(GetTaskPath(backup));
                task.Definition.Actions.Clear();
                task.Definition.Actions.Add(path, backup.Id.ToString());
                task.RegisterChanges();
            }
        }

        public PlannedRunTimeCollection GetPlannedRunTimes()
        {
            List<PlannedRunTime> result = new List<PlannedRunTime>();
            // Only enabled configs are listed, and the next run time comes from the scheduler. The
            // list is not reloaded first, so it reflects the last Reload or edit.
            var backups = this.backups.Where(x => x.IsEnabled);
            foreach (var backup in backups)
            {
                var task = this.GetTask(backup.Id);
                result.Add(new PlannedRunTime(backup.Id, task.NextRunTime));
            }

            return new PlannedRunTimeCollection
            {
                PlannedRunTimes = result.ToArray()
            };
        }

        public IEnumerable<Task> GetTasksRunningIn3Minutes()
        {
            var tasks = this.GetIsEnabledTasks();
            // The filter runs when the result is enumerated, so the time window is measured then.
            // Tasks whose next run time is already in the past also pass, because their difference
            // is negative.
            var tasksInTime = tasks.Where(x => (x.NextRunTime - DateTime.Now).TotalSeconds <= 180);
            return tasksInTime;
        }

        /// <summary>
        /// Returns the enabled task with the earliest next run time, leaving out tasks whose config
        /// Id appears among the given tasks. It returns null when nothing remains, and tasks
        /// without a valid Guid in their data are never chosen.
        /// </summary>
        public Task GetNextRunningTask(IEnumerable<Task> exceptions)
        {
            var guids = this.GetTaskGuids(exceptions);
            var tasks = this.GetIsEnabledTasks();
            List<Task> newTasks = new List<Task>();
            foreach (var task in tasks)
            {
                if (Guid.TryParse(task.Definition.Data, out Guid guid) && !guids.Contains(guid))
                {
                    newTasks.Add(task);
                }
            }

            return newTasks.OrderBy(x => x.NextRunTime).FirstOrDefault();
        }

        /// <summary>
        /// Moves the first trigger of each task that is due within three minutes one day later, and
        /// records the skipped run as cancelled. A task with no trigger is skipped, and the tasks
        /// after it are still handled.
        /// </summary>
        public void PostponeTasksRunningIn3Minutes()
        {
            var tasksInTime = this.GetTasksRunningIn3Minutes();
            // The query is copied into a list first because AddCancelledBackupToHistory calls
            // Reload, which clears and refills the backups list. A lazy query still reading that
            // list during the loop would fail.
            foreach (var task in tasksInTime.ToList())
            {
                var trigger = task.Definition.Triggers.FirstOrDefault();
                if (trigger == null)
                {
                    continue;
                }

                // The new start is the date of the next run, plus the trigger's original time of
                // day, plus one day. For example, a task due today at 14:00 starts tomorrow at
                // 14:00, and the run it skipped is written to history as cancelled.
                var newStartBoundary = task.NextRunTime.Date.Add(trigger.StartBoundary.TimeOfDay).AddDays(1);
                trigger.StartBoundary = newStartBoundary;
                task.RegisterChanges();
                if (Guid.TryParse(task.Definition.Data, out Guid guid))
                {
                    this.AddCancelledBackupToHistory(guid);
                }
            }
        }

        /// <summary>
        /// Records a missed run with the time of the last successful run, if there was one. The
        /// config list is reloaded first, and configId must name a loaded config, because
        /// GetBackupSettingsAndInfo reads its fields.
        /// </summary>
        public void AddMissedBackupDueToDeviceTurnedOffToHistory(Guid configId)
        {
            this.Reload();

            ScheduledBackupConfig config = this.Get(configId);
            this.GetBackupSettingsAndInfo(config, out BackupSettings backupSettings, out BackupInfo backupInfo);

            // Takes the latest FinishedAt among this config's history entries without an error. It
            // is null when no such entry exists, and then the message without a last run is
            // chosen.
            DateTime? lastSuccessfulRun = new HistoryStore().History.Where(i => i.Id == configId && !i.HasError)
                .Select(i => new DateTime?(i.FinishedAt)).OrderByDescending(i => i).Select(i => i).FirstOrDefault();

            string msg = string.Empty;
            if (lastSuccessfulRun == null)
            {
                msg = RentaZo.Common.RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Log.MissedBackup.WithoutLastRun");
            }
            else
            {
                // The date and time are formatted in the short patterns of the current culture
                // before being put into the resource string.
                msg = string.Format(
                    RentaZo.Common.RentaZoResourceManager.Instance.GetString(
                        "BackupWizard.ScheduleManager.Log.MissedBackup"),
                    lastSuccessfulRun.Value.ToShortDateString(),
                    lastSuccessfulRun.Value.ToShortTimeString());
            }

            this.AddToHistory(backupInfo, backupSettings, msg);
        }

        /// <summary>
        /// Records that a scheduled run failed because the application was running, using a fixed
        /// resource message. The config must exist after the reload.
        /// </summary>
        public void AddMissedBackupDueToRentaZoRunningToHistory(Guid configId)
        {
            this.Reload();

            ScheduledBackupConfig config = this.Get(configId);
            this.GetBackupSettingsAndInfo(config, out BackupSettings backupSettings, out BackupInfo backupInfo);

            string msg = RentaZo.Common.RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Log.FailedBackup");

            this.AddToHistory(backupInfo, backupSettings, msg);
        }

        /// <summary>
        /// Reloads and writes the cancelled-backup message. It is reached only from
        /// PostponeTasksRunningIn3Minutes, once for each postponed task whose data is a valid Guid.
        /// </summary>
        private void AddCancelledBackupToHistory(Guid configId)
        {
            this.Reload();

            ScheduledBackupConfig config = this.Get(configId);
            this.GetBackupSettingsAndInfo(config, out BackupSettings backupSettings, out BackupInfo backupInfo);
            this.AddToHistory(backupInfo, backupSettings, RentaZo.Common.RentaZoResourceManager.Instance.GetString("BackupWizard.ScheduleManager.Log.CancelledBackup"));
        }

        /// <summary>
        /// Builds the settings and backup info for a config without running a backup, so that a
        /// history entry can list the scope the run would have had. The file path is made unique
        /// for the config's destination folder and name at the current time.
        /// </summary>
        private void GetBackupSettingsAndInfo(ScheduledBackupConfig config, out BackupSettings backupSettings, out BackupInfo backupInfo)
        {
            backupSettings = new BackupSettings(BackupWizardAppHelper.GetUniqueBackupFilePath(config.DestinationFolder, config.Name, DateTime.Now))
            {
                BackUpRentaZoOptions = config.BackUpRentaZoOptions,
                BackupAllCorpora = config.BackupAllCorpora,
                SelectedCorpora = config.SelectedCorpora,
                BackupAllLightResources = config.BackupAllLightResources,
                SelectedLightResources = config.SelectedLightResources,
                BackupAllMuses = config.BackupAllMuses,
                SelectedMuses = config.SelectedMuses,
                BackupAllProjects = config.BackupAllProjects,
                SelectedProjects = config.SelectedProjects,
                BackupAllTermBases = config.BackupAllTermBases,
                SelectedTermBases = config.SelectedTermBases,
                BackupAllTranslationMemories = config.BackupAllTranslationMemories,
                SelectedTranslationMemories = config.SelectedTranslationMemories,
                ScheduledBackupId = config.Id,
            };

            ActivationHandler activationHandler = new ActivationHandler();

            ProjectRegistry projectRegistry = new ProjectRegistry();
            TranslationMemoryRegistry tmRegistry = new TranslationMemoryRegistry();
            TermBaseRegistry tbRegistry = new TermBaseRegistry();
            CorpusRegistry corpusRegistry = new CorpusRegistry();
            LightResourceRegistry lightResourceRegistry = new LightResourceRegistry();
            MuseRegistry museRegistry = new MuseRegistry();
            RentaZoOptionRegistry rentaZoOptionRegistry = new RentaZoOptionRegistry();

            backupInfo = new BackupInfo
            {
                ClientVersion = activationHandler.GetMainProductVersion(),
            };

            // The registries are reloaded after the instances above are created and before any
            // collector runs.
            ResourceRegistryHelper.ReloadAllRegistries();

            // Every collector gets the same backupInfo and backupSettings. They run in list order,
            // one after another.
            List<Collector> collectors = new List<Collector>
            {
                new ProjectCollector(backupInfo, backupSettings, projectRegistry, lightResourceRegistry),
                new TranslationMemoryCollector(backupInfo, backupSettings, tmRegistry),
                new TermBaseCollector(backupInfo, backupSettings, tbRegistry),
                new CorpusCollector(backupInfo, backupSettings, corpusRegistry),
                new LightResourceCollector(backupInfo, backupSettings, lightResourceRegistry),
                new MuseCollector(backupInfo, backupSettings, museRegistry),
                new RentaZoOptionCollector(backupInfo, backupSettings, rentaZoOptionRegistry),
            };

            CollectorResult result = new CollectorResult();
            foreach (var collector in collectors)
            {
                var requestResult = collector.Collect();
                // Sizes are summed, and archives and warnings are joined in collector order.
                result = new CollectorResult(
                    result.Size + requestResult.Size,
                    result.Archives.Concat(requestResult.Archives).ToList(),
                    result.Warnings.Concat(requestResult.Warnings).ToList());
            }
        }

        /// <summary>
        /// Adds one error entry with the message to history. Start and finish are both the current
        /// time, and a failure to save is logged and not thrown.
        /// </summary>
        private void AddToHistory(BackupInfo backupInfo, BackupSettings backupSettings, string msg)
        {
            HistoryStore historyStore = new HistoryStore();

            try
            {
                var item = new HistoryItem()
                {
                    FinishedAt = DateTime.Now,
                    Error = new JobIssue(msg, null),
                    Warnings = null,
                    JobType = JobType.ScheduledBackup,
                    StartedAt = DateTime.Now,
                    Id = backupSettings.ScheduledBackupId,
                    FilePath = backupSettings.BackupFilePath,
                    IsCanceled = false,
                    Scope = new HistoryScope
                    {
                        Projects = backupInfo.Projects?.Select(p => new RentaZo.ClientBackup.Logic.Common.Models.BackupItemId(p.ProjectInfo.CoreInfo.ID, p.ProjectInfo.CoreInfo.Name)).ToList(),
                        Corpora = backupInfo.Corpora?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        LightResources = backupInfo.LightResources?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        TMs = backupInfo.TranslationMemories?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        TBs = backupInfo.TermBases?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        Muses = backupInfo.Muses?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        HasRentaZoOptions = backupSettings.BackUpRentaZoOptions,
                    },
                };

                historyStore.Add(item);
            }
            catch (Exception ex)
            {
                Log.WriteError("Failed to save backup result to history", ex);
            }
        }

        /// <summary>
        /// Gathers the config Ids from the tasks' definition data, skipping null tasks and tasks
        /// whose data is not a Guid.
        /// </summary>
        private IEnumerable<Guid> GetTaskGuids(IEnumerable<Task> tasks)
        {
            List<Guid> result = new List<Guid>();
            foreach (var task in tasks)
            {
                if (task != null && Guid.TryParse(task.Definition.Data, out Guid guid))
                {
                    result.Add(guid);
                }
            }

            return result;
        }

        private IEnumerable<Task> GetIsEnabledTasks()
        {
            // Reloads first so that enabled flags changed in Task Scheduler are seen. The task
            // lookups in the Select are deferred until the result is enumerated.
            this.Reload();

            var tasks = this.backups.Where(x => x.IsEnabled).Select(x => this.GetTask(x.Id));
            return tasks;
        }

        /// <summary>
        /// Maps one DayOfWeek value to the matching Task Scheduler flag. Any value outside Sunday
        /// to Saturday throws ArgumentException.
        /// </summary>
        private DaysOfTheWeek ConvertDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return DaysOfTheWeek.Sunday;
                case DayOfWeek.Monday:
                    return DaysOfTheWeek.Monday;
                case DayOfWeek.Tuesday:
                    return DaysOfTheWeek.Tuesday;
                case DayOfWeek.Wednesday:
                    return DaysOfTheWeek.Wednesday;
                case DayOfWeek.Thursday:
                    return DaysOfTheWeek.Thursday;
                case DayOfWeek.Friday:
                    return DaysOfTheWeek.Friday;
                case DayOfWeek.Saturday:
                    return DaysOfTheWeek.Saturday;
                default:
                    throw new ArgumentException(nameof(day));
            }
        }

        /// <summary>
        /// Returns the first day set, checked in order from Sunday to Friday, and Saturday
        /// otherwise. For example, Monday|Thursday gives Monday, and a value with no days set gives
        /// Saturday.
        /// </summary>
        private DayOfWeek ConvertDaysOfWeek(DaysOfTheWeek day)
        {
            if (day.HasFlag(DaysOfTheWeek.Sunday))
            {
                return DayOfWeek.Sunday;
            }

            if (day.HasFlag(DaysOfTheWeek.Monday))
            {
                return DayOfWeek.Monday;
            }

            if (day.HasFlag(DaysOfTheWeek.Tuesday))
            {
                return DayOfWeek.Tuesday;
            }

            if (day.HasFlag(DaysOfTheWeek.Wednesday))
            {
                return DayOfWeek.Wednesday;
            }

            if (day.HasFlag(DaysOfTheWeek.Thursday))
            {
                return DayOfWeek.Thursday;
            }

            if (day.HasFlag(DaysOfTheWeek.Friday))
            {
                return DayOfWeek.Friday;
            }

            return DayOfWeek.Saturday;
        }

        /// <summary>
        /// Returns null when the Id is not in the loaded list. Otherwise the task is looked up by
        /// the path built from the config's name and Id.
        /// </summary>
        private Task GetTask(Guid id)
        {
            var backup = backups.FirstOrDefault(b => b.Id == id);
            if (backup == null)
            {
                return null;
            }

            return TaskService.Instance.GetTask(GetTaskPath(backup));
        }
        
        /// <summary>
        /// Writes the config into its task, creating the task when GetTask finds none. Actions and
        /// triggers are cleared first so that an existing definition is rebuilt rather than
        /// extended.
        /// </summary>
        private void EditOrAddTask(ScheduledBackupConfig backup)
        {
            Task task = GetTask(backup.Id);

            TaskDefinition definition = task?.Definition;

            if (task == null)
            {
                definition = TaskService.Instance.NewTask();
            }

            definition.Actions.Clear();
            definition.Triggers.Clear();

            // Reload, UpdateCliExePath and the history lookups all find the config through this
            // Id.
            definition.Data = backup.Id.ToString();
            definition.RegistrationInfo.Description = GetTaskDescription(backup);
            // With an interactive token, the task runs only while the user is logged on. The
            // battery settings let it start and keep running on battery power.
            definition.Principal.LogonType = TaskLogonType.InteractiveToken;
            definition.Settings.StopIfGoingOnBatteries = false;
            definition.Settings.DisallowStartIfOnBatteries = false;
            definition.Settings.Enabled = backup.IsEnabled;
            definition.Settings.MultipleInstances = TaskInstancesPolicy.Queue;

            var now = DateTime.Now;
            // The start is today at the configured time, and milliseconds are dropped. For
            // example, a StartAtTime of 09:05:30 gives today at 09:05:30.
            DateTime start = new DateTime(now.Year, now.Month, now.Day, backup.StartAtTime.Hours, backup.StartAtTime.Minutes, backup.StartAtTime.Seconds);
            switch (backup.Recurrence)
            {
                case Recurrence.Daily:
                    DailyTrigger daily = definition.Triggers.Add(new DailyTrigger(1));
                    daily.StartBoundary = start;
                    break;
                case Recurrence.Weekly:
                    // The Sunday given to the constructor is replaced two lines below by the
                    // configured day.
                    WeeklyTrigger weekly = definition.Triggers.Add(new WeeklyTrigger(DaysOfTheWeek.Sunday, 1));
                    weekly.StartBoundary = start;
                    weekly.WeeksInterval = 1;
                    weekly.DaysOfWeek = ConvertDay(backup.StartAtDayOfWeek);
                    break;
                case Recurrence.Monthly:
                    AddMonthlyTriggers(backup, definition, start);
                    break;
            }

            // The config Id is passed as the only argument, and UpdateCliExePath writes the same
            // argument later.
            definition.Actions.Add(new ExecAction(BackupWizardAppHelper.GetLatestCliExePath(), backup.Id.ToString()));

            if (task == null)
            {
                // A new task is registered under its full path in the backups folder, while an
                // existing task is saved in place.
                TaskService.Instance.RootFolder.RegisterTaskDefinition(GetTaskPath(backup), definition);
            }
            else
            {
                task.RegisterChanges();
            }

            // Every add or edit ensures that the manager task exists as well.
            this.AddManagerTask();
        }

        /// <summary>
        /// Registers, only if it is not already there, a task that starts the latest executable
        /// with the "manager" argument when the current Windows user logs on.
        /// </summary>
        private void AddManagerTask()
        {
            string path = $@"\rentaZo\rentaZo translator pro\Backup wizard\Notification Manager";
            var managerTask = TaskService.Instance.GetTask(path);
            if (managerTask != null)
            {
                return;
            }

            TaskDefinition definition = TaskService.Instance.NewTask();

            definition.Actions.Clear();
            definition.Triggers.Clear();

            definition.RegistrationInfo.Description = "Notification manager task for the rentaZo backup wizard";
            definition.Principal.LogonType = TaskLogonType.InteractiveToken;
            definition.Settings.StopIfGoingOnBatteries = false;
            definition.Settings.DisallowStartIfOnBatteries = false;
            definition.Settings.Enabled = true;
            definition.Settings.MultipleInstances = TaskInstancesPolicy.Queue;

            definition.Triggers.Add(new LogonTrigger { UserId = WindowsIdentity.GetCurrent().Name });
            definition.Actions.Add(new ExecAction(BackupWizardAppHelper.GetLatestCliExePath(), "manager", null));
            TaskService.Instance.RootFolder.RegisterTaskDefinition(path, definition);
        }

        /// <summary>
        /// Builds the monthly triggers for the configured day. Days 29 to 31 do not exist in every
        /// month, so months are split: day 31 uses one all-months trigger built with day value 32.
        /// Day 30 uses the value 32 for months with 30 or fewer days and day 30 for the rest, and
        /// day 29 uses 32 for February and 29 for the other months. Any other day uses one
        /// all-months trigger.
        /// </summary>
        private void AddMonthlyTriggers(ScheduledBackupConfig backup, TaskDefinition definition, DateTime start)
        {
            if (backup.StartAtDayOfMonth == 31)
            {
                var triggerFor31 = definition.Triggers.Add(new MonthlyTrigger(32, MonthsOfTheYear.AllMonths));
                triggerFor31.StartBoundary = start;
            }
            else if (backup.StartAtDayOfMonth == 30)
            {
                var triggerFor30 = definition.Triggers.Add(new MonthlyTrigger(
                    32,
                    MonthsOfTheYear.February | MonthsOfTheYear.April | MonthsOfTheYear.June | MonthsOfTheYear.September | MonthsOfTheYear.November));
                triggerFor30.StartBoundary = start;

                var triggerWithMonthexcludedFeb = definition.Triggers.Add(new MonthlyTrigger(
                    backup.StartAtDayOfMonth,
                    MonthsOfTheYear.January | MonthsOfTheYear.March | MonthsOfTheYear.May | MonthsOfTheYear.July | MonthsOfTheYear.August | MonthsOfTheYear.October | MonthsOfTheYear.December));
                triggerWithMonthexcludedFeb.StartBoundary = start;
            }
            else if (backup.StartAtDayOfMonth == 29)
            {
                var triggerFor29 = definition.Triggers.Add(new MonthlyTrigger(32, MonthsOfTheYear.February));
                triggerFor29.StartBoundary = start;

                var triggerWithMonthexcludedFeb = definition.Triggers.Add(new MonthlyTrigger(
                    backup.StartAtDayOfMonth,
                    MonthsOfTheYear.AllMonths & ~MonthsOfTheYear.February));
                triggerWithMonthexcludedFeb.StartBoundary = start;
            }
            else
            {
                var trigger = definition.Triggers.Add(new MonthlyTrigger(backup.StartAtDayOfMonth, MonthsOfTheYear.AllMonths));
                trigger.StartBoundary = start;
            }
        }

        /// <summary>
        /// Builds the task's description: a line for the schedule, then the destination, the number
        /// of packages to keep and the included content.
        /// </summary>
        private string GetTaskDescription(ScheduledBackupConfig backup)
        {
            StringBuilder sb = new StringBuilder();

            switch (backup.Recurrence)
            {
                case Recurrence.Daily:
                    // "hh\:mm" formats the TimeSpan's hours and minutes with two digits each, so 9
                    // hours 5 minutes prints as 09:05.
                    sb.AppendLine($"Runs rentaZo backup every day at {backup.StartAtTime:hh\\:mm}.");
                    break;
                case Recurrence.Weekly:
                    sb.AppendLine($"Runs rentaZo backup every week on {backup.StartAtDayOfWeek} at {backup.StartAtTime:hh\\:mm}.");
                    break;
                case Recurrence.Monthly:
                    sb.AppendLine($"Runs rentaZo backup every month on {backup.StartAtDayOfMonth} at {backup.StartAtTime:hh\\:mm}.");
                    break;
            }

            sb.AppendLine("\t- Destination folder: " + backup.DestinationFolder);
            sb.AppendLine($"\t- Number of backup packages to keep: {backup.NumberOfBackupsToKeep}");

            List<string> includes = new List<string>();
            // Each category is listed as "all ..." when its all flag is set, by its plain name
            // when some items are selected, and left out otherwise. The selected lists are read
            // only when the all flag is false, and they must not be null then.
            if (backup.BackupAllProjects)
            {
                includes.Add("all projects");
            }
            else if (backup.SelectedProjects.Any())
            {
                includes.Add("projects");
            }

            if (backup.BackupAllTranslationMemories)
            {
                includes.Add("all translation memories");
            }
            else if (backup.SelectedTranslationMemories.Any())
            {
                includes.Add("translation memories");
            }

            if (backup.BackupAllTermBases)
            {
                includes.Add("all term bases");
            }
            else if (backup.SelectedTermBases.Any())
            {
                includes.Add("term bases");
            }

            if (backup.BackupAllCorpora)
            {
                includes.Add("all corpora");
            }
            else if (backup.SelectedCorpora.Any())
            {
                includes.Add("LiveDocs corpora");
            }

            if (backup.BackupAllMuses)
            {
                includes.Add("all muses");
            }
            else if (backup.SelectedMuses.Any())
            {
                includes.Add("muses");
            }

            if (backup.BackupAllLightResources)
            {
                includes.Add("all light resources");
            }
            else if (backup.SelectedLightResources.Any())
            {
                includes.Add("light resources");
            }

            if (backup.BackUpRentaZoOptions)
            {
                includes.Add("rentaZo options");
            }

            sb.AppendLine("\t- Including: " + string.Join(", ", includes));

            return sb.ToString();
        }

        /// <summary>
        /// The full task path is TaskFolderName, a backslash, and the task name.
        /// </summary>
        private string GetTaskPath(ScheduledBackupConfig backup)
        {
            return TaskFolderName + @"\" + GetTaskName(backup);
        }

        /// <summary>
        /// The Id in parentheses keeps task names distinct even when two configs share a display
        /// name. Because the name is part of the path, renaming a config moves its task.
        /// </summary>
        private string GetTaskName(ScheduledBackupConfig backup)
        {
            return $"{backup.Name} ({backup.Id})";
        }
    }
}
