/*
 * Runs a delegate on a thread-pool thread while the UI thread keeps pumping messages, and shows a
 * ProgressForm only if the work is still running after 1500 ms. Do starts a WinForms timer, calls
 * BeginInvoke and pumps every 300 ms until completion; the timer's Tick, raised during that
 * pumping, shows the form and disables the owner. A shown form stays up at least 1500 ms, and its
 * Closed handler re-enables the owner.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Threading;
using RentaZo.Framework;
using RentaZo.Activator.Common;

namespace RentaZo.Common.GUI
{
	public class DelayedProgressForm
	{
		/// <summary>
		/// A 1 s task finishes before the first tick and never shows the form; a 2 s task shows it
		/// at about 1.5 s and closes it near 3 s.
		/// </summary>
		private const int ProgressFormShowDelayMillisec = 1500;
		private const int ProgressFormKeepShownMillisec = 1500;

		private volatile bool finished = false;
		private System.Windows.Forms.Timer delayedShowTimer;
		DateTime timeWhenProggressFormCanBeClosed;

		public ProgressForm ProgressForm { get; private set; }

		/// <summary>
		/// Set by the form's cancel event; Do never reads it, so the work itself has to check it to
		/// stop early.
		/// </summary>
		public bool Cancelled { get; private set; }

		public DelayedProgressForm() : this(GlobalServiceManager.Instance.BaseServices.MainForm, "")
		{
		}

		string headerText = "";

		public DelayedProgressForm(Form ownerForm, string headerText)
		{
			ProgressForm = new ProgressForm();
			ProgressForm.Owner = ownerForm;
			ProgressForm.Closed += new EventHandler(progressForm_Closed);
			ProgressForm.OnCancel += new ProgressForm.CancelEventHandler(progressForm_OnCancel);

			this.headerText = headerText;

			delayedShowTimer = new System.Windows.Forms.Timer();
			delayedShowTimer.Tick += new EventHandler(showTimer_Tick);
			delayedShowTimer.Interval = ProgressFormShowDelayMillisec;
		}

		private void showTimer_Tick(object sender, EventArgs e)
		{
			if (finished)
			{
				return;
			}
			delayedShowTimer.Stop();
			timeWhenProggressFormCanBeClosed = DateTime.Now + TimeSpan.FromMilliseconds(ProgressFormKeepShownMillisec);
			ProgressForm.Start();
			ProgressForm.Show();
			ProgressForm.HeaderText = headerText;
			if (ProgressForm.Owner != null)
				ProgressForm.Owner.Enabled = false;
		}

		public void Do(SimpleDelegate dlgt)
		{
			delayedShowTimer.Start();
			try
			{
				IAsyncResult ar = dlgt.BeginInvoke(null, null);
				do
				{
					System.Windows.Forms.Application.DoEvents();
					Thread.Sleep(300);
				}
				while (!ar.IsCompleted);
				// EndInvoke rethrows any exception the delegate raised, which passes through the
				// finally block to the caller.
				dlgt.EndInvoke(ar);
			}
			finally
			{
				finished = true;
				delayedShowTimer.Stop();
				// The timer is disposed here, so each instance serves one Do call.
				delayedShowTimer.Dispose();
				if (ProgressForm.Visible)
				{
					ProgressForm.Finish("", false);
					TimeSpan toWait = timeWhenProggressFormCanBeClosed - DateTime.Now;
					if (toWait.CompareTo(TimeSpan.Zero) > 0) // je nagyobb mint nulla
					{
						Thread.Sleep(toWait);
					}
					ProgressForm.Close();
				}
				else
				{
					ProgressForm.Dispose();
				}
			}
		}

		private void progressForm_OnCancel()
		{
			Cancelled = true;
		}

		private void progressForm_Closed(object sender, EventArgs e)
		{
			if (ProgressForm.Owner != null)
				ProgressForm.Owner.Enabled = true;
		}

		/// <summary>
		/// Stopping the timer before its first tick keeps the form hidden during the current Do; a
		/// form already shown stays.
		/// </summary>
		public void StopDelayedShowing()
		{
			delayedShowTimer.Stop();
		}
	}
}
