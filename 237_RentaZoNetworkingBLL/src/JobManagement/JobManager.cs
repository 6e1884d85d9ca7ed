/*
 * Runs server jobs under a session's context and tracks a session's batch job as a keyed state on
 * that session. StartBatchJob takes the caller's current session, clears its cancel flag, and
 * discards any earlier batch state. It then queues the job's Execute on the thread pool with that
 * session and stores the job under the batch key. ExecuteJob runs the job on the calling thread
 * instead. ServerJobBase.Execute switches to the job's session context, runs DoJob, wraps any
 * failure in JobFailedException, marks the job finished and restores the previous context.
 */
using System;
using System.Threading;
using System.Runtime.Serialization;

using RentaZo.Security.Server;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Networking.BLL.JobManagement
{
    public abstract class ServerJobBase : IServerJob
    {
        #region IServerJob Members

        public abstract int MaxProgress{get;}
        public abstract int CurrentProgress{get;}
        public abstract void DoJob();

        /// <summary>
        /// Exceptions from DoJob never escape from here; callers learn of failure through
        /// HadException and Exception once IsFinished is true. The fields are reset first, so the
        /// same job object can be run again.
        /// </summary>
        public void Execute(object o)
        {
            if(!(o is Session))
                throw new ArgumentException("The paramter has to be a valid session.");

            this.jobFinished=false;
            this.jobException=null;
            this.jobSession=(Session)o;

            // This is captured before switching so that the finally block can return the thread to
            // the session it had; if there was none, the job's session context stays in place.
            Session previousSession=Session.Current;
            SessionManager.Instance.SetSessionContext(jobSession.SessionKey,false);
            try
            {
                DoJob();
            }
            catch(Exception ex)
            {
                // ToString() supplies the job name for the message, which is the type's full name
                // unless a subclass overrides it.
                jobException=new JobFailedException(ToString(), ex);
            }
            finally
            {
                // This is set before afterFinished so the hook sees the job as finished; it runs
                // after both success and failure.
                jobFinished=true;
                afterFinished();
                if (previousSession!=null)
                    SessionManager.Instance.SetSessionContext(previousSession.SessionKey, false);
            }
        }

        public abstract void UpdateResourceLastUsedTime();

        public virtual bool IsFinished
        {
            get
            {
                return jobFinished;
            }
        }
        /// <summary>
        /// By default a job counts as a single stage, so global progress mirrors its own progress;
        /// subclasses can override both properties to report an overall figure.
        /// </summary>
        public virtual int MaxGlobalProgress
        {
            get
            {
                return MaxProgress;
            }
        }
        public virtual int CurrentGlobalProgress
        {
            get
            {
                return CurrentProgress;
            }
        }

        public virtual void Cancel()
        {
            // Cancel requires that Execute has already run, since jobSession is only assigned
            // there; it sets a flag on the shared session rather than stopping the thread.
            jobSession.CancelFlag=true;
        }
        public virtual bool HadException
        {
            get
            {
                return jobException!=null;
            }
        }
        public Exception Exception
        {
            get
            {
                return jobException;
            }
        }

        #endregion

        #region IDisposable Members

        public virtual void Dispose()
        {
            // nop
        }

        #endregion

        #region Protected stuff

        protected virtual void afterFinished()
        {
        }

        protected bool jobFinished = false;
        protected bool jobCancelled = false;
        protected Session jobSession=null;
        protected Exception jobException=null;
        #endregion
    }

    public class JobManager : SessionManager
    {
        #region Instance

        public static JobManager Instance
        {
            get
            {
                return _instance;
            }
        }

        #endregion

        #region Protected stuff

        /// <summary>
        /// The instance is created eagerly by the static initializer, so every caller shares one
        /// manager.
        /// </summary>
        protected static JobManager _instance=new JobManager();

        protected JobManager() : base("JobManager")
        {
        }

        /// <summary>
        /// The batch job's state on its session (sessions now keep their states by key).
        /// </summary>
        public const string BatchSessionStateKey = "Batch";

        #endregion

        #region Public methods

        public Session StartBatchJob(IServerJob job)
        {
            // The job runs under the caller's own session rather than a new one, and that session
            // is returned so the caller can follow or cancel the job through it.
            Session current=Session.Current;
            current.CancelFlag=false;
            try
            {
                // A session holds only one batch job: an earlier one is logged, disposed and
                // removed before the new one is queued.
                if(current.HasSessionState(BatchSessionStateKey))
                {
                    using(SessionStateAccess bss=GetSessionState(current, BatchSessionStateKey))
                    {
                        Log.WriteWarning("There is a batch session ("+bss.SessionState.ToString()+") in progress when JobManager.StartBatchJob is called.");
                    }
                    current.DisposeAndClearSessionState(BatchSessionStateKey);
                }

                // Passing current as the state argument satisfies Execute's requirement that its
                // argument be a Session.
                ThreadPool.QueueUserWorkItem(new WaitCallback(job.Execute), current);
                SetSessionState(current, BatchSessionStateKey, job);
                return current;
            }
            catch
            {
                // If queuing or storing fails, the job is disposed and the exception is rethrown,
                // so the caller does not have to clean up.
                if (job!=null) job.Dispose();   // do not forget about the cleanup..
                throw;
            }
        }

        /// <summary>
        /// Do the job in the same context as the session is, don't start a new thread.
        /// </summary>
        public void ExecuteJob(IServerJob job)
        {
            job.Execute(Session.Current);
        }

        public override Session GetSession(RentaZo.Common.Interfaces.ISessionKey sessionKey, bool throwIfNoSessionFound)
        {
            // Lookups are delegated to the shared SessionManager, so this manager sees the same
            // sessions and states as the rest of the server.
            return SessionManager.Instance.GetSession(sessionKey, throwIfNoSessionFound);
        }

        public override SessionStateAccess GetSessionState(Session session, string sessionStateKey)
        {
            return SessionManager.Instance.GetSessionState(session, sessionStateKey);
        }

        #endregion
    }

    [Serializable]
    public class JobFailedException : ApplicationException
    {
        internal JobFailedException(string jobName) : base(string.Format("Operation {0} could not be completed due to errors.", jobName))
        {
        }

        internal JobFailedException(string jobName, Exception inner) : base(string.Format("Operation {0} could not be completed due to errors.", jobName), inner)
        {
        }

        public static void ThrowOrEncapsulateAndThrow(string jobName, Exception innerEx)
        {
            // An exception that is already a JobFailedException is rethrown as it is, so a failure
            // passed up through nested jobs keeps a single wrapper.
            if(innerEx is JobFailedException) throw innerEx;
            throw new JobFailedException(jobName, innerEx);
        }

        ///
        /// Constructor (deserialization)
        ///
        protected JobFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

}
