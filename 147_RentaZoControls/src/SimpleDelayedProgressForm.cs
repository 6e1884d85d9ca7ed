/*
 * Runs an action through the delegate's BeginInvoke while the calling UI thread pumps messages,
 * and shows a progress form only if the action is still running when a one-second timer ticks.
 * Once the form is shown, Do keeps it open until at least 1500 ms after it appeared, then closes
 * it. The owner form is disabled while the progress form is visible and enabled again in the
 * Closed handler. Do releases both the timer and the form in its finally block.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls
{
	public class SimpleDelayedProgressForm
	{
		private const int ProgressFormShowDelayMillisec = 1000;

		private const int ProgressFormKeepShownMillisec = 1500;

		private System.Windows.Forms.Timer delayedShowTimer;

		/// <summary>
		/// Set by Show; Do sleeps until this moment before closing, so a form that has just
		/// appeared is not closed at once.
		/// </summary>
		private DateTime timeWhenProggressFormCanBeClosed;

		/// <summary>
		/// This field is set to count whether the delayed progress form can be closed or not.
		/// </summary>
		private volatile bool finished;

		public SimpleProgressForm ProgressForm { get; private set; }

		public bool Cancelled { get; private set; }

		public SimpleDelayedProgressForm()
			: this(ThreadParentFormHelper.CurrentThreadsParentForm, "")
		{
		}

		public SimpleDelayedProgressForm(string message)
			: this(ThreadParentFormHelper.CurrentThreadsParentForm, message)
		{
		}

		public SimpleDelayedProgressForm(Form ownerForm, string message)
			: this(ParentForm.CreateParentForm(ownerForm), message)
		{
		}

		/// <summary>
		/// A null owner leaves the form unowned, and Show and the Closed handler then skip the
		/// owner's Enabled flag.
		/// </summary>
		public SimpleDelayedProgressForm(IParentForm ownerForm, string message)
		{
			ProgressForm = new SimpleProgressForm(message);
			if (ownerForm != null)
			{
				ownerForm.SetAsOwner(ProgressForm);
			}
			ProgressForm.Closed += progressForm_Closed;
			delayedShowTimer = new System.Windows.Forms.Timer();
			delayedShowTimer.Tick += showTimer_Tick;
			// The timer ticks through the message loop that Do pumps with DoEvents, so it can fire
			// while the action runs.
			delayedShowTimer.Interval = 1000;
		}

		private void showTimer_Tick(object sender, EventArgs e)
		{
			// The timer is one-shot: it unsubscribes and disposes itself, so it calls Show at most
			// once.
			delayedShowTimer.Tick -= showTimer_Tick;
			delayedShowTimer.Dispose();
			delayedShowTimer = null;
			if (!finished)
			{
				Show();
			}
		}

		/// <summary>
		/// Can also be called directly to show the form at once; the owner stays disabled until
		/// progressForm_Closed runs.
		/// </summary>
		public void Show()
		{
			if (ProgressForm != null)
			{
				timeWhenProggressFormCanBeClosed = DateTime.Now + TimeSpan.FromMilliseconds(1500.0);
				ProgressForm.Show();
				if (ProgressForm.Owner != null)
				{
					ProgressForm.Owner.Enabled = false;
				}
			}
		}

		public void Do(Action dlgt)
		{
			delayedShowTimer.Start();
			try
			{
				IAsyncResult iAsyncResult = dlgt.BeginInvoke(null, null);
				do
				{
					// The loop polls every 300 ms, so Do can notice that the action has finished
					// up to 300 ms late.
					System.Windows.Forms.Application.DoEvents();
					Thread.Sleep(300);
				}
				while (!iAsyncResult.IsCompleted);
				// EndInvoke rethrows any exception the action threw, and the finally block still
				// cleans up.
				dlgt.EndInvoke(iAsyncResult);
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
				if (ProgressForm.Visible)
				{
					// Example: the form is shown at 1.2 s and the action ends at 2.0 s, so the
					// deadline is 2.7 s; this sleep of 0.7 s blocks the UI thread.
					TimeSpan timeSpan = timeWhenProggressFormCanBeClosed - DateTime.Now;
					if (timeSpan.CompareTo(TimeSpan.Zero) > 0)
					{
						Thread.Sleep(timeSpan);
					}
					ProgressForm.Close();
				}
				if (ProgressForm != null)
				{
					ProgressForm.Closed -= progressForm_Closed;
					ProgressForm.Dispose();
					ProgressForm = null;
				}
			}
		}

		/// <summary>
		/// Runs on any close of the form, including one before Do finishes, and re-enables the
		/// owner.
		/// </summary>
		private void progressForm_Closed(object sender, EventArgs e)
		{
			if (ProgressForm.Owner != null)
			{
				ProgressForm.Owner.Enabled = true;
			}
			if (delayedShowTimer != null)
			{
				delayedShowTimer.Tick -= showTimer_Tick;
				delayedShowTimer.Dispose();
				delayedShowTimer = null;
			}
			ProgressForm.Closed -= progressForm_Closed;
		}

		/// <summary>
		/// Called before the timer ticks, this stops the form from ever being shown by the timer.
		/// </summary>
		public void StopDelayedShowing()
		{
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
