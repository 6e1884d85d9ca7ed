/*
 * Hosts one step of the restore wizard that downloads a chosen online backup into a private
 * temporary folder and shows the download's progress. The constructor creates a unique temp
 * subfolder. SetSelectedBackupInfo fixes which backup to fetch, and StartDownload then runs the
 * transfer on a BackgroundWorker. The control passes itself as the progress context, so its
 * progress setters marshal bar and percent updates onto the UI thread. When the worker finishes,
 * the complete event fires only on success, errors go to the shared exception handler, and
 * RemoveTempFolder deletes the folder afterwards.
 */
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Project.LogicAndData;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.ContentService;

namespace RentaZo.Project.RestoreFromBackupWizard
{
	public class RestDownloadOnlineBackupControl : UserControl, IProgressContext, IBasicProgressContext, ISimpleProgressContext
	{
		public delegate void DownloadComplete();

		/// <summary>
		/// Backup chosen by SetSelectedBackupInfo; it must be set before StartDownload or
		/// TemporaryFilePath, both of which read its FileName.
		/// </summary>
		private DownloadedBackupInfo _selectedBackupInfo;

		private string temporaryLocation;

		private string progressSummary;

		public string TemporaryFilePath
		{
			get
			{
				return GetBackupFilePath();
			}
		}

		/// <summary>
		/// Resolves the backup's file name against the temp folder and throws unless the result
		/// stays inside it. A name such as "..\x.zip" resolves to the parent folder and is
		/// rejected. The separator is appended to the prefix because without it a folder "C:\T\a"
		/// would also accept a path under a sibling "C:\T\ab".
		/// </summary>
		private string GetBackupFilePath()
		{
			string baseFolder = Path.GetFullPath(this.temporaryLocation);
			string fullPath = Path.GetFullPath(Path.Combine(baseFolder, this._selectedBackupInfo.FileName));
			string prefix = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
			if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidDataException("Invalid backup file name: " + this._selectedBackupInfo.FileName);
			}
			return fullPath;
		}

		private IContainer components;

		private Label lblInfo;

		private ProgressBar pgrBDownloadMQBKF;

		private Label lblPercent;

		private BackgroundWorker bckgWorkerDownloadBackup;

		private Label lblBackupFileName;

		public event DownloadComplete complete;

		public RestDownloadOnlineBackupControl()
		{
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.lblPercent.Text = "0%";
			// The download writes into this folder and RemoveTempFolder deletes it later.
			this.temporaryLocation = IOHelper.GetUniqueSubfolder(TempPathHelper.GetTempPathC(), "_");
			Directory.CreateDirectory(this.temporaryLocation);
		}

		public void SetSelectedBackupInfo(DownloadedBackupInfo selectedBackupInfo)
		{
			this._selectedBackupInfo = selectedBackupInfo;
			this.lblBackupFileName.Text = selectedBackupInfo.FileName;
			this.CurrentGlobalProgress = 0;
			this.CurrentProgress = 0;
			this.lblPercent.Text = "0%";
		}

		/// <summary>
		/// Runs on the worker thread; the control is passed as the progress context, so the
		/// download updates the bar through the setters below.
		/// </summary>
		private void bckgWorkerDownloadBackup_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			string fileName = this.GetBackupFilePath();
			IContentService contentService = LTContentServiceProvider.GetContentService(null, true);
			ContentServiceExtensions.DownloadToFile(contentService, this._selectedBackupInfo.URIOfBackup, this._selectedBackupInfo.Size, fileName, this, true);
		}

		private void bckgWorkerDownloadBackup_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			this.lblPercent.Text = e.ProgressPercentage.ToString() + "%";
			this.pgrBDownloadMQBKF.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// Raised when the worker ends. On success the complete event fires before the bar is
		/// forced to 100%. A cancellation without an error does nothing, and an error is handed to
		/// the exception handler.
		/// </summary>
		private void bckgWorkerDownloadBackup_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (e.Error == null && !e.Cancelled)
			{
				if (this.complete != null)
				{
					this.complete();
				}
				this.lblPercent.Text = "100%";
				this.pgrBDownloadMQBKF.Value = 100;
			}
			if (e.Error != null)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(e.Error, "RestoreFromBackupWizardForm.LTError", true);
			}
		}

		internal void StartDownload()
		{
			this.bckgWorkerDownloadBackup.RunWorkerAsync();
		}

		public void RemoveTempFolder()
		{
			UnzipProjectHelper.RemoveTemporaryFiles(this.temporaryLocation);
		}

		public string ProgressSummary
		{
			get
			{
				return this.progressSummary;
			}
			set
			{
				this.progressSummary = value;
			}
		}

		public void StatusNewPhase(CommonProgressTexts t)
		{
		}

		public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
		{
		}

		public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
		{
		}

		/// <summary>
		/// MaxGlobalProgress and MaxProgress both write the same progress bar, so the global and
		/// local progress share one display.
		/// </summary>
		public int MaxGlobalProgress
		{
			get
			{
				return this.pgrBDownloadMQBKF.Maximum;
			}
			set
			{
				InvokeHelper.SyncInvoke(this, delegate
				{
					this.pgrBDownloadMQBKF.Maximum = value;
				});
			}
		}

		public int CurrentGlobalProgress
		{
			get
			{
				return this.pgrBDownloadMQBKF.Value;
			}
			set
			{
				InvokeHelper.SyncInvoke(this, delegate
				{
					this.setProgress(value);
				});
			}
		}

		/// <summary>
		/// Works out the percent with integer division, so a value of 50 with a maximum of 200
		/// shows "25%". A maximum of 0 leaves the label unchanged and avoids dividing by zero.
		/// </summary>
		private void setProgress(int i)
		{
			this.pgrBDownloadMQBKF.Value = i;
			if (this.pgrBDownloadMQBKF.Maximum > 0)
			{
				this.lblPercent.Text = (i * 100 / this.pgrBDownloadMQBKF.Maximum).ToString() + "%";
			}
		}

		public int MaxProgress
		{
			get
			{
				return this.pgrBDownloadMQBKF.Maximum;
			}
			set
			{
				InvokeHelper.SyncInvoke(this, delegate
				{
					this.pgrBDownloadMQBKF.Maximum = value;
				});
			}
		}

		public int CurrentProgress
		{
			get
			{
				return this.pgrBDownloadMQBKF.Value;
			}
			set
			{
				// Creates the window handle first so that the control has one before SyncInvoke
				// runs the update, even if it has not been shown yet.
				if (!base.IsHandleCreated)
				{
					base.CreateHandle();
				}
				InvokeHelper.SyncInvoke(this, delegate
				{
					this.setProgress(value);
				});
			}
		}

		public void StatusNewPhase(string text)
		{
		}

		public void LogInfo(string text)
		{
		}

		public void LogWarning(string text)
		{
		}

		public void LogError(string text)
		{
		}

		public bool IsCancelled
		{
			get
			{
				return false;
			}
		}

		internal void CancelDownload()
		{
			this.bckgWorkerDownloadBackup.CancelAsync();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The worker is set up to report progress and accept cancellation. Its three events are
		/// wired to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.pgrBDownloadMQBKF = new System.Windows.Forms.ProgressBar();
			this.lblPercent = new System.Windows.Forms.Label();
			this.bckgWorkerDownloadBackup = new System.ComponentModel.BackgroundWorker();
			this.lblBackupFileName = new System.Windows.Forms.Label();
			base.SuspendLayout();
			this.lblInfo.Location = new System.Drawing.Point(12, 12);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(588, 24);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "Downloading backup package...";
			this.pgrBDownloadMQBKF.Location = new System.Drawing.Point(8, 124);
			this.pgrBDownloadMQBKF.Name = "pgrBDownloadMQBKF";
			this.pgrBDownloadMQBKF.Size = new System.Drawing.Size(592, 8);
			this.pgrBDownloadMQBKF.TabIndex = 1;
			this.lblPercent.Location = new System.Drawing.Point(272, 136);
			this.lblPercent.Name = "lblPercent";
			this.lblPercent.Size = new System.Drawing.Size(80, 20);
			this.lblPercent.TabIndex = 2;
			this.lblPercent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.bckgWorkerDownloadBackup.WorkerReportsProgress = true;
			this.bckgWorkerDownloadBackup.WorkerSupportsCancellation = true;
			this.bckgWorkerDownloadBackup.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bckgWorkerDownloadBackup_DoWork);
			this.bckgWorkerDownloadBackup.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bckgWorkerDownloadBackup_ProgressChanged);
			this.bckgWorkerDownloadBackup.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bckgWorkerDownloadBackup_RunWorkerCompleted);
			this.lblBackupFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblBackupFileName.Location = new System.Drawing.Point(12, 84);
			this.lblBackupFileName.Name = "lblBackupFileName";
			this.lblBackupFileName.Size = new System.Drawing.Size(584, 36);
			this.lblBackupFileName.TabIndex = 3;
			this.lblBackupFileName.Text = "<backup package name>";
			this.lblBackupFileName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.lblBackupFileName);
			base.Controls.Add(this.lblPercent);
			base.Controls.Add(this.pgrBDownloadMQBKF);
			base.Controls.Add(this.lblInfo);
			base.Name = "RestDownloadOnlineBackupControl";
			base.Size = new System.Drawing.Size(608, 231);
			base.ResumeLayout(false);
		}
	}
}
