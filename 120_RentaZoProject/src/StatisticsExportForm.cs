/*
 * Lets the user pick an export format (HTML or one of three CSV layouts) and a CSV separator for
 * statistics results, then asks for a file path and passes the save to the StatisticsResultHandler
 * given at construction. Callers can preset both choices with SetFormat and SetSpearator before
 * showing the form and read them back through Format and Separator. The radio buttons'
 * CheckedChanged handlers keep the separator group enabled only while a CSV layout is selected.
 * Export closes the form only once a path is chosen and the handler has been called.
 */
using RentaZo.Common;
using RentaZo.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project
{
	public class StatisticsExportForm : Form
	{
		private StatisticsResultHandler resultHandler;

		private string projectName;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button btnExport;

		private System.Windows.Forms.Button btnCancel;

		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.RadioButton rbHTML;

		private System.Windows.Forms.RadioButton rbCSVstandard;

		private System.Windows.Forms.RadioButton rbCSVRentaZo;

		private System.Windows.Forms.RadioButton rbCSVTrados;

		private System.Windows.Forms.GroupBox gbFormat;

		private System.Windows.Forms.GroupBox gbCSVFormat;

		private System.Windows.Forms.RadioButton rbCsvTab;

		private System.Windows.Forms.RadioButton rbCsvComma;

		private System.Windows.Forms.Button btnHelp;

		/// <summary>
		/// CSVRentaZo is the fallback when no other button is checked, unlike btnExport_Click,
		/// which falls back to CSVWithTable.
		/// </summary>
		public StatisticsOptions.SaveFormat Format
		{
			get
			{
				if (rbHTML.Checked)
				{
					return StatisticsOptions.SaveFormat.HTML;
				}
				if (rbCSVstandard.Checked)
				{
					return StatisticsOptions.SaveFormat.CSVWithTable;
				}
				if (rbCSVTrados.Checked)
				{
					return StatisticsOptions.SaveFormat.CSV_TRADOS;
				}
				return StatisticsOptions.SaveFormat.CSV_RentaZo;
			}
		}

		/// <summary>
		/// True when the comma button is checked; btnExport_Click passes this same state to
		/// setSeparator.
		/// </summary>
		public bool Separator => rbCsvComma.Checked;

		public StatisticsExportForm(StatisticsResultHandler resultHandler, string projectName)
		{
			InitializeComponent();
			// Must run after InitializeComponent, because the controls whose texts it sets do not
			// exist before then.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.resultHandler = resultHandler;
			this.projectName = projectName;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnExport_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				if (rbHTML.Checked)
				{
					saveFileDialog.Filter = resultHandler.SaveAsHTMLFilter;
					saveFileDialog.DefaultExt = ".html";
				}
				else
				{
					saveFileDialog.Filter = resultHandler.SaveAsCSVFilter;
					saveFileDialog.DefaultExt = ".csv";
				}
				saveFileDialog.AddExtension = true;
				// The template gets the project name and a timestamp in the pattern
				// year-month-day.hour.minute, followed by the default extension.
				saveFileDialog.FileName = string.Format(RentaZoResourceManager.Instance.GetString("StatisticsExportForm.SaveFileDialog.FileNameTemplate"), projectName, DateTime.Now.ToString("yyyy-MM-dd.HH.mm")) + "." + saveFileDialog.DefaultExt;
				// Cancelling the file dialog returns without closing, so the user can change
				// options and try again.
				if (saveFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				// The separator is passed for HTML exports too, even though the separator group is
				// disabled then.
				resultHandler.setSeparator(rbCsvComma.Checked);
				if (rbHTML.Checked)
				{
					resultHandler.SaveAsHTML(saveFileDialog.FileName);
				}
				else
				{
					// Uses StatisticsResultHandler.SaveFormat, a separate enum from the
					// StatisticsOptions.SaveFormat that Format returns.
					StatisticsResultHandler.SaveFormat format = StatisticsResultHandler.SaveFormat.CSVWithTable;
					if (rbCSVRentaZo.Checked)
					{
						format = StatisticsResultHandler.SaveFormat.CSV_RentaZo;
					}
					else if (rbCSVTrados.Checked)
					{
						format = StatisticsResultHandler.SaveFormat.CSV_TRADOS;
					}
					resultHandler.TransformAndSaveAsCSV(saveFileDialog.FileName, format);
				}
				Close();
			}
		}

		private void rbCSVstandard_CheckedChanged(object sender, EventArgs e)
		{
			// Unchecking the previous button also raises CheckedChanged, so each handler acts only
			// for the button that became checked.
			if (rbCSVstandard.Checked)
			{
				gbCSVFormat.Enabled = true;
			}
		}

		private void rbCSVTrados_CheckedChanged(object sender, EventArgs e)
		{
			if (rbCSVTrados.Checked)
			{
				gbCSVFormat.Enabled = true;
			}
		}

		private void rbCSVRentaZo_CheckedChanged(object sender, EventArgs e)
		{
			if (rbCSVRentaZo.Checked)
			{
				gbCSVFormat.Enabled = true;
			}
		}

		private void rbHTML_CheckedChanged(object sender, EventArgs e)
		{
			if (rbHTML.Checked)
			{
				gbCSVFormat.Enabled = false;
			}
		}

		/// <summary>
		/// Checking one button unchecks its siblings and fires their CheckedChanged handlers, which
		/// set gbCSVFormat accordingly; a value outside the four cases changes nothing.
		/// </summary>
		public void SetFormat(StatisticsOptions.SaveFormat format)
		{
			switch (format)
			{
			case StatisticsOptions.SaveFormat.HTML:
				rbHTML.Checked = true;
				break;
			case StatisticsOptions.SaveFormat.CSVWithTable:
				rbCSVstandard.Checked = true;
				break;
			case StatisticsOptions.SaveFormat.CSV_RentaZo:
				rbCSVRentaZo.Checked = true;
				break;
			case StatisticsOptions.SaveFormat.CSV_TRADOS:
				rbCSVTrados.Checked = true;
				break;
			}
		}

		public void SetSpearator(bool comma)
		{
			if (comma)
			{
				rbCsvComma.Checked = true;
			}
			else
			{
				rbCsvTab.Checked = true;
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			showHelp();
		}

		private void StatisticsExportForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so F1 reaches this handler even when a
			// child control has focus.
			if (e.KeyData == Keys.F1)
			{
				showHelp();
			}
		}

		private void showHelp()
		{
			HelpHelper.ShowHelp("Statistics.html");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// rbHTML is checked before its handler is attached, so the handler does not run here;
		/// gbCSVFormat is disabled explicitly to match.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnExport = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.rbHTML = new System.Windows.Forms.RadioButton();
			this.rbCSVstandard = new System.Windows.Forms.RadioButton();
			this.rbCSVRentaZo = new System.Windows.Forms.RadioButton();
			this.rbCSVTrados = new System.Windows.Forms.RadioButton();
			this.gbFormat = new System.Windows.Forms.GroupBox();
			this.gbCSVFormat = new System.Windows.Forms.GroupBox();
			this.rbCsvTab = new System.Windows.Forms.RadioButton();
			this.rbCsvComma = new System.Windows.Forms.RadioButton();
			this.btnHelp = new System.Windows.Forms.Button();
			this.gbFormat.SuspendLayout();
			this.gbCSVFormat.SuspendLayout();
			this.SuspendLayout();
			this.btnExport.Location = new System.Drawing.Point(104, 224);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(88, 23);
			this.btnExport.TabIndex = 2;
			this.btnExport.Text = "&Export";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(btnExport_Click);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(196, 224);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(btnCancel_Click);
			this.label1.Location = new System.Drawing.Point(8, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(356, 28);
			this.label1.TabIndex = 0;
			this.label1.Text = "Please select export format from the options below:";
			this.rbHTML.Checked = true;
			this.rbHTML.Location = new System.Drawing.Point(12, 48);
			this.rbHTML.Name = "rbHTML";
			this.rbHTML.Size = new System.Drawing.Size(352, 20);
			this.rbHTML.TabIndex = 1;
			this.rbHTML.TabStop = true;
			this.rbHTML.Text = "HTM&L (Reflecting displayed results)";
			this.rbHTML.UseVisualStyleBackColor = true;
			this.rbHTML.CheckedChanged += new System.EventHandler(rbHTML_CheckedChanged);
			this.rbCSVstandard.Location = new System.Drawing.Point(12, 68);
			this.rbCSVstandard.Name = "rbCSVstandard";
			this.rbCSVstandard.Size = new System.Drawing.Size(352, 20);
			this.rbCSVstandard.TabIndex = 2;
			this.rbCSVstandard.TabStop = true;
			this.rbCSVstandard.Text = "C&SV (Reflecting displayed results)";
			this.rbCSVstandard.UseVisualStyleBackColor = true;
			this.rbCSVstandard.CheckedChanged += new System.EventHandler(rbCSVstandard_CheckedChanged);
			this.rbCSVRentaZo.Location = new System.Drawing.Point(12, 108);
			this.rbCSVRentaZo.Name = "rbCSVRentaZo";
			this.rbCSVRentaZo.Size = new System.Drawing.Size(352, 20);
			this.rbCSVRentaZo.TabIndex = 4;
			this.rbCSVRentaZo.TabStop = true;
			this.rbCSVRentaZo.Text = "CSV (Per-file, &all information)";
			this.rbCSVRentaZo.UseVisualStyleBackColor = true;
			this.rbCSVRentaZo.CheckedChanged += new System.EventHandler(rbCSVRentaZo_CheckedChanged);
			this.rbCSVTrados.Location = new System.Drawing.Point(12, 88);
			this.rbCSVTrados.Name = "rbCSVTrados";
			this.rbCSVTrados.Size = new System.Drawing.Size(352, 20);
			this.rbCSVTrados.TabIndex = 3;
			this.rbCSVTrados.TabStop = true;
			this.rbCSVTrados.Text = "CSV (Per-file, &Trados-compatible)";
			this.rbCSVTrados.UseVisualStyleBackColor = true;
			this.rbCSVTrados.CheckedChanged += new System.EventHandler(rbCSVTrados_CheckedChanged);
			this.gbFormat.Controls.Add(this.label1);
			this.gbFormat.Controls.Add(this.rbHTML);
			this.gbFormat.Controls.Add(this.rbCSVstandard);
			this.gbFormat.Controls.Add(this.rbCSVTrados);
			this.gbFormat.Controls.Add(this.rbCSVRentaZo);
			this.gbFormat.Location = new System.Drawing.Point(8, 8);
			this.gbFormat.Name = "gbFormat";
			this.gbFormat.Size = new System.Drawing.Size(368, 132);
			this.gbFormat.TabIndex = 0;
			this.gbFormat.TabStop = false;
			this.gbFormat.Text = "Format";
			this.gbCSVFormat.Controls.Add(this.rbCsvTab);
			this.gbCSVFormat.Controls.Add(this.rbCsvComma);
			this.gbCSVFormat.Enabled = false;
			this.gbCSVFormat.Location = new System.Drawing.Point(8, 148);
			this.gbCSVFormat.Name = "gbCSVFormat";
			this.gbCSVFormat.Size = new System.Drawing.Size(368, 64);
			this.gbCSVFormat.TabIndex = 1;
			this.gbCSVFormat.TabStop = false;
			this.gbCSVFormat.Text = "CSV separator";
			this.rbCsvTab.Location = new System.Drawing.Point(12, 40);
			this.rbCsvTab.Name = "rbCsvTab";
			this.rbCsvTab.Size = new System.Drawing.Size(352, 20);
			this.rbCsvTab.TabIndex = 1;
			this.rbCsvTab.Text = "Ta&b";
			this.rbCsvTab.UseVisualStyleBackColor = true;
			this.rbCsvComma.Checked = true;
			this.rbCsvComma.Location = new System.Drawing.Point(12, 20);
			this.rbCsvComma.Name = "rbCsvComma";
			this.rbCsvComma.Size = new System.Drawing.Size(352, 20);
			this.rbCsvComma.TabIndex = 0;
			this.rbCsvComma.TabStop = true;
			this.rbCsvComma.Text = "Se&micolon";
			this.rbCsvComma.UseVisualStyleBackColor = true;
			this.btnHelp.Location = new System.Drawing.Point(288, 224);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 4;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(btnHelp_Click);
			base.AcceptButton = this.btnExport;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.btnCancel;
			base.ClientSize = new System.Drawing.Size(384, 253);
			base.Controls.Add(this.btnHelp);
			base.Controls.Add(this.gbCSVFormat);
			base.Controls.Add(this.gbFormat);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnExport);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.KeyPreview = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "StatisticsExportForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			this.Text = "Export statistics result";
			base.KeyDown += new System.Windows.Forms.KeyEventHandler(StatisticsExportForm_KeyDown);
			this.gbFormat.ResumeLayout(false);
			this.gbCSVFormat.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
