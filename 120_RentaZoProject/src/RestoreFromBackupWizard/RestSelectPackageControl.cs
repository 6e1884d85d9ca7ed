using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoBackupService;
using RentaZo.Project.LogicAndData;

namespace RentaZo.Project.RestoreFromBackupWizard
{
	/// <summary>
	/// First page of RestoreFromBackupWizardForm (written from the form's calls): the user picks a
	/// local backup package (.mqbkf) or the online backups. For the online ones the list is fetched
	/// in the background (ShowProgressAndStartEVDownload) and CommunicationFinished is raised on the
	/// UI thread when it is done, with SuccessfulDownload, DownloadedBackupInfos or ThrownException
	/// set.
	/// </summary>
	public class RestSelectPackageControl : UserControl
	{
		public delegate void EVCommunicationFinished();

		public event EVCommunicationFinished CommunicationFinished;

		private RadioButton rbLocalBackup;
		private RadioButton rbOnlineBackup;
		private TextBox txtFilePath;
		private Button btnBrowse;
		private ProgressBar progressBar;
		private BackgroundWorker listingWorker;

		public bool SuccessfulDownload { get; private set; }

		public List<DownloadedBackupInfo> DownloadedBackupInfos { get; private set; }

		public Exception ThrownException { get; private set; }

		public string FilePath
		{
			get { return txtFilePath.Text; }
			set { txtFilePath.Text = value; }
		}

		public RestSelectPackageControl()
		{
			InitializeComponent();
			if (DesignHelper.IsDesigning())
				return;
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public bool LocalBackupSelectedToBeRestored()
		{
			return rbLocalBackup.Checked;
		}

		/// <summary>
		/// Lists the user's online backups in the background; the result is handed over through
		/// CommunicationFinished.
		/// </summary>
		public void ShowProgressAndStartEVDownload()
		{
			SuccessfulDownload = false;
			ThrownException = null;
			DownloadedBackupInfos = null;
			progressBar.Visible = true;
			listingWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
			listingWorker.DoWork += (s, e) =>
			{
				using (AuthenticatedRentazoBackupServiceClient client = AuthenticatedRentazoBackupServiceClient.CreateServiceClient())
				{
					e.Result = client.listBackups().Select(b => new DownloadedBackupInfo(b.id, b.uri, b.fileName, b.description, b.backupDate, b.size)).ToList();
				}
			};
			listingWorker.RunWorkerCompleted += (s, e) =>
			{
				progressBar.Visible = false;
				if (e.Cancelled)
					return;
				if (e.Error != null)
					ThrownException = e.Error;
				else
				{
					DownloadedBackupInfos = (List<DownloadedBackupInfo>)e.Result;
					SuccessfulDownload = true;
				}
				if (CommunicationFinished != null)
					CommunicationFinished();
			};
			listingWorker.RunWorkerAsync();
		}

		/// <summary>
		/// A listing still running is dropped: its completion raises no event.
		/// </summary>
		public void CancelBackgroundDownloading()
		{
			if (listingWorker != null && listingWorker.IsBusy)
				listingWorker.CancelAsync();
			progressBar.Visible = false;
		}

		private void rbLocalBackup_CheckedChanged(object sender, EventArgs e)
		{
			txtFilePath.Enabled = btnBrowse.Enabled = rbLocalBackup.Checked;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "(*.mqbkf)|*.mqbkf|(*.*)|*.*";
				if (dlg.ShowDialog(this) == DialogResult.OK)
					txtFilePath.Text = dlg.FileName;
			}
		}

		private void InitializeComponent()
		{
			this.rbLocalBackup = new RadioButton();
			this.rbOnlineBackup = new RadioButton();
			this.txtFilePath = new TextBox();
			this.btnBrowse = new Button();
			this.progressBar = new ProgressBar();
			this.SuspendLayout();
			this.rbLocalBackup.AutoSize = true;
			this.rbLocalBackup.Checked = true;
			this.rbLocalBackup.Location = new System.Drawing.Point(12, 12);
			this.rbLocalBackup.Name = "rbLocalBackup";
			this.rbLocalBackup.Text = "Restore from a local backup file:";
			this.rbLocalBackup.CheckedChanged += new EventHandler(this.rbLocalBackup_CheckedChanged);
			this.txtFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtFilePath.Location = new System.Drawing.Point(30, 38);
			this.txtFilePath.Name = "txtFilePath";
			this.txtFilePath.Size = new System.Drawing.Size(380, 20);
			this.btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnBrowse.Location = new System.Drawing.Point(418, 36);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(75, 23);
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			this.rbOnlineBackup.AutoSize = true;
			this.rbOnlineBackup.Location = new System.Drawing.Point(12, 72);
			this.rbOnlineBackup.Name = "rbOnlineBackup";
			this.rbOnlineBackup.Text = "Restore from an online backup";
			this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.progressBar.Location = new System.Drawing.Point(30, 100);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(463, 16);
			this.progressBar.Style = ProgressBarStyle.Marquee;
			this.progressBar.Visible = false;
			this.Controls.Add(this.rbLocalBackup);
			this.Controls.Add(this.txtFilePath);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.rbOnlineBackup);
			this.Controls.Add(this.progressBar);
			this.Name = "RestSelectPackageControl";
			this.Size = new System.Drawing.Size(505, 300);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
