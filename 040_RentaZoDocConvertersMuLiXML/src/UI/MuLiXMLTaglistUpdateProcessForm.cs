using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils.GUI;

namespace RentaZo.DocConverters.MuLiXML.UI
{
	/// <summary>
	/// The progress dialog of MuLiXMLConfigControl's tag and entity list reads (in no part of the first commit; written
	/// from its calls): it runs the given background worker with itself as the argument, shows the progress that the read
	/// reports through MuLiXMLTaglistUpdateProcessFormController, and closes when the work ends. Cancel asks the read to
	/// stop, and the dialog then answers Cancel.
	/// </summary>
	public class MuLiXMLTaglistUpdateProcessForm : Form
	{
		private readonly BackgroundWorker worker;
		private ProgressBar progressBar;
		private Button btnCancel;
		private long currentProgress;
		private volatile bool cancelling;

		public MuLiXMLTaglistUpdateProcessForm(BackgroundWorker worker)
		{
			this.worker = worker;
			InitializeComponent();
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>The progress value at which the read is done (the sample files' sizes).</summary>
		public long MaxProgress { get; set; }

		internal long CurrentProgress => Interlocked.Read(ref currentProgress);

		internal bool Cancelling => cancelling;

		/// <summary>Called from the worker's thread: the bar follows on the dialog's own thread.</summary>
		internal void SetCurrentProgress(long value)
		{
			Interlocked.Exchange(ref currentProgress, value);
			if (IsHandleCreated)
				BeginInvoke(new Action(showProgress));
		}

		/// <summary>Runs the worker while the dialog is shown; Cancel when the user stopped the read.</summary>
		public DialogResult ShowDialogWithBackGroundProcess()
		{
			RunWorkerCompletedEventHandler completed = (sender, e) =>
			{
				DialogResult = cancelling ? DialogResult.Cancel : DialogResult.OK;
				Close();
			};
			worker.RunWorkerCompleted += completed;
			try
			{
				Shown += (sender, e) => worker.RunWorkerAsync(this);
				ShowDialog();
				return cancelling ? DialogResult.Cancel : DialogResult.OK;
			}
			finally
			{
				worker.RunWorkerCompleted -= completed;
			}
		}

		private void showProgress()
		{
			progressBar.Value = MaxProgress <= 0 ? 0 : (int)Math.Min(progressBar.Maximum, CurrentProgress * progressBar.Maximum / MaxProgress);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			cancelling = true;
			btnCancel.Enabled = false;
			if (worker.WorkerSupportsCancellation)
				worker.CancelAsync();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The dialog stays until the read has ended; closing it asks the read to stop.
			if (worker.IsBusy && e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				btnCancel_Click(this, EventArgs.Empty);
			}
			base.OnFormClosing(e);
		}

		private void InitializeComponent()
		{
			progressBar = new ProgressBar();
			btnCancel = new Button();
			SuspendLayout();
			progressBar.Location = new Point(12, 12);
			progressBar.Maximum = 1000;
			progressBar.Name = "progressBar";
			progressBar.Size = new Size(360, 23);
			progressBar.TabIndex = 0;
			btnCancel.Location = new Point(297, 45);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 1;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(384, 80);
			ControlBox = false;
			Controls.Add(btnCancel);
			Controls.Add(progressBar);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Name = "MuLiXMLTaglistUpdateProcessForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Reading the sample files";
			ResumeLayout(false);
		}
	}
}
