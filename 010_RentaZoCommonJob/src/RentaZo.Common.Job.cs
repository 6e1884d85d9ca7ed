using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils;
using Bridarix.Utils.WCF;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Model;
using RentaZo.Common.Resources;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Common.Job
{
    public static class JobTypeIds
    {
        public static string Statistics = "Statistics";
        public static string Pretranslate = "Pretranslate";
        public static string XTranslate = "XTranslate";
        public static string AnalysisReport = "AnalysisReport";
        public static string EditDistanceReport = "EditDistanceReport";
        public static string EditingTimeReport = "EditingTimeReport";
        public static string PTAReport = "PTAReport";
        public static string ProgressReport = "ProgressReport";
        public static string ReviewerChangeReport = "ReviewerChangeReport";
        public static string DocumentImport = "DocumentImport";
        public static string DocumentExport = "DocumentExport";

        public static string ExportLiveDocs = "ExportLiveDocs";
        public static string ImportLiveDocs = "ImportLiveDocs";

        public static string ExportTB = "ExportTB";
        public static string ImportTB = "ImportTB";
        public static string RepairTB = "RepairTB";

        public static string ExportTM = "ExportTM";
        public static string ImportTM = "ImportTM";
        public static string RepairTM = "RepairTM";
        public static string NGTMConvertTM = "NGTMConvertTM";
        public static string NGTMMigration = "NGTMMigration";
        public static string TMRepository = "TMRepository";

        public static string SyncLightResource = "SyncLightResource";

        public static string ChangeTrackReport = "ChangeTrackReport";
        public static string AutomatedAction = "AutomatedAction";
        public static string AsiaOnlineMT = "AsiaOnlineMT";
        public static string ExportMuse = "ExportMuse";
        public static string ImportMuse = "ImportMuse";

        public static string Confirm = "Confirm";
        public static string ArchiveProject = "ArchiveProject";
        public static string RestoreArchivedProject = "RestoreArchivedProject";
        public static string Report = "Report";
        public static string DeleteProject = "DeleteProject";
        public static string LaunchProject = "LaunchProject";
        public static string CreateQTerm = "CreateQTerm";
        public static string AgtTranslation = "AgtTranslation";
        public static string LockOrUnlockSegments = "LockOrUnlockSegments";
        public static string RunQA = "RunQA";
        public static string RunLqa = "RunLqa";
        public static string RunLqaRejected = "RunLqaRejected";
        public static string ExportTableDocx = "ExportTableDocx";
        public static string UpdateFromTableDocx = "UpdateFromTableDocx";
        public static string MigrateTB = "MigrateTB";
        public static string LqaStatisticsReport = "LqaStatisticsReport";
        public static string LqaStatisticsOverviewReport = "LqaStatisticsOverviewReport";
        public static string LqaErrorListReport = "LqaErrorListReport";
        public static string AnalysisWithMTReport = "AnalysisWithMTReport";

        public static string GetLocalizedJobType(string jobTypeId)
        {
            var s = $"JobTypes.{jobTypeId}";
            var translation = RentaZoResourceManager.Instance.GetString(s);
            // ResourceManager-style lookups return the key itself when no entry exists. Getting
            // the key back means the job type has no translation, so the generic Unknown text is
            // used instead. For example, "Foo" builds "JobTypes.Foo"; if that string comes back
            // unchanged, the JobTypes.Unknown text is returned.
            return translation == s ? RentaZoResourceManager.Instance.GetString("JobTypes.Unknown") : translation;
        }

        public static string GetStartedByUsernameForDisplay(string username)
        {
            // Both null and empty user names are shown as "N/A".
            return string.IsNullOrEmpty(username) ? "N/A" : username;
        }

        public static bool IsResourceOperation(string jobTypeId)
        {
            // These are the job types that work on TM, TB, LiveDocs and Muse resources rather than
            // on projects. A new resource job type has to be added both to the list of fields
            // above and to this check.
            return
                jobTypeId == ExportLiveDocs
            ||  jobTypeId == ImportLiveDocs

            ||  jobTypeId == ExportTB
            ||  jobTypeId == ImportTB
            ||  jobTypeId == RepairTB

            ||  jobTypeId == ExportTM
            ||  jobTypeId == ImportTM
            ||  jobTypeId == RepairTM
            ||  jobTypeId == NGTMConvertTM
            ||  jobTypeId == NGTMMigration
            ||  jobTypeId == TMRepository

            ||  jobTypeId == SyncLightResource

            ||  jobTypeId == ExportMuse
            ||  jobTypeId == ImportMuse

            ||  jobTypeId == MigrateTB
            ;
        }
    }

    public interface IErrorReporterImp
    {
        void SendReport(Exception exception);
        void SendReport(IEnumerable<Exception> exceptions);
    }

    public interface IJob : IJobInfoProvider, IDisposable
    {
        void Execute(object o, IJobDiagnosticTracker jobDiagnosticTracker = null);

        void Cancel();
        object Result { get; }
        ISessionKey SessionKey { get; }
    }

    public interface IJobDiagnosticTracker
    {
        void AddJob(JobInfo job);
        void EndJob(JobInfo job);
        void LogJobInformation(double? minutesAgo);
    }

    public interface IJobInfoProvider
    {
        JobInfo JobInfo { get; }
    }

    public interface IProjectSpecificJob : IJob
    {
        Guid ProjectGuid { get; }
    }

    public interface IProgressLogAccessor
    {
        object GetSyncObject();
        List<JobProgressLogLine> GetLines();
    }

    public interface ISupportDownloadableResult
    {
        Stream ResultStream { get; }
    }

    #region Server side job management

    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IJobChangedCallback
    {
        /// <summary>
        /// One-way operation: the server does not wait for the client to process the call.
        /// JobsChanged2 below is request-reply, so the server waits for the client.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void JobsChanged(JobChangesInfo jobChanges);

        [OperationContract()]
        void JobsChanged2(JobChangesInfo jobChanges);

        [OperationContract(IsOneWay = true)]
        void PushBroadcastMessage(BroadcastMessage[] messages);
    }

    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IServerJobManager>))]
    public interface IServerJobManager
    {
        [OperationContract()]
        JobInfo GetJob(Guid jobId);

        [OperationContract()]
        [AnonymMethod(AuthorizationClientType.All)]
        JobInfo[] GetJobUpdates(Guid[] jobIdsAllChanges, Guid[] jobIdsIsFinished);

        [OperationContract()]
        FinishedJobInfo[] GetInfoOnFinishedJobs(Guid[] jobIds);

        [OperationContract()]
        void CancelJob(Guid jobId);

        [OperationContract()]
        void CancelJobs(Guid[] jobIds);

        [OperationContract()]
        object EndJob(Guid jobId);

        [OperationContract()]
        void EndJobVoid(Guid jobId);

        [OperationContract()]
        object[] EndJobs(Guid[] jobIds);

        /// <summary>
        /// This overload has no OperationContract, so it is not part of the WCF contract and can
        /// only be called on the server side with an explicit callback.
        /// </summary>
        void SetJobNotificationMode(Guid jobId, JobNotificationModeEnum jobNotificationMode, IJobChangedCallback jobChangedClientCallback);

        [OperationContract()]
        void SetJobNotificationMode(Guid jobId, JobNotificationModeEnum jobNotificationMode);

        [OperationContract()]
        void SendBytes(Guid id, byte[] data, int sentBytes, long offset);

        [OperationContract()]
        int GetBytes(Guid id, out byte[] data, out long fileSize, long offset);

        [OperationContract()]
        int GetBytes2(Guid id, int byteCount, out byte[] data, out long fileSize, long offset);

        [OperationContract()]
        GetBytes3Response GetBytes3(Guid id, int byteCount, long offset);

        [OperationContract()]
        int GetJobResultBytes(Guid jobId, out byte[] data, out long dataSize, long offset);

        [OperationContract()]
        void ExtendLifetimeOfResources(Guid[] lifecycleManagedResourceGuids);

        [OperationContract()]
        object GetResultOfFinishedJob(Guid id);

        [OperationContract()]
        void Ping2();
    }

    [Serializable]
    public abstract class ResponseWithJobOrData
    {
        public readonly Guid? JobID;

        public bool TaskReadyContainsResult
        {
            get
            {
                // A response with no job ID carries its data directly. Having a job ID means the
                // result has to be fetched through the job.
                return !JobID.HasValue;
            }
        }

        protected ResponseWithJobOrData(Guid? jobID)
        {
            JobID = jobID;
        }
    }

    public class ProgressForOneItem : IProgressContext
    {
        private List<string> warnings = new List<string>();

        public readonly JobInfo Parent;
        public readonly string Prefix;

        public ProgressForOneItem(JobInfo parent, string prefix = "")
        {
            Parent = parent;
            Prefix = prefix;

            // Both flags start out false, so these assignments change nothing and raise no change
            // event.
            Started = false;
            Finished = false;
        }

        public bool started;
        public bool Started
        {
            get
            {
                return started;
            }
            set
            {
                if (started != value)
                {
                    started = value;
                    // Parent is used without a null check, so a null parent makes the first actual
                    // change throw. Setting the same value again does not raise a change
                    // notification.
                    Parent.FireOnChanged();
                }
            }
        }

        public bool finished;
        public bool Finished
        {
            get
            {
                return finished;
            }
            set
            {
                if (finished != value)
                {
                    finished = value;
                    Parent.FireOnChanged();
                }
            }
        }

        public string ProgressSummary { get; set; }

        /// <summary>
        /// Unlike the properties below, the global progress values do not notify Parent when they
        /// change.
        /// </summary>
        public int MaxGlobalProgress { get; set; }
        public int CurrentGlobalProgress { get; set; }

        public int maxProgress;
        public int MaxProgress
        {
            get
            {
                return maxProgress;
            }
            set
            {
                if (maxProgress != value)
                {
                    maxProgress = value;
                    Parent.FireOnChanged();
                }
            }
        }

        public int currentProgress;
        public int CurrentProgress
        {
            get
            {
                return currentProgress;
            }
            set
            {
                if (currentProgress != value)
                {
                    currentProgress = value;
                    Parent.FireOnChanged();
                }
            }
        }

        public void StatusNewPhase(CommonProgressTexts t)
        {
            StatusNewPhase(JobInfo.GetCommonText(t));
        }

        public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
            LogInfo(JobInfo.GetLocalizedMessage(messageSource, stringID, args));
        }

        public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
            LogWarning(JobInfo.GetLocalizedMessage(messageSource, stringID, args));
        }

        public void LogErrorLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
            LogError(JobInfo.GetLocalizedMessage(messageSource, stringID, args));
        }

        public void StatusNewPhase(string text)
        {
            Parent.StatusNewPhase(Prefix + text);
        }

        public void LogInfo(string text)
        {
            Parent.LogInfo(Prefix + text);
        }

        public void LogWarning(string text)
        {
            // Empty warnings are dropped before they reach the parent or the local list, so
            // HasWarnings ignores them.
            if (string.IsNullOrEmpty(text)) return;
            Parent.LogWarning(Prefix + text);
            // The text is stored without the prefix, while the parent gets the prefixed text.
            warnings.Add(text);
        }

        public void LogError(string text)
        {
            Parent.LogError(Prefix + text);
        }

        public bool IsCancelled
        {
            get { return Parent.IsCancelled; }
        }

        public bool HasWarnings
        {
            get { return warnings.Count > 0; }
        }

        public string[] Warnings
        {
            get
            {
                // A copy is returned, so callers cannot change the stored list.
                return warnings.ToArray();
            }
        }
    }

    /// <summary>
    /// An empty, dummy progress context that does nothing, can be used as a dummy, when no actual progress should be shown.
    /// </summary>
    public class SilentProgressContext : IProgressContext
    {
        public int MaxProgress { get; set; }
        public int CurrentProgress { get; set; }

        public bool IsCancelled { get; private set; }
        public int MaxGlobalProgress { get; set; }
        public int CurrentGlobalProgress { get; set; }

        public SilentProgressContext()
        {
            IsCancelled = false;
        }

        public void StatusNewPhase(string text)
        {
        }

        public void LogInfo(string text)
        {
        }

        public void LogWarning(string text)
        {
        }

        public void LogError(string text)
        {
        }

        public string ProgressSummary { get; set; }

        public void StatusNewPhase(CommonProgressTexts t)
        {
        }

        public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
        }

        public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
        }
    }

    /// <summary>
    /// Provides a IProgressContext implementation, which saves the warnings.
    /// Does not propagate the warnings/status/progress to the actual IProgressContext.
    /// The user of this class can read the Warnings field to get the saved warnings.
    /// </summary>
    public class WarningRecorderProgressContext : IProgressContext
    {
        public int MaxGlobalProgress { get; set; }
        public int CurrentGlobalProgress { get; set; }
        public int MaxProgress { get; set; }
        public int CurrentProgress { get ; set; }
        public string ProgressSummary { get; set; }
        /// <summary>
        /// This context can never be cancelled.
        /// </summary>
        public bool IsCancelled { get { return false; } }
        public StringBuilder Warnings = new StringBuilder();

        public void StatusNewPhase(string text) { }

        public void StatusNewPhase(CommonProgressTexts t)
        {
        }

        public void LogInfo(string text) { }

        public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
        }

        public void LogWarning(string text) { Warnings.AppendLine(text); }

        public void LogError(string text) { }

        public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
            // Any source other than the two handled below throws, so adding a new
            // ExceptionMessageSources value needs a branch here.
            string messageFmt = "";
            if (messageSource == ExceptionMessageSources.FromResources)
            {
                messageFmt = RentaZoResourceManager.Instance.GetString(stringID);
            }
            else if (messageSource == ExceptionMessageSources.FromResFxLocalization)
            {
                messageFmt = RentaZoResourceManager.Instance.GetResFxString(stringID);
            }
            else throw new InvalidOperationException("Forgotten message source");
            
            // string.Format is skipped when there are no arguments. That way a resource text with
            // literal braces is not parsed as a format string.
            if (args != null && args.Length > 0)
            {
                Warnings.AppendLine(string.Format(messageFmt, args));
            } else
            {
                Warnings.AppendLine(messageFmt);
            }
        }
    }
    #endregion Server side job management

    #region Client-server notifications
    public enum JobNotificationModeEnum
    {
        Finished,
        AnyChange,
        NoNotification,
        
        /// <summary>
        /// Special usage only, currently for TM repository monitoring. If there are multiple notifications for the same job, only the changed subset is passed instead of the full job info collection.
        /// </summary>
        NoChange,
        // The names 147's ClientJobInfo gives the modes it asks for: no subscriber left, or changes and finish alike.
        None = NoNotification,
        Both = AnyChange,
    }

    public enum CommonProgressTexts
    {
        InProgress,
        Done,
        Cancelling,
        Cancelled,
        Suspended,
        Failed,
        Resuming,
        CancelledJob = Cancelled,
        CanceledTogether = Cancelling,
        // 044's MultiTermExporter.
        RetrievingDataFromServer = 7,
        // 147's RemoteLightResourceImporter: "..." after a step it logs.
        DotEllipsis,
        // 105's ResourceImporterFromZip: the phase of converting the zipped entries, and its end.
        Converting,
        DoneConverting,
        // 169's TM importer: the task and each phase started, a phase ended, nothing confirmed.
        TaskStarted,
        PhaseStart,
        PhaseEnd,
        ConfirmedZero,
        // 169's local TMX exporter: the export started.
        Start,
        // 044/120/136/160/214 jobs: started, finished, a migration finished, a blank line, chart steps.
        Finished,
        Begin,
        None,
        MigrationFinished,
        BeginningChartCalc,
        FinalizingChartCalc,
        COMPLETED,
        AllFinished,
        MigrationFailed,
        // 120's download jobs and 136's NGTM migration: a task (or the job) is starting.
        StartingTask,
        Starting,
        // 147's RemoveResourceFromServerControllerBase: a phase started, a phase finished well.
        Started,
        FinishedOk,
        // 147's older RemoveResourceFromServerControllerBase<T> (016/044 remove controllers): a phase is processing, it ended well.
        Processing,
        Ok,
        // 120's MTResourceSyncJob: the sync is done, the project is ready.
        Ready,
        // 120's client automated actions: an action had an error; 120's project file system downloads: a task finished.
        HadError,
        TaskFinished,
        // 120's project jobs: a preparing step, the package jobs' numbered steps and working note, the lock job's indent and outdent.
        Preparing,
        Numbering,
        Working,
        Indent0,
        Outdent0,
        // 120's ClientAutomatedActionResult and RunCustomCodeTestJob: the texts of Failed and Done under their names.
        // 136's NGTM conversion and migration jobs: a migration started, completed, aborted.
        MigrationStarted,
        Completed,
        Aborted,
        // 214's content-source FileManager: a file upload (or download) started, the transfer ended.
        UploadFile,
        FileTransferComplete,
        // 120's CreateProjectReportClientJob: a step that can be cancelled starts, one that cannot.
        CanBeCancelled,
        CanNotBeCancelled,
        // 209's TBImporter: a parser phase started / ended.
        PhaseStarted = PhaseStart,
        PhaseFinished = PhaseEnd,
        OperationFailed = Failed,
        LogProgressText_Done = Done
    }
    #endregion Client-server notifications


    public enum ProgressLogColor
    {
        Black,
        Blue,
        Red,
        /// <summary>
        /// Default is an alias for Black, so both have the same underlying value and compare equal.
        /// </summary>
        Default = Black,
        Error = Red,
        None = Black,
        Warning = Blue,
        // The names 120's jobs (content-source import, backup restore, test form) log with.
        Warn = Blue,
        Fail = Red,
        BLACK = Black,
        BLUE = Blue,
        RED = Red
    }
}

namespace RentaZo.Common
{
    public interface IBasicProgressContext : ISimpleProgressContext
    {
        int MaxGlobalProgress { get; set; }
        int CurrentGlobalProgress { get; set; }

        void StatusNewPhase(string text);

        void LogInfo(string text);
        void LogWarning(string text);
        void LogError(string text);
    }

    public interface IProgressContext : IBasicProgressContext
    {
        string ProgressSummary { get; set; }

        /// <summary>
        /// Persists the string resource based ProgressSummary and log/write messages dispatched until now
        /// and starts a next phase. Will not modify the global progress.
        /// There usually occurs an additional log message of the new phase, but there is no guarantee, that within a single phase
        /// there occurs at least one additional message. Use StatusNewPhase when the progress should be visualized as starting painfully slow in the frontend.
        /// There is no guarantees about the actual status (label) update.
        /// </summary>
        /// <param name="t"></param>
        void StatusNewPhase(RentaZo.Common.Job.CommonProgressTexts t);

        void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args);

        void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args);
    }
}

namespace RentaZo.Common.Async
{
    public class DelayedTask : IDisposable
    {
        public readonly Task Task;
        readonly CancellationTokenSource delayCancellationTokenSource = new CancellationTokenSource();

        public DelayedTask(TimeSpan delay, Action action)
        {
            // A negative delay is rejected here, before Task.Delay sees it. Note that the
            // exception message carries the parameter name.
            if (delay.TotalMilliseconds < 0) throw new ArgumentException(nameof(delay));
            if (action == null) throw new ArgumentNullException(nameof(action));
            // Zero delay runs the action at once on the thread pool and leaves nothing to cancel.
            // Otherwise the continuation runs whether the delay ends normally or is cancelled,
            // because ContinueWith here has no continuation options; cancelling the delay is what
            // makes the action start early.
            Task = delay.TotalMilliseconds == 0 ? Task.Run(action) : Task.Delay(delay, delayCancellationTokenSource.Token).ContinueWith(_ => action());
        }

        public void StartIfNotStarted()
        {
            // Cancelling the delay token does not skip the action: the continuation still fires
            // and runs it straight away. If the delay has already elapsed, the action is already
            // under way and the call changes nothing.
            delayCancellationTokenSource.Cancel();
        }

        public void Dispose()
        {
            // Only the token source is released. Calling StartIfNotStarted after Dispose will
            // throw ObjectDisposedException from Cancel.
            delayCancellationTokenSource.Dispose();
        }
    }

    public class DelayedTaskAwaiter
    {
        private volatile bool ready;

        private volatile DelayedTask task;

        private readonly object sync = new object();

        public DelayedTaskAwaiter()
        {
            ready = true;
        }

        public DelayedTaskAwaiter(DelayedTask task)
        {
            SetTask(task);
        }

        public void SetTask(DelayedTask task)
        {
            if (task == null) throw new ArgumentNullException(nameof(task));
            // An already finished task never gets stored, so later calls see ready as true and
            // return without touching it.
            if (task.Task.IsCompleted) ready = true;
            else
            {
                lock (sync)
                {
                    ready = false;
                    this.task = task;
                }
                // When the task ends, ready is set first and the reference is dropped second. A
                // caller that reads ready as false may therefore still find task null, and the
                // methods below check for that. A newer task set in the meantime is left alone.
                task.Task.ContinueWith(t => { lock (sync) { if (this.task != task) return; ready = true; this.task = null; } });
            }
        }

        public void StartIfNotStarted()
        {
            // Reading the volatile field once into a local keeps the null check and the call on
            // the same instance, even if the continuation clears the field in between.
            if (ready) return;
            var lTask = task;
            lTask?.StartIfNotStarted();
        }

        public void StartIfNotStartedAndWait(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (ready) return;
            var lTask = task;
            // The continuation can clear the task between the ready check and the read. In that
            // case the work is already done, so returning without waiting is correct.
            if (lTask == null) return;
            lTask.StartIfNotStarted();
            // Wait throws OperationCanceledException if the token fires first. Only the wait ends;
            // the delayed action keeps running.
            lTask.Task.Wait(cancellationToken);
        }

        public static DelayedTaskAwaiter Ready()
        {
            return new DelayedTaskAwaiter
            {
                ready = true
            };
        }
    }

    /// <summary>
    /// A lazy value wrapper class which can be PULLED, (does not DO anything from the outside, just def a Func<T> valueFactory),
    /// and from the inside you can utilize its MEMOIZE ability with thread safety.
    /// LazyEx can be integrated thruough hierarchically, (A LazyEx can have more LazyExs as constructor parameters and so on...)
    /// The default behaviour is MT-safe.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LazyEx<T> : Lazy<T>
    {
        public LazyEx()
        {
        }

        public LazyEx(bool isThreadSafe) : base(isThreadSafe)
        {
        }

        public LazyEx(Func<T> valueFactory) : base(valueFactory)
        {
        }

        public LazyEx(LazyThreadSafetyMode threadSafetyMode) : base(threadSafetyMode)
        {
        }

        public LazyEx(Func<T> valueFactory, bool isThreadSafe) : base(valueFactory, isThreadSafe)
        {
        }

        public LazyEx(Func<T> valueFactory, LazyThreadSafetyMode threadSafetyMode) : base(valueFactory, threadSafetyMode)
        {
        }

        /// <summary>
        /// Static initializer for LazyEx<T> if the value already exists.
        /// The value is instantly created (EnsureCreated is mandatory in this case, otherwise the value will be served in a future accidental IsValueCreated == false moment lazily).
        /// </summary>
        /// <param name="value">The object value that already exists.</param>
        /// <returns>LazyEx object wrapper of the value</returns>
        public static LazyEx<T> FromValue(T value)
        {
            // LazyThreadSafetyMode.None costs nothing here, because the value is created right
            // away in this method before any other thread can see the instance.
            var lazy = new LazyEx<T>(() => value, LazyThreadSafetyMode.None);
            lazy.EnsureCreated(); // this value instantly exists
            return lazy;
        }

        public void EnsureCreated()
        {
            if (IsValueCreated) return;
            // Reading Value runs the factory once. If it throws, then under the default
            // ExecutionAndPublication mode Lazy caches the exception, and every later read throws
            // the same exception again.
            var o = Value; // the lazy.Value might be null (custom reference type implementation or if Nullables are enabled) - but the mere operation instantiates the Lazy's contents on demand if not present before
            // The result is touched only so that the read is not treated as unused. The
            // null-conditional call keeps a null value from throwing.
            o?.ToString();
        }

        /// <summary>
        /// Runs the lazy value initialization process (or waits for it) in the task thread pool, logging any failure.
        /// </summary>
        /// <returns></returns>
        public Task EnsureCreatedSafeAsync()
        {
            // The returned task never faults, because failures are caught and logged. Callers
            // cannot tell from the task alone whether creation succeeded; they have to read Value
            // again to find out.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    EnsureCreated();
                }
                catch (Exception ex)
                {
                    Log.WriteError("LazyEx.EnsureCreatedSafeAsync instantiation of the value failed.", ex);
                }
            });
        }
    }

    public class WaitOnTask
    {
        public WaitOnTask()
        {
            ready = true;
        }

        public WaitOnTask(Task task)
        {
            SetTask(task);
        }

        public void SetTask(Task task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));
            if (task.IsCompleted)
            {
                ready = true;
            }
            else
            {
                var current = new []{task};
                lock (sync)
                {
                    ready = false;
                    tasks = current;
                }
                // The continuation sets ready before it clears tasks. Wait treats a null tasks
                // array as finished for exactly this reason. Newer tasks set in the meantime are
                // left alone.
                task.ContinueWith(t => { lock (sync) { if (tasks != current) return; ready = true; tasks = null; } });
            }
        }

        public void SetTasks(params Task[] tasks)
        {
            if (tasks == null)
                throw new ArgumentNullException(nameof(tasks));
            // The object is ready at once only if every task has already finished, in any state,
            // including faulted or cancelled.
            if (tasks.All(t => t != null && t.IsCompleted))
            {
                ready = true;
            }
            else
            {
                lock (sync)
                {
                    ready = false;
                    this.tasks = tasks;
                }
                // ContinueWhenAll fires after the tasks finish in any state, so faulted or
                // cancelled tasks still make the object ready.
                Task.Factory.ContinueWhenAll(tasks, antecentents => { lock (sync) { if (this.tasks != tasks) return; ready = true; this.tasks = null; } });
            }
        }

        public void Wait(CancellationTokenSource cancellationToken = null)
        {
            if (ready)
                return;
            // The field is read once into a local so the continuation cannot swap it to null
            // between the check and the wait.
            var lTasks = tasks;
            if (lTasks == null)
                return;
            if (cancellationToken == null)
                Task.WaitAll(lTasks);
            else
                Task.WaitAll(lTasks, cancellationToken.Token);
        }

        private volatile bool ready;
        private volatile Task[] tasks;
        private readonly object sync = new object();

        [Conditional("DEBUG")]
        public void AssertIsReady()
        {
            // This method is marked Conditional on DEBUG, so calls to it are compiled out of
            // release builds and the check never runs there.
            if (!ready) throw new Exception("assert failed");
        }

        public bool IsReady
        {
            get { return ready; }
        }

        public static WaitOnTask Ready()
        {
            return new WaitOnTask
            {
                ready = true
            };
        }
    }
}
