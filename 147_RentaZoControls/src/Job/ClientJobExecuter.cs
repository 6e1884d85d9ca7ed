using System;
using System.Threading;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Runs a client job in the local job manager with a GUI context: the job is registered with
    /// ClientJobManager (which starts it on a pool thread) and a JobWithProgressFormExecuter shows
    /// its progress.
    /// </summary>
    public static class ClientJobExecuter
    {
        private static JobWithProgressFormExecuter start<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm,
            bool includeInListing, bool hideCancelButton = false) where TGuiContext : IGuiContext
        {
            var executer = new JobWithProgressFormExecuter(job.JobInfo, ownerForm, hideCancelButton);
            job.SetGuiContext(executer);
            ClientJobManager.Instance.RegisterLocalJob(job, includeInListing);
            return executer;
        }

        /// <summary>
        /// Shows the progress form until the job finishes; returns the job's result (null if cancelled).
        /// </summary>
        public static object ExecuteWithProgressForm<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm,
            bool hideCancelButton = false, bool hideAutoCloseCheckbox = false) where TGuiContext : IGuiContext
        {
            return start(job, ownerForm, false, hideCancelButton).ExecuteWithProgressForm(hideAutoCloseCheckbox);
        }

        public static object ExecuteWithProgressForm<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Bridarix.Utils.IParentForm ownerForm,
            bool hideCancelButton = false, bool hideAutoCloseCheckbox = false) where TGuiContext : IGuiContext => ExecuteWithProgressForm(job, ownerForm?.AsForm(), hideCancelButton, hideAutoCloseCheckbox);

        /// <summary>
        /// The form with named options (ownerForm a Form or an IParentForm): a cancel button only withAbortDialog, a wait
        /// cursor while the job runs if cursorBusy; after a failure the progress form stays open until the user closes it
        /// with autoWaitOnError, and is closed at once without. Returns the job's result (null if cancelled).
        /// </summary>
        public static object ExecuteWithProgressForm<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, IWin32Window ownerForm,
            bool withAbortDialog, bool cursorBusy = false, bool autoWaitOnError = true) where TGuiContext : IGuiContext
        {
            Form owner = ownerForm as Form ?? (ownerForm as Bridarix.Utils.IParentForm)?.AsForm();
            Cursor cursor = Cursor.Current;
            if (cursorBusy)
                Cursor.Current = Cursors.WaitCursor;
            try
            {
                var executer = start(job, owner, false, !withAbortDialog);
                object result = executer.ExecuteWithProgressForm(false);
                JobInfo info = job.JobInfo;
                if (info.HadException || info.HasExpectedError || info.HasWarning)
                {
                    if (autoWaitOnError)
                        executer.WaitForProgressFormClosed();
                    else
                        executer.CloseProgressFormIfAny();
                }
                return result;
            }
            finally
            {
                if (cursorBusy)
                    Cursor.Current = cursor;
            }
        }

        /// <summary>
        /// Runs the job in the given progress form; returns the job's result (null if cancelled).
        /// </summary>
        public static object ExecuteWithProgressForm<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, ProgressForm progressForm,
            bool closeProgressOnFinish) where TGuiContext : IGuiContext
        {
            return start(job, null, false).ExecuteWithProgressForm(progressForm, closeProgressOnFinish);
        }

        /// <summary>
        /// Runs the job and waits until the user (or auto-close) closes the progress form;
        /// false if the job was cancelled.
        /// </summary>
        public static bool ExecuteWithProgressForm_WaitForProgressFormClose<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm)
            where TGuiContext : IGuiContext
        {
            return start(job, ownerForm, false).ExecuteWithProgressForm_WaitForProgressFormClose();
        }

        /// <summary>The same, owned by the form that ownerForm wraps.</summary>
        public static bool ExecuteWithProgressForm_WaitForProgressFormClose<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job,
            Bridarix.Utils.IParentForm ownerForm) where TGuiContext : IGuiContext
        {
            return ExecuteWithProgressForm_WaitForProgressFormClose(job, ownerForm?.AsForm());
        }

        public static bool ExecuteWithProgressForm_WaitForProgressFormClose<TGuiContext, TResumableContext>(
            JobBaseWithExecutionResumableContext<TGuiContext, TResumableContext> job, Form ownerForm)
            where TGuiContext : IGuiContext where TResumableContext : IResumableContext
        {
            var executer = new JobWithProgressFormExecuter(job.JobInfo, ownerForm);
            job.SetGuiContext(executer);
            ClientJobManager.Instance.RegisterLocalJob(job, false);
            return executer.ExecuteWithProgressForm_WaitForProgressFormClose();
        }

        /// <summary>
        /// The progress form appears only if the job runs longer than the executer's delay;
        /// true if the job finished cleanly.
        /// </summary>
        public static bool ExecuteWithDelayedProgressForm<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm)
            where TGuiContext : IGuiContext
        {
            return start(job, ownerForm, false).ExecuteWithProgressForm(true, true);
        }

        /// <summary>The same, owned by the form that ownerForm wraps.</summary>
        public static bool ExecuteWithDelayedProgressForm<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Bridarix.Utils.IParentForm ownerForm)
            where TGuiContext : IGuiContext
        {
            return ExecuteWithDelayedProgressForm(job, ownerForm?.AsForm());
        }

        /// <summary>
        /// Shows a progress form the job may make hideable (MakeProgressFormHideable). Returns false
        /// at once if the user hides it while the job goes on (it stays in the task tracker);
        /// otherwise whether the job finished successfully. With dontShowErrors the job's exception
        /// is thrown to the caller instead of keeping the form open on the log.
        /// </summary>
        public static bool ExecuteWithHideableProgress<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm,
            bool showBackgroundTasksWindow = true, bool dontShowErrors = false, ProgressForm progressForm = null)
            where TGuiContext : IGuiContext
        {
            if (progressForm != null)
                return ExecuteWithProgressForm(job, progressForm, true) != null;
            var executer = start(job, ownerForm, true);
            executer.BeginExecuteWithProgressForm(showBackgroundTasksWindow);
            Guid jobId = job.JobInfo.JobId;
            IGuiContextProgressForm context = executer;
            while (!ClientJobManager.Instance.GetIsJobFinished(jobId))
            {
                if (context.IsProgressFormHidden)
                    return false;
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(50);
            }
            JobInfo info = job.JobInfo;
            if (info.HadException && dontShowErrors)
            {
                executer.CloseProgressFormIfAny();
                ClientJobManager.Instance.EndJob(jobId);
                throw info.Exception;
            }
            if (info.HadException || info.HasExpectedError || info.HasWarning)
                executer.WaitForProgressFormClosed();
            if (info.IsCancelled)
                ClientJobManager.Instance.CancelJob(jobId);
            else
                ClientJobManager.Instance.EndJob(jobId);
            return info.IsFinishedsuccessfully && !info.HadException;
        }

        /// <summary>The same, owned by the form that ownerForm wraps.</summary>
        public static bool ExecuteWithHideableProgress<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Bridarix.Utils.IParentForm ownerForm,
            bool showBackgroundTasksWindow = true, bool dontShowErrors = false, ProgressForm progressForm = null)
            where TGuiContext : IGuiContext
        {
            return ExecuteWithHideableProgress(job, ownerForm?.AsForm(), showBackgroundTasksWindow, dontShowErrors, progressForm);
        }

        /// <summary>
        /// Starts the job with a progress form and returns at once; the task tracker takes the job
        /// over when the form is hidden.
        /// </summary>
        public static void BeginExecuteNonResumable<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm)
            where TGuiContext : IGuiContext
        {
            start(job, ownerForm, true).BeginExecuteWithProgressForm(true);
        }

        /// <summary>
        /// Runs the job without a progress form, pumping messages until it finishes; returns its result.
        /// </summary>
        public static object ExecuteNoProgressForm<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm)
            where TGuiContext : IGuiContext
        {
            IGuiContext context = ownerForm == null ? null : new GuiContextOwnerForm(ownerForm);
            if (context is TGuiContext)
                job.SetGuiContext(context);
            ClientJobManager.Instance.RegisterLocalJob(job, false);
            try
            {
                ClientJobManager.Instance.WaitForJobToFinish(job.JobInfo.JobId, false, true, null);
            }
            finally
            {
                if (job.JobInfo.IsCancelled)
                    ClientJobManager.Instance.CancelJob(job.JobInfo.JobId);
            }
            return ClientJobManager.Instance.EndJob(job.JobInfo.JobId);
        }

        public static object ExecuteWithoutProgressForm<TGuiContext>(JobBaseWithExecutionContext<TGuiContext> job, Form ownerForm)
            where TGuiContext : IGuiContext
        {
            return ExecuteNoProgressForm(job, ownerForm);
        }
    }
}
