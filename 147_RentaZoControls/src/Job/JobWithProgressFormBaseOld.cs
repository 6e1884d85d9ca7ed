/*
 * Runs a job while a progress dialog shows its status and keeps the owner window disabled for as
 * long as the dialog is up. The constructor wires the dialog's Closed and OnCancel events.
 * showProgressForm, or prepareProgressForm followed by a timed showPreparedProgressForm,
 * subscribes JobInfo_JobStatusChanged to ClientJobManager, which then copies progress, log text
 * and the finish state into the dialog. The Execute methods register the job with
 * ClientJobManager, pump UI messages or wait until it finishes, and then end it. Two
 * ManualResetEvents record whether the dialog is shown or closed, so background calls can block
 * until it exists, and progressFormClosed marks a closed dialog as unusable.
 */
using System;
using System.Threading;
using RentaZo.Common.Job;

using Bridarix.Utils;
using System.Windows.Forms;
using RentaZo.Controls.Application;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;




namespace RentaZo.Controls.Job
{
    /// <summary>
    /// It's a job that needs to show a progressform from the moment it starts. (Like indexing for example.)
    /// </summary>

    public abstract class JobWithProgressFormBaseOld : JobBase
    {
        /// <summary>
        /// Replaced by ExecuteWithProgressForm(ProgressForm) when a caller supplies its own dialog,
        /// and the Closed and OnCancel handlers move with it.
        /// </summary>
        protected ProgressForm progressForm;

        /// <summary>
        /// Disabled while the dialog is shown and re-enabled when it closes; the close handler and
        /// the show paths skip it when it is null.
        /// </summary>
        protected IParentForm ownerForm;
        /// <summary>
        /// Set once the dialog has closed and never cleared, so showProgressForm,
        /// prepareProgressForm and checkProgressForm all throw InvalidOperationException
        /// afterwards.
        /// </summary>
        private bool progressFormClosed;
        /// <summary>
        /// Set by the synchronous ExecuteWithProgressForm overloads; while it is true,
        /// allowHidingProgressForm does nothing and the dialog cannot be made hideable.
        /// </summary>
        private bool onlyWithProgressForm;
        protected bool canHideProgressF;
        protected bool hideAutoCloseCheckbox;

        /// <summary>
        /// When the dialog is closed before the job has finished and this is true, the close
        /// handler opens the task tracker window for the job.
        /// </summary>
        private bool showJobsListFormWhenHidden = true;
        /// <summary>
        /// In the delayed-show path, a job that finishes before the first timer tick never shows
        /// the dialog at all.
        /// </summary>
        private const int ProgressFormShowDelayMillisec = 2000;
        /// <summary>
        /// Once the timer has shown the dialog, auto-close waits until at least this long after it
        /// appeared.
        /// </summary>
        private const int ProgressFormKeepShownMillisec = 1500;

        /// <summary>
        /// Set only by the Closed handler; WaitForProgressFormClosed polls it.
        /// </summary>
        private ManualResetEvent progressFormClosedSignal = new ManualResetEvent(false);
        /// <summary>
        /// Set after the dialog is shown and reset on close; checkProgressForm waits on it, so
        /// background GUI calls block until the dialog is on screen.
        /// </summary>
        private ManualResetEvent progressFormShowedSignal = new ManualResetEvent(false);

        /// <summary>
        /// Re-entrancy guard: a status update that arrives while another is still being applied is
        /// dropped.
        /// </summary>
        private bool progressFormUpdateGoingOn = false;

        /// <summary>
        /// Created only for delayed show; a WinForms timer raises Tick on the UI thread that
        /// created it.
        /// </summary>
        private System.Windows.Forms.Timer showCloseTimer;
        /// <summary>
        /// MinValue means no minimum display time, because the later subtraction then gives a
        /// negative span and no sleep happens.
        /// </summary>
        private DateTime timeWhenProggressFormCanBeClosed = DateTime.MinValue;

        public JobWithProgressFormBaseOld(Form ownerForm, JobInfo jobInfo = null) : this(ParentForm.CreateParentForm(ownerForm), jobInfo)
        {
        }

        /// <summary>
        /// Constructor of a job with progress form.
        /// </summary>
        /// <param name="ownerForm">The owner of this job.</param>
        public JobWithProgressFormBaseOld(IParentForm ownerForm, JobInfo jobInfo = null) : base(jobInfo)
        {
            this.ownerForm = ownerForm;

            progressForm = new ProgressForm();
            progressForm.Closed += new EventHandler(progressForm_Closed);
            progressForm.OnCancel += new ProgressForm.CancelEventHandler(this.progressForm_OnCancel);
        }

        /// <summary>
        /// Ignores its argument and reads this.JobInfo. Skips all work while the dialog is closed
        /// or hidden.
        /// </summary>
        private void JobInfo_JobStatusChanged(JobInfo jobInfo)
        {
            if (progressFormClosed || !progressForm.Visible)
                return;
            if (progressFormUpdateGoingOn)
                return;
            try
            {
                progressFormUpdateGoingOn = true;
                try
                {

                    progressForm.SafeSetBothProgresses(this.JobInfo.CurrentGlobalProgress, this.JobInfo.CurrentProgress);
                    progressForm.SafeSetMaxProgress(this.JobInfo.MaxProgress);
                    progressForm.SafeSetMaxProgressForAll(this.JobInfo.MaxGlobalProgress);
                    progressForm.SafeSetMainText(this.JobInfo.ProgressLog);

                    if (this.JobInfo.IsCancelled)
                        progressForm.Cancel();

                    if ((this.JobInfo.IsExecutionFinished))
                    {
                        // Finish2 and Close run synchronously on the dialog's thread.
                        InvokeHelper.SyncInvoke(progressForm, () =>
                        {
                            progressForm.Finish2(this.JobInfo.HadException, this.JobInfo.HasExpectedError, this.JobInfo.HasWarning, true);

                            // Cancel, an exception, an expected error, a warning or a cleared
                            // CloseOnFinish leaves the dialog open with progressFormClosed still
                            // false; for example, a run that ends with only a warning stays on
                            // screen.
                            if (this.JobInfo.IsCancelled || this.JobInfo.HadException || this.JobInfo.HasExpectedError || this.JobInfo.HasWarning || !progressForm.CloseOnFinish)
                                return; // Ha anyon buk a job akkor ne csukjuk be ki a ProgresFormot.
                            progressForm.Close();
                            progressFormClosed = true;
                        });
                    }
                }
                finally
                {
                    // Cleared in finally, so the swallowed InvalidOperationException below cannot
                    // leave the guard stuck and block later updates.
                    progressFormUpdateGoingOn = false;
                }
            }
            catch (InvalidOperationException) { }
        }

        private void progressForm_Closed(object sender, EventArgs e)
        {
            try
            {
                // Unsubscribes first so that no further updates target the closed dialog;
                // JobDoesNotExistException is ignored when the job has already been removed.
                ClientJobManager.Instance.UnsubscribeFromJobChange(JobInfo.JobId, JobInfo_JobStatusChanged);
            }
            catch (JobDoesNotExistException) { }

            progressFormClosed = true;
            if (ownerForm != null)
            {
                ownerForm.Enabled = true;
                ownerForm.Focus();
            }
            if (!JobInfo.IsExecutionFinished && showJobsListFormWhenHidden)
                ClientJobManager.Instance.ShowTaskTrackerWindow(JobInfo.JobId);

            progressFormClosedSignal.Set();
            // Any later background GUI call still fails fast, because checkProgressForm throws on
            // progressFormClosed before it would wait on this signal.
            progressFormShowedSignal.Reset();
        }

        /// <summary>
        /// Only marks the JobInfo as cancelled; the job itself must notice IsCancelled and stop.
        /// </summary>
        private void progressForm_OnCancel()
        {
            JobInfo.IsCancelled = true;
            progressForm.Cancel();
        }

        #region RentaZo.Common.Job.IGuiContext Members

        ///<inheritdoc />
        override protected void doDispose()
        {
            if (showCloseTimer != null)
            {
                showCloseTimer.Stop();
                showCloseTimer.Dispose();
            }
            this.progressForm.OnCancel -= progressForm_OnCancel;
        }

        /// <summary>
        /// Precondition: the dialog must be shown by another thread or a pumped timer, because this
        /// blocks indefinitely until showProgressForm or showPreparedProgressForm sets the signal.
        /// </summary>
        private void checkProgressForm()
        {
            if (progressForm == null || progressFormClosed)
                throw new InvalidOperationException();
            progressFormShowedSignal.WaitOne();
        }

        ///<inheritdoc />
        protected virtual void invokeOnProgressForm(MethodInvoker inv)
        {
            checkProgressForm();
            InvokeHelper.SyncInvoke(progressForm, inv);
        }

        ///<inheritdoc />
        protected virtual DialogResult showDialogFromBackgroundThread(Form f)
        {
            checkProgressForm();
            // Requires ProgressForm to implement IGuiContextOwnerForm, otherwise the cast throws
            // InvalidCastException.
            return GuiContextHelper.ShowDialogFromBackgroundThread((IGuiContextOwnerForm)progressForm, f);
        }

        ///<inheritdoc />
        protected virtual DialogResult showMessageBoxFromBackgroundThread(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            checkProgressForm();
            return progressForm.ShowMessageBoxFromBackgroungThread(message, caption, buttons, icon);
        }

        /// <summary>
        /// Start is called before Show, and the owner is disabled and assigned only when the dialog
        /// has no owner yet, so repeated calls keep one setup. The signals are changed last, so
        /// callers waiting in checkProgressForm continue only after AllowHide and the checkbox are
        /// configured.
        /// </summary>
        protected void showProgressForm()
        {
            if (progressForm == null || progressFormClosed)
                throw new InvalidOperationException();
            progressForm.HeaderText = JobInfo.Description;
            if (!progressForm.Visible)
                progressForm.Start();

            ClientJobManager.Instance.SubsribeToJobChange(this.JobInfo.JobId, JobInfo_JobStatusChanged);
            if (ownerForm != null && progressForm.Owner == null)
            {
                ownerForm.Enabled = false;
                ownerForm.SetAsOwner(progressForm);
            }

            if (!progressForm.Visible)
                progressForm.Show();

            InvokeHelper.SyncInvoke(progressForm, () =>
            {
                progressForm.AllowHide = canHideProgressF;
                if (hideAutoCloseCheckbox)
                    progressForm.HideCloseOnFinish();
            });

            progressFormClosedSignal.Reset();
            progressFormShowedSignal.Set();
        }

        /// <summary>
        /// Does the same setup as showProgressForm without showing the dialog: the owner is
        /// disabled at once, so it stays blocked during the show delay even though no dialog is
        /// visible.
        /// </summary>
        protected void prepareProgressForm()
        {
            if (progressForm == null || progressFormClosed)
                throw new InvalidOperationException();
            progressForm.HeaderText = JobInfo.Description;
            progressForm.Start();
            ClientJobManager.Instance.SubsribeToJobChange(this.JobInfo.JobId, JobInfo_JobStatusChanged);

            if (ownerForm != null)
                ownerForm.SetAsOwner(progressForm);

            if (ownerForm != null)
                ownerForm.Enabled = false;
        }

        /// <summary>
        /// Reached from the delay timer or the error path after prepareProgressForm; it neither
        /// subscribes nor reconfigures AllowHide.
        /// </summary>
        private void showPreparedProgressForm()
        {
            progressForm.Show();
            progressFormShowedSignal.Set();
            progressFormClosedSignal.Reset();
        }

        protected void allowHidingProgressForm()
        {
            if (onlyWithProgressForm)
                return;
            // Remembered even while the dialog is hidden, so a later showProgressForm applies it.
            canHideProgressF = true;
            if (progressForm != null && progressForm.Visible)
            {
                InvokeHelper.SyncInvoke(progressForm, () => { progressForm.AllowHide = true; });
            }
        }

        #endregion


        #region RentaZo.Common.Job.JobBase Members

        public override void ExecuteNoSession()
        {
            base.ExecuteNoSession();

            // After the base run, closes the dialog if one exists.
            if (progressForm != null)
                progressForm.Close();

        }
        #endregion

        #region Execute

        public virtual object ExecuteWithProgressForm()
        {
            return ExecuteWithProgressForm(null);
        }
        public virtual object ExecuteWithProgressForm(ProgressForm progressForm)
        {
            if (progressForm != null)
            {
                // The internally created dialog keeps no handlers, and the supplied one takes over
                // the Closed and OnCancel subscriptions.
                this.progressForm.Closed -= progressForm_Closed;
                this.progressForm.OnCancel -= progressForm_OnCancel;

                this.progressForm = progressForm;
                this.progressForm.Closed += progressForm_Closed;
                this.progressForm.OnCancel += progressForm_OnCancel;
            }
            onlyWithProgressForm = true;
            ClientJobManager.Instance.RegisterLocalJob(this, false, null);
            showProgressForm();
            try
            {
                // Pumps messages every 300 ms so the dialog, owned by this calling thread, stays
                // responsive until ClientJobManager reports the job finished.
                do
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(300);
                }
                while (!ClientJobManager.Instance.GetIsJobFinished(this.JobInfo.JobId));

                // Any exception from the loop or from EndJob is swallowed and null is returned, so
                // a null result can mean either no result or a failure.
                return ClientJobManager.Instance.EndJob(JobInfo.JobId);
            }
            catch
            {
            }
            return null;
        }

        public object ExecuteNoProgressForm()
        {
            ClientJobManager.Instance.RegisterLocalJob(this, false, null);
            // Blocks until the job finishes without any dialog, then returns the result from
            // EndJob.
            ClientJobManager.Instance.WaitForJobToFinish(this.JobInfo.JobId, false, false, null);
            return ClientJobManager.Instance.EndJob(this.JobInfo.JobId);
        }

        public virtual bool ExecuteWithProgressForm(bool autoCloseOnFinish, bool delayedShow)
        {
            System.Exception ex;
            return ExecuteWithProgressForm(autoCloseOnFinish, delayedShow, out ex);
        }

        /// <summary>
        /// Returns true only when there is no exception, expected error or warning and
        /// IsFinishedsuccessfully holds. The out exception is whatever the wait threw, or JobInfo's
        /// exception when a failure is shown afterwards.
        /// </summary>
        public virtual bool ExecuteWithProgressForm(bool autoCloseOnFinish, bool delayedShow, out Exception exception)
        {
            exception = null;
            this.onlyWithProgressForm = true;
            ClientJobManager.Instance.RegisterLocalJob(this, false, null);
            bool exWhenCatchedAndRethrowed = false;
            // Cursor.Current is saved, and the finally block restores it onto ownerForm.Cursor.
            Cursor oldCursor = Cursor.Current;
            try
            {
                ownerForm.Cursor = Cursors.WaitCursor;
                if (delayedShow)
                {
                    prepareProgressForm();
                    progressForm.CloseOnFinish = autoCloseOnFinish;
                    showCloseTimer = new System.Windows.Forms.Timer();
                    showCloseTimer.Tick += showCloseTimer_Tick;
                    showCloseTimer.Interval = ProgressFormShowDelayMillisec;
                    showCloseTimer.Start();
                }
                else
                {
                    showProgressForm();
                    progressForm.CloseOnFinish = autoCloseOnFinish;
                }
                ClientJobManager.Instance.WaitForJobToFinish(this.JobInfo.JobId, false, true, null);
            }
            catch (Exception ex)
            {
                exception = ex;
                // A dialog that is still hidden, as in the delayed path, is shown and blocks until
                // the user closes it; the flag keeps the later failure branch from showing it a
                // second time.
                if (!progressForm.Visible)
                {
                    showProgressInCaseOfError();
                    exWhenCatchedAndRethrowed = true;
                }
            }
            finally
            {
                ownerForm.Cursor = oldCursor;
            }
            if (showCloseTimer != null)
                showCloseTimer.Stop();
            // Cancellation is not part of succeeded; it is covered only by IsFinishedsuccessfully
            // in the return value.
            bool succeeded = !JobInfo.HadException && !JobInfo.HasExpectedError && !JobInfo.HasWarning;
            if (succeeded && autoCloseOnFinish && progressForm.Visible)
            {
                // Example: the timer shows the dialog at T, so closing is allowed at T+1.5 s; a
                // job that ends at T+0.4 s makes this sleep 1.1 s before Close.
                TimeSpan time_to_keep_progress_visible = timeWhenProggressFormCanBeClosed - DateTime.Now;
                if (time_to_keep_progress_visible.CompareTo(TimeSpan.Zero) > 0)
                    Thread.Sleep(time_to_keep_progress_visible);
                progressForm.Close();
                progressFormClosed = true;
            }
            else
            {
                // Covers a failure that finished before the delayed dialog appeared: the dialog is
                // shown with its final state, and the out exception becomes the job's own
                // exception.
                if (!succeeded && !progressForm.Visible && !exWhenCatchedAndRethrowed)
                {
                    showProgressInCaseOfError();
                    exception = jobInfo.Exception;
                }
            }
            FocusOwner();

            // The EndJob result is discarded here; this overload reports only success.
            ClientJobManager.Instance.EndJob(JobInfo.JobId);

            return succeeded && JobInfo.IsFinishedsuccessfully;
        }

        /// <summary>
        /// Focuses the owner of the progress form.
        /// </summary>
        protected void FocusOwner()
        {
            ownerForm.Enabled = true;
            ownerForm.Focus();
        }

        private void showProgressInCaseOfError()
        {
            showPreparedProgressForm();
            // Pushes the job's current state into the dialog once, because a job that has already
            // finished sends no further change notifications.
            JobInfo_JobStatusChanged(this.JobInfo);

            // Van eset hogy a ProgressForm itt bezarul es megse hivodik meg a
            // Closed esemeny, hiaba van ez a loop, igy blokkolva van a program
            // ami rossz.

            // Example2: Run Auto translation without doing Analyze.
            do
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(300);
            }
            while (progressForm.Visible);
        }

        private void showCloseTimer_Tick(object sender, EventArgs e)
        {
            // Leaves the timer running; the Execute method stops it after the wait ends.
            if (JobInfo.IsExecutionFinished)
                return; // Tul kicsi a munka, mar le van futtatva, nem kell progresform.
            showCloseTimer.Stop();
            // Records the earliest auto-close moment, now plus ProgressFormKeepShownMillisec,
            // which the Execute method later waits for.
            timeWhenProggressFormCanBeClosed = DateTime.Now + TimeSpan.FromMilliseconds(ProgressFormKeepShownMillisec);
            showPreparedProgressForm();
        }

        /// <summary>
        /// Executes the job with the incorporated <see cref="ProgressForm"/> that allows for canceling.
        /// </summary>
        /// <param name="showTaskTrackerWhenProgressHidden"></param>
        public virtual void BeginExecuteWithProgressForm(bool showTaskTrackerWhenProgressHidden)
        {
            showJobsListFormWhenHidden = showTaskTrackerWhenProgressHidden;
            ClientJobManager.Instance.RegisterLocalJob(this, false, null);
            showProgressForm();
        }

        public virtual void BeginExecute()
        {
            // Runs with no dialog at all: the job is marked unattended and registered with true as
            // the second argument.
            JobInfo.UnattendedJob = true;
            ClientJobManager.Instance.RegisterLocalJob(this, true, null);
        }

        /// <summary>
        /// Pumps messages, using WaitOne(300) as its sleep; it returns only after the Closed
        /// handler has set the signal, so a dialog must have been shown first.
        /// </summary>
        public void WaitForProgressFormClosed()
        {
            do
            {
                System.Windows.Forms.Application.DoEvents();
            } while (!progressFormClosedSignal.WaitOne(300));
        }

        public void CloseProgressFormIfAny()
        {
            if (this.progressForm != null && this.progressForm.Visible)
                this.progressForm.Close();
        }
        #endregion
    }
}
