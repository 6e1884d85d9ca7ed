using System;
using System.Windows.Forms;
using System.Threading;
using RentaZo.Common.Job;
using RentaZo.FormTools;
using Bridarix.Utils;
using RentaZo.Controls;

namespace RentaZo.Common
{
	/// <summary>
	/// Ancestor class of threaded processing.
	/// </summary>
	public class AsyncProcessingBase : IProgressSimpleListener
	{
		/// <summary>
		/// Exception class for cancellation in the process.
		/// After this exception, the process doesn't indicate
		/// an error, just terminates.
		/// </summary>
		public class ProcessingCancelledException : Exception
		{
			/// <summary>
			/// Construction.
			/// </summary>
			public ProcessingCancelledException()
			{
			}
		}

		/// <summary>
		/// This exception signals that an error has occured, but the error is
		/// a technical one, like lock error. It indicates that no serious
		/// messages are to pop up, no logging has to be done.
		/// </summary>
		public class ProcessingNoncriticalException : Exception
		{
			/// <summary>
			/// Set only through ThrowWithInnerEx. The public constructors leave it false, which
			/// selects the plain message box.
			/// </summary>
			public bool ShowCommonExceptionDialog;

			/// <summary>
			/// Construction.
			/// </summary>
			public ProcessingNoncriticalException( string message ) : base( message )
			{}
			public ProcessingNoncriticalException( string message, Exception ex ) : base( message, ex )
			{}
			private ProcessingNoncriticalException( string message, Exception ex, bool showCommonExDialog ) : base( message, ex )
			{
				ShowCommonExceptionDialog = showCommonExDialog;
			}

			/// <summary>
			/// Creates and throws this exception type.
			/// </summary>
			/// <param name="message">Error message which will be shown to the user.</param>
			public static void Throw( string message )
			{
				throw new ProcessingNoncriticalException( message );
			}
			public static void ThrowWithResID( string resId )
			{
				throw new ProcessingNoncriticalException( RentaZoResourceManager.Instance.GetString( resId ) );
			}
			public static void ThrowWithInnerEx( string message, Exception ex, bool showCommonExDialog )
			{
				throw new ProcessingNoncriticalException( message, ex, showCommonExDialog );
			}
		}
		/// <summary>
		/// The static throw helpers are hidden with new, so calling them through this class name
		/// throws this type.
		/// </summary>
		public class TransitProcessingNoncriticalException : ProcessingNoncriticalException
		{
			/// <summary>
			/// Construction.
			/// </summary>
			public TransitProcessingNoncriticalException(string message) : base (message)
			{}

			/// <summary>
			/// The base three-argument constructor is private, so the flag is set here after
			/// calling the two-argument one.
			/// </summary>
			private TransitProcessingNoncriticalException( string message, Exception ex, bool showCommonExDialog ) : base( message, ex )
			{
				ShowCommonExceptionDialog = showCommonExDialog;
			}

			/// <summary>
			/// Creates and throws this exception type.
			/// </summary>
			/// <param name="message">Error message which will be shown to the user.</param>
			public static new void Throw( string message )
			{
				throw new TransitProcessingNoncriticalException(message);
			}
			public static new void ThrowWithResID( string resId )
			{
				throw new TransitProcessingNoncriticalException( RentaZoResourceManager.Instance.GetString( resId ) );
			}
			public static new void ThrowWithInnerEx( string message, Exception ex, bool showCommonExDialog )
			{
				throw new TransitProcessingNoncriticalException( message, ex, showCommonExDialog );
			}
		}

		/// <summary>
		/// Main window of the application.
		/// </summary>
		public static Form MainWindow;

		/// <summary>
		/// MainWindow must be set first; Invoke blocks until func has run on the window's thread.
		/// </summary>
		public static void ExecuteInMainWindowThread(SimpleDelegate func)
		{
			MainWindow.Invoke( func );
		}

		public static DialogResult ExecuteInMainWindowThreadDlgResult(SimpleDelegateDlgResult func)
		{
			return (DialogResult) MainWindow.Invoke( func );
		}

		public static DialogResult ExecuteInMainWindowThreadDlgResult( SimpleDelegateDlgResultWithParam func, object param)
		{
			return (DialogResult) MainWindow.Invoke( func, new object[] { param } );
		}

		#region Data
		/// <summary>
		/// True if the progress dialog cancel button has been clicked.
		/// </summary>
		public virtual bool IsCancelled
		{
			get
			{
				return cancelled;
			}
		}

		/// <summary>
		/// Visible by default; hiding it also switches on auto-close through the setter.
		/// </summary>
		bool progressVisible = true;

		/// <summary>
		/// If we should show the progress.
		/// </summary>
		public bool ProgressVisible
		{
			get
			{
				return progressVisible;
			}
			set
			{
				progressVisible = value;
				// A hidden form is closed automatically when the run finishes. Setting the
				// property back to true does not turn auto-close off again.
				if (!value)
					autoProgressFormCloseOnFinish = true;
			}
		}

		/// <summary>
		/// When a cancellation is requested, here we set it.
		/// </summary>
		protected virtual void handleCancel()
		{
			// The flag is set before the form is told, because the polling loop, the job wait and
			// IsCancelled all read it. This runs from the form's OnCancel, from cancel() and from
			// signalError.
			cancelled = true;
			if (progressForm != null)
				progressForm.Cancel();
		}
		protected virtual void handleFinish()
		{

		}

		/// <summary>
		/// Progress value for the actual phase.
		/// </summary>
		private int progress;
		/// <summary>
		/// Progress value with all the phases.
		/// </summary>
		private int progressForAll;

		/// <summary>
		/// Maximum value for the progress bar for the actual phase.
		/// </summary>
		private int maxProgress = 0;
		/// <summary>
		/// Maximum value for the progress bar w.r.t. all the phases of the task.
		/// </summary>
		private int maxProgressForAll = 0;

		/// <summary>
		/// Per-page warning counter.
		/// </summary>
		protected int warningCount = 0;

		/// <summary>
		/// True, if this object is just a visual element inside a GroupBox.
		/// </summary>
		protected bool isEmbedded = false;
		/// <summary>
		/// Caption of the progress form.
		/// </summary>
		protected string progressCaption = string.Empty;
		/// <summary>
		/// Tells if the progress bar should close if the operation is finished and there are no errors.
		/// </summary>
		protected bool autoProgressFormCloseOnFinish = false;
		/// <summary>
		/// Exception has been thrown during the processing.
		/// </summary>
		protected Exception processingException = null;
		/// <summary>
		/// If the operation has detected an error. In this case, we do not show
		/// the message box that the processing is completed.
		/// </summary>
		protected bool hasError = false;
		/// <summary>
		/// Message shown at the end of the operation.
		/// </summary>
		protected string finalMessage;
		/// <summary>
		/// If this is true, the whole processing is cancelled.
		/// </summary>
		protected bool cancelled = false;
		/// <summary>
		/// Exception happened during the processing.
		/// </summary>
		public Exception ProcessingExcetion
		{
			get
			{
				return processingException;
			}
		}
		/// <summary>
		/// If this processing task has an error.
		/// </summary>
		public bool HasError
		{
			get
			{
				return hasError;
			}
		}

		/// <summary>
		/// Owner form of the processing.
		/// </summary>
		protected Form ownerForm;

		/// <summary>
		/// Progress form of this processing.
		/// </summary>
		protected ProgressForm progressForm;

		/// <summary>
		/// Tells if this shows the progress in simple form.
		/// </summary>
		protected bool simpleProgressMode = true;

		/// <summary>
		/// Tells if this is the last operation on the progress form.
		/// </summary>
		protected bool isLastOperation = true;
		#endregion

		/// <summary>The same, owned by the form that ownerForm wraps (120's handoff checks).</summary>
		public AsyncProcessingBase(IParentForm ownerForm) : this(ownerForm?.AsForm())
		{
		}

		/// <summary>
		/// Creation only with the form.
		/// </summary>
		public AsyncProcessingBase(Form ownerForm)
		{
			this.ownerForm = ownerForm;
			cancelled = false;
		}

		/// <summary>
		/// Handles the progressform closing after the process is done.
		/// </summary>
		private void progressForm_Closed(object sender, EventArgs e)
		{
			if ( ownerForm != null )
			{
				ownerForm.Enabled = true;
				ownerForm.Focus();
			}
		}

		/// <summary>
		/// Signals an error.
		/// </summary>
		protected virtual void signalError( string msg )
		{
			finalMessage = msg;
			// Turning auto-close off keeps the form open so the message is seen; the cancel that
			// follows stops the run.
			autoProgressFormCloseOnFinish = false;
			hasError = true;
			this.handleCancel();
		}

		/// <summary>
		/// Signals a warning.
		/// </summary>
		protected void signalWarning( string message )
		{
			// A warning also marks the run as failed and keeps the form open, but does not cancel
			// it.
			hasError = true;
			autoProgressFormCloseOnFinish = false;
			appendProgressLine( message );
		}

		/// <summary>
		/// Starts the operation in the background with a progress form.
		/// </summary>
		/// <param name="dlgt">Task to be executed in the background thread.</param>
		/// <param name="caption">Caption of the progress form as it will appear on the UI.</param>
		protected void execInBackgroundWithProgress( SimpleProcessingDelegate dlgt, string caption)
		{
			// Only the cancel flag is reset; hasError, processingException, finalMessage and
			// warningCount keep their values from an earlier run on the same instance.
			cancelled = false;

			// The form is reused across runs on the same instance, so the Closed handler is
			// attached once, when the form is created.
			if ( progressForm == null || progressForm.IsDisposed )
			{
				progressForm = new ProgressForm();
				progressForm.Closed += new EventHandler(progressForm_Closed);
			}

			progressForm.HeaderText = caption;
			if (simpleProgressMode)
				progressForm.MainText = "";

			progressForm.Start();

			try
			{
				if ( ownerForm != null)
				{
					// Re-enabled only in progressForm_Closed, when the progress form closes.
					ownerForm.Enabled = false;
					progressForm.Owner = ownerForm;
				}

				// Subscribed for each run and removed in the finally block, so only one handler is
				// attached at a time.
				progressForm.OnCancel += new ProgressForm.CancelEventHandler(handleCancel);

				if (ProgressVisible)
					progressForm.Show();
				
				// Runs on the UI thread with the form already shown and before the task starts.
				// Returning true takes the cancel path, and the task is never started.
				if (prepareOperationInMainThreadWithProgressFormShown())
					throw new ProcessingCancelledException();
				
				// The task runs on a thread-pool thread while this UI thread polls every 100 ms
				// and pumps messages with DoEvents. This keeps the progress form repainting and
				// lets its cancel button raise OnCancel during the run.
				IAsyncResult ar = dlgt.BeginInvoke( null, null );

				while (!ar.IsCompleted)
				{
					Thread.Sleep(100);
					System.Windows.Forms.Application.DoEvents();
				}

				// Exceptions thrown by the task reach this thread only through EndInvoke. After a
				// cancellation, an exception from the task is therefore not seen by the handlers
				// below.
				if (!cancelled)
				{
					dlgt.EndInvoke(ar);
				}
				else
				{
					this.handleCancel();
				}
			}
			catch (ProcessingCancelledException)
			{
				this.handleCancel();
			}
			catch (Exception ex)
			{
				this.hasError = true;
				this.processingException = ex;
				
				// Without a user, the error is logged and rethrown carrying only the message; the
				// finally block still runs before it propagates.
				if (Application.GlobalApplicationData.RunningInNonInteractiveEnvironment)
				{
					Log.WriteError("Error occured during processing: " + ex.Message);
					throw new Exception(ex.Message);
				}

				// On the form's own thread Invoke runs the delegate at once, so the dialog is
				// dealt with before the finally block decides about the form.
				progressForm.Invoke(new SimpleProcessingDelegate(delegate()
                {
                    // TransitProcessingNoncriticalException derives from
                    // ProcessingNoncriticalException and takes the same branch. Non-critical
                    // errors get a plain message box unless raised with ShowCommonExceptionDialog
                    // set. All others go to the common handler, with the inner exception when
                    // there is one.
                    if (!(ex is ProcessingNoncriticalException) || ((ProcessingNoncriticalException)ex).ShowCommonExceptionDialog)
                        RentaZo.Common.Application.ExceptionHandler.Instance.Process(ex.InnerException??ex, true, false);
                    else
                        MessageBox.Show(progressForm, ex.Message, AppDefines.AppName, MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                }));
            }
            finally
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler added above. Without it, a reused form would call handleCancel once
                // more for each earlier run.
                progressForm.OnCancel -= new ProgressForm.CancelEventHandler(handleCancel);

                // The form closes only for the operation that owns it, and only if auto-close was
                // requested or the run ended without cancel, error or warnings and the form allows
                // it. Otherwise it stays open showing the final state, and the owner form stays
                // disabled until the user closes it.
                if ((autoProgressFormCloseOnFinish ||
                    (!cancelled && !hasError && progressForm.CloseOnFinish && warningCount == 0))
                    && isLastOperation) // We close only if this instance is the actual operation.
                {
                    progressForm.Close();
                    // Clearing the reference makes the next execInBackgroundWithProgress create a
                    // new form and attach the Closed handler again.
                    progressForm = null;
                }
                else
                {
                    if (simpleProgressMode)
                        progressForm.Finish(finalMessage, hasError);
                    else
                        progressForm.Finish2(hasError, warningCount > 0, true);
                }

                // Called on every exit, including cancellation and the rethrow in non-interactive
                // mode.
                this.handleFinish();
            }
        }

        /// <summary>
        /// Use this when you embed this progress instance into a groupbox for example.
        /// </summary>
        protected void initForEmbedded( ProgressForm progressForm )
        {
            this.isEmbedded = true;

            if ( progressForm == null )
                throw new ArgumentNullException( "progressForm" );
			this.progressForm = progressForm;
            // Always false here, since a null form was rejected above. An embedded instance
            // therefore never closes the shared progress form in the finally block; it only calls
            // Finish2 on it.
            isLastOperation = progressForm == null;
            simpleProgressMode = false;
        }

        /// <summary>
        /// If no progress form is used, this method can be used to perform
        /// operations in the master thread but while the progress form is shown.
        /// Because in this case the operations support embedded progress the same way
        /// as in a background thread.
        /// </summary>
        /// <returns>True if the process should be cancelled.</returns>
        protected virtual bool prepareOperationInMainThreadWithProgressFormShown()
        {
            return false;
        }

        #region Progress procedures

        /// <summary>
        /// Sets the maximum value actual progress bar.
        /// </summary>
        /// <param name="maxProgress">The value to set.</param>
        protected void setMaxProgress(int maxProgress)
        {
            this.maxProgress = maxProgress;
            this.onProgressChanged();
            if (progressForm == null)
                return;

            progressForm.SafeSetMaxProgress(maxProgress);
        }

        /// <summary>
        /// Sets the maximum value of the global progress value.
        /// </summary>
        protected void setMaxProgressForAll(int maxProgress)
        {
            this.maxProgressForAll = maxProgress;
            this.onProgressChanged();
            if (progressForm == null)
                return;

            progressForm.SafeSetMaxProgressForAll(maxProgress);
        }

        /// <summary>
        /// Resets the progress value of the actual progress bar.
        /// </summary>
        /// <param name="resetAll">If this is true, the progress bar for all is also reset.</param>
        protected void resetProgress(bool resetAll)
        {
            progress = 0;
            if (resetAll)
                progressForAll = 0;

            this.onProgressChanged();
            if ( progressForm == null )
                return;
			
			progressForm.SafeSetBothProgresses(progressForAll, progress);
		}

        /// <summary>
        /// Increments the actual progress progress value.
        /// </summary>
        protected void stepProgressValue(bool forceFlush)
        {
            // Moves only the current bar; progressForAll is left as it is.
            progress++;
            this.onProgressChanged();
            if (progressForm == null)
                return;

            progressForm.SafeSetBothProgresses(progressForAll, progress);
        }

        /// <summary>
        /// Initiates the cancellation.
        /// </summary>
        protected void cancel()
        {
            this.handleCancel();
        }

        /// <summary>
        /// Increments both progress values.
        /// </summary>
        protected void stepProgress(bool forceFlush)
        {
            progressForAll++;
            progress++;
            this.onProgressChanged();
            if (progressForm == null)
                return;

            progressForm.SafeSetBothProgresses(progressForAll, progress);
        }

        /// <summary>
        /// Sets both progress bars' values to the given values.
        /// </summary>
        protected void setBothProgresses(int progress, int progressForAll, bool forceFlush)
        {
            this.progress = progress;
            this.progressForAll = progressForAll;
            this.onProgressChanged();
            if (progressForm == null)
                return;

            progressForm.SafeSetBothProgresses(progressForAll, progress);
        }


        /// <summary>
        /// Updates the progress label text to the actual text. The text is thread safe.
        /// </summary>
        protected void updateProgressLabelText(string labelText)
        {
            if (progressForm == null)
                return;
            progressForm.SafeSetMainText(labelText);
        }

        /// <summary>
        /// Appends a line of info about the actual processing state.
        /// </summary>
        protected void appendProgressLine(string text)
        {
            if (progressForm == null)
                return;


            progressForm.SafeAppendLine(text);
        }
        /// <summary>
        /// Sets the last line of info about the actual processing state to the given text.
        /// </summary>
        /// <param name="text">Text to set to the last line of the list.</param>
        protected void setProgressLastLineText(string text)
        {
            if (progressForm == null)
                return;


            progressForm.SafeSetLastLineText(text);
        }

        /// <summary>
        /// Inserts a line of info about the actual processing state before the last line.
        /// </summary>
        /// <param name="text">Text of the inserted line.</param>
        /// <param name="color">Color of the text.</param>
        protected void setProgressLastButOneLineText(string text, System.Drawing.Color color)
        {
            if (progressForm == null)
                return;


            progressForm.SafeInsertLineBeforeLast(text, color);
        }

        /// <summary>
        /// Sets the last line of info about the actual processing state to the given text.
        /// </summary>
        /// <param name="text">Text to set to the last line of the list.</param>
        /// <param name="color">Color of the text.</param>
        protected void setProgressLastLineText(string text, System.Drawing.Color color)
        {
            if (progressForm == null)
                return;


            progressForm.SafeSetLastLineText(text, color);
        }

        /// <summary>
        /// Sets the text of the footer label.
        /// </summary>
        /// <param name="text">Text to set.</param>
        protected void setFooterText(string text)
        {
            if (progressForm == null)
                return;
            progressForm.SafeSetFooterText(text);
        }

        /// <summary>
        /// Increments the for-all progress bar's value.
        /// </summary>
        protected void incValueForAll(int n)
        {
            // Only the form's bar moves; GlobalProgress is unchanged and ProgressChanged is not
            // raised.
            if (progressForm == null)
                return;
            progressForm.SafeIncValueForAll(n);
        }

        /// <summary>
        /// Sets the two progress value for the actual progress bar.
        /// </summary>
        protected void setProgressesAndMaxProgress(int maxProgress, int progress, bool forceFlush)
        {
            this.progress = progress;
            this.maxProgress = maxProgress;
            this.onProgressChanged();
            if (progressForm == null)
                return;

            progressForm.SafeSetProgressesAndMaxProgress(maxProgress, progress);
        }

        /// <summary>
        /// Sets the progress for all value.
        /// </summary>
        protected void setProgressForAll(int progress, bool forceFlush)
        {
            this.progressForAll = progress;
            this.onProgressChanged();
            if (progressForm == null)
                return;

            progressForm.SafeSetProgressForAll(progress);
        }

        /// <summary>
        /// Sets all progress data.
        /// </summary>
        protected void setAllProgresses(int maxProgress, int progress, int overallProgressAtStartingPhase, int overallProgressForPhase, bool forceFlush)
        {
            // The overall values go only to the form; GlobalProgress and MaxGlobalProgress keep
            // their previous values.
            this.maxProgress = maxProgress;
            this.progress = progress;
            this.onProgressChanged();
            if (progressForm == null)
                return;

            progressForm.SafeSetAllProgresses(maxProgress, progress, overallProgressAtStartingPhase, overallProgressForPhase);
        }

        /// <summary>
        /// Waits for progress form to close.
        /// </summary>
        protected void waitForClosingProgressForm()
        {
            // Ends when the form is hidden or closed, or at once if auto-close has already cleared
            // the reference.
            while (this.progressForm != null && this.progressForm.Visible)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(200);
            }
        }
        #endregion

        #region Displaying dialogs from a background thread

        /// <summary>
        /// Delegate for processings without return values.
        /// </summary>
        protected delegate void SimpleProcessingDelegate();
        /// <summary>
        /// Delegate for processings with bool return value.
        /// </summary>
        protected delegate bool SimpleProcessingDelegateBoolRet();

        /// <summary>
        /// Works only if this instance has a progress form.
        /// </summary>
        protected virtual DialogResult showDialogFromBackgroundThread(Form f)
        {
            // progressForm must be non-null here. After auto-close it stays null until the next
            // run creates a new form.
            return this.progressForm.ShowDialogFromBackgroundThread(f);
        }

        /// <summary>
        /// Works only if this instance has a progress form.
        /// </summary>
        protected virtual DialogResult showMessageBoxFromBackgroundThread(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return showMessageBoxFromBackgroundThread(message, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Works only if this instance has a progress form.
        /// </summary>
        protected virtual DialogResult showMessageBoxFromBackgroundThread(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
        {
            return this.progressForm.ShowMessageBoxFromBackgroungThread(message, caption, buttons, icon, defButton);
        }

        /// <summary>
        /// Shows a to-all type message box.
        /// </summary>
        protected virtual DialogResult showToAllTypeMessageBoxFromBackgroundThread(ToAllTypeMessageBox box)
        {
            return this.progressForm.ShowToAllTypeMessageBoxFromBackgroundThread(box);
        }

        #endregion

        #region IProgresFormListener Members

        public void Cancel()
        {
            this.cancel();
        }

        public int MaxProgress
        {
            get
            {
                return maxProgress;
            }
        }

        public int Progress
        {
            get
            {
                return progress;
            }
        }

        public int MaxGlobalProgress
        {
            get
            {
                return maxProgressForAll;
            }
        }

        public int GlobalProgress
        {
            get
            {
                return progressForAll;
            }
        }

        public event SimpleDelegate ProgressChanged;

        /// <summary>
        /// Raised on the calling thread, which is the task thread when a setter is called from the
        /// task, so listeners that touch controls must marshal to the UI thread.
        /// </summary>
        protected void onProgressChanged()
        {
            if (ProgressChanged != null)
                ProgressChanged();
        }

        #endregion

        /// <summary>
        /// The job is always either cancelled or ended, even when the wait throws. Returns null
        /// after a cancellation; otherwise returns what EndJob gives back.
        /// </summary>
        protected object waitForJobFinish( Guid jobId, bool followProgress, bool updateGlobalProgress )
        {
            object result = null;

			// Let's see what the job reports.
			if ( followProgress )
			{
				if ( updateGlobalProgress )
					ClientJobManager.Instance.SubsribeToJobChange( jobId, parentJobProgressChanged );
				else
					ClientJobManager.Instance.SubsribeToJobChange( jobId, embeddedJobProgressChanged );
			}

			try
			{
				// Let's wait for it.
				ClientJobManager.Instance.WaitForJobToFinish( jobId, true, true, delegate { return cancelled; } );
			}
			finally
			{
				// Stop listening to job updates.
				if ( followProgress )
				{
					if ( updateGlobalProgress )
						ClientJobManager.Instance.UnsubscribeFromJobChange( jobId, parentJobProgressChanged );
					else
						ClientJobManager.Instance.UnsubscribeFromJobChange( jobId, embeddedJobProgressChanged );
				}

				// Let's get rid of the job.
				// But if we've been in cancellation, we should cancel the order.
				if ( cancelled )
					ClientJobManager.Instance.CancelJob( jobId );
				else
					result = ClientJobManager.Instance.EndJob( jobId );
			}

            return result;
        }

        /// <summary>
        /// Used when the job drives both bars. Each setter raises ProgressChanged, so listeners get
        /// three events per job update.
        /// </summary>
        private void parentJobProgressChanged( JobInfo jobInfo )
        {
            setMaxProgress( jobInfo.MaxProgress );
            setMaxProgressForAll( jobInfo.MaxGlobalProgress );
            setBothProgresses( jobInfo.CurrentProgress, jobInfo.CurrentGlobalProgress, false );
        }

        /// <summary>
        /// Used for an embedded job; only the current bar follows it.
        /// </summary>
        private void embeddedJobProgressChanged( JobInfo jobInfo )
        {
            setProgressesAndMaxProgress( jobInfo.MaxProgress, jobInfo.CurrentProgress, false );
        }

        #region Methods in the interface

        public void iSetMaxProgress(int maxProgress)
        {
            this.setMaxProgress( maxProgress );
        }

        public void iSetMaxProgressForAll(int maxProgress)
        {
            this.setMaxProgressForAll( maxProgress );
        }

        public void iStepCurrentProgress(bool forceFlush)
        {
            this.stepProgressValue( forceFlush );
        }

        public void iStepBothProgress(bool forceFlush)
        {
            this.stepProgress( forceFlush );
        }

        public void iResetProgress(bool both)
        {
            this.resetProgress( both );
        }

        #endregion
    }
}
