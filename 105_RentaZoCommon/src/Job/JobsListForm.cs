using System;
using System.Windows.Forms;
using RentaZo.Controls.Job;

namespace RentaZo.Common.Job
{
	/// <summary>
	/// The window listing the jobs the client job manager tracks (local and server jobs), one row
	/// each with its description and state. A single instance is kept: showing it again refreshes
	/// the list and selects the given job. No part holds it: written from its callers.
	/// </summary>
	public class JobsListForm : Form
	{
		private static JobsListForm instance;
		private readonly ListView list = new ListView();

		private JobsListForm()
		{
			Text = "Jobs";
			Width = 600;
			Height = 300;
			list.Dock = DockStyle.Fill;
			list.View = View.Details;
			list.FullRowSelect = true;
			list.Columns.Add("Job", 400);
			list.Columns.Add("State", 160);
			Controls.Add(list);
		}

		/// <summary>
		/// Shows the jobs list, with the job jobId selected when it is listed.
		/// </summary>
		public static void ShowJobsListForm(Guid jobId = default(Guid), IWin32Window owner = null)
		{
			if (instance == null || instance.IsDisposed)
				instance = new JobsListForm();
			instance.fill(jobId);
			if (!instance.Visible)
				instance.Show(owner);
			instance.Activate();
		}

		private void fill(Guid jobId)
		{
			list.Items.Clear();
			foreach (ClientJobInfo job in ClientJobManager.Instance.ListAllJobs())
			{
				JobInfo info = job.JobInfo;
				string state = info == null || job.StatusUnknown ? "?"
					: info.HadException ? info.Exception.Message
					: info.IsCancelled ? RentaZoResourceManager.Instance.GetResFxString("JobStatus.Cancelled")
					: info.IsFinishedsuccessfully ? RentaZoResourceManager.Instance.GetResFxString("JobStatus.Finished")
					: info.ProgressPercent + "%";
				ListViewItem item = list.Items.Add(info == null ? job.JobId.ToString() : info.Description);
				item.SubItems.Add(state);
				item.Selected = job.JobId == jobId;
			}
		}
	}
}
