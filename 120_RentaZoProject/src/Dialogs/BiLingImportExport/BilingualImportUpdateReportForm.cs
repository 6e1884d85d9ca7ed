using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs.BiLingImportExport
{
	/// <summary>
	/// Shows the report of a bilingual import update on its built page (in no part of the first commit; written from
	/// TranslationDocImportControllerBase's call, as ExportReportForm shows the export report).
	/// </summary>
	public class BilingualImportUpdateReportForm : Form
	{
		private HtmlPanel htmlPanel;
		private Button btnOk;

		public BilingualImportUpdateReportForm(BilingualImportUpdateReport report)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			htmlPanel.HtmlPage = new BilingualImportUpdateReportPage(this, report);
		}

		private void InitializeComponent()
		{
			htmlPanel = new HtmlPanel();
			btnOk = new Button();
			SuspendLayout();
			htmlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			htmlPanel.BorderStyle = BorderStyle.Fixed3D;
			htmlPanel.BrowserScrollbarsEnabled = true;
			htmlPanel.Location = new Point(8, 8);
			htmlPanel.Name = "htmlPanel";
			htmlPanel.Size = new Size(766, 466);
			htmlPanel.TabIndex = 0;
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Location = new Point(673, 480);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(101, 23);
			btnOk.TabIndex = 1;
			btnOk.Text = "&Close";
			btnOk.UseVisualStyleBackColor = true;
			AcceptButton = btnOk;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnOk;
			ClientSize = new Size(784, 511);
			Controls.Add(btnOk);
			Controls.Add(htmlPanel);
			MaximizeBox = false;
			MinimizeBox = false;
			MinimumSize = new Size(500, 300);
			Name = "BilingualImportUpdateReportForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Bilingual import report";
			ResumeLayout(false);
		}
	}
}
