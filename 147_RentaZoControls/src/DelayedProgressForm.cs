/*
 * Runs an action through an asynchronous delegate call while the calling UI thread keeps pumping
 * messages, and shows a ProgressForm only if the action is still running after one second. The
 * constructor builds the form and a WinForms timer, and Do starts the timer, waits for the action,
 * then releases the timer and form. The timer is released by whichever comes first: a tick, Do's
 * cleanup, closing the form or StopDelayedShowing. Do leaves ProgressForm null, so each instance
 * serves one Do call.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
    public class DelayedProgressForm
    {
        /// <summary>
        /// An action that finishes within this delay never shows the form.
        /// </summary>
        public const int ProgressFormShowDelayMillisec = 1000;
        /// <summary>
        /// Minimum time a shown form stays visible, counted from Show.
        /// </summary>
        public const int ProgressFormKeepShownMillisec = 1500;

        private Timer delayedShowTimer;

        public ProgressForm ProgressForm { get; private set; }
        public bool Cancelled { get; private set; }

        /// <summary>
        /// Set by Show, and Do waits until this moment before closing a visible form.
        /// </summary>
        private DateTime timeWhenProggressFormCanBeClosed = default(DateTime);

        /// <summary>
        /// Do's cleanup sets this, so a tick that arrives after the action has ended does not show
        /// the form.
        /// </summary>
        private volatile bool finished;

        public DelayedProgressForm()
            : this(ThreadParentFormHelper.CurrentThreadsParentForm, "")
        { }
        public DelayedProgressForm(string headerText)
            : this(ThreadParentFormHelper.CurrentThreadsParentForm, headerText)
        { }
        public DelayedProgressForm(Form ownerForm, string headerText)
            : this(ParentForm.CreateParentForm(ownerForm), headerText)
        { }
        private string headerText = "";
        /// <summary>
        /// A given owner is made owner of the form, so Show can disable it and progressForm_Closed
        /// can enable it again.
        /// </summary>
        public DelayedProgressForm(Bridarix.Utils.IParentForm ownerForm, string headerText)
        {
            ProgressForm = new ProgressForm();
            if (ownerForm != null)
                ownerForm.SetAsOwner(ProgressForm);
            ProgressForm.Closed += progressForm_Closed;
            ProgressForm.OnCancel += progressForm_OnCancel;

            this.headerText = headerText;

            delayedShowTimer = new Timer();
            delayedShowTimer.Tick += showTimer_Tick;
            delayedShowTimer.Interval = ProgressFormShowDelayMillisec;
        }

        private void showTimer_Tick(object sender, EventArgs e)
        {
            // The timer is dropped on its first tick, so the delay shows the form at most once.
            delayedShowTimer.Tick -= showTimer_Tick;
            delayedShowTimer.Dispose();
            delayedShowTimer = null;

            if (finished)
                return;

            Show();
        }

        public void Show()
        {
            if (ProgressForm == null)
                return;

            // Example: if the form is shown at t=1.0 s, the earliest close is at t=2.5 s.
            timeWhenProggressFormCanBeClosed = DateTime.Now + TimeSpan.FromMilliseconds(ProgressFormKeepShownMillisec);
            ProgressForm.Start();
            ProgressForm.Show();
            ProgressForm.HeaderText = headerText;
            if (ProgressForm.Owner != null)
                ProgressForm.Owner.Enabled = false;
            ProgressForm.SafeAppendLine(headerText);
        }

        /// <summary>
        /// Blocks the caller until dlgt returns, and an exception from dlgt resurfaces from
        /// EndInvoke after the cleanup.
        /// </summary>
        public void Do(Action dlgt)
        {
            // Needs the timer, so Do must run before StopDelayedShowing and before any earlier Do
            // on this instance.
            delayedShowTimer.Start();

            try
            {
                IAsyncResult result = dlgt.BeginInvoke(null, null);
                do
                {
                    // DoEvents lets the timer tick and the form repaint, and with 300 ms polling
                    // the end of the action is noticed up to 300 ms late.
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(300);
                }
                while (!result.IsCompleted);

                dlgt.EndInvoke(result);
            }
            finally
            {
                finished = true;
                if (delayedShowTimer != null)
                {
                    delayedShowTimer.Stop();
                    delayedShowTimer.Tick -= showTimer_Tick;
                    delayedShowTimer.Dispose();
                    delayedShowTimer = null;
                }

                // Only a form that Show displayed gets the minimum wait, and the Sleep blocks the
                // UI thread: an action ending at t=1.8 s waits 0.7 s more.
                if (ProgressForm.Visible)
                {
                    ProgressForm.Finish("", false);
                    TimeSpan sleepTimeBeforeReallyClosing = timeWhenProggressFormCanBeClosed - DateTime.Now;
                    if (sleepTimeBeforeReallyClosing.CompareTo(TimeSpan.Zero) > 0)
                        System.Threading.Thread.Sleep(sleepTimeBeforeReallyClosing);

                    ProgressForm.Close();
                }
                // Also runs when the form was never shown, so the instance always ends with
                // ProgressForm null.
                if (ProgressForm != null)
                {
                    ProgressForm.Closed -= progressForm_Closed;
                    ProgressForm.OnCancel -= progressForm_OnCancel;
                    ProgressForm.Dispose();
                    ProgressForm = null;
                }
            }
        }

        void progressForm_OnCancel()
        {
            // Only records the request; Do does not stop dlgt, so the action has to check
            // Cancelled itself.
            Cancelled = true;
        }

        void progressForm_Closed(object sender, EventArgs e)
        {
            if (ProgressForm.Owner != null)
                ProgressForm.Owner.Enabled = true;
            if (delayedShowTimer != null)
            {
                delayedShowTimer.Tick -= showTimer_Tick;
                delayedShowTimer.Dispose();
                delayedShowTimer = null;
            }
            ProgressForm.Closed -= progressForm_Closed;
            ProgressForm.OnCancel -= progressForm_OnCancel;
        }

        /// <summary>
        /// Use this function, if other stops the delayed showing.
        /// Not pretty but necessary for 2-steps progress form EX: at PM - Settings - Auto assignment.
        /// </summary>
        public void StopDelayedShowing()
        {
            // Prevents the delayed show, but a form that is already shown stays open.
            if (delayedShowTimer != null)
            {
                delayedShowTimer.Stop();
                delayedShowTimer.Tick -= showTimer_Tick;
                delayedShowTimer.Dispose();
                delayedShowTimer = null;
            }
        }
    }
}
