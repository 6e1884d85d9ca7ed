using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// The formats LQAStatisticsForm saves its result in (written from its caller, LQAStatisticsForm; no part holds it).
	/// </summary>
	public enum LQAExportMode
	{
		HTML,
		XML,
		TXTTSV,
		CSV
	}

	/// <summary>
	/// Dialog: picks the format and file for an LQA statistics export (written from its caller, LQAStatisticsForm;
	/// no part holds it). OK is taken only once a file is chosen.
	/// </summary>
	public class LQAStatisticsExportForm : Form
	{
		private GroupBox gbFormat;
		private RadioButton rbHTML;
		private RadioButton rbXML;
		private RadioButton rbTXTTSV;
		private RadioButton rbCSV;
		private Button btnExport;
		private Button btnCancel;

		/// <summary>
		/// The file chosen in the save dialog; null until then.
		/// </summary>
		public string FilePath { get; private set; }

		public LQAExportMode ExportMode
		{
			get
			{
				if (rbXML.Checked)
				{
					return LQAExportMode.XML;
				}
				if (rbTXTTSV.Checked)
				{
					return LQAExportMode.TXTTSV;
				}
				if (rbCSV.Checked)
				{
					return LQAExportMode.CSV;
				}
				return LQAExportMode.HTML;
			}
		}

		public LQAStatisticsExportForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		private void btnExport_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				switch (ExportMode)
				{
					case LQAExportMode.HTML:
						saveFileDialog.Filter = "HTML (*.html)|*.html";
						saveFileDialog.DefaultExt = "html";
						break;
					case LQAExportMode.TXTTSV:
						saveFileDialog.Filter = "Text (*.txt)|*.txt";
						saveFileDialog.DefaultExt = "txt";
						break;
					default:
						saveFileDialog.Filter = "CSV (*.csv)|*.csv";
						saveFileDialog.DefaultExt = "csv";
						break;
				}
				saveFileDialog.AddExtension = true;
				// Cancelling the save dialog keeps this form open so the user can pick again.
				if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				FilePath = saveFileDialog.FileName;
			}
			DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.gbFormat = new GroupBox();
			this.rbHTML = new RadioButton();
			this.rbXML = new RadioButton();
			this.rbTXTTSV = new RadioButton();
			this.rbCSV = new RadioButton();
			this.btnExport = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();

			this.gbFormat.Location = new System.Drawing.Point(8, 8);
			this.gbFormat.Name = "gbFormat";
			this.gbFormat.Size = new System.Drawing.Size(260, 116);
			this.gbFormat.Text = "Format";
			this.rbHTML.AutoSize = true;
			this.rbHTML.Checked = true;
			this.rbHTML.Location = new System.Drawing.Point(12, 20);
			this.rbHTML.Name = "rbHTML";
			this.rbHTML.Text = "HTML";
			this.rbXML.AutoSize = true;
			this.rbXML.Location = new System.Drawing.Point(12, 43);
			this.rbXML.Name = "rbXML";
			this.rbXML.Text = "CSV (semicolon)";
			this.rbTXTTSV.AutoSize = true;
			this.rbTXTTSV.Location = new System.Drawing.Point(12, 66);
			this.rbTXTTSV.Name = "rbTXTTSV";
			this.rbTXTTSV.Text = "Text (tab separated)";
			this.rbCSV.AutoSize = true;
			this.rbCSV.Location = new System.Drawing.Point(12, 89);
			this.rbCSV.Name = "rbCSV";
			this.rbCSV.Text = "CSV (comma)";
			this.gbFormat.Controls.Add(this.rbHTML);
			this.gbFormat.Controls.Add(this.rbXML);
			this.gbFormat.Controls.Add(this.rbTXTTSV);
			this.gbFormat.Controls.Add(this.rbCSV);

			this.btnExport.Location = new System.Drawing.Point(100, 132);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(80, 23);
			this.btnExport.Text = "&Export";
			this.btnExport.Click += new EventHandler(this.btnExport_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(188, 132);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.Text = "Cancel";

			this.AcceptButton = this.btnExport;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(276, 164);
			this.Controls.Add(this.gbFormat);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LQAStatisticsExportForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Export LQA statistics";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
