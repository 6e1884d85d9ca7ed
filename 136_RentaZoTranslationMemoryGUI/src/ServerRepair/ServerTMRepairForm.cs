/*
 * Lets the user start a server-side repair of a translation memory, optionally saving and
 * downloading it as a TMX file before the index is rebuilt. With the dump box checked, Start
 * launches a dump job and subscribes to its status changes, and the handler starts the repair job
 * once the dump succeeds. With the box cleared, Start launches the repair job directly. Both paths
 * show the jobs list for the new job and close the form.
 */
using System;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.ServerRepair
{
	public partial class ServerTMRepairForm : System.Windows.Forms.Form
	{
		private TMGlobalInfo ginfo;
		private string serverUrl;
		/// <summary>
		/// Set when the status handler starts the repair job, so later success notifications do not
		/// start a second one.
		/// </summary>
		private bool reindexStarted = false;
		private object syncObject = new object();

		public ServerTMRepairForm(TMGlobalInfo ginfo, string serverUrl)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// In design mode the form is built without checking arguments or setting the file
			// filter.
			if (Bridarix.Utils.DesignHelper.IsDesigning()) return;

			if (ginfo == null)
				throw new ArgumentNullException("ginfo");
			if (String.IsNullOrEmpty(serverUrl))
				throw new ArgumentNullException("serverUrl");

			this.ginfo = ginfo;
			this.serverUrl = serverUrl;

			string tmxFiles = RentaZoResourceManager.Instance.GetString("TMRepair.TMXFiles");
			this.tmxFilePicker.Filter = tmxFiles + " (*.tmx)|*.tmx";
		}

		#region Event handlers

		private void btnHelp_Click(object sender, EventArgs e)
		{
		}

		private void cbDumpMemory_CheckedChanged(object sender, EventArgs e)
		{
			if (this.cbDumpMemory.Checked)
			{
				this.btnBrowse.Enabled = true;
				this.txtTMXDumpFile.Enabled = true;
				// With dumping on, Start also needs a path, so rechecking the box while the text
				// is empty leaves Start disabled.
				this.btnRepair.Enabled = this.txtTMXDumpFile.TextLength != 0;
			}
			else
			{
				this.btnBrowse.Enabled = false;
				this.txtTMXDumpFile.Enabled = false;
				this.btnRepair.Enabled = true;
			}
		}

		private void btnRepair_Click(object sender, EventArgs e)
		{
            this.btnRepair.Enabled = false;
            if (this.cbDumpMemory.Checked)
			{
                DumpServerTMMonitoriingJob job = new DumpServerTMMonitoriingJob(this.serverUrl, this.ginfo.Guid, this.txtTMXDumpFile.Text);
                ClientJobExecuter.BeginExecuteNonResumable(job, RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.MainForm);

                // In this path the repair job is started only by this handler, after the dump job
                // finishes successfully.
                job.JobInfo.JobStatusChanged += new RentaZo.Common.Job.JobInfo.JobStatusChangedHandler(JobInfo_JobStatusChanged);

                JobsListForm.ShowJobsListForm(job.JobInfo.JobId, null);
            }
            else
            {
                ServerTMRepairMonitoringJob job = new ServerTMRepairMonitoringJob(this.serverUrl, this.ginfo.Guid);
                ClientJobExecuter.BeginExecuteNonResumable(job, RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.MainForm);

                JobsListForm.ShowJobsListForm(job.JobInfo.JobId, null);
            }

            this.Close();
		}

        void JobInfo_JobStatusChanged(RentaZo.Common.Job.JobInfo jobInfo)
        {
            if (!jobInfo.IsFinishedsuccessfully)
                return;
            // The flag is checked again under the lock so that concurrent success notifications
            // start only one repair job.
            lock (this.syncObject)
            {
                if (jobInfo.IsFinishedsuccessfully && !this.reindexStarted)
                {
                    this.reindexStarted = true;
                    ServerTMRepairMonitoringJob job = new ServerTMRepairMonitoringJob(this.serverUrl, this.ginfo.Guid);
                    ClientJobExecuter.BeginExecuteNonResumable(job, RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.MainForm);

                    JobsListForm.ShowJobsListForm(job.JobInfo.JobId, null);
                }
            }
        }

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			if (tmxFilePicker.ShowDialog(this.ParentForm) == DialogResult.OK)
			{
				this.txtTMXDumpFile.Text = tmxFilePicker.FileName;
			}
		}

		private void txtTMXDumpFile_TextChanged(object sender, EventArgs e)
		{
			// Any non-empty text enables Start; the checkbox handler enables it regardless of the
			// text once dumping is turned off.
			this.btnRepair.Enabled = this.txtTMXDumpFile.TextLength != 0;
		}
		
		#endregion
	}
}
