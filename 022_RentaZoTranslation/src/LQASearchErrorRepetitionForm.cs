using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// Asks how to search the document for repetitions of an LQA error: the comment, the highlighted
	/// (erroneous) text and the corrected text, filled in from the error being defined and editable.
	/// Written from its caller (LQAActionsControl).
	/// </summary>
	public class LQASearchErrorRepetitionForm : Form
	{
		private readonly TextBox tbComment;
		private readonly TextBox tbHighlighted;
		private readonly TextBox tbCorrected;

		public LQASearchErrorRepetitionForm(LQAErrorSearchInfo searchInfo)
		{
			Text = RentaZoResourceManager.Instance.GetString("LQASearchErrorRepetitionForm.Text");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(420, 170);

			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(8) };
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tbHighlighted = addRow(layout, 0, "LQASearchErrorRepetitionForm.HighlightedText", searchInfo.HighlightedTxt);
			tbCorrected = addRow(layout, 1, "LQASearchErrorRepetitionForm.CorrectedText", searchInfo.CorrectedTxt);
			tbComment = addRow(layout, 2, "LQASearchErrorRepetitionForm.Comment", searchInfo.Comment);

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			var cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			layout.Controls.Add(buttons, 0, 3);
			layout.SetColumnSpan(buttons, 2);
			Controls.Add(layout);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private static TextBox addRow(TableLayoutPanel layout, int row, string labelKey, string value)
		{
			layout.Controls.Add(new Label { Text = RentaZoResourceManager.Instance.GetString(labelKey), AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			var tb = new TextBox { Text = value ?? string.Empty, Dock = DockStyle.Fill };
			layout.Controls.Add(tb, 1, row);
			return tb;
		}

		public string Comment => tbComment.Text;

		public string HighlightedText => tbHighlighted.Text;

		public string CorrectedText => tbCorrected.Text;
	}
}
