using System;
using System.IO;
using System.Windows.Forms;

namespace RentaZo.Project
{
	/// <summary>
	/// Saves the project TM data that a statistics run collected (StatisticsResult.ProjectTMDataFile) to a file the
	/// user picks (written from its caller, StatisticsForm's project TM button; no part holds it).
	/// </summary>
	public class ExportProjectTMForm : Form
	{
		public string ProjectTMDataPath;

		public ExportProjectTMForm()
		{
			ShowInTaskbar = false;
			Opacity = 0;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			using (var dialog = new SaveFileDialog { OverwritePrompt = true })
			{
				if (dialog.ShowDialog(Owner) == DialogResult.OK)
				{
					File.Copy(ProjectTMDataPath, dialog.FileName, true);
					DialogResult = DialogResult.OK;
				}
				else
				{
					DialogResult = DialogResult.Cancel;
				}
			}
		}
	}
}
