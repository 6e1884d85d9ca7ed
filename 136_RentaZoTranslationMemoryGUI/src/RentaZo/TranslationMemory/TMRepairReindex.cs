/*
 * Shows the progress of a translation-memory reindex that runs on a background thread during one
 * page of the repair wizard. SetEnv takes the controller and the wizard's buttons and disables
 * both buttons. It then sizes the progress bar to the controller's written-segment count and
 * starts a 300 ms polling timer and the worker thread. Each tick hands the controller's reindexed
 * count to the UI thread. Continue is enabled when the bar reaches its maximum or when the worker
 * reports an exception, and either case ends polling.
 */
using Bridarix.Utils.Application;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Timers;

namespace RentaZo.TranslationMemory {
	[RentaZoLocalized]
	public class TMRepairReindex : UserControl, TMRepairForm.ITMRepairControl {
		TMRepairController repairController;
		Button btnCancel, btnContinue;
		Container components= null;

		public TMRepairReindex() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Has to run after InitializeComponent, because the labels it localizes exist only
			// once that call has created them.
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}


		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblEntryNum = new System.Windows.Forms.Label();
			this.lblEntryNumVal = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblProgress = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblEntryNum
			// 
			this.lblEntryNum.Location = new System.Drawing.Point(4, 12);
			this.lblEntryNum.Name = "lblEntryNum";
			this.lblEntryNum.Size = new System.Drawing.Size(132, 16);
			this.lblEntryNum.TabIndex = 0;
			this.lblEntryNum.Text = "Entries processed";
			// 
			// lblEntryNumVal
			// 
			this.lblEntryNumVal.Location = new System.Drawing.Point(136, 12);
			this.lblEntryNumVal.Name = "lblEntryNumVal";
			this.lblEntryNumVal.Size = new System.Drawing.Size(72, 16);
			this.lblEntryNumVal.TabIndex = 1;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(136, 40);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(268, 12);
			this.progressBar.TabIndex = 2;
			// 
			// lblProgress
			// 
			this.lblProgress.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.lblProgress.Location = new System.Drawing.Point(4, 40);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(132, 16);
			this.lblProgress.TabIndex = 3;
			this.lblProgress.Text = "Progress";
			// 
			// TMRepairReindex
			// 
			this.Controls.Add(this.lblProgress);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.lblEntryNumVal);
			this.Controls.Add(this.lblEntryNum);
			this.Name = "TMRepairReindex";
			this.Size = new System.Drawing.Size(412, 84);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		Thread workerThread;
		System.Timers.Timer timer;
		/// <summary>
		/// The result tells the timer thread whether to stop polling.
		/// </summary>
		delegate bool guiUpdateDelegate(int progressValue);
		private Label lblEntryNum;
		private ProgressBar progressBar;
		private Label lblEntryNumVal;
		/// <summary>
		/// The worker thread sets this before it invokes onException, so the UI thread reads a
		/// value that is already assigned.
		/// </summary>
		Exception workerThreadException;
		private Label lblProgress;

		public string PageMessage {
			get {
				return RentaZoResourceManager.Instance.GetString("TMRepair.ReindexMessage");
			}
		}

		public string PageCaption {
			get {
				return RentaZoResourceManager.Instance.GetString("TMRepair.ReindexCaption");
			}
		}

		public void SetEnv(TMRepairController repairController, Button btnCancel, Button btnContinue) {
			this.repairController = repairController;
			this.btnCancel = btnCancel;
			this.btnContinue = btnContinue;
			btnContinue.Enabled = false;
			btnCancel.Enabled = false;

			this.lblEntryNumVal.Text = "0";
			// The maximum is set before the timer starts, so the first tick already compares
			// against it; with 0 segments written, the first tick sets Value 0, which equals
			// Maximum 0, and Continue is enabled at once.
			this.progressBar.Maximum = repairController.SegmentsWritten;
			this.timer = new System.Timers.Timer(300);
			timer.Elapsed += new ElapsedEventHandler(this.onTimer);
			timer.AutoReset = true;
			timer.Start();

			this.workerThread = new Thread(new ThreadStart(reindexInBackground));
			this.workerThread.Start();
		}

		public bool CanContinue() {
			return true;
		}

		/// <summary>
		/// Runs on the worker thread. A failure is not rethrown: polling is stopped, the exception
		/// is stored, and Invoke blocks until the UI thread has handled it.
		/// </summary>
		private void reindexInBackground() {
			try {
				repairController.ReindexMemory();
			} catch (Exception e) {
				timer.Stop();
				workerThreadException = e;
				this.Invoke(new EventHandler(this.onException));
			}
		}

		private void onException(object o, EventArgs e) {
			RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(workerThreadException, false);
			this.btnContinue.Enabled = true;
		}

		/// <summary>
		/// Runs on the UI thread. It returns true once Continue is enabled, and that also covers
		/// the case where onException enabled it, so a tick still in progress after a failure stops
		/// polling.
		/// </summary>
		private bool guiUpdate(int progressValue) {
			progressBar.Value = progressValue;
			lblEntryNumVal.Text = progressValue.ToString();
			if (progressBar.Value == progressBar.Maximum) {
				this.btnContinue.Enabled = true;
			}
			return this.btnContinue.Enabled;
		}

		private void onTimer(Object source, ElapsedEventArgs e) {
			// Elapsed fires on a thread-pool thread and AutoReset is true, so the timer is stopped
			// first to keep ticks from piling up while Invoke blocks; it is restarted only if
			// polling should go on.
			timer.Stop();

			bool stopUpdatingTimer = (bool) this.Invoke(new guiUpdateDelegate(guiUpdate), new object[] { repairController.SegmentsReindexed });

			if (!stopUpdatingTimer) {
				timer.Start();
			}
		}
	}
}
