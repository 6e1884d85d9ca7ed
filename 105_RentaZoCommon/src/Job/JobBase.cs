/*
 * Provides the shared run sequence for jobs. Execute requires a JobStartInfo and, for server jobs,
 * binds the session and any project to the current thread. It then calls the subclass's DoJob
 * unless the job is already cancelled, and records the outcome on the JobInfo. ExecuteNoSession
 * does the same work without session handling, a diagnostic tracker or timing. In both, the catch
 * blocks turn an exception into JobInfo.Exception, log it and report it without rethrowing, and
 * the finally block marks execution finished. Derived jobs hook in through DoJob, onDoJobFinished,
 * handleException and doDispose.
 */
using RentaZo.Common.Application;
using RentaZo.Common.AsyncWorkUnit;
using System;
using System.Diagnostics;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using RentaZo.Common.Framework;
using RentaZo.Common.Interfaces;
using ExceptionHandlerHelper = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;

namespace RentaZo.Common.Job
{
    /// <summary>
    /// Subclasses supply DoJob and can also implement IWorkUnitJob or IProjectSpecificJob to get
    /// the extra setup done in the constructor and in Execute.
    /// </summary>
    public abstract class JobBase : IJob
	{
		/// <summary>
		/// Set at the start of Execute and read only for the elapsed-time entry appended to the
		/// progress log after a successful run.
		/// </summary>
		private DateTime timeAtStartOfExecution;

		#region [vars and init]

        /// <summary>
        /// When false, handleException returns at once, so error texts are not appended to the
        /// progress log. The constructor overrides this initial true with the opposite of the
        /// non-interactive flag.
        /// </summary>
        public bool LogExceptionToJobInfo { get; set; } = true;

        /// <summary>
        /// True when the exception says the server cannot be reached (the share/remove jobs suspend then).
        /// </summary>
        public static bool IsServerUnavaliableException(Exception ex) => ExceptionHandler.IsServerUnavaliableException(ex);

		/// <summary>
		/// Never null after construction, because the constructor creates a JobInfo when none is
		/// passed. The JobInfo property hands out this same instance, so callers see status changes
		/// as they happen.
		/// </summary>
		protected readonly JobInfo jobInfo;

        protected JobBase(JobInfo jobInfo = null)
        {
            // GetType() yields the most-derived type, so a default JobInfo is named after the
            // concrete job class, not after JobBase.
            this.jobInfo = jobInfo ?? new JobInfo(GetType().FullName);
            // This runs in the base constructor, before any derived constructor body, so a
            // JobTypeId getter must not depend on state that the derived constructor body assigns.
            var workUnit = this as IWorkUnitJob;

            if (workUnit != null)
            {
                this.jobInfo.JobTypeId = workUnit.JobTypeId;
            }

            // Progress-log error entries are kept only in interactive environments;
            // non-interactive runs hand exceptions to ExceptionHandler in Execute instead.
            LogExceptionToJobInfo = !AppDefines.RunningInNonInteractiveEnvironment;
        }

        #endregion

        #region [main  functions / run  job]

        /// <summary>
        /// Called by Execute and ExecuteNoSession. It should watch JobInfo.IsCancelled. Execute
        /// treats an OperationCanceledException as a cancel only when the cancelled flag is already
        /// set.
        /// </summary>
        public abstract void DoJob();

        /// <summary>
        /// (Written from 237's ServerStatisticsJob and ServerPretranslateJob, which run a controller of the older asynchronous
        /// processing within the job.) Takes over the controller's progress into the job's info when the controller reports a change.
        /// </summary>
        protected void handleProgressChangedFromAsyncProcessingBase(AsyncProcessingBase processing)
        {
            // A null controller leaves progress untouched. Only the current values are copied, so
            // this has to be called again on each change.
            if (processing != null)
            {
                jobInfo.MaxProgress = processing.MaxProgress;
                jobInfo.CurrentProgress = processing.Progress;
                jobInfo.MaxGlobalProgress = processing.MaxGlobalProgress;
                jobInfo.CurrentGlobalProgress = processing.GlobalProgress;
            }
        }

        /// <summary>
        /// (Written from 237's ServerStatisticsJob, whose statistics controller is now a job run in this job's thread.) Takes over
        /// the inner job's progress into this job's info.
        /// </summary>
        protected void handleProgressChangedFromAsyncProcessingBase(JobBase processing)
        {
            // Reads the inner job's JobInfo, so progress that the inner job reports becomes
            // visible on this job's info.
            if (processing != null)
            {
                jobInfo.MaxProgress = processing.JobInfo.MaxProgress;
                jobInfo.CurrentProgress = processing.JobInfo.CurrentProgress;
                jobInfo.MaxGlobalProgress = processing.JobInfo.MaxGlobalProgress;
                jobInfo.CurrentGlobalProgress = processing.JobInfo.CurrentGlobalProgress;
            }
        }

        /// <summary>
        /// The tracker, if given, is told about the job first and is told that it ended in the
        /// finally block.
        /// </summary>
        public virtual void Execute(object o, IJobDiagnosticTracker jobDiagnosticTracker = null)
		{
            if (Log.TraceLevel == TraceLevel.Verbose)
            {
                Log.WriteVerbose($"Execution of job {jobInfo.JobId} ({ToString()}/{this.JobInfo.Description ?? ""}) is started.");
            }

            // Wall-clock start time; after a successful run at the performance trace level, the
            // difference is logged in seconds with three decimals.
            timeAtStartOfExecution = DateTime.Now; //Runtime info

            if (jobDiagnosticTracker != null)
            {
                jobDiagnosticTracker.AddJob(jobInfo);
            }
			
			// An argument of any other type, including null, throws to the caller before the try
			// block is entered.
			if(!(o is JobStartInfo))
				throw new ArgumentException("The parameter has to be a JobStartInfo instance.");
			
			JobStartInfo startInfo =(JobStartInfo)o;

			// Only server jobs take a session key from the start info; for other jobs the field is
			// not touched here.
			if (startInfo.ServerJob)
			{
                jobSessionKey = startInfo.SessionKey;
            }

			try
			{
				// The status flags are reset before the run, but IsCancelled is not (unlike
				// ExecuteNoSession), so a job cancelled before start skips DoJob and is reported
				// as cancelled.
				jobInfo.IsPending = false;
				jobInfo.IsExecutionFinished = false;
				this.JobInfo.IsFinishedsuccessfully = false;

				if (startInfo.ServerJob)
				{
					// Binds the session to this thread without throwing when no session is found
					// and without extending its expiry. Project-specific jobs then also bind their
					// project guid, so both must be set on the thread that runs DoJob.
					GlobalServiceManager.Instance.BaseServices.ServerSessionManager.SetSessionContext( SessionKey, throwIfNoSessionFound: false, updateSessionExpiration: false );
					IProjectSpecificJob projectSpecificJob = this as IProjectSpecificJob;
					if ( projectSpecificJob != null )
					{
						GlobalServiceManager.Instance.BaseServices.ServerSessionManager.SetConnectedProjectGuidForCurrentThread( projectSpecificJob.ProjectGuid );
					}
				}
                
			    if (!this.JobInfo.IsCancelled)
			    {
                    try
			        {
                        DoJob();
				    }
				    catch (OperationCanceledException)
                    {
				        // Without the cancelled flag, the exception is a real failure: it is
				        // rethrown to the outer catch and recorded as the job's exception.
				        if (!this.JobInfo.IsCancelled)
				        {
				            throw;
				        }
				    }
                }

				// Cancelled takes precedence. A job that set HasExpectedError ends neither
				// successful nor failed; only the remaining case is marked successful.
				if (this.JobInfo.IsCancelled)
				{
				    if (Log.TraceLevel == TraceLevel.Verbose)
				    {
				        Log.WriteVerbose($"Execution of job {jobInfo.JobId} ({ToString()}/{this.JobInfo.Description ?? ""}) is cancelled.");
				    }
					this.JobInfo.LogInfo(CommonProgressTexts.CancelledJob);
				}
				else if (!this.JobInfo.HasExpectedError)
				{
					jobInfo.IsFinishedsuccessfully = true;
                    if (Log.TraceLevel == TraceLevel.Verbose)
                    {
                        Log.WriteVerbose($"Execution of job {jobInfo.JobId} ({ToString()}/{this.JobInfo.Description ?? ""}) is finished successfully.");
                    }

                    // Casting to int compares the levels numerically. A run of 1234 ms appends "T
                    // = 1.234 s".
                    if ((int)Log.TraceLevel > (int)TraceLevel.Verbose /* the performance level, above Verbose */)
					{
						jobInfo.ProgressLog.Append(string.Format("T = {0:F3} s", (DateTime.Now - timeAtStartOfExecution).TotalSeconds));
					}

					// Forcing both counters to their maxima makes a finished job show full
					// progress even if DoJob did not report its last step.
					this.JobInfo.CurrentGlobalProgress = this.JobInfo.MaxGlobalProgress;
					this.JobInfo.CurrentProgress = this.JobInfo.MaxProgress;
				}
			}
			catch(Exception ex)
			{
                // handleException runs before classification, so the error text is in the progress
                // log before the exception is stored on the info.
                handleException(ex);
                ContinueMode mode = new ContinueMode();
				// Exceptions the helper classifies as Unknown are wrapped in a JobFailedException
				// naming this job; classified ones are stored as they are.
				ErrorSeverity severity = ExceptionHandlerHelper.CheckIfHasCritical(ex, null, ref mode);
				if(severity == ErrorSeverity.Unknown)
					jobInfo.Exception = new JobFailedException(ToString(), ex);
				else
					jobInfo.Exception = ex;

			    // The report gets the stored exception, which may be the wrapper, while the
			    // logging below uses the original one.
			    ErrorReporter.SendReport(jobInfo.Exception);
			    string message = $"Execution of job {jobInfo.JobId} ({ToString()}/{this.JobInfo.Description ?? ""}) caused exception.";
				// Non-interactive runs pass the original exception and message to the process-wide
				// handler; interactive runs only write them to the log.
				if (AppDefines.RunningInNonInteractiveEnvironment)
                {
                    ExceptionHandler.Instance.ProcessException(ex, message);
                }
                else
                {
                    Log.WriteError(message, ex);
                }
			}
			finally
			{
                // Reached on success, cancel and failure alike, so the tracker's EndJob and
                // onDoJobFinished run for every execution that got past the argument check.
                this.JobInfo.IsExecutionFinished = true;
				if(jobDiagnosticTracker != null)
				{
					jobDiagnosticTracker.EndJob(jobInfo);
				}

                this.onDoJobFinished();
			}
        }

        /// <summary>
        /// Unlike Execute, it clears IsCancelled first, so an earlier Cancel does not skip the run,
        /// and an OperationCanceledException is recorded as a failure. It classifies the exception
        /// before calling handleException, logs it only to the log, and does not call
        /// onDoJobFinished.
        /// </summary>
        public virtual void ExecuteNoSession()
        {
			try
			{
				jobInfo.IsPending = false;
				jobInfo.IsExecutionFinished = false;
				this.JobInfo.IsFinishedsuccessfully = false;
				this.JobInfo.IsCancelled = false;

                DoJob();

				if (this.JobInfo.IsCancelled)
				{
					this.JobInfo.LogInfo(CommonProgressTexts.CancelledJob);
				}
				else if (!this.JobInfo.HasExpectedError)
				{
					jobInfo.IsFinishedsuccessfully = true;
					this.JobInfo.CurrentGlobalProgress = this.JobInfo.MaxGlobalProgress;
					this.JobInfo.CurrentProgress = this.JobInfo.MaxProgress;
				}
			}
			catch (Exception ex)
			{
                ContinueMode mode = new ContinueMode();
                ErrorSeverity severity = ExceptionHandlerHelper.CheckIfHasCritical(ex, null, ref mode);
                if (severity == ErrorSeverity.Unknown)
                    jobInfo.Exception = new JobFailedException(ToString(), ex);
                else
                    jobInfo.Exception = ex;

                handleException(ex);
                Log.WriteError($"Execution of job {jobInfo.JobId} ({ToString()}/{this.JobInfo.Description ?? ""}) caused exception.", ex);
			    ErrorReporter.SendReport(jobInfo.Exception);
			}
			finally
			{
				this.JobInfo.IsExecutionFinished = true;
			}
		}

		/// <summary>
		/// Only sets the flag and logs a note; a running DoJob continues until it checks
		/// IsCancelled or throws OperationCanceledException.
		/// </summary>
		public virtual void Cancel()
		{
            Log.WriteVerbose($"Cancelling job {jobInfo.JobId} ({ToString()}/{this.JobInfo.Description ?? ""}).");

			jobInfo.IsCancelled = true;
			jobInfo.LogInfo(CommonProgressTexts.CanceledTogether);
		}

        public JobInfo JobInfo
        {
            get
            {
                return jobInfo;
            }
        }
        
        #endregion

        #region result

        object jobResult;

		public object Result
		{
			get { return jobResult; }
			// The setter also stores the runtime type name on the info, for example
			// "System.String" for a string result, or null when the result is null.
			protected set
			{
				jobResult = value;
				this.JobInfo.ResultType = (value == null ? null : value.GetType().ToString());				
			}
		}
		
		#endregion
		
		#region [session]

		/// <summary>
		/// Assigned by Execute only for server jobs and exposed read-only through SessionKey.
		/// </summary>
		protected ISessionKey jobSessionKey;

		public ISessionKey SessionKey
		{
			get { return jobSessionKey; }
        }

        #endregion
		#region resource
		/// <summary>
		/// Empty by default; jobs that hold resources override it.
		/// </summary>
		public virtual void UpdateResourceLastUsedTime()
		{
        }
		#endregion



		#region [IDisposable]
		/// <summary>
		/// Set on the first Dispose call so that later calls return at once.
		/// </summary>
		protected bool disposed = false;
		public virtual void Dispose()
		{
			Dispose( true );
		}

		/// <summary>
		/// Marks the object disposed before anything else, so a second call or the finalizer
		/// returns at once. Only disposing true runs doDispose and suppresses finalization, so from
		/// this class doDispose is never reached from the finalizer.
		/// </summary>
		public virtual void Dispose( bool disposing )
		{
			if ( this.disposed )
				return;

			this.disposed = true;

			// disposing is true if called from user code
			if ( disposing )
			{
				doDispose();
				// disposing is done, ignore finalize
				System.GC.SuppressFinalize( this );
			}
		}

		/// <summary>
		/// Dispose(false) only sets the disposed flag.
		/// </summary>
		~JobBase()
		{
			// disposing is false if called from the destructor (from GC finalize in this case)			
			Dispose( false );
		}

        /// <summary>
        /// Override to release resources; from this class it is reached only through Dispose() or
        /// Dispose(true).
        /// </summary>
        protected virtual void doDispose()
        {
        }
        #endregion

        #region event methods

        /// <summary>
        /// Called from Execute's finally block after IsExecutionFinished is set; ExecuteNoSession
        /// does not call it.
        /// </summary>
        protected virtual void onDoJobFinished()
        {
        }

        #endregion

        /// <summary>
        /// Appends a line break and the short message in error colour to the progress log, then the
        /// detailed message when the helper returns a non-empty one.
        /// </summary>
        protected virtual void handleException(Exception ex)
        {
            if (!this.LogExceptionToJobInfo)
            {
                return;
            }

            string shortMessage, detailedMessage;
            Exception secondException;
            RentaZo.Common.Application.ExceptionHandlerHelper.GetMessageAndDetailedMessage_DetailOnlyIfSevereError(ex, null, out shortMessage, out detailedMessage, out secondException);

            jobInfo.ProgressLog.Append("\n");
            
            jobInfo.ProgressLog.Append(
                shortMessage, ProgressLogColor.Error);

            if (!string.IsNullOrEmpty(detailedMessage))
            {
                jobInfo.ProgressLog.Append(
                    detailedMessage, ProgressLogColor.Error);
            }
        }
    }
}
