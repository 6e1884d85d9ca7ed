using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// The segmentation preview of the segmentation option pages (in no part; written from its callers,
	/// 183's and 210's SegmentationControl.PreviewRequested): the user types a text, and the form shows
	/// it cut where the given handler's source or target rules split it.
	/// </summary>
	public class SegmentationPreviewForm : Form
	{
		private readonly SegmentationHandler segmentationHandler;
		private readonly bool source;
		private TextBox tbInput;
		private TextBox tbSegments;
		private Button btnSegment;
		private Button btnClose;

		public SegmentationPreviewForm(SegmentationHandler segmentationHandler, bool source)
		{
			this.segmentationHandler = segmentationHandler;
			this.source = source;
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.tbInput = new TextBox();
			this.tbSegments = new TextBox();
			this.btnSegment = new Button();
			this.btnClose = new Button();
			this.SuspendLayout();
			this.tbInput.Multiline = true;
			this.tbInput.ScrollBars = ScrollBars.Vertical;
			this.tbInput.Location = new Point(8, 8);
			this.tbInput.Size = new Size(476, 120);
			this.tbInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbInput.Name = "tbInput";
			this.tbSegments.Multiline = true;
			this.tbSegments.ReadOnly = true;
			this.tbSegments.ScrollBars = ScrollBars.Both;
			this.tbSegments.WordWrap = false;
			this.tbSegments.Location = new Point(8, 166);
			this.tbSegments.Size = new Size(476, 160);
			this.tbSegments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tbSegments.Name = "tbSegments";
			this.btnSegment.Location = new Point(8, 134);
			this.btnSegment.Size = new Size(100, 26);
			this.btnSegment.Name = "btnSegment";
			this.btnSegment.Text = "Segment";
			this.btnSegment.Click += this.btnSegment_Click;
			this.btnClose.Location = new Point(384, 334);
			this.btnClose.Size = new Size(100, 26);
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.Name = "btnClose";
			this.btnClose.Text = "Close";
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(492, 368);
			this.Controls.Add(this.tbInput);
			this.Controls.Add(this.btnSegment);
			this.Controls.Add(this.tbSegments);
			this.Controls.Add(this.btnClose);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "SegmentationPreviewForm";
			this.Text = "Segmentation preview";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void btnSegment_Click(object sender, EventArgs e)
		{
			this.tbSegments.Text = string.Join(Environment.NewLine, this.Segment(this.tbInput.Text).ToArray());
		}

		/// <summary>The text cut at the handler's split positions, one segment an item.</summary>
		public List<string> Segment(string text)
		{
			List<string> segments = new List<string>();
			int start = 0;
			List<int> positions = new List<int>(this.segmentationHandler.GetSplitPositions(text, this.source));
			positions.Sort();
			foreach (int position in positions)
			{
				if (position > start && position <= text.Length)
				{
					segments.Add(text.Substring(start, position - start));
					start = position;
				}
			}
			if (start < text.Length)
			{
				segments.Add(text.Substring(start));
			}
			return segments;
		}
	}
}
