/*
 * Runs one backup. Execute takes a system-wide named lock, initializes the TM engine and calls
 * Execute_Internal, which gathers items through seven collectors, writes the shared backupInfo to
 * content.xml and archives everything into BackupFilePath. While archiving, the archiver calls
 * back into this object, which turns finished file sizes into ProgressChanged percentages and
 * archive failures into job warnings. Every outcome except cancellation (success, warnings or
 * error) is stored in the history store, with a scope taken from backupInfo. Execute_Internal sets
 * maxProgress, warnings and archivableItems before archiving starts, and the callbacks depend on
 * those values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.ClientBackup.Logic.Backup.Collectors;
using RentaZo.ClientBackup.Logic.Common;
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Telemetry;
using RentaZo.ClientBackup.Logic.Utility;
using RentaZo.Backup.ArchiveLib;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Args;
using RentaZo.Backup.ArchiveLib.Archivers.Core.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Args;
using RentaZo.Backup.ArchiveLib.Archivers.Services.Events.Handlers;
using RentaZo.Backup.ArchiveLib.Models.ArchiveRequest;
using RentaZo.Backup.ArchiveLib.Options;
using RentaZo.Common.Application;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.TranslationMemory;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;

namespace RentaZo.ClientBackup.Logic.Backup
{
    /// <summary>
    /// The instance is its own archiver event handler, so the archive callbacks share this object's
    /// progress and warning state.
    /// </summary>
    public class BackupJob : IProgressObservable,
        IArchiverEventHandler,
        IArchiverServiceEventHandler
    {
        private readonly IHistoryStore historyStore;
        /// <summary>
        /// Created in the constructor with only ClientVersion set. The same instance is given to
        /// every collector, serialized into content.xml and read again for the history scope.
        /// </summary>
        private readonly BackupInfo backupInfo;
        private readonly BackupSettings backupSettings;
        private readonly IProjectRegistry projectRegistry;
        private readonly ITranslationMemoryRegistry translationMemoryRegistry;
        private readonly ITermBaseRegistry termBaseRegistry;
        private readonly ICorpusRegistry corpusRegistry;
        private readonly ILightResourceRegistry lightResourceRegistry;
        private readonly IMuseRegistry museRegistry;
        private readonly IRentaZoOptionRegistry rentaZoOptionRegistry;
        private readonly IRentazoTelemetryLogger telemetryLogger;
        
        /// <summary>
        /// Running sum of Filesize over the files the archiver has finished. It is never reset, so
        /// one instance tracks a single run.
        /// </summary>
        private long currentProgress;
        /// <summary>
        /// Holds 100 until Execute_Internal replaces it with the summed collector size. Progress is
        /// currentProgress as a percentage of this value.
        /// </summary>
        private long maxProgress = 100;
        
        /// <summary>
        /// Both start empty and are replaced after collection. Archive failures append to warnings
        /// and look up their item in archivableItems by source path.
        /// </summary>
        private List<JobWarning> warnings = new List<JobWarning>();
        private Dictionary<string, ArchivableItem> archivableItems = new Dictionary<string, ArchivableItem>();

        public BackupJob(
            BackupSettings backupSettings,
            IActivationHandler activationHandler,
            IProjectRegistry projectRegistry,
            ITranslationMemoryRegistry translationMemoryRegistry,
            ITermBaseRegistry termBaseRegistry,
            ICorpusRegistry corpusRegistry,
            ILightResourceRegistry lightResourceRegistry,
            IMuseRegistry museRegistry,
            IRentaZoOptionRegistry rentaZoOptionRegistry,
            IHistoryStore historyStore,
            IRentazoTelemetryLogger telemetryLogger)
        {
            this.backupSettings = backupSettings ?? throw new ArgumentNullException(nameof(backupSettings));
            this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
            this.translationMemoryRegistry =
                translationMemoryRegistry ?? throw new ArgumentNullException(nameof(translationMemoryRegistry));
            this.termBaseRegistry = termBaseRegistry ?? throw new ArgumentNullException(nameof(termBaseRegistry));
            this.corpusRegistry = corpusRegistry ?? throw new ArgumentNullException(nameof(corpusRegistry));
            this.lightResourceRegistry =
                lightResourceRegistry ?? throw new ArgumentNullException(nameof(lightResourceRegistry));
            this.museRegistry = museRegistry ?? throw new ArgumentNullException(nameof(museRegistry));
            this.rentaZoOptionRegistry = rentaZoOptionRegistry ?? throw new ArgumentNullException(nameof(rentaZoOptionRegistry));
            this.historyStore = historyStore ?? throw new ArgumentNullException(nameof(historyStore));
            this.telemetryLogger = telemetryLogger ?? throw new ArgumentNullException(nameof(telemetryLogger));

            backupInfo = new BackupInfo
            {
                ClientVersion = activationHandler.GetMainProductVersion()
            };
        }

        public event ProgressChangedCallback ProgressChanged;

        /// <summary>
        /// Runs the synchronous Execute on a thread-pool thread. Execute already turns exceptions
        /// into a JobResult, including those from history saving.
        /// </summary>
        public Task<JobResult> ExecuteAsync(CancellationToken cancellationToken)
        {
            return Task.Run(() => { return Execute(cancellationToken); });
        }

        public JobResult Execute(CancellationToken cancellationToken)
        {
            // Every path below assigns result: the inner call returns one, and each catch builds
            // one.
            JobResult result = null;

            // Captured before the lock is requested, so the recorded start time includes any time
            // spent acquiring it.
            var startTime = DateTime.Now;
            try
            {
                // An ExclusionException raised inside this try is caught below, logged as a
                // failure to start and returned as an error result.
                using (NamedSystemLock.AcquireLock(AppMutexNames.RentaZoBackupRestoreIsInProgress,
                    "Cannot start backup because another rentaZo backup or restore is already in progress."))
                {
                    // note: make sure the client itself does not start meanwhile, because it inits the TM Engine for
                    // its own usage when it starts
                    using (NamedSystemLock.CreateNoAcquire(AppMutexNames.RentaZoClientNotAllowedToStart,
                        out var clientNotAllowedToStart))
                    {
                        try
                        {
                            // Note: the TM Engine must be initialized now, otherwise ContextNavigationId cannot
                            //		 be set for pseudo translations, which would mean that possibly archiving
                            //		 that file later will cause an error because the engine won't be found
                            TMEngineCollection.Init(AppPreferences.Instance.TMPath, AppPreferences.Instance.TMPath,
                                BackupWizardAppHelper.GetTraceLevel());

                            result = Execute_Internal(cancellationToken);
                        }
                        finally
                        {
                            // note: make sure the TMEngine is uninitialized no-matter-what, because there may
                            //		 be errors, e.g. while reading corpora docs,
                            //		 and if it remains initalized, in the first part of the container backup
                            //		 deleting the extracted TM file in the subsequent TM backup part
                            //		 would fail with 'file is in use' message
                            TMEngineCollection.UnInit();
                        }
                    }
                }
            }
            catch (ExclusionException ex)
            {
                Log.WriteError("Cannot start backup job.", ex);
                result = JobResult.WithError(ex);
            }
            catch (OperationCanceledException)
            {
                Log.WriteInfo("Backup job is canceled.");
                // A cancelled result skips the history entry written below.
                result = JobResult.WithCancelled();
            }
            catch (Exception ex)
            {
                Log.WriteError("Backup job failed.", ex);
                result = JobResult.WithError(ex);
            }

            // Cancelled jobs leave no history. Successes, warnings and errors, including a failure
            // to take the lock, are all recorded.
            if (!result.IsCancelled)
            {
                AddToHistory(result, startTime);
            }

            return result;
        }

        /// <summary>
        /// Builds a HistoryItem from the result and the collected backupInfo and stores it. Any
        /// exception here is only logged, so a history failure never replaces the job's own result.
        /// </summary>
        private void AddToHistory(JobResult result, DateTime startTime)
        {
            try
            {
                // JobType is ScheduledBackup whenever ScheduledBackupId is set, and Id carries
                // that id, which is null for manual backups. Error stays null unless the result
                // has an error. Because of the ?. operators, each scope list is null when the
                // matching backupInfo list is null.
                var historyItem = new HistoryItem
                {
                    FinishedAt = DateTime.Now,
                    Error = !result.HasError ? null : new JobIssue(result.ErrorException.Message, result.ErrorException),
                    Warnings = result.Warnings?.Select(w => new JobIssue(w.Message,
                        w.Item, w.Exception)).ToList(),
                    JobType = backupSettings.ScheduledBackupId == null ? JobType.Backup : JobType.ScheduledBackup,
                    StartedAt = startTime,
                    Id = backupSettings.ScheduledBackupId,
                    FilePath = backupSettings.BackupFilePath,
                    IsCanceled = result.IsCancelled,
                    Scope = new HistoryScope
                    {
                        Projects = backupInfo.Projects?.Select(p =>
                            new BackupItemId(p.ProjectInfo.CoreInfo.ID, p.ProjectInfo.CoreInfo.Name)).ToList(),
                        Corpora = backupInfo.Corpora?.Select(c =>
                            new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        LightResources = backupInfo.LightResources?.Select(c =>
                            new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        TMs = backupInfo.TranslationMemories?.Select(c =>
                            new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        TBs = backupInfo.TermBases?.Select(c =>
                            new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        Muses = backupInfo.Muses?.Select(c =>
                            new BackupItemId(c.ResourceInfo.Guid, c.ResourceInfo.Name)).ToList(),
                        HasRentaZoOptions = backupSettings.BackUpRentaZoOptions
                    }
                };
                
                historyStore.Add(historyItem);
            }
            catch (Exception ex)
            {
                Log.WriteError("Failed to save backup result to history", ex);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: telemetry, registry reload, collection, content file, then
        /// archiving. The archive request is built from archivableItems only after content.xml has
        /// been added, so the content file is always part of the request.
        /// </summary>
        private JobResult Execute_Internal(CancellationToken cancellationToken)
        {
            telemetryLogger.TrackEvent(new BackupWizardBackUpEvent
                {Scheduled = backupSettings.IsScheduledBackup});

            ResourceRegistryHelper.ReloadAllRegistries();

            // Collectors run one after another in this list order, each with the same backupInfo
            // and settings.
            var collectors = new List<Collector>
            {
                new ProjectCollector(backupInfo, backupSettings, projectRegistry, lightResourceRegistry),
                new TranslationMemoryCollector(backupInfo, backupSettings, translationMemoryRegistry),
                new TermBaseCollector(backupInfo, backupSettings, termBaseRegistry),
                new CorpusCollector(backupInfo, backupSettings, corpusRegistry),
                new LightResourceCollector(backupInfo, backupSettings, lightResourceRegistry),
                new MuseCollector(backupInfo, backupSettings, museRegistry),
                new RentaZoOptionCollector(backupInfo, backupSettings, rentaZoOptionRegistry)
            };

            var collectorResult = new CollectorResult();
            // Results are folded into one: sizes are summed, and archive and warning lists are
            // appended in collector order. For example, collector sizes 300 and 700 give a
            // maxProgress of 1000.
            foreach (var collector in collectors)
            {
                CollectorResult newCollectorResult = collector.Collect();
                collectorResult = new CollectorResult(
                    collectorResult.Size + newCollectorResult.Size,
                    collectorResult.Archives.Concat(newCollectorResult.Archives).ToList(),
                    collectorResult.Warnings.Concat(newCollectorResult.Warnings).ToList());
            }

            maxProgress = collectorResult.Size;
            warnings = collectorResult.Warnings;
            // Keyed by SourcePath so that failure callbacks can map an archive name back to its
            // item. ToDictionary throws ArgumentException if two collected items share a source
            // path.
            archivableItems = collectorResult.Archives.ToDictionary(a => a.SourcePath);

            // content.xml lives in a temporary folder that exists only within this scope, so
            // archiving has to finish before the scope ends.
            using (TempPathHelper.GetTempFolderForScope(out string tempFolder))
            {
                string infoFilePath = System.IO.Path.Combine(tempFolder, "content.xml");
                // Serialized only after every collector has run, so the file holds backupInfo as
                // it stands after collection.
                SerializationHelper.SerializeXML(backupInfo, infoFilePath);

                // The content file gets a fresh random id and is placed at the archive root.
                var archiveItem = new ArchivableItem(infoFilePath, new BackupItemId(Guid.NewGuid(),
                        System.IO.Path.GetFileName(infoFilePath)),
                    new RentaZo.Backup.ArchiveLib.Models.Archive
                    {
                        Source = infoFilePath,
                        Destination = "./"
                    });
                // Add throws if a collected item already uses the content file's path as its
                // source path.
                archivableItems.Add(archiveItem.SourcePath, archiveItem);

                // Archives are processed one at a time, and this instance receives both kinds of
                // archiver events. The handlers update currentProgress and warnings without
                // locking.
                var zipper = new ArchiveManager(o =>
                {
                    o.MaxDegreeOfParallelism = 1;
                    o.ArchiverEventHandler = this;
                    o.ArchiverServiceEventHandler = this;
                });
                // No manifest is requested from the archiver; the only description added to the
                // backup is content.xml.
                var request = new ArchiveRequest
                {
                    Source = new Source
                    {
                        Archives = archivableItems.Values.Select(a => a.Archive).ToList()
                    },
                    Destination = new Destination
                    {
                        File = backupSettings.BackupFilePath,
                        IncludeManifest = false
                    }
                };

                zipper.Archive(request, cancellationToken);
            }

            // A cancellation requested by this point becomes an OperationCanceledException, which
            // Execute reports as a cancelled result.
            cancellationToken.ThrowIfCancellationRequested();

            // Warnings here include the collector warnings and any archive failures recorded while
            // archiving.
            return warnings.Any() ? JobResult.WithWarnings(warnings) : JobResult.WithSuccess();
        }

        public void ArchiverOnFileProcessingStarted(object sender, FileProcessingStartedEventArgs args)
        {
        }

        public void ArchiverOnFileProcessingFailed(object sender, FileProcessingFailedEventArgs args)
        {
        }

        /// <summary>
        /// Adds each finished file's size and reports the percentage of maxProgress. For example,
        /// 250 done of 1000 gives 25. When maxProgress is 0 it reports 100 rather than dividing by
        /// zero.
        /// </summary>
        public void ArchiverOnFileProcessingEnded(object sender, FileProcessingEndedEventArgs args)
        {
            var fileSize = args.Filesize;
            currentProgress += fileSize;

            ProgressChanged?.Invoke(maxProgress > 0 ? (double) currentProgress / (double) maxProgress * 100 : 100);
        }

        public void ArchiverOnArchiveProcessingStarted(object sender, ArchiveProcessingStartedEventArgs args)
        {
        }

        /// <summary>
        /// Records a failed archive as a job warning, so the job result becomes WithWarnings. The
        /// archive name is looked up as a source path; an unknown name gets a Guid.Empty id that
        /// carries the name itself.
        /// </summary>
        public void ArchiverOnArchiveProcessingFailed(object sender, ArchiveProcessingFailedEventArgs args)
        {
            var backupItem = archivableItems.TryGetValue(args.ArchiveName, out var archivableItem)
                ? archivableItem.BackupItem
                : new BackupItemId(Guid.Empty, args.ArchiveName);

            warnings.Add(JobWarning.FromException(backupItem, args.ThrownException));
            Log.WriteWarning("Failed to back up item '" + (backupItem.Name ?? string.Empty) + "'.", args.ThrownException);

            // Marks the failure event as handled by this job after the warning has been recorded.
            args.IsHandled = true;
        }

        public void ArchiverOnArchiveProcessingEnded(object sender, ArchiveProcessingEndedEventArgs args)
        {
        }
    }
}
