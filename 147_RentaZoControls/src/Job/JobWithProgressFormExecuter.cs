/*
 * Drives a progress dialog for an existing JobInfo without being a job itself, and exposes that
 * dialog to job code through the IGuiContext interfaces. It never registers the job; it subscribes
 * to, polls, cancels and ends it only by JobId through ClientJobManager. Each change notification
 * replaces the stored JobInfo and is turned into dialog updates, including subtask bars, by
 * updateProgressFormOnJobChange, which reports the finish once and may auto-close the dialog. When
 * a run completes, the dialog's IsCancelled decides whether ClientJobManager.CancelJob or EndJob
 * is called. The show signal makes background callers of InvokeOnProgressForm wait until the
 * dialog is on screen, while the progressFormClosed flag marks it as unusable once it closes.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Application.UserSettings;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace RentaZo.Controls.Job
{
    internal class JobWithProgressFormExecuter : IGuiContextProgressForm, IGuiContextOwnerForm, IGuiContext
    {

        /// <summary>
        /// Overwritten by every non-null change notification, so it always holds the latest state
        /// delivered by ClientJobManager.
        /// </summary>
        protected JobInfo JobInfo;
        /// <summary>
        /// Starts false and becomes true only through MakeProgressFormHideable; showProgressForm
        /// copies it into the dialog's AllowHide.
        /// </summary>
        public bool CanHideProgressForm
        {
            get;
            private set;
        }

        protected ProgressForm progressForm;
        protected IParentForm ownerForm;
        /// <summary>
        /// Never cleared; it is set by the Closed handler and by auto-close, and
        /// WaitForProgressFormClosed polls it.
        /// </summary>
        private bool progressFormClosed;
        private bool onlyWithProgressForm;
        private bool showJobsListFormWhenHidden = true;

        private bool hideAutoCloseCheckbox;
        /// <summary>
        /// A second switch for auto-close: the dialog closes itself on success only when both this
        /// and the dialog's CloseOnFinish are true.
        /// </summary>
        private bool closeProgressOnFinish = true;

        private const int ProgressFormShowDelayMillisec = 2000;
        private const int ProgressFormKeepShownMillisec = 1500;


        private ManualResetEvent progressFormShowedSignal = new ManualResetEvent(false);

        private bool progressFormUpdateGoingOn;
        /// <summary>
        /// Set when an update arrives during another one and reports the job finished, so the
        /// running update repeats itself once afterwards with the final state.
        /// </summary>
        private bool jobFinishUpdateArrived;
        /// <summary>
        /// Keeps Finish2 and the auto-close check to a single run even when several finished
        /// notifications arrive.
        /// </summary>
        private bool finishReported;
        private System.Windows.Forms.Timer showCloseTimer;
        private DateTime timeWhenProggressFormCanBeClosed = DateTime.MinValue;

        public JobWithProgressFormExecuter(JobInfo jobInfo, Form ownerForm, bool hideCancelButton = false)
            : this(jobInfo, ParentForm.CreateParentForm(ownerForm), hideCancelButton)
        {

        }

        public JobWithProgressFormExecuter(JobInfo jobInfo, IParentForm ownerForm, bool hideCancelButton = false)
        {
            this.ownerForm = ownerForm;
            this.JobInfo = jobInfo;

            this.progressForm = new ProgressForm();
            this.progressForm.Closed += new EventHandler(this.progressForm_Closed);
            this.progressForm.OnCancel += new ProgressForm.CancelEventHandler(this.progressForm_OnCancel);
            // Reading Handle forces creation of the window handle on this thread, so InvokeHelper
            // calls can target the dialog before it is first shown.
            this.progressForm.Handle.ToString();

            this.progressForm.IsCancelBtnHidden = hideCancelButton;
        }

        private void JobInfo_JobStatusChanged(JobInfo updatedJobInfo)
        {
            // A null notification keeps the previously stored JobInfo and only refreshes the
            // dialog.
            if (updatedJobInfo != null)
                this.JobInfo = updatedJobInfo;
            updateProgressFormOnJobChange();
        }

        private void progressForm_Closed(object sender, EventArgs e)
        {
            try
            {
                // A new delegate built from the same target and method compares equal to the
                // subscribed one, so this removes the earlier subscription.
                ClientJobManager.Instance.UnsubscribeFromJobChange(this.JobInfo.JobId, new ClientJobManager.JobChangedDelegate(this.JobInfo_JobStatusChanged));
            }
            catch (JobDoesNotExistException)
            {
            }
            this.progressFormClosed = true;
            if (this.ownerForm != null)
            {
                this.ownerForm.Enabled = true;
                this.ownerForm.Focus();
            }
            // Shows the task tracker only when the dialog closes while the job is still running
            // and BeginExecuteWithProgressForm has not turned this off.
            if (!this.JobInfo.IsExecutionFinished && this.showJobsListFormWhenHidden)
                showTaskTrackerWindow();
            this.progressFormShowedSignal.Reset();
        }

        /// <summary>
        /// The task list is WPF's: a method of its own, so that closing the progress form compiles where WPF is not
        /// (Mono's JIT loads the types a method names when it compiles it).
        /// </summary>
        private void showTaskTrackerWindow()
        {
            TaskTrackerView.ShowTaskTrackerWindow(this.JobInfo.JobId);
        }

        private void progressForm_OnCancel()
        {
            this.JobInfo.IsCancelled = true;
            // Besides marking the local JobInfo, asks ClientJobManager to cancel the job on the
            // server when it is a server job.
            ClientJobManager.Instance.CancelIfServerJob(this.JobInfo.JobId);
            this.progressForm.Cancel();
        }

        protected void doDispose()
        {
            if (this.showCloseTimer != null)
            {
                this.showCloseTimer.Stop();
                this.showCloseTimer.Dispose();
            }
            this.progressForm.OnCancel -= new ProgressForm.CancelEventHandler(this.progressForm_OnCancel);
        }

        /// <summary>
        /// Unlike prepareProgressForm, this subscribes immediately and pushes the current state
        /// before it signals. It pumps messages until the window is Created, then sets AllowHide
        /// and the checkbox on the dialog's thread.
        /// </summary>
        protected void showProgressForm()
        {
            if (this.progressForm == null || progressFormClosed)
                throw new InvalidOperationException();
            this.progressForm.HeaderText = JobInfo.Description;
            if (!this.progressForm.Visible)
                this.progressForm.Start();
            ClientJobManager.Instance.SubsribeToJobChange(this.JobInfo.JobId, new ClientJobManager.JobChangedDelegate(this.JobInfo_JobStatusChanged));
            if (this.ownerForm != null && this.progressForm.Owner == null)
            {
                this.ownerForm.Enabled = false;
                this.ownerForm.SetAsOwner((Form)this.progressForm);
            }
            if (!this.progressForm.Visible)
                this.progressForm.Show();
            if (this.JobInfo != null)
                updateProgressFormOnJobChange();

            // Example: a job that has already finished cleanly with auto-close on is closed by the
            // update just above, so the method returns without setting the show signal, and later
            // InvokeOnProgressForm calls throw.
            if (this.progressFormClosed)
                return;

            this.progressFormShowedSignal.Set();

            while (!this.progressForm.Created)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }

            InvokeHelper.SyncInvoke(this.progressForm, () =>
            {
                this.progressForm.AllowHide = this.CanHideProgressForm;
                if (hideAutoCloseCheckbox)
                    this.progressForm.HideCloseOnFinish();
            });
        }


        /// <summary>
        /// Does not subscribe; a delayed dialog receives no updates until showPreparedProgressForm
        /// subscribes it.
        /// </summary>
        protected void prepareProgressForm()
        {
            if (this.progressForm == null || progressFormClosed)
                throw new InvalidOperationException();
            this.progressForm.HeaderText = JobInfo.Description;

                this.progressForm.Start();
            if (this.ownerForm != null)
                this.ownerForm.SetAsOwner(this.progressForm);
            if (this.ownerForm != null)
                this.ownerForm.Enabled = false;
        }

        private void showPreparedProgressForm()
        {
            ClientJobManager.Instance.SubsribeToJobChange(this.JobInfo.JobId, new ClientJobManager.JobChangedDelegate(this.JobInfo_JobStatusChanged));
            this.progressForm.Show();
            this.progressFormShowedSignal.Set();
        }

        /// <summary>
        /// Returns early when the dialog is closed or hidden or no JobInfo is stored. An update
        /// that arrives during another one only records whether the job has finished. Otherwise
        /// this copies the progress values, texts and subtasks into the dialog and then, on the
        /// first finished state, calls Finish2 and may close the dialog.
        /// </summary>
        private void updateProgressFormOnJobChange()
        {
            if (this.progressFormClosed || !progressForm.Visible || JobInfo == null)
                return;
            if (this.progressFormUpdateGoingOn)
            {
                this.jobFinishUpdateArrived = this.JobInfo.IsExecutionFinished;
                return;
            }
            try
            {
                this.progressFormUpdateGoingOn = true;
                try
                {
                    this.progressForm.SafeSetBothProgresses(this.JobInfo.CurrentGlobalProgress, this.JobInfo.CurrentProgress);
                    this.progressForm.SafeSetMaxProgress(this.JobInfo.MaxProgress);
                    this.progressForm.SafeSetMaxProgressForAll(this.JobInfo.MaxGlobalProgress);
                    this.progressForm.SafeSetMainText(this.JobInfo.ProgressLog);
                    // A null ProgressSummary clears the footer rather than leaving the previous
                    // text.
                    this.progressForm.SafeSetFooterText(this.JobInfo.ProgressSummary ?? "");
                    this.progressForm.SafeSetIndetProgress(this.JobInfo.IndeterminateProgress);
                    updateAdditionalProgressesOnForm();
                    if (this.JobInfo.IsCancelled)
                        this.progressForm.Cancel();
                    if (this.JobInfo.IsExecutionFinished && !finishReported)
                    {
                        InvokeHelper.SyncInvoke((Control)this.progressForm, () =>
                        {
                            this.progressForm.Finish2(this.JobInfo.HadException, this.JobInfo.HasExpectedError, this.JobInfo.HasWarning, true);
                            // Closes only a clean finish, meaning no cancel, exception, expected
                            // error or warning, and only when both auto-close switches are on;
                            // otherwise the dialog stays open for the user.
                            if (!this.JobInfo.IsCancelled && !this.JobInfo.HadException && (!this.JobInfo.HasExpectedError && !this.JobInfo.HasWarning) && (this.progressForm.CloseOnFinish && closeProgressOnFinish))
                            {
                                this.progressForm.Close();
                                this.progressFormClosed = true;
                            }
                        });
                        // Set even when the dialog stays open, so later finished notifications do
                        // not call Finish2 again.
                        finishReported = true;
                    }
                }
                finally
                {
                    this.progressFormUpdateGoingOn = false;
                }
            }
            catch (InvalidOperationException)
            {
            }
            if (!jobFinishUpdateArrived)
                return;
            // Cleared before the recursive call, so the repeat happens only once unless yet
            // another finished notification arrives during it.
            this.jobFinishUpdateArrived = false;
            updateProgressFormOnJobChange();
        }

        public object ExecuteWithProgressForm(bool hideAutoCloseCheckbox)
        {
            // Runs with no replacement dialog and with auto-close on finish allowed.
            this.hideAutoCloseCheckbox = hideAutoCloseCheckbox;
            return this.ExecuteWithProgressForm((ProgressForm)null, true);
        }

        public bool ExecuteWithProgressForm_WaitForProgressFormClose()
        {
            // Auto-close follows the user setting. A cancelled job returns false without waiting;
            // otherwise this blocks until the dialog has closed, which returns at once if
            // auto-close has already closed it.
            bool autoClose = UserApplicationData.Instance.CloseProgressOnFinish;
            ExecuteWithProgressForm(autoClose, false);
            if (JobInfo.IsCancelled)
                return false;
            WaitForProgressFormClosed();
            return true;
        }

        /// <summary>
        /// Blocks the calling UI thread, polling every 50 ms. The finally block runs even when the
        /// loop throws: a dialog cancelled by the user leads to CancelJob and a null result, and
        /// otherwise EndJob's result is returned.
        /// </summary>
        public object ExecuteWithProgressForm(ProgressForm progressForm, bool closeProgressOnFinish = true)
        {
            if (progressForm != null)
            {
                // The dialog created in the constructor loses its handlers, and the supplied one
                // takes them over.
                this.progressForm.Closed -= new EventHandler(this.progressForm_Closed);
                this.progressForm.OnCancel -= new ProgressForm.CancelEventHandler(this.progressForm_OnCancel);
                this.progressForm = progressForm;
                this.progressForm.Closed += new EventHandler(this.progressForm_Closed);
                this.progressForm.OnCancel += new ProgressForm.CancelEventHandler(this.progressForm_OnCancel);
            }
            this.closeProgressOnFinish = closeProgressOnFinish;
            this.onlyWithProgressForm = true;
            this.showProgressForm();
            object obj = (object)null;
            try
            {
                do
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(50);
                }
                while (!ClientJobManager.Instance.GetIsJobFinished(this.JobInfo.JobId));
            }
            finally
            {
                if (this.progressForm.IsCancelled)
                {
                    ClientJobManager.Instance.CancelJob(this.JobInfo.JobId);
                }
                else
                {
                    obj = ClientJobManager.Instance.EndJob(this.JobInfo.JobId);
                }
            };
            return obj;
        }

        public bool ExecuteWithProgressForm(bool autoCloseOnFinish, bool delayedShow)
        {
            Exception exception;
            return this.ExecuteWithProgressForm(autoCloseOnFinish, delayedShow, out exception);
        }

        /// <summary>
        /// Same flow as in the job base class, except that auto-close checks the dialog's current
        /// CloseOnFinish, which the checkbox may have changed. The job is ended or cancelled
        /// according to the dialog's IsCancelled.
        /// </summary>
        public bool ExecuteWithProgressForm(bool autoCloseOnFinish, bool delayedShow, out Exception exception)
        {
            exception = (Exception)null;
            this.onlyWithProgressForm = true;
            bool flag = false;
            Cursor current = Cursor.Current;
            try
            {
                this.ownerForm.Cursor = Cursors.WaitCursor;
                if (delayedShow)
                {
                    this.prepareProgressForm();
                    this.progressForm.CloseOnFinish = autoCloseOnFinish;
                    this.showCloseTimer = new System.Windows.Forms.Timer();
                    this.showCloseTimer.Tick += new EventHandler(this.showCloseTimer_Tick);
                    // 2000 ms is the same value as ProgressFormShowDelayMillisec; a job that
                    // finishes within it never shows the dialog.
                    this.showCloseTimer.Interval = 2000;
                    this.showCloseTimer.Start();
                }
                else
                {
                    this.showProgressForm();
                    this.progressForm.CloseOnFinish = autoCloseOnFinish;
                }
                ClientJobManager.Instance.WaitForJobToFinish(this.JobInfo.JobId, false, true, null);
            }
            catch (Exception ex)
            {
                exception = ex;
                if (!this.progressForm.Visible)
                {
                    this.showProgressInCaseOfError();
                    flag = true;
                }
            }
            finally
            {
                // The cursor value saved from Cursor.Current is written back to ownerForm.Cursor
                // whether the wait succeeded or threw.
                this.ownerForm.Cursor = current;
            }
            if (this.showCloseTimer != null)
                this.showCloseTimer.Stop();
            bool job_Succeeded = !this.JobInfo.HadException && !this.JobInfo.HasExpectedError && !this.JobInfo.HasWarning;
            if (job_Succeeded && this.progressForm.CloseOnFinish && this.progressForm.Visible)
            {
                // Example: the dialog appeared at T and the job ended at T+0.5 s, so this sleeps 1
                // s to honour the minimum display time; MinValue gives a negative span and no
                // sleep.
                TimeSpan timeSpan = this.timeWhenProggressFormCanBeClosed - DateTime.Now;
                if (timeSpan.CompareTo(TimeSpan.Zero) > 0)
                    Thread.Sleep(timeSpan);
                this.progressForm.Close();
                this.progressFormClosed = true;
            }
            else if (!job_Succeeded && !this.progressForm.Visible && !flag)
            {
                this.showProgressInCaseOfError();
                exception = this.JobInfo.Exception;
            }
            this.FocusOwner();
            // Whichever of CancelJob and EndJob runs, its result is not returned; the method
            // reports only success.
            if (this.progressForm.IsCancelled)
            {
                ClientJobManager.Instance.CancelJob(this.JobInfo.JobId);
            }
            else
            {
                ClientJobManager.Instance.EndJob(this.JobInfo.JobId);
            }
            return job_Succeeded && this.JobInfo.IsFinishedsuccessfully;
        }

        protected void FocusOwner()
        {
            this.ownerForm.Enabled = true;
            this.ownerForm.Focus();
        }

        private void showProgressInCaseOfError()
        {
            this.showPreparedProgressForm();
            // Pushes the stored JobInfo once so the dialog shows the final state, then pumps
            // messages until the user hides or closes the dialog.
            this.JobInfo_JobStatusChanged(this.JobInfo);
            do
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(300);
            }
            while (this.progressForm.Visible);
        }

        private void showCloseTimer_Tick(object sender, EventArgs e)
        {
            // Leaves the timer running; ExecuteWithProgressForm stops it once the wait ends.
            if (this.JobInfo.IsExecutionFinished)
                return;
            this.showCloseTimer.Stop();
            // 1500 ms matches ProgressFormKeepShownMillisec and sets the earliest moment at which
            // auto-close may happen.
            this.timeWhenProggressFormCanBeClosed = DateTime.Now + TimeSpan.FromMilliseconds(1500.0);
            this.showPreparedProgressForm();
        }

        /// <summary>
        /// Returns right after showing the dialog, without waiting for the job.
        /// </summary>
        public void BeginExecuteWithProgressForm(bool showBackgroundTasksWindowWhenProgressHidden)
        {
            this.showJobsListFormWhenHidden = showBackgroundTasksWindowWhenProgressHidden;
            this.showProgressForm();
        }

        /// <summary>
        /// Also returns after auto-close, because that path sets progressFormClosed as well.
        /// </summary>
        public void WaitForProgressFormClosed()
        {
            do
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            while (!this.progressFormClosed);
        }

        public void CloseProgressFormIfAny()
        {
            if (this.progressForm == null || !this.progressForm.Visible)
                return;
            this.progressForm.Close();
        }

        Form IGuiContextOwnerForm.OwnerForm
        {
            get
            {
                // Always null; dialogs opened through this context have no owner form from here.
                return null;
            }
        }

        ProgressForm IGuiContextProgressForm.ProgressForm
        {
            get
            {
                return this.progressForm;
            }
        }

        /// <summary>
        /// Throws on a missing or closed dialog, then blocks until it has been shown before running
        /// the delegate synchronously on its thread.
        /// </summary>
        void IGuiContextProgressForm.InvokeOnProgressForm(MethodInvoker inv)
        {
            if (this.progressForm == null || this.progressFormClosed)
                throw new InvalidOperationException();
            this.progressFormShowedSignal.WaitOne();
            InvokeHelper.SyncInvoke((Control)this.progressForm, (Delegate)inv);
        }

        void IGuiContextProgressForm.MakeProgressFormHideable()
        {
            // Ignored during synchronous ExecuteWithProgressForm runs, so those dialogs cannot be
            // hidden.
            if (this.onlyWithProgressForm)
                return;
            this.CanHideProgressForm = true;
            if (this.progressForm == null || !this.progressForm.Visible)
                return;
            InvokeHelper.SyncInvoke((Control)this.progressForm, () => { this.progressForm.AllowHide = true; });
        }

        bool IGuiContextProgressForm.IsProgressFormHidden
        {
            get
            {
                // A missing dialog counts as hidden.
                if (this.progressForm != null)
                    return !this.progressForm.Visible;
                return true;
            }
        }
        /// <summary>
        /// Finished subtasks lose their bar on the dialog and are collected, while running ones are
        /// updated. The collected keys are removed from JobInfo.Subtasks only after the loop, so
        /// the collection is not modified while it is being enumerated. Example: subtask 3 has
        /// finished and subtask 5 is running, so bar 3 is removed, bar 5 is updated, and then 3 is
        /// dropped from Subtasks.
        /// </summary>
        private void updateAdditionalProgressesOnForm()
        {
            if (JobInfo.Subtasks == null)
                return;

            var doneTasks = new List<int>();
            foreach (var keyValuePair in JobInfo.Subtasks)
            {
                if (keyValuePair.Value.Finished)
                {
                    doneTasks.Add(keyValuePair.Key);
                    this.progressForm.RemoveProgress(keyValuePair.Key);
                }
                else
                    this.progressForm.UpdateProgress(keyValuePair.Key, keyValuePair.Value.Prefix, keyValuePair.Value.CurrentProgress, keyValuePair.Value.MaxProgress);
            }
            foreach(var doneTask in doneTasks)
            {
                JobInfo.Subtasks.RemoveOneSubtask(doneTask);
            }
        }
    }
}
