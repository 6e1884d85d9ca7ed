namespace RentaZo.Translation
{
	using System;
	using System.Windows.Forms;
	using RentaZo.Common;
	using RentaZo.CoreStructures.Versioning;

	/// <summary>
	/// Asks for a segment number of the document. The number is the one the grid shows (1-based, in the
	/// document's own order); DestinationRowNumber is that row's position in the current view, -1 if no number
	/// was given or the row is filtered out of the view.
	/// </summary>
	public class GoToSegmentForm : Form
	{
		private readonly TranslationDocument document;
		private readonly NumericUpDown numSegment;

		public GoToSegmentForm(TranslationDocument document)
		{
			this.document = document;
			Text = RentaZoResourceManager.Instance.GetString("GoToSegmentForm.Text");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(260, 80);

			var label = new Label { Text = RentaZoResourceManager.Instance.GetString("GoToSegmentForm.SegmentNumber"), Location = new System.Drawing.Point(10, 14), AutoSize = true };
			numSegment = new NumericUpDown { Location = new System.Drawing.Point(140, 10), Width = 100, Minimum = 1, Maximum = Math.Max(1, document.Accessor.AllRowCount) };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(84, 45) };
			var cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(165, 45) };
			Controls.AddRange(new Control[] { label, numSegment, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public int DestinationRowNumber
		{
			get
			{
				if (DialogResult != DialogResult.OK)
					return -1;
				return document.Accessor.GetCurrentIndex((int)numSegment.Value - 1);
			}
		}
	}
}
