/*
 * Restores a backup package into the local application. It reads the package's contents list, then
 * unpacks and re-registers translation memories, term bases, corpora, Muses, light resources,
 * projects and option files, in that order. Each item goes through a Try wrapper that turns its
 * failure into a warning, a Guid conflict check against the matching registry, name de-duplication
 * for new items, and a file or folder rollback guard around the unpacking. Restored TMs, TBs,
 * corpora and Muses are recorded in Guid maps so that projects restored afterwards can be relinked
 * to them. Progress comes from the unarchiver's archive-completion callbacks, and every run that
 * is not cancelled is written to the history store.
 */
using RentaZo.Backup.ArchiveLib;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Models;
using RentaZo.Backup.ArchiveLib.Options;
using RentaZo.ClientBackup.Logic.Common;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Telemetry;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.ResFx;
using RentaZo.Muse.Common;
using RentaZo.Project;
using RentaZo.TranslationMemory;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Threading;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Muse.GUI;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;
using LightResourcePath = RentaZo.Controls.ResFx.LightResourcePath;

namespace RentaZo.ClientBackup.Logic.Restore
{
    using MuseInfo = Muse.Common.MuseInfo;

    /// <summary>
    /// One instance keeps the state of a run in fields: the token, the extracted backup info, the
    /// warnings and the Guid maps. Execute_Internal fills them, the restore methods read them, and
    /// the archiver callbacks use them to report progress.
    /// </summary>
    public class RestoreJob : IProgressObservable, IArchiverEventHandler, IArchiverServiceEventHandler
    {
        /// <summary>
        /// Supplies the backup file path and the user's per-Guid conflict resolutions, which
        /// ShouldKeepRentaZoItem reads.
        /// </summary>
        private readonly RestoreSettings restoreSettings;

        /// <summary>
        /// Each registry is used to find conflicts (by Guid and by name) and to unregister,
        /// register or import restored items of its kind.
        /// </summary>
        private readonly IProjectRegistry projectRegistry;
        private readonly ITranslationMemoryRegistry translationMemoryRegistry;
        private readonly ITermBaseRegistry termBaseRegistry;
        private readonly ICorpusRegistry corpusRegistry;
        private readonly IMuseRegistry museRegistry;
        private readonly ILightResourceRegistry lightResourceRegistry;
        /// <summary>
        /// Receives one HistoryItem for each run that was not cancelled.
        /// </summary>
        private readonly IHistoryStore historyStore;
        private readonly IRentazoTelemetryLogger telemetryLogger;

        /// <summary>
        /// Guid maps of the resources registered during this run. RestoreProject uses them to point
        /// a project's links at the restored copies, whose names may have changed. An entry is
        /// added only after its registration succeeds, and the first entry for a Guid is kept.
        /// </summary>
        private readonly Dictionary<Guid, TMGlobalInfo> restoredTMs = new Dictionary<Guid, TMGlobalInfo>();
        private readonly Dictionary<Guid, TBGlobalInfo> restoredTBs = new Dictionary<Guid, TBGlobalInfo>();
        private readonly Dictionary<Guid, CorpusInfo> restoredCorpora = new Dictionary<Guid, CorpusInfo>();
        private readonly Dictionary<Guid, MuseInfo> restoredMuses = new Dictionary<Guid, MuseInfo>();

        /// <summary>
        /// Replaced by the total item count in Execute_Internal; 100 is only the value before
        /// extraction. currentProgress counts completed archives and is never reset.
        /// </summary>
        private long maxProgress = 100;
        private long currentProgress = 0;
        public event ProgressChangedCallback ProgressChanged;

        /// <summary>
        /// Set from the extractor. It chooses the archive entry paths and, for corpora and Muses,
        /// whether the item is imported from a single packed file or unpacked as a folder.
        /// </summary>
        private bool isLegacyBackup = false;
        /// <summary>
        /// Per-item failures collected by CreateWarning. A non-empty list turns the run's result
        /// into a warnings result.
        /// </summary>
        private readonly List<JobWarning> warnings = new List<JobWarning>();

        /// <summary>
        /// Kept in a field so that AddToHistory can describe the scope even after a later failure.
        /// It is null when extraction never completed.
        /// </summary>
        private BackupInfo backupInfo;
        /// <summary>
        /// Stored for the duration of Execute so that the Try methods and Unarchive can check it.
        /// It is reset to default when the run ends.
        /// </summary>
        private CancellationToken cancellationToken;

        /// <summary>
        /// Every dependency is required. A null argument throws ArgumentNullException, so a
        /// constructed job always holds all of them.
        /// </summary>
        public RestoreJob(
            RestoreSettings restoreSettings,
            IProjectRegistry projectRegistry,
            ITranslationMemoryRegistry translationMemoryRegistry,
            ITermBaseRegistry termBaseRegistry,
            ICorpusRegistry corpusRegistry,
            IMuseRegistry museRegistry,
            ILightResourceRegistry lightResourceRegistry,
            IHistoryStore historyStore,
            IRentazoTelemetryLogger telemetryLogger)
        {
            this.restoreSettings = restoreSettings ?? throw new ArgumentNullException(nameof(restoreSettings));
            this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
            this.translationMemoryRegistry = translationMemoryRegistry ?? throw new ArgumentNullException(nameof(translationMemoryRegistry));
            this.termBaseRegistry = termBaseRegistry ?? throw new ArgumentNullException(nameof(termBaseRegistry));
            this.corpusRegistry = corpusRegistry ?? throw new ArgumentNullException(nameof(corpusRegistry));
            this.museRegistry = museRegistry ?? throw new ArgumentNullException(nameof(museRegistry));
            this.lightResourceRegistry = lightResourceRegistry ?? throw new ArgumentNullException(nameof(lightResourceRegistry));
            this.historyStore = historyStore ?? throw new ArgumentNullException(nameof(historyStore));
            this.telemetryLogger = telemetryLogger ?? throw new ArgumentNullException(nameof(telemetryLogger));
        }

        /// <summary>
        /// Runs the synchronous Execute on the thread pool. Cancellation is reported through the
        /// JobResult rather than as a cancelled task, because Execute catches
        /// OperationCanceledException.
        /// </summary>
        public Task<JobResult> ExecuteAsync(CancellationToken cancellationToken)
        {
            return Task.Run(() => Execute(cancellationToken));
        }

        /// <summary>
        /// Does not throw for restore failures. A lock conflict, cancellation and any other
        /// exception are each mapped to a JobResult. The TM engine collection is initialised only
        /// while the named locks are held, and the finally block always uninitialises it.
        /// </summary>
        public JobResult Execute(CancellationToken cancellationToken)
        {
            this.cancellationToken = cancellationToken;

            JobResult result = null;
            // Local start time. It is paired with DateTime.Now at the finish in the history entry.
            var startTime = DateTime.Now;

            try
            {
                // If acquiring this lock throws ExclusionException, the catch below returns an
                // error result and no restore step runs.
                using (NamedSystemLock.AcquireLock(AppMutexNames.RentaZoBackupRestoreIsInProgress, "Cannot start restore because another rentaZo backup or restore is already in progress."))
                using (NamedSystemLock.CreateNoAcquire(AppMutexNames.RentaZoClientNotAllowedToStart, out bool _))
                {
                    try
                    {
                        // The configured TM folder is passed for both path arguments. The engines
                        // are initialised before any restore step, so TM registration and
                        // detaching run with the collection set up, and UnInit runs even on
                        // failure or cancellation.
                        TMEngineCollection.Init(AppPreferences.Instance.TMPath, AppPreferences.Instance.TMPath, BackupWizardAppHelper.GetTraceLevel());

                        result = Execute_Internal();
                    }
                    finally
                    {
                        TMEngineCollection.UnInit();
                    }
                }
            }
            catch (ExclusionException exception)
            {
                Log.WriteError("Cannot start restore job.", exception);
                result = JobResult.WithError(exception);
            }
            catch (OperationCanceledException)
            {
                // Raised by the per-item cancellation checks or by the final check in
                // Execute_Internal. The result is marked cancelled and, below, kept out of
                // history.
                Log.WriteInfo("Resotre job is canceled.");
                result = JobResult.WithCancelled();
            }
            catch (Exception exception)
            {
                Log.WriteError("Restore job failed.", exception);
                result = JobResult.WithError(exception);
            }
            finally
            {
                // Clears the stored token so that it does not outlive this run.
                this.cancellationToken = default;
            }

            // result is never null here, because every path through the try or its catches assigns
            // it.
            if (!result.IsCancelled)
            {
                AddToHistory(result, startTime);
            }

            return result;
        }

        /// <summary>
        /// Builds the history entry from the result and from whatever backupInfo holds. The
        /// null-conditional steps let a run that failed before or during extraction still produce
        /// an entry, with null scope lists. Any failure while building or saving the entry is
        /// logged and swallowed, so it cannot change the job's result.
        /// </summary>
        private void AddToHistory(JobResult result, DateTime startTime)
        {
            try
            {
                var historyItem = new HistoryItem
                {
                    JobType = JobType.Restore,
                    StartedAt = startTime,
                    FilePath = restoreSettings.BackupFilePath,
                    FinishedAt = DateTime.Now,
                    IsCanceled = result.IsCancelled,
                    Error = !result.HasError ? null : new JobIssue(result.ErrorException.Message, result.ErrorException),
                    Warnings = result.Warnings?.Select(w => new JobIssue(w.Message, w.Item, w.Exception))?.ToList(),
                    Scope = new HistoryScope
                    {
                        Projects = backupInfo?.Projects?.Select(p => new BackupItemId(p.ProjectInfo.CoreInfo.ID, p.ProjectInfo.CoreInfo.Name))?.ToList(),
                        Corpora = backupInfo?.Corpora?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name))?.ToList(),
                        LightResources = backupInfo?.LightResources?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name))?.ToList(),
                        TMs = backupInfo?.TranslationMemories?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name))?.ToList(),
                        TBs = backupInfo?.TermBases?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name))?.ToList(),
                        Muses = backupInfo?.Muses?.Select(c => new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name))?.ToList(),
                        HasRentaZoOptions = backupInfo?.RentaZoOptions?.Any() == true,
                    },
                };

                historyStore.Add(historyItem);
            }
            catch (Exception exception)
            {
                Log.WriteError("Failed to save restore result to history", exception);
            }
        }

        /// <summary>
        /// Extracts the package's contents list, sizes the progress, reloads the registries, then
        /// restores each category in dependency order. Per-item failures become warnings.
        /// Cancellation, and a missing conflict resolution for options, escape to Execute.
        /// </summary>
        private JobResult Execute_Internal()
        {
            // One telemetry event per run, sent before extraction, so runs that fail later are
            // tracked too.
            telemetryLogger.TrackEvent(new BackupWizardRestoreEvent());

            // The legacy flag is read before Extract so that every later step knows which archive
            // layout to expect.
            var extractor = new BackupInfoExtractor(restoreSettings.BackupFilePath);
            this.isLegacyBackup = extractor.IsLegacyBackup;

            this.backupInfo = extractor.Extract();

            // One progress step per item in every category. Example: 3 TMs, 1 TB, 2 projects and 2
            // option files give maxProgress 8, so each completed archive adds 12.5 percent. Items
            // that are skipped as kept conflicts or invalid engines never unarchive and add
            // nothing.
            this.maxProgress = (backupInfo.TranslationMemories?.Count ?? 0) +
                (backupInfo.TermBases?.Count ?? 0) + (backupInfo.Corpora?.Count ?? 0) +
                (backupInfo.Muses?.Count ?? 0) + (backupInfo.LightResources?.Count ?? 0) +
                (backupInfo.Projects?.Count ?? 0) + (backupInfo.RentaZoOptions?.Count ?? 0);

            //Make sure that all registries are in sync with index database.
            ResourceRegistryHelper.ReloadAllRegistries();

            //Restore in the order of dependency In the backup resources might be projects first, and then other resources.
            //In this case, we might face a problem with translation projects because the projects might be restored with
            //the corpora they are using, creating a conflict for corpora.

            backupInfo.TranslationMemories?.ForEach(tm => TryRestoreTranslationMemory(tm.ResourceInfo));

            backupInfo.TermBases?.ForEach(tb => TryRestoreTermBase(tb.ResourceInfo));

            backupInfo.Corpora?.ForEach(c => TryRestoreCorpus(c.ResourceInfo));

            backupInfo.Muses?.ForEach(m => TryRestoreMuse(m.ResourceInfo));

            // Light resources are not recorded in any map, so projects are not relinked to renamed
            // copies of them.
            backupInfo.LightResources?.ForEach(r => TryRestoreLightResource(r.ResourceInfo));

            // Projects come last, so the four Guid maps are complete when a project's links are
            // rewritten.
            backupInfo.Projects?.ForEach(p => TryRestoreProject(p));

            // All option files share one conflict decision, keyed by RentaZoOption.BuiltInGuid. If
            // no resolution exists for that Guid, ShouldKeepRentaZoItem throws outside any Try
            // wrapper and the whole job ends with an error. When the choice is to keep the local
            // options, no option file is touched.
            if (backupInfo.RentaZoOptions?.Any() == true
                && !ShouldKeepRentaZoItem(RentaZoOption.BuiltInGuid))
            {
                var restoreLocations = new RestoreLocations();
                // TryRestoreRentaZoOption catches individual option failures, so Save still runs
                // after some options have failed.
                backupInfo.RentaZoOptions?.ForEach(o => TryRestoreRentaZoOption(o));
                restoreLocations.Save();
            }

            // If Unarchive throws on cancellation in the middle of an item, that item's catch
            // records it as a warning. This check makes such a run end as cancelled rather than
            // with warnings.
            cancellationToken.ThrowIfCancellationRequested();

            // Warnings take precedence over success. Errors never reach this point, because they
            // leave through exceptions.
            if (warnings.Any())
            {
                return JobResult.WithWarnings(warnings);
            }

            return JobResult.WithSuccess();
        }

        /// <summary>
        /// Records a failed item both for the result and for the log. A null item name is logged as
        /// an empty string.
        /// </summary>
        private void CreateWarning(BackupItemId item, Exception exception)
        {
            warnings.Add(JobWarning.FromException(item, exception));
            Log.WriteWarning($"Failed to restore item '{item.Name ?? string.Empty}'.", exception);
        }

        /// <summary>
        /// Looks up the user's choice for an item whose Guid already exists locally. True means
        /// keep the local item and skip the backup copy; any other resolution means overwrite it. A
        /// missing entry throws, which the Try wrappers record as a warning for that item.
        /// </summary>
        private bool ShouldKeepRentaZoItem(Guid conflictingItemGuid)
        {
            if (!restoreSettings.ResolvedConflicts.TryGetValue(conflictingItemGuid, out var conflictResolution))
            {
                throw new Exception("Cannot find conflict resolution for item.");
            }

            return conflictResolution == ConflictResolution.RentaZo;
        }

        #region Projects

        /// <summary>
        /// Appends _1, _2 and so on to the original name until no registered project has it. The
        /// suffix is always built from the original, so 'Plan' with 'Plan' and 'Plan_1' taken
        /// yields 'Plan_2'. Names compare with ==, so only exact, case-sensitive matches count. A
        /// name that is not taken comes back unchanged.
        /// </summary>
        private string GetNonConflictingProjectName(ProjectBackupInfo project)
        {
            var originalProjectName = project.ProjectInfo.CoreInfo.Name;
            var projectName = originalProjectName;
            var allProjects = projectRegistry.GetAllProjects();

            var index = 1;
            while (allProjects.Any(p => p.CoreInfo.Name == projectName))
            {
                projectName = $"{originalProjectName}_{index++}";
            }

            return projectName;
        }

        /// <summary>
        /// The cancellation check sits outside the try, so cancellation ends the run instead of
        /// becoming a warning. Any other exception, including a missing conflict resolution, is
        /// recorded against the project's Guid and its current name, which may already be the
        /// renamed one.
        /// </summary>
        private void TryRestoreProject(ProjectBackupInfo project)
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                RestoreProject(project);
            }
            catch (Exception exception)
            {
                CreateWarning(new BackupItemId(project.ProjectInfo.CoreInfo.ID, project.ProjectInfo.CoreInfo.Name), exception);
            }
        }

        /// <summary>
        /// A Guid match with the keep choice skips the project. A Guid match with any other choice
        /// overwrites the local project under the backup's name. No Guid match means a new project,
        /// renamed if its name is taken. The archive entry is always read under the original name,
        /// because renaming changes only the destination.
        /// </summary>
        private void RestoreProject(ProjectBackupInfo project)
        {
            var originalProjectName = project.ProjectInfo.CoreInfo.Name;
            var projectName = originalProjectName;

            var projectGuid = project.ProjectInfo.CoreInfo.ID;

            var allProjects = projectRegistry.GetAllProjects();

            var conflictingProject = allProjects.FirstOrDefault(p => p.CoreInfo.ID == projectGuid);

            /* This is the case when rentaZo has the resource as well */
            if (conflictingProject != null
                && ShouldKeepRentaZoItem(projectGuid))
            {
                return;
            }

            //Generate non-conflicting name.
            if (conflictingProject == null)
            {
                projectName = GetNonConflictingProjectName(project);
                project.ProjectInfo.CoreInfo.Name = projectName;
            }

            // CombineInsideFolder rejects a project name that would resolve outside the projects
            // folder, such as one containing '..'.
            var destinationFolderPath = CombineInsideFolder(UserApplicationData.Instance.ProjectsPath, projectName);

            RestoreFolderWithRollback(destinationFolderPath, () =>
            {
                Unarchive(new Archive
                {
                    Source = isLegacyBackup ? Path.Combine("Projects", originalProjectName) : Path.Combine("Projects", originalProjectName),
                    Destination = destinationFolderPath,
                });

                // Set before the record is fetched and before registration, so both see the
                // restored folder.
                project.ProjectInfo.ProjectFolderFullPath = destinationFolderPath;

                var projectInfo = projectRegistry.GetProjectRecord(project.ProjectInfo);
                // Each TM link whose Guid was restored in this run gets the restored global info,
                // which carries the current name and directory. Links to resources that were not
                // restored keep their stored values.
                foreach (TMProjectInfo t in projectInfo.TMProjectInfos)
                {
                    if (restoredTMs.TryGetValue(t.Guid, out TMGlobalInfo globalInfo))
                    {
                        t.GlobalInfo = globalInfo;
                    }
                }

                foreach (TBProjectInfo t in projectInfo.TBProjectInfos)
                {
                    if (restoredTBs.TryGetValue(t.Guid, out TBGlobalInfo globalInfo))
                    {
                        t.GlobalInfo = globalInfo;
                    }
                }

                // Corpus links keep their own objects but take the restored corpus's name and full
                // path.
                foreach (CorpusInfo corpusInfo in projectInfo.RDProjectInfos.CorpusList)
                {
                    if (restoredCorpora.TryGetValue(corpusInfo.Guid, out CorpusInfo corpus))
                    {
                        corpusInfo.Name = corpus.Name;
                        corpusInfo.FullPath = corpus.FullPath;
                    }
                }

                foreach (var museProjectInfo in projectInfo.MuseProjectInfos.Muses)
                {
                    if (restoredMuses.TryGetValue(museProjectInfo.MuseGuid, out var museInfo))
                    {
                        museProjectInfo.Name = museInfo.Name;
                    }
                }

                // The patched record is saved before registration. If registration then fails, the
                // catch below re-registers the local project that shares the Guid and rethrows, so
                // the folder rollback runs.
                projectRegistry.SaveProjectRecord(project.ProjectInfo, projectInfo);

                try
                {
                    projectRegistry.RegisterProject(project.ProjectInfo);
                }
                catch (Exception)
                {
                    // Errors while re-registering are swallowed so that the original registration
                    // error is the one reported.
                    try
                    {
                        if (conflictingProject != null)
                        {
                            projectRegistry.RegisterProject(conflictingProject);
                        }
                    }
                    catch
                    {
                    }

                    throw;
                }
            });
        }

        #endregion Projects

        #region Translation memories

        /// <summary>
        /// Uses the same suffix scheme as GetNonConflictingProjectName, checked against the names
        /// of all registered TMs.
        /// </summary>
        private string GetNonConflictingTMName(TMGlobalInfo translationMemory)
        {
            var originalTMName = translationMemory.Name;
            var tmName = originalTMName;
            var allTMs = translationMemoryRegistry.GetAllTranslationMemories();

            var index = 1;
            while (allTMs.Any(tm => tm.Name == tmName))
            {
                tmName = $"{originalTMName}_{index++}";
            }

            return tmName;
        }

        /// <summary>
        /// Follows the TryRestoreProject pattern: cancellation escapes and other failures become
        /// warnings keyed by the TM's Guid and current name.
        /// </summary>
        private void TryRestoreTranslationMemory(TMGlobalInfo translationMemory)
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                RestoreTranslationMemory(translationMemory);
            }
            catch (Exception exception)
            {
                CreateWarning(new BackupItemId(translationMemory.Guid, translationMemory.Name), exception);
            }
        }

        /// <summary>
        /// A TM whose engine type is Invalid returns without a warning or a progress step.
        /// Otherwise the conflict and naming rules are the same as for projects, and a new TM is
        /// renamed before its folder path is built.
        /// </summary>
        private void RestoreTranslationMemory(TMGlobalInfo translationMemory)
        {
            if (translationMemory.TMEngineType == TMEngineType.Invalid)
            {
                return;
            }

            var tmGuid = translationMemory.Guid;

            var originalTMName = translationMemory.Name;
            var tmName = originalTMName;

            var allTMs = translationMemoryRegistry.GetAllTranslationMemories();

            var conflictingTM = allTMs.FirstOrDefault(tm => tm.Guid == tmGuid);

            if (conflictingTM != null
                && ShouldKeepRentaZoItem(tmGuid))
            {
                return;
            }

            if (conflictingTM == null)
            {
                tmName = GetNonConflictingTMName(translationMemory);
                translationMemory.Name = tmName;
            }

            var destinationFolderPath = CombineInsideFolder(AppPreferences.Instance.TMPath, tmName);

            RestoreFolderWithRollback(destinationFolderPath, () =>
            {
                // The local TM is unregistered, and detached when it is local, before its folder
                // is replaced. If anything in this lambda fails, afterRollback re-registers it
                // once the folder has been put back.
                if (conflictingTM != null)
                {
                    translationMemoryRegistry.UnregisterTranslationMemory(conflictingTM);

                    if (conflictingTM.IsLocal())
                    {
                        translationMemoryRegistry.DetachTranslationMemory(conflictingTM);
                    }
                }

                Unarchive(new Archive
                {
                    Source = isLegacyBackup ? Path.Combine("TranslationMemories", originalTMName) : Path.Combine("Translation memories", originalTMName),
                    Destination = destinationFolderPath,
                });

                // Directory is set before registration so that the registry records the restored
                // location.
                translationMemory.Directory = destinationFolderPath;

                translationMemoryRegistry.RegisterTranslationMemory(translationMemory);
                if (!restoredTMs.ContainsKey(tmGuid))
                {
                    restoredTMs.Add(tmGuid, translationMemory);
                }
            },
            () =>
            {
                // Runs only after the old folder has been copied back. throwOnError false logs a
                // failed re-registration, so the original error is still the one rethrown.
                if (conflictingTM != null)
                {
                    TryRegisterTm(conflictingTM, throwOnError: false);
                }
            });
        }

        /// <summary>
        /// With throwOnError true this is a plain registration. With false, a failure is logged as
        /// a warning and swallowed.
        /// </summary>
        private void TryRegisterTm(TMGlobalInfo tmInfo, bool throwOnError = true)
        {
            try
            {
                translationMemoryRegistry.RegisterTranslationMemory(tmInfo);
            }
            catch (Exception exception)
            {
                if (throwOnError)
                {
                    throw;
                }

                Log.WriteWarning($"Failed to register translation memory '{tmInfo.Name}'.", exception);
            }
        }

        #endregion Translation memories

        #region Term bases

        /// <summary>
        /// Uses the same suffix scheme as GetNonConflictingProjectName, checked against the names
        /// of all registered term bases.
        /// </summary>
        private string GetNonConflictingTBName(TBGlobalInfo termBase)
        {
            var originalTBName = termBase.Name;
            var tbName = originalTBName;
            var allTBs = termBaseRegistry.GetAllTermBases();

            var index = 1;
            while (allTBs.Any(tb => tb.Name == tbName))
            {
                tbName = $"{originalTBName}_{index++}";
            }

            return tbName;
        }

        /// <summary>
        /// Follows the TryRestoreProject pattern, keyed by the term base's Guid and current name.
        /// </summary>
        private void TryRestoreTermBase(TBGlobalInfo termBase)
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                RestoreTermBase(termBase);
            }
            catch (Exception exception)
            {
                CreateWarning(new BackupItemId(termBase.Guid, termBase.Name), exception);
            }
        }

        /// <summary>
        /// Uses the same conflict and naming rules as projects. Unlike the TM path, the archive is
        /// unpacked before the local term base is unregistered, and registrations are undone in an
        /// inner catch that runs before the folder rollback.
        /// </summary>
        private void RestoreTermBase(TBGlobalInfo termBase)
        {
            var tbGuid = termBase.Guid;

            var originalTBName = termBase.Name;
            var tbName = originalTBName;

            var allTBs = termBaseRegistry.GetAllTermBases();

            var conflictingTM = allTBs.FirstOrDefault(tb => tb.Guid == tbGuid);

            /* This is the case when rentaZo has the resource as well */
            if (conflictingTM != null
                && ShouldKeepRentaZoItem(tbGuid))
            {
                return;
            }

            if (conflictingTM == null)
            {
                tbName = GetNonConflictingTBName(termBase);
                termBase.Name = tbName;
            }

            var destinationFolderPath = CombineInsideFolder(AppPreferences.Instance.TBPath, tbName);

            RestoreFolderWithRollback(destinationFolderPath, () =>
            {
                Unarchive(new Archive
                {
                    Source = isLegacyBackup ? Path.Combine("TermBases", originalTBName) : Path.Combine("Term bases", originalTBName),
                    Destination = destinationFolderPath,
                });

                // If unregistering, registering or recording fails, the local term base is
                // re-registered (errors ignored) and the exception is rethrown, so
                // RestoreFolderWithRollback then puts its files back.
                try
                {
                    if (conflictingTM != null)
                    {
                        termBaseRegistry.UnregisterTermBase(conflictingTM);
                    }

                    termBase.Directory = destinationFolderPath;

                    termBaseRegistry.RegisterTermBase(termBase);

                    // The TB is added to the map only after registration succeeds, so projects
                    // restored later link only to a registered TB.
                    if (!restoredTBs.ContainsKey(tbGuid))
                    {
                        restoredTBs.Add(tbGuid, termBase);
                    }
                }
                catch
                {
                    try
                    {
                        if (conflictingTM != null)
                        {
                            termBaseRegistry.RegisterTermBase(conflictingTM);
                        }
                    }
                    catch
                    {
                    }

                    throw;
                }
            });
        }

        #endregion Term bases

        #region Corpus

        /// <summary>
        /// Uses the same suffix scheme as GetNonConflictingProjectName, checked against the names
        /// of all registered corpora.
        /// </summary>
        private string GetNonConflictingCorpusName(CorpusInfo corpus)
        {
            var originalCorpusName = corpus.Name;
            var corpusName = originalCorpusName;
            var allCorpora = corpusRegistry.GetAllCorpusInfos();

            var index = 1;
            while (allCorpora.Any(c => c.Name == corpusName))
            {
                corpusName = $"{originalCorpusName}_{index++}";
            }

            return corpusName;
        }

        /// <summary>
        /// Follows the TryRestoreProject pattern, keyed by the corpus's Guid and current name.
        /// </summary>
        private void TryRestoreCorpus(CorpusInfo corpus)
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                RestoreCorpus(corpus);
            }
            catch (Exception exception)
            {
                CreateWarning(new BackupItemId(corpus.Guid, corpus.Name), exception);
            }
        }

        /// <summary>
        /// Legacy packages hold a corpus as one entry named by its Guid; it is unpacked to a scoped
        /// temporary file and imported into the destination folder with ImportCorpus. Newer
        /// packages hold a folder under the original name, which is unpacked straight into place.
        /// </summary>
        private void RestoreCorpus(CorpusInfo corpus)
        {
            var corpusGuid = corpus.Guid;

            var originalCorpusName = corpus.Name;
            var corpusName = originalCorpusName;
            var allCorpora = corpusRegistry.GetAllCorpusInfos();

            var conflictingCorpus = allCorpora.FirstOrDefault(c => c.Guid == corpusGuid);

            /* This is the case when rentaZo has the resource as well */
            if (conflictingCorpus != null
                && ShouldKeepRentaZoItem(corpusGuid))
            {
                return;
            }

            // Generate non-conflicting name.
            if (conflictingCorpus == null)
            {
                corpusName = GetNonConflictingCorpusName(corpus);
                corpus.Name = corpusName;
            }

            string destinationFolderPath = CombineInsideFolder(AppPreferences.Instance.CorpusPath, corpusName);

            RestoreFolderWithRollback(destinationFolderPath, () =>
            {
                using (TempPathHelper.GetTempFileForScope(out var zippedCorpusFolderPath))
                {
                    if (isLegacyBackup)
                    {
                        Unarchive(new Archive
                        {
                            Source = Path.Combine("Corpora", corpusGuid.ToString()),
                            Destination = zippedCorpusFolderPath,
                        });
                    } else
                    {
                        Unarchive(new Archive
                        {
                            Source = Path.Combine("Corpora", originalCorpusName),
                            Destination = destinationFolderPath,
                        });
                    }

                    try
                    {
                        // The registry reports failure by returning false rather than by throwing,
                        // so false is turned into an exception to reach the rollback.
                        if (conflictingCorpus != null && !corpusRegistry.UnregisterCorpus(conflictingCorpus))
                        {
                            throw new Exception("Failed to unregister conflicting corpus.");
                        }

                        if (isLegacyBackup)
                        {
                            // On the legacy path nothing was unpacked into the destination, and
                            // any earlier folder was deleted by RestoreFolderWithRollback, so the
                            // folder is created here before the import.
                            if (!Directory.Exists(destinationFolderPath))
                            {
                                Directory.CreateDirectory(destinationFolderPath);
                            }

                            corpusRegistry.ImportCorpus(corpusGuid, destinationFolderPath, zippedCorpusFolderPath);
                        }

                        // FullPath is set before registration so that the registry, and later
                        // restoredCorpora, hold the restored location.
                        corpus.FullPath = destinationFolderPath;

                        if (!corpusRegistry.RegisterCorpus(corpus))
                        {
                            throw new Exception("Failed to register restored corpus.");
                        }

                        // As with term bases, the corpus is added to the map only after
                        // registration succeeds, so projects restored later link only to a
                        // registered corpus.
                        if (!restoredCorpora.ContainsKey(corpusGuid))
                        {
                            restoredCorpora.Add(corpusGuid, corpus);
                        }
                    }
                    catch
                    {
                        try
                        {
                            if (conflictingCorpus != null)
                            {
                                corpusRegistry.RegisterCorpus(conflictingCorpus);
                            }
                        }
                        catch { }

                        throw;
                    }
                }
            });
        }

        #endregion Corpus

        #region Muses

        /// <summary>
        /// Uses the same suffix scheme as GetNonConflictingProjectName, checked against the names
        /// of all registered Muses.
        /// </summary>
        private string GetNonConflictingMuseName(ClientBackup.Logic.Common.Models.MuseInfo muse)
        {
            var originalMuseName = muse.Name;
            var museName = originalMuseName;
            var allMuses = museRegistry.GetAllMuses();

            var index = 1;

            while (allMuses.Any(m => m.Name == museName))
            {
                museName = $"{originalMuseName}_{index++}";
            }

            return museName;
        }

        /// <summary>
        /// Follows the TryRestoreProject pattern, keyed by the Muse's Guid and current name.
        /// </summary>
        private void TryRestoreMuse(ClientBackup.Logic.Common.Models.MuseInfo museInfo)
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                RestoreMuse(museInfo);
            }
            catch (Exception exception)
            {
                CreateWarning(new BackupItemId(museInfo.Guid, museInfo.Name), exception);
            }
        }

        /// <summary>
        /// Conflict checks use the converted MuseInfo, while renaming writes to the backup model
        /// museInfo. museGuid and originalMuseName are captured before any rename, so the archive
        /// path and the map key stay those of the backup. Legacy packages supply a .mqm file named
        /// by the Guid, which is imported; newer ones supply a folder that is registered.
        /// </summary>
        private void RestoreMuse(ClientBackup.Logic.Common.Models.MuseInfo museInfo)
        {
            var muse = museInfo.ToMuseInfo();

            var museGuid = muse.Guid;

            var originalMuseName = muse.Name;
            var museName = originalMuseName;

            var allMuses = museRegistry.GetAllMuses();
            var conflictingMuse = allMuses.FirstOrDefault(m => m.Guid == museGuid);

            if (conflictingMuse != null
                && ShouldKeepRentaZoItem(museGuid))
            {
                return;
            }

            //Generate non-conflicting name.
            if (conflictingMuse == null)
            {
                museName = GetNonConflictingMuseName(museInfo);
                museInfo.Name = museName;
            }

            var destinationFolderPath = CombineInsideFolder(AppPreferences.Instance.MusePath, museName);

            RestoreFolderWithRollback(destinationFolderPath, () =>
            {
                using (TempPathHelper.GetTempFileForScope(out string tempFilePath))
                {
                    if (isLegacyBackup)
                    {
                        Unarchive(new Archive
                        {
                            Source = Path.Combine("Muses", $"{museGuid}.mqm"),
                            Destination = tempFilePath,
                        });
                    }
                    else
                    {
                        Unarchive(new Archive
                        {
                            Source = Path.Combine("Muses", originalMuseName),
                            Destination = destinationFolderPath,
                        });
                    }

                    try
                    {
                        if (conflictingMuse != null)
                        {
                            // Unregistered by Guid. The catch below re-registers the same
                            // conflictingMuse object if the import or registration fails.
                            museRegistry.UnregisterMuse(conflictingMuse.Guid);
                        }

                        // Serialising and reading back a new conversion of museInfo, which carries
                        // any non-conflicting name, produces a fresh MuseInfo bound to the
                        // destination folder. It is used only on the non-legacy path.
                        muse = new MuseInfo(new ByteBuffer(ByteBuffer.CompactSaveAndGetBytes(museInfo.ToMuseInfo())), destinationFolderPath);

                        if (isLegacyBackup)
                        {
                            museRegistry.ImportMuse(tempFilePath);
                        }
                        else
                        {
                            museRegistry.RegisterMuse(muse);
                        }

                        // The map stores a new conversion of museInfo, so RestoreProject sees the
                        // possibly renamed Muse name.
                        if (!restoredMuses.ContainsKey(museGuid))
                        {
                            restoredMuses.Add(museGuid, museInfo.ToMuseInfo());
                        }
                    }
                    catch
                    {
                        try
                        {
                            if (conflictingMuse != null)
                            {
                                museRegistry.RegisterMuse(conflictingMuse);
                            }
                        }
                        catch
                        {
                        }

                        throw;
                    }
                }
            });
        }

        #endregion Muses

        #region Light resources

        /// <summary>
        /// Compares against the ResourceInfo.Name of every registered light resource, whatever its
        /// type, using the same suffix scheme as the other name helpers.
        /// </summary>
        private string GetNonConflictingLightResourceName(LightResourceInfo lightRes)
        {
            var origrinalResName = lightRes.Name;
            var resName = origrinalResName;
            var allRes = lightResourceRegistry.GetAllLightResources();

            var index = 1;

            while (allRes.Any(r => r.ResourceInfo.Name == resName))
            {
                resName = $"{origrinalResName}_{index++}";
            }

            return resName;
        }

        /// <summary>
        /// Follows the TryRestoreProject pattern, keyed by the resource's Guid and current name.
        /// </summary>
        private void TryRestoreLightResource(LightResourceInfo lightRes)
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                RestoreLightResource(lightRes);
            }
            catch (Exception exception)
            {
                CreateWarning(new BackupItemId(lightRes.Guid, lightRes.Name), exception);
            }
        }

        /// <summary>
        /// Works on a single file instead of a folder. A new resource gets a de-duplicated name and
        /// a file name built from it with the .mqres extension; an overwrite keeps the backup's
        /// file name. The archive entry is always read under the original file name and resource
        /// type.
        /// </summary>
        private void RestoreLightResource(LightResourceInfo lightRes)
        {
            var resGuid = lightRes.Guid;

            var originalResFileName = lightRes.FileName;
            var resName = lightRes.Name;
            var allRes = lightResourceRegistry.GetAllLightResources();

            var conflictingLightRes = allRes.FirstOrDefault(r => r.ResourceInfo.Guid == resGuid);

            if (conflictingLightRes != null
                && ShouldKeepRentaZoItem(resGuid))
            {
                return;
            }

            //Generate non conflicting-name.
            if (conflictingLightRes == null)
            {
                resName = GetNonConflictingLightResourceName(lightRes);

                lightRes.Name = resName;
                lightRes.FileName = $"{lightRes.Name}.mqres";
            }

            var resPath = LightResourcePath.Instance.GetLocalResourcePathOrDefault();

            // Both the resource type and the file name pass through CombineInsideFolder, so
            // neither can lead outside its parent folder.
            var resourceTypeFolderPath = CombineInsideFolder(resPath, lightRes.ResourceType);
            var destinationFilePath = CombineInsideFolder(resourceTypeFolderPath, lightRes.FileName);

            RestoreFileWithRollback(destinationFilePath, () =>
            {
                Unarchive(new Archive
                {
                    Source = isLegacyBackup ? Path.Combine("Resources", lightRes.ResourceType, originalResFileName) : Path.Combine("Resources", lightRes.ResourceType, originalResFileName),
                    Destination = destinationFilePath,
                });

                try
                {
                    if (conflictingLightRes != null)
                    {
                        lightResourceRegistry.UnregisterLightResource(conflictingLightRes.ResourceType, conflictingLightRes.ResourceInfo.Guid);
                    }

                    // Directory is the type folder, not the file path; the file itself is
                    // identified by FileName.
                    lightRes.Directory = Path.Combine(resPath, lightRes.ResourceType);

                    lightResourceRegistry.RegisterLightResource(lightRes.ToResourceInfo(), lightRes.ResourceType);
                }
                catch
                {
                    try
                    {
                        if (conflictingLightRes != null)
                        {
                            lightResourceRegistry.RegisterLightResource(conflictingLightRes.ResourceInfo, conflictingLightRes.ResourceType);
                        }
                    }
                    catch
                    {
                    }

                    throw;
                }
            });
        }

        #endregion Light resources

        #region Options

        /// <summary>
        /// Options have no Guid, so their warnings use Guid.Empty together with the option's file
        /// name.
        /// </summary>
        private void TryRestoreRentaZoOption(RentaZoOption option)
        {
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                RestoreRentaZoOption(option);
            }
            catch (Exception exception)
            {
                CreateWarning(new BackupItemId(Guid.Empty, option.FileName), exception);
            }
        }

        /// <summary>
        /// Maps each option type to its target folder: user settings go to the user data folder,
        /// default and pinned resources to a Resources folder under program data, and autocorrect
        /// settings to an AutoCorrect subfolder of user data.
        /// </summary>
        private void RestoreRentaZoOption(RentaZoOption option)
        {
            string destinationFilePath;
            switch (option.OptionType)
            {
                case RentaZoOptionType.UserSettings:
                    destinationFilePath = CombineInsideFolder(PathHelper.UserDataDir, option.FileName);
                    break;

                case RentaZoOptionType.DefaultResources:
                case RentaZoOptionType.PinnedResources:
                    destinationFilePath = CombineInsideFolder(Path.Combine(PathHelper.ProgramDataDir, "Resources"), option.FileName);
                    break;

                case RentaZoOptionType.AutoCorrectSettings:
                    destinationFilePath = CombineInsideFolder(Path.Combine(PathHelper.UserDataDir, "AutoCorrect"), option.FileName);
                    break;

                default:
                    // Unknown option types fail only that option, as a warning through
                    // TryRestoreRentaZoOption.
                    throw new ArgumentOutOfRangeException(nameof(option.OptionType));
            }

            RestoreFileWithRollback(destinationFilePath, () =>
            {
                // The archive path is built from the enum member's name, so renaming a
                // RentaZoOptionType member changes where its files are looked for in the package.
                var optionArchive = new Archive
                {
                    Source = Path.Combine("RentaZo options", Enum.GetName(typeof(RentaZoOptionType), option.OptionType), option.FileName),
                    Destination = destinationFilePath,
                };

                Unarchive(optionArchive);
            });
        }

        #endregion Options

        #region Utils

        /// <summary>
        /// Combines a base folder with a relative path and throws if the result resolves outside
        /// the base. Example: base 'C:\TMs' with '..\x' resolves to 'C:\x', which does not start
        /// with 'C:\TMs\', so it throws. A rooted relativePath replaces the base in Path.Combine
        /// and is rejected unless it points inside the base.
        /// </summary>
        private static string CombineInsideFolder(string baseFolder, string relativePath)
        {
            var combined = Path.Combine(baseFolder, relativePath);
            // An empty base is treated as the current directory. The separator appended after
            // trimming makes 'C:\Data' accept 'C:\Data\x' but reject 'C:\DataOld\x'.
            var fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(string.IsNullOrEmpty(combined) ? "." : combined);

            // Compared case-insensitively. An empty relativePath resolves to the base itself; when
            // the base has no trailing separator, that lacks the separator that fullBase ends
            // with, so it throws.
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"Path '{relativePath}' is outside of folder '{baseFolder}'.");
            }

            // Returns the un-normalised combined path rather than fullPath; the full paths are
            // used only for the check.
            return combined;
        }

        /// <summary>
        /// Moves or copies any existing file to a scoped temporary path, makes sure the destination
        /// is gone, then runs restore. On failure it removes whatever restore left, puts the saved
        /// file back and rethrows. Attributes are set to Normal so that read-only files can be
        /// deleted or overwritten.
        /// </summary>
        private void RestoreFileWithRollback(string destinationFilePath, Action restore)
        {
            if (destinationFilePath == null) throw new ArgumentNullException(nameof(destinationFilePath));
            if (restore == null) throw new ArgumentNullException(nameof(restore));

            using (TempPathHelper.GetTempFileForScope(out string backupFilePath))
            {
                var fileBackedUp = false;
                if (File.Exists(destinationFilePath))
                {
                    IOHelper.LongPathMoveOrCopyFile(destinationFilePath, backupFilePath, false);
                    IOHelper.SetFileAttribute(backupFilePath, FileAttributes.Normal);
                    fileBackedUp = true;
                }

                try
                {
                    // After a move the file is already gone and File.Delete does nothing. After a
                    // copy it removes the original, so restore writes to an empty destination.
                    if (fileBackedUp) File.Delete(destinationFilePath);
                    restore();
                }
                catch
                {
                    // Delete the corrupt file.
                    try
                    {
                        // Cleanup errors are swallowed so that the saved file is still put back.
                        if (File.Exists(destinationFilePath))
                        {
                            IOHelper.SetFileAttribute(destinationFilePath, FileAttributes.Normal);
                            File.Delete(destinationFilePath);
                        }
                    }
                    catch { }

                    if (fileBackedUp)
                    {
                        // If putting the file back fails, that exception propagates instead of the
                        // original one.
                        IOHelper.LongPathMoveOrCopyFile(backupFilePath, destinationFilePath, false);
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as RestoreFileWithRollback for folders, but the existing folder
        /// is copied rather than moved. An optional afterRollback runs once the old folder is back;
        /// its failures are only logged, so the original exception is still rethrown.
        /// </summary>
        private void RestoreFolderWithRollback(string destinationFolderPath, Action restore, Action afterRollback = null)
        {
            if (destinationFolderPath == null) throw new ArgumentNullException(nameof(destinationFolderPath));
            if (restore == null) throw new ArgumentNullException(nameof(restore));

            using (TempPathHelper.GetTempFolderForScope(out var backupFolderPath))
            {
                var folderBackedUp = false;
                if (Directory.Exists(destinationFolderPath))
                {
                    IOHelper.RecursiveCopyDirectory(destinationFolderPath, backupFolderPath);
                    IOHelper.SetFileAttributesToNormalRecursively(backupFolderPath);
                    folderBackedUp = true;
                }

                try
                {
                    // Deleted recursively so that restore starts from an empty destination. The
                    // copy in the temporary folder is what a rollback puts back.
                    if (folderBackedUp) Directory.Delete(destinationFolderPath, true);
                    restore();
                }
                catch
                {
                    // Delete the corrupt data.
                    try
                    {
                        // Attributes are reset before deletion so that read-only files restore
                        // left behind do not block the recursive delete; any error here is
                        // swallowed.
                        if (Directory.Exists(destinationFolderPath))
                        {
                            IOHelper.SetFileAttributesToNormalRecursively(destinationFolderPath);
                            Directory.Delete(destinationFolderPath, true);
                        }
                    }
                    catch { }

                    if (folderBackedUp)
                    {
                        IOHelper.RecursiveCopyDirectory(backupFolderPath, destinationFolderPath);
                    }

                    try
                    {
                        afterRollback?.Invoke();
                    }
                    catch (Exception x)
                    {
                        Log.WriteWarning("After rollback action failed.", x);
                    }

                    throw;
                }
            }
        }

        #endregion Utils

        #region Archive unarchive

        /// <summary>
        /// Extracts one archive entry from the backup file to archive.Destination, without a
        /// manifest. A new UnarchiveManager is made for each call, limited to one worker, with this
        /// job as both event handlers, so file failures throw and completed archives advance
        /// progress. The stored cancellation token is passed through.
        /// </summary>
        private void Unarchive(Archive archive)
        {
            var unarchiveRequest = new RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest.UnarchiveRequest
            {
                Destination = new RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest.Destination { IncludeManifest = false },
                Source = new RentaZo.Backup.ArchiveLib.Models.UnarchiveRequest.Source { File = restoreSettings.BackupFilePath, Archives = new List<Archive> { archive } },
            };

            var unarchiveManager = new UnarchiveManager(o =>
            {
                o.MaxDegreeOfParallelism = 1; //We should restore on background, and we should not eat up memory.
                o.ArchiverEventHandler = this;
                o.ArchiverServiceEventHandler = this;
            });

            unarchiveManager.Unarchive(unarchiveRequest, cancellationToken);
        }

        #region IArchiverEventHandler

        public void ArchiverOnFileProcessingStarted(object sender, FileProcessingStartedEventArgs args)
        {
        }

        /// <summary>
        /// Turns a per-file failure into an exception that names the file.
        /// </summary>
        public void ArchiverOnFileProcessingFailed(object sender, FileProcessingFailedEventArgs args)
        {
            throw new Exception($"Failed to unarchive file from backup package: {args.Filename}.");
        }

        public void ArchiverOnFileProcessingEnded(object sender, FileProcessingEndedEventArgs args)
        {
        }

        #endregion IArchiverEventHandler

        #region IArchiverServiceEventHandler

        public void ArchiverOnArchiveProcessingStarted(object sender, ArchiveProcessingStartedEventArgs args)
        {
        }

        /// <summary>
        /// Archive-level failures are not handled here; file-level failures are handled by
        /// ArchiverOnFileProcessingFailed.
        /// </summary>
        public void ArchiverOnArchiveProcessingFailed(object sender, ArchiveProcessingFailedEventArgs args)
        {
        }

        /// <summary>
        /// Example: with maxProgress 8, the third completed archive reports 3 / 8 * 100 = 37.5. The
        /// cast to double keeps the division from truncating to 0.
        /// </summary>
        public void ArchiverOnArchiveProcessingEnded(object sender, ArchiveProcessingEndedEventArgs args)
        {
            ++currentProgress;
            ProgressChanged?.Invoke((double)currentProgress / maxProgress * 100);
        }

        #endregion IArchiverServiceEventHandler

        #endregion Archive unarchive
    }
}
