using System;
using System.Threading;
using System.Runtime.InteropServices;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment
{
	
	/// <summary>
	/// Base class for "async" look-up handlers:
	/// it starts a thread that waits for data, processes
	/// it then starts waiting again
	/// </summary>
	public abstract class AsyncLookupHandlerBase : IDisposable
	{
        bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // disposing-only stuff
                    Stop();
                    // The event is closed only after Stop has joined or aborted the worker, so the
                    // worker is no longer waiting on it.
                    eventDataAvailableOrExit.Close();
                }
            }

            // The finalizer path also sets this, but it neither stops the thread nor closes the
            // event.
            disposed = true;
        }

        ~AsyncLookupHandlerBase()
        {
            Dispose(false);
        }

		#region Public interface

		public delegate void ProcessingEndedDelegate(int lookupSessionId);
        public event EventHandler ProcessingStarted;
        public event ProcessingEndedDelegate ProcessingEnded;

        public delegate void ResultReadyDelegate(Segment text, object[] result, int lookupSessionId);
        public event ResultReadyDelegate ResultReady;

        public delegate void ProcessingErrorDelegate(Exception e);
        public event ProcessingErrorDelegate ProcessingError;

        #region Lifetime control
        public void Start()
        {
            lock (syncRoot)
            {
                if (thread != null)
                    return;           // already running
                // The flags are reset before the new thread starts, so it never sees stale values
                // from an earlier Stop.
                exiting = false;
                cancelled = false;
                Processing = false;
                // onStart runs under syncRoot, before the thread exists.
                onStart();
                thread = new Thread(new ThreadStart(threadMethod));
                // The thread is named after sourceForLog, the same value used as the log source.
                thread.Name = this.sourceForLog;
                thread.Start();
            }
        }
        public void Stop()
        {
            Thread threadCopy = null;
            lock (syncRoot)
            {
                if (thread == null)
                    return;           // not running

                onStop();

                // Tell the thread to stop
                cancelled = true;
                exiting = true;
                // Wakes the worker from WaitOne so it can see exiting and leave its loop.
                eventDataAvailableOrExit.Set();

                // Will wait for the thread to join after the lock has been released
                threadCopy = thread;    
                // Cleared here so IsRunning reports false and a later Start creates a new thread.
                thread = null;
            }

            // Wait (a max of N seconds) for the thread to join
            if (!threadCopy.Join(ExitAbortTimeout))
                threadCopy.Abort();
        }
        public void Cancel(bool longOperation)
        {
            lock (syncRoot)
            {
                cancelled = true;
                // Clearing the signal makes the worker block on its next WaitOne. cancelled stays
                // true until the next onProcessingStarted clears it.
                eventDataAvailableOrExit.Reset();
                onCancel(longOperation);
            }
        }
        #endregion

        #region Information
        public bool IsRunning()
        {
            lock (syncRoot)
            {
                return (thread != null);
            }
        }
        public bool IsProcessing()
        {
            return processing;
        }

        /// <summary>
        /// This is static, so it is one lock shared by every handler instance.
        /// </summary>
        public static object SyncRootForProcessingFlag = new Object();

        public bool Processing
        {
            get { return processing; }
            set 
            {
                // Example: Processing = false inside the sentence boundary log
                // will deadlock with the secretary thread if you use this->syncRoot,
                // because the secretary thread locks signaled events when loggin
                lock (SyncRootForProcessingFlag) {
                    processing = value;
                }
            }
        }

        public override string ToString()
        {
            return string.Format(
                "Source: {0}, running: {1}, exiting: {2}, processing: {3}, cancelled: {4}",
                sourceForLog, IsRunning(), exiting, IsProcessing(), cancelled);
        }
        #endregion

        /// <summary>
        /// Waits for a background process to end
        /// </summary>
        /// <remarks>
        /// User may request "slow stop" after a minute - and we should not
        /// wait for an entire TM lookup!
        /// </remarks>
        public void WaitForProcessingEnd(bool processWindowsMessages)
        {
            // 300 waits of 100 ms each give about 30 seconds before a UserException is thrown.
            int waits = 300; // 30 seconds
            while (this.processing)
            {
                System.Threading.Thread.Sleep(100);
                waits--;
                if (waits == 0)
                {
                    throw new UserException(ExceptionMessageSources.Unknown, "HeavyResource.WaitForBackgroundOp.Message");
                }
            }
        }

		#endregion

        #region PostMessageBase
        [DllImport("user32")]
        private static extern IntPtr SendMessage(
            IntPtr hWnd,
            int msg,
            int wParam,
            int lParam);
        #endregion
        
        #region Event handling

        /// <summary>
        /// Thread method to be implemented by concrete handlers
        /// -- this method waits until the handler's data members are filled;
        /// it should watch the cancelled variable and return if it has been TRUE
        /// </summary>
        protected abstract void onProcessData(out int lookupSessionId);

		private void threadMethod() 
		{
		    int lookupSessionId;

            try
            {
                while (! exiting)
                {
                    // Reset on each pass, so a failure before onProcessData assigns the id reports
                    // 0.
                    lookupSessionId = 0;

                    try
                    {
                        // The event is manual-reset, so it stays signalled until Reset. The
                        // derived class must call signalDataConsumed, or this loop runs again at
                        // once.
                        eventDataAvailableOrExit.WaitOne();
                        // Stop signals the same event, so exiting is checked before any processing
                        // starts.
                        if (exiting)
                            break;

                        // Well, it is no entirely clear if we are actually
                        // processing_ or not:
                        // - Someone may have Cancel()ed or Stop()ped us;
                        // - Nothing to process has arrived
                        //
                        // Processing statrts here regardless.
                        onProcessingStarted();
                        // The derived class sets the session id, which is then passed on to
                        // ProcessingEnded.
                        onProcessData(out lookupSessionId);
                        onProcessingEnded(lookupSessionId);
                    }
                    catch (Exception e)
                    {
                        // ProcessingEnded is raised only if processing was still flagged. This
                        // avoids a second ended notification after a normal end.
                        if (IsProcessing())
                            onProcessingEnded(lookupSessionId);

                        // The abort goes to the outer handler, which logs a warning and reports
                        // session -1.
                        if (e is ThreadAbortException) throw;

                        // Leave the thread running though.
                        onProcessingError(e);
                        string message;
                        string details;
                        Exception originalEx;
                        ExceptionHandler.Instance.GetMessageAndDetailedMessage(e, "Error during async processing.",
                           out message, out details, out originalEx);

                        Bridarix.Utils.Log.WriteError(message + "\r\n" + details, this.sourceForLog);

                        // Only critical errors are escalated to the user. Others are logged, and
                        // the thread keeps waiting for work.
                        ContinueMode continueMode = new ContinueMode();
                        ErrorSeverity errorSeverity = ExceptionHandlerHelper.CheckIfHasCritical(e, null, ref continueMode, null);
                        if (errorSeverity == ErrorSeverity.Critical)
                            ExceptionHandler.Instance.ProcessException(e, RentaZoResourceManager.Instance.GetString("Common.CriticalBackgroundError"));
                    }
                }	
		    }
		    catch (System.Threading.ThreadAbortException)
		    {
                Bridarix.Utils.Log.WriteWarning("ActiveObjectBase service thread aborted!");
                // -1 marks a session ended by abort. It is raised only if processing was still
                // flagged.
                onProcessingEnded(-1);            
            }
            catch (Exception exc)
            {
                // Currently the threads are exception-safe as well, this is probably a duplicate.
                ExceptionHandler.Instance.ProcessException(exc, RentaZoResourceManager.Instance.GetString("Common.CriticalBackgroundError"));
            }
		}

        private void onProcessingStarted()
        {
            bool somethingHappened = false;

            lock (syncRoot) 
            {
                // ProcessingStarted fires only on a false-to-true change of processing. The
                // handlers are called outside the lock.
                somethingHappened = ! processing;
                Processing = true;
                cancelled = false;
            }
            
            if (somethingHappened && ProcessingStarted != null)
                ProcessingStarted(this, null);
        }

        private void onProcessingEnded(int lookupSessionId)
        {
            bool somethingHappened = false;

            lock (syncRoot)
            {
                // ProcessingEnded fires only on a true-to-false change, so repeated calls raise it
                // once.
                somethingHappened = processing;
                Processing = false;
            }

            if (somethingHappened && ProcessingEnded != null)
                ProcessingEnded(lookupSessionId);
        }

        protected void onResultReady(Segment text, object[] result, int lookupSessionId)
        {
            if (ResultReady != null)
                ResultReady(text, result, lookupSessionId);
        }
        
        protected void onProcessingError(Exception e)
        {
            if (ProcessingError != null)
                ProcessingError(e);
        }
        #endregion

        #region Thread and data sync
        protected void signalDataAvailable()
        {
            eventDataAvailableOrExit.Set();
        }
        protected void signalDataConsumed()
        {
            eventDataAvailableOrExit.Reset();
        }
        #endregion

        #region Dataa members
        /// <summary>
        /// System.Threading class that waits (->blocks) the thread
        /// until it is signaled
        /// </summary>
        private ManualResetEvent eventDataAvailableOrExit;

        /// <summary>
        /// TRUE: the background thread should be released beacause we need
        /// to shut down
        /// </summary>
        private volatile bool exiting = false;

        /// <summary>
        /// TRUE: the background thread is supposed to abort what it is doing
        /// and wait for data to arrive
        /// - if we've been cancelled, we can reset the EventHandle and
        ///   WaitOne will reset the thread (this is what we are doing in 
        ///   Cancel() -- there should not be any threads waiting for data
        ///   when Cancel is called, but if not, that thread would end
        ///   up in an instant after we clear (reset) the signal
        /// </summary>
        volatile protected bool cancelled = false;

        /// <summary>
        /// TRUE: we are currently carrying out a search.
        /// </summary>
        private volatile bool processing = false;

        /// <summary>
        /// The thread object being run. null if thread has not been created yet
        /// </summary>
        private Thread thread = null;

        #region Sync objects
        protected readonly object syncRoot = new object();
        #endregion


        /// <summary>
        /// For improve logging
        /// </summary>
        private string sourceForLog=String.Empty;
        /// <summary>
        /// Abort thread timeout.
        /// </summary>
        protected int ExitAbortTimeout = 1000;
		#endregion

		public AsyncLookupHandlerBase(string sourceForLog)
		{
			// Once signaled, the event stays signaled until Reset() is called.
			eventDataAvailableOrExit = new ManualResetEvent(false);
            this.sourceForLog = sourceForLog;
		}

        #region Interface to the derived classes
        protected virtual void onStart() { }
        protected virtual void onStop() { }
        protected virtual void onCancel(bool longOperation) { }
		#endregion

    }

}
