// Written for the build (no part held it): the date range dialog of the summary content report export
// (ReportsManager.ExportSummaryContentReport sets StartDate and keeps the reports created between StartDate and EndDate).
using System;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.Reports
{
	/// <summary>Asks for the first and last day of the reports to export; OK or Cancel.</summary>
	public class ExportSummaryContentReportForm : Form
	{
		private readonly DateTimePicker dtpStart = new DateTimePicker { Format = DateTimePickerFormat.Short, Left = 120, Top = 12 };
		private readonly DateTimePicker dtpEnd = new DateTimePicker { Format = DateTimePickerFormat.Short, Left = 120, Top = 42 };

		public ExportSummaryContentReportForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.SummaryContentReport.Caption");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(340, 112);
			var ok = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.OK"), DialogResult = DialogResult.OK, Left = 160, Top = 76 };
			var cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel, Left = 248, Top = 76 };
			Controls.AddRange(new Control[] {
				new Label { Text = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.SummaryContentReport.From"), Left = 12, Top = 15, AutoSize = true },
				new Label { Text = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.SummaryContentReport.To"), Left = 12, Top = 45, AutoSize = true },
				dtpStart, dtpEnd, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The start of the first day.</summary>
		public DateTime StartDate
		{
			get => dtpStart.Value.Date;
			set => dtpStart.Value = value;
		}

		/// <summary>The end of the last day (today unless changed).</summary>
		public DateTime EndDate => dtpEnd.Value.Date.AddDays(1).AddTicks(-1);
	}
}
