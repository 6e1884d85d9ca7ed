using System;
using System.Windows.Forms;
using System.Threading;

namespace RentaZo.Common.Job
{
	#region JobWithProgressFormBase
	/// <summary>
	/// Base class for implementing Jobs that have progresss displayed in a modal dialog window.
	/// </summary>
	/// <remarks>
	/// This is an abstract class and it has to be inherited in order to make use of it.
	/// </remarks>
	public abstract class JobWithProgressFormBase : JobBase
	{
		#region Inner definitions and constants in JobWithProgressFormBase
		/// <summary>
		/// With delayed showing, the progress form appears only if the job is still running after
		/// this many milliseconds, so short jobs never flash a dialog.
		/// </summary>
		private const int ProgressFormShowDelayMillisec = 2000;
		/// <summary>
		/// Once a delayed form has appeared, it stays up at least this long before an automatic
		/// close, so it is not shown and closed in the same instant.
		/// </summary>
		private const int ProgressFormKeepShownMillisec = 1500;
		/// <summary>
		/// Set when the progress form closes and reset when it is shown; WaitForProgressFormClosed
		/// waits on it.
		/// </summary>
		private ManualResetEvent progressFormClosedSignal = new ManualResetEvent( false );
		/// <summary>
		/// Background threads that want to invoke on the progress form block on this until it has
		/// actually been shown.
		/// </summary>
		private ManualResetEvent progressFormShowedSignal = new ManualResetEvent( false );
		#endregion Inner definitions and constants in JobWithProgressFormBase

		#region Members and variables of JobWithProgressFormBase
		/// <summary>
		/// The progress form to be displayed.
		/// </summary>
		protected ProgressForm progressForm = null;

		/// <summary>
		/// The form that is the owner of the progress form.
		/// </summary>
		protected Form ownerForm = null;

		private bool progressFormClosed = false;
		/// <summary>
		/// True for the blocking ExecuteWithProgressForm overloads; it makes canHideProgressForm do
		/// nothing, because the caller is still waiting on the form.
		/// </summary>
		private bool onlyWithProgressForm = false;
		/// <summary>
		/// Stays at MinValue unless the delayed form was shown, so the wait before an automatic
		/// close is then zero.
		/// </summary>
		private DateTime timeWhenProggressFormCanBeClosed = DateTime.MinValue;
		/// <summary>
		/// Guards against re-entry when a status change arrives while a previous update is still
		/// being applied.
		/// </summary>
		private bool progressFormUpdateGoingOn = false;
		private System.Windows.Forms.Timer showCloseTimer = null;
		#endregion Members and variables of JobWithProgressFormBase

		#region Constructor of JobWithProgressFormBase
		/// <summary>
		/// Constructs an object with a certain owner form.
		/// </summary>
		/// <param name="ownerForm">
		/// The owner form that gets disabled while this progress form is opened.
		/// </param>
		public JobWithProgressFormBase( Form ownerForm )
		{
			this.ownerForm = ownerForm;

			progressForm = new ProgressForm();
			progressForm.Closed += new EventHandler( progressForm_Closed );
			progressForm.OnCancel += new ProgressForm.CancelEventHandler( progressForm_OnCancel );
		}
		#endregion Constructor of JobWithProgressFormBase

		#region Event handlers in JobWithProgressFormBase
		private void JobInfo_JobStatusChanged ( JobInfo jobInfo )
		{
			// Once the form is closed or hidden there is nothing to update, so later notifications
			// are dropped.
			if( progressFormClosed || !progressForm.Visible )
			{
				return;
			}
			if( progressFormUpdateGoingOn )
			{
				return;
			}
			try
			{
				progressFormUpdateGoingOn = true;
				try
				{
					progressForm.SafeSetBothProgresses( JobInfo.CurrentGlobalProgress, JobInfo.CurrentProgress );
					progressForm.SafeSetMaxProgress( JobInfo.MaxProgress );
					progressForm.SafeSetMaxProgressForAll( JobInfo.MaxGlobalProgress );
					progressForm.SafeSetMainText( JobInfo.ProgressLog );
					if( JobInfo.IsCancelled )
					{
						progressForm.Cancel();
					}

					if( JobInfo.IsExecutionFinished )
					{
						// The finish handling and Close run on the form's UI thread, because this
						// handler may be called from the job's thread.
						progressForm.Invoke( (MethodInvoker)delegate
						{
							progressForm.Finish2( JobInfo.HadException, JobInfo.HasWarning, true );
							// The form closes by itself only on a clean, uncancelled finish
							// without warnings; otherwise it stays open so the user can read the
							// log.
							if( !JobInfo.IsCancelled && !JobInfo.HadException && !JobInfo.HasWarning && progressForm.CloseOnFinish )
							{
								progressForm.Close();
								progressFormClosed = true;
							}
						} );
					}
				}
				finally
				{
					progressFormUpdateGoingOn = false;
				}
			}
			catch( System.InvalidOperationException )
			{
			}
		}

		private void progressForm_Closed ( object sender, EventArgs e )
		{
			try
			{
				// The job may already have been removed from the manager by the time the form
				// closes.
				ClientJobManager.Instance.UnsubscribeFromJobChange( JobInfo.JobId, JobInfo_JobStatusChanged );
			}
			catch( JobDoesNotExistException ) { }
			// it may be closed early, because it still has some job to finish
			progressFormClosed = true;
			if( ownerForm != null )
			{
				ownerForm.Enabled = true;
				ownerForm.Focus();
			}
			// Closing the form before the job finishes moves the job over to the jobs list window,
			// so its progress stays visible.
			if( !JobInfo.IsExecutionFinished )
			{
				JobsListForm.ShowJobsListForm( JobInfo.JobId );
			}
			progressFormClosedSignal.Set();
			// Resetting this makes later invoke calls block until the form is shown again.
			progressFormShowedSignal.Reset();
		}

		private void progressForm_OnCancel ()
		{
			JobInfo.IsCancelled = true;
			progressForm.Cancel();
		}
		#endregion Event handlers in JobWithProgressFormBase

		#region doDispose - Additional destruction tasks
		/// <summary>
		/// This is an impementation for additional destruction tasks.
		/// It stops and disposes of the timer object if it is still active, and detaches
		/// the cancel event handler from the progress form.
		/// </summary>
		/// <remarks>
		/// This method should be overridden in descendant classes, but it must call
		/// its base class version from the overridden method - and this must be the last
		/// call in the method when all other destruction activities are done.
		/// </remarks>
		protected override void doDispose ()
		{
			// The timer exists only after a delayed-show execution.
			if( showCloseTimer != null )
			{
				showCloseTimer.Stop();
				showCloseTimer.Dispose();
			}
			progressForm.OnCancel -= new ProgressForm.CancelEventHandler( progressForm_OnCancel );
		}
		#endregion doDispose - Additional destruction tasks

		#region Custom invoking, showing modal dialog(s) over the ProgressForm
		/// <summary>
		/// Invokes a method on the progress form. If the progress form is not active,
		/// it throws an exception.
		/// </summary>
		/// <param name="inv">A method to execute on the progress form.</param>
		protected virtual void invokeOnProgressForm ( MethodInvoker inv )
		{
			if( progressForm != null && !progressFormClosed )
			{
				// Blocks until the form has been shown, so Invoke always has a window handle to
				// work with.
				progressFormShowedSignal.WaitOne();
				progressForm.Invoke( inv );
			}
			else
			{
				throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// Shows a modal dialog defined by a form from the UI thread of the progress form.
		/// </summary>
		/// <param name="f">The form to be shown on top of the progress form.</param>
		/// <returns>The result of the dialog showed.</returns>
		protected virtual DialogResult showDialogFromBackgroundThread ( Form f )
		{
			if( progressForm != null && !progressFormClosed )
			{
				progressFormShowedSignal.WaitOne();
				return progressForm.ShowDialogFromBackgroundThread( f );
			}
			else
			{
				throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// Shows a modal message box from the UI thread of the progress form.
		/// </summary>
		/// <param name="message">The message to be displayed.</param>
		/// <param name="caption">The caption for the message box.</param>
		/// <param name="buttons">The buttons appearing in the message box.</param>
		/// <param name="icon">The icon to be show in the message box.</param>
		protected virtual DialogResult showMessageBoxFromBackgroundThread ( string message, string caption,
			MessageBoxButtons buttons, MessageBoxIcon icon )
		{
			if( progressForm != null && !progressFormClosed )
			{
				progressFormShowedSignal.WaitOne();
				return progressForm.ShowMessageBoxFromBackgroungThread( message, caption, buttons, icon );
			}
			else
			{
				throw new System.InvalidOperationException();
			}
		}
		#endregion Custom invoking, showing modal dialog(s) over the ProgressForm

		protected void showProgressForm ()
		{
			if( progressFormClosed )
			{
				throw new System.InvalidOperationException();
			}

			progressForm.HeaderText = JobInfo.Description;
			if( !progressForm.Visible )
			{
				progressForm.Start();
			}
			ClientJobManager.Instance.SubsribeToJobChange( JobInfo.JobId, JobInfo_JobStatusChanged );
			// The owner is disabled and attached only once, so calling this again on a form that
			// is already showing does not reassign the owner.
			if (ownerForm != null && progressForm.Owner == null)
			{
				ownerForm.Enabled = false;
				progressForm.Owner = ownerForm;
			}
			if( !progressForm.Visible )
			{
				progressForm.Show();
			}
			progressFormClosedSignal.Reset();
			// Set last, so background threads waiting on it find the form already shown.
			progressFormShowedSignal.Set();
		}

		/// <summary>
		/// This method may be used prior to ShowPreparedProgressForm to show it delayed.
		/// Prepares the progress form displaying and prepares the disabling of the owner form
		/// and progress form.
		/// </summary>
		protected void prepareProgressForm ()
		{
			if( progressFormClosed )
			{
				throw new System.InvalidOperationException();
			}
			progressForm.HeaderText = JobInfo.Description;
			progressForm.Start();
			ClientJobManager.Instance.SubsribeToJobChange( JobInfo.JobId, JobInfo_JobStatusChanged );
			// The form is started and owned here but not shown; the show-close timer or the
			// failure path calls showPreparedProgressForm later.
			progressForm.Owner = ownerForm;
			if( ownerForm != null )
			{
				ownerForm.Enabled = false;
			}
		}

		private void showPreparedProgressForm ()
		{
			progressForm.Show();
			progressFormShowedSignal.Set();
			progressFormClosedSignal.Reset();
		}

		/// <summary>
		/// This method should be called after the environment detects that there is nothing
		/// to do for this job. It enables this object to close the progress form and set things back to
		/// the small job window.
		/// </summary>
		protected void canHideProgressForm ()
		{
			if( onlyWithProgressForm )
			{
				return;
			}
			if( progressForm != null && progressForm.Visible )
			{
				// AllowHide is set on the UI thread; a form that is not visible is left untouched.
				progressForm.Invoke( (MethodInvoker)delegate
				{
					progressForm.AllowHide = true;
				} );
			}
		}

		/// <summary>
		/// Executes the operation with a progress form. Ownership of the progress form doesn't transfer.
		/// With this calling convention, the caller is responsible for disposing of the Job object.
		/// </summary>
		public virtual void ExecuteWithProgressForm ()
		{
			ExecuteWithProgressForm( (ProgressForm) null );
		}

		/// <summary>
		/// Executes the operation with a progress form. Ownership of the progress form doesn't transfer.
		/// With this calling convention, the caller is responsible for disposing of the Job object.
		/// </summary>
		/// <param name="progressForm">
		/// The ProgressForm different form the default one with which the execution is performd.
		/// </param>
		public virtual void ExecuteWithProgressForm ( ProgressForm progressForm )
		{
			// A form passed in by the caller replaces the default one, and the close and cancel
			// handlers move to it. Null keeps the default form.
			if( progressForm != null )
			{
				this.progressForm.Closed -= new EventHandler( progressForm_Closed );
				this.progressForm.OnCancel -= new ProgressForm.CancelEventHandler( progressForm_OnCancel );
				this.progressForm = progressForm;
				this.progressForm.Closed += new EventHandler( progressForm_Closed );
				this.progressForm.OnCancel += new ProgressForm.CancelEventHandler( progressForm_OnCancel );
			}
			onlyWithProgressForm = true;
			ClientJobManager.Instance.RegisterLocalJob( this, false );
			showProgressForm();
			do
			{
				// Polls every 300 ms and pumps messages, so the UI thread stays responsive while
				// it waits for the job.
				System.Windows.Forms.Application.DoEvents();
				Thread.Sleep( 300 );
			}
			while( !ClientJobManager.Instance.GetIsJobFinished( JobInfo.JobId ) );
			ClientJobManager.Instance.EndJob( JobInfo.JobId );
		}

		/// <summary>
		/// Executes the operation with no progress form. Ownership of the progress form doesn't transfer.
		/// With this calling convention, the caller is responsible for disposing of the Job object.
		/// </summary>
		public void ExecuteNoProgressForm()
		{
			ClientJobManager.Instance.RegisterLocalJob( this, false );
			ClientJobManager.Instance.WaitForJobToFinish( JobInfo.JobId, false, false, null );
			ClientJobManager.Instance.EndJob( JobInfo.JobId );
		}

		/// <summary>
		/// Executes the operation with a progress form. This object retains ownership of the progress form.
		/// After the method returns, the caller must call Dispose() on this object. This Dispose() call needn't
		/// be a local one.
		/// </summary>
		/// <param name="autoCloseOnFinish">Set this to true, to close the progress form by itself
		/// after the execution has finished. Otherwise, it is set by the EndJob() method.</param>
		/// <param name="delayedShow">Set this parameter to true to make the call to method ExecuteWithProgressForm()
		/// return faster. The call is blocked only until the execution is finished, and nothing else
		/// (like showing the progress form) is done. Then this method immediately returns. This parameter
		/// is only meaningful when the parameter autoCloseOnFinish is set to true.<br></br>
		/// When using delayedShow==true usage, the caller must wait for the progress form to close. Use the
		/// WaitForProgressFormClosed() method to do that. If this object is disposed of before the progress form
		/// is closed, behavior is not defined.
		/// </param>
		/// <returns>Returns true if the operation finished successfully, false otherwise.</returns>
		public virtual bool ExecuteWithProgressForm ( bool autoCloseOnFinish, bool delayedShow )
		{
			onlyWithProgressForm = true;
			ClientJobManager.Instance.RegisterLocalJob( this );
			Cursor curOld = Cursor.Current;
			try
			{
				// ownerForm is used here without a null check, so this overload needs an owner
				// form.
				ownerForm.Cursor = Cursors.WaitCursor;
				if( delayedShow )
				{
					prepareProgressForm();
					showCloseTimer = new System.Windows.Forms.Timer();
					showCloseTimer.Tick += new EventHandler( showCloseTimer_Tick );
					showCloseTimer.Interval = ProgressFormShowDelayMillisec;
					showCloseTimer.Start();
				}
				else
				{
					showProgressForm();
				}
				// Blocks until the job ends; the delayed-show timer ticks inside this wait.
				ClientJobManager.Instance.WaitForJobToFinish( JobInfo.JobId, false, true, null );
			}
			finally
			{
				ownerForm.Cursor = curOld;
			}
			if( showCloseTimer != null )
			{
				showCloseTimer.Stop();
			}
			// A finish with a warning counts as unsuccessful, so the form stays open for the user.
			bool success = !JobInfo.HadException && !JobInfo.HasWarning;
			if( success && autoCloseOnFinish == true && progressForm.Visible )
			{
				// Example: if the form appeared 500 ms before the finish, this sleeps about 1000
				// ms more, so it stays up the full 1500 ms.
				TimeSpan waitTime = timeWhenProggressFormCanBeClosed - DateTime.Now;
				if( waitTime.CompareTo( TimeSpan.Zero ) > 0 )
				{
					Thread.Sleep( waitTime );
				}
				progressForm.Close();
				progressFormClosed = true;
			}
			else if( !success && !progressForm.Visible )
			{
				showPreparedProgressForm();
				JobInfo_JobStatusChanged( JobInfo );
				do
				{
					System.Windows.Forms.Application.DoEvents();
					Thread.Sleep( 300 );
				}
				while( progressForm.Visible );
			}
			else if( success && autoCloseOnFinish == true && !progressFormClosed )
			{
				// The prepared form was never shown, so it raises no Closed event of its own.
				try
				{
					ClientJobManager.Instance.UnsubscribeFromJobChange( JobInfo.JobId, JobInfo_JobStatusChanged );
				}
				catch( JobDoesNotExistException ) { }
				progressFormClosed = true;
				progressFormClosedSignal.Set();
			}
			ownerForm.Enabled = true;
			ClientJobManager.Instance.EndJob( JobInfo.JobId );
			return success && JobInfo.IsFinishedsuccessfully;
		}

		private void showCloseTimer_Tick ( object sender, EventArgs e )
		{
			// A tick after the job has finished shows nothing, and the timer keeps running until
			// the caller stops it.
			if( JobInfo.IsExecutionFinished )
			{
				return;
			}
			showCloseTimer.Stop();
			// Records the earliest time the just-shown form may be closed automatically.
			timeWhenProggressFormCanBeClosed = DateTime.Now + new TimeSpan( 0, 0, 0, 0, ProgressFormKeepShownMillisec );
			showPreparedProgressForm();
		}

		/// <summary>
		/// Executes the operation with a progress form and returns immediately. The progress form
		/// will be closed by the EndJob() method when it is called.
		/// </summary>
		public virtual void BeginExecuteWithProgressForm ()
		{
			ClientJobManager.Instance.RegisterLocalJob( this );
			showProgressForm();
		}

		/// <summary>
		/// Begins executing the operation as a job, and leaves the finishing up to someone other who then will
		/// call EndJob() when it is done.
		/// </summary>
		public virtual void BeginExecute ()
		{
			ClientJobManager.Instance.RegisterLocalJob( this );
		}

		/// <summary>
		/// Waits for the progress form to be closed. Event if this object is disposed of, it is closed.
		/// </summary>
		public void WaitForProgressFormClosed()
		{
			do
			{
				System.Windows.Forms.Application.DoEvents();
			}
			while( !progressFormClosedSignal.WaitOne( 300 ) );
		}
	}
	#endregion JobWithProgressFormBase
}
