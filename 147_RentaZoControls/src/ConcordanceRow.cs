/*
 * Shows one concordance hit as a grid row of three rich text boxes: left context, the matched span
 * in the middle, and right context. UpdateActiveGUIRow takes the item at sourceIndex from the
 * parent ConcordanceGrid and shifts the plain-text positions so they account for inline tags. It
 * then splits the segment into three RTF strings and highlights extra ranges in orange. It
 * finishes with UpdateLayout, which colours, sizes and places the boxes. The blockLayout flag
 * keeps layout from running while content is being replaced or while layout itself resizes boxes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using RentaZo.Common;
using ConcordanceItem = RentaZo.CoreStructures.ConcordanceItem;
using ITMorCorpusEntry = RentaZo.CoreStructures.ITMOrCorpusEntry;
using RangeInfo = RentaZo.CoreStructures.RangeInfo;
namespace RentaZo.Controls
{
	public class ConcordanceRow : GridRow
	{
		private RentaZo.Controls.RentaZoRichTextBox txtLeft;
		private RentaZo.Controls.RentaZoRichTextBox txtMiddle;
		private RentaZo.Controls.RentaZoRichTextBox txtRight;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Off-screen, read-only, non-tab-stop box that takes focus whenever a visible box is
		/// entered, so the visible boxes never keep the caret.
		/// </summary>
		private RentaZoRichTextBox txtFocus;
		private ConcordanceItem source;
		public ConcordanceItem Source
		{
			get { return this.source; }
			set { this.source = value; }
		}

		#region Appearance
		/// <summary>
		/// Shared by every row; changing ColorActive or ColorInactive takes effect on each row at
		/// its next UpdateLayout.
		/// </summary>
		protected static Color colorInactive = SystemColors.Window;
		protected static Color colorActive = Color.FromArgb(200, 235, 255);


		public static System.Drawing.Color ColorInactive
		{
			get { return colorInactive; }
			set { colorInactive = value; }
		}
		public static System.Drawing.Color ColorActive
		{
			get { return colorActive; }
			set { colorActive = value; }
		}
		#endregion
		#region Constructor
		
		#region Constructor

		public ConcordanceRow()
		{
			InitializeComponent();
		}
		#endregion
		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtLeft = new RentaZo.Controls.RentaZoRichTextBox(true);
			this.txtMiddle = new RentaZo.Controls.RentaZoRichTextBox(true);
			this.txtRight = new RentaZo.Controls.RentaZoRichTextBox(true);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.txtFocus = new RentaZo.Controls.RentaZoRichTextBox(true);
			this.SuspendLayout();
			// 
			// txtLeft
			// 
			this.txtLeft.AcceptsTab = true;
			this.txtLeft.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtLeft.ContainsTags = true;
			this.txtLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtLeft.Location = new System.Drawing.Point(1, 0);
			this.txtLeft.Name = "txtLeft";
			this.txtLeft.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.txtLeft.Size = new System.Drawing.Size(103, 47);
			this.txtLeft.TabIndex = 3;
			this.txtLeft.Text = "";
			this.txtLeft.ShouldBeResized += new RentaZo.Controls.ShouldBeResizedEventHandler(this.txtLeftMiddleOrRight_ShouldBeResized);
			this.txtLeft.Enter += new System.EventHandler(this.txtLeftMiddleOrRight_Enter);
			// 
			// txtMiddle
			// 
			this.txtMiddle.AcceptsTab = true;
			this.txtMiddle.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtMiddle.ContainsTags = true;
			this.txtMiddle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtMiddle.Location = new System.Drawing.Point(105, 0);
			this.txtMiddle.Name = "txtMiddle";
			this.txtMiddle.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.txtMiddle.Size = new System.Drawing.Size(103, 47);
			this.txtMiddle.TabIndex = 4;
			this.txtMiddle.Text = "";
			this.txtMiddle.ShouldBeResized += new RentaZo.Controls.ShouldBeResizedEventHandler(this.txtLeftMiddleOrRight_ShouldBeResized);
			this.txtMiddle.Enter += new System.EventHandler(this.txtLeftMiddleOrRight_Enter);
			// 
			// txtRight
			// 
			this.txtRight.AcceptsTab = true;
			this.txtRight.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtRight.ContainsTags = true;
			this.txtRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtRight.Location = new System.Drawing.Point(209, 0);
			this.txtRight.Name = "txtRight";
			this.txtRight.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.txtRight.Size = new System.Drawing.Size(103, 47);
			this.txtRight.TabIndex = 5;
			this.txtRight.Text = "";
			this.txtRight.ShouldBeResized += new RentaZo.Controls.ShouldBeResizedEventHandler(this.txtLeftMiddleOrRight_ShouldBeResized);
			this.txtRight.Enter += new System.EventHandler(this.txtLeftMiddleOrRight_Enter);
			// 
			// txtFocus
			// 
			this.txtFocus.AcceptsTab = true;
			this.txtFocus.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtFocus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtFocus.Location = new System.Drawing.Point(-40, -40);
			this.txtFocus.Multiline = false;
			this.txtFocus.Name = "txtFocus";
			this.txtFocus.ReadOnly = true;
			this.txtFocus.Size = new System.Drawing.Size(30, 30);
			this.txtFocus.TabIndex = 6;
			this.txtFocus.TabStop = false;
			this.txtFocus.Text = "";
			this.txtFocus.WordWrap = false;
			// 
			// ConcordanceRow
			// 
			this.BackColor = System.Drawing.Color.Silver;
			this.Controls.Add(this.txtFocus);
			this.Controls.Add(this.txtRight);
			this.Controls.Add(this.txtMiddle);
			this.Controls.Add(this.txtLeft);
			this.Name = "ConcordanceRow";
			this.Size = new System.Drawing.Size(313, 48);
			this.FontChanged += new System.EventHandler(this.ConcordanceRow_FontChanged);
			this.Enter += new System.EventHandler(this.ConcordanceRow_Enter);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ConcordanceRow_Layout);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		#region Update Views
		public override void UpdateActiveGUIRow()
		{
			if (this.sourceIndex < 0) return;

			// Setting Rtf below can raise ShouldBeResized and Layout; the flag turns those
			// UpdateLayout calls into no-ops until the content is complete.
			this.blockLayout = true;

			// The row keeps its previous Source when there is no parent or the grid has no source.
			if (this.Parent != null && ((ConcordanceGrid)this.Parent).Source != null)
				this.Source = ((ConcordanceGrid)this.Parent).Source[sourceIndex];

			if (this.Source == null)
			{
				this.blockLayout = false;
				return;
			}
			ITMorCorpusEntry z = this.source.Entry;
			Segment seg;
			if (this.source.ReverseLookup)
				seg = Segment.FromFinalView(z.TargetSegment);
			else
				seg = Segment.FromFinalView(z.SourceSegment);
			string segmentText = seg.Text;
			string rtfLeft = string.Empty;
			string rtfMiddle = string.Empty;
			string rtfRight = string.Empty;

			#region Calculate tag-restored start and length positions
			// Collects the position of every tag except the last one in seg.Tags.
			List<int> routins = new List<int>();
			foreach (Tag t in seg.Tags)
			{
				if (seg.Tags.IndexOf(t) != seg.Tags.Count - 1)
					routins.Add(t.pos);
			}
			int tagsWithinLeft = seg.GetIndexInList(routins, source.StartPos);
			// Looked up at the match's last character, so the end offset covers tags up to and
			// including that character.
			int tagsWithinMiddle = seg.GetIndexInList(routins, source.StartPos + source.Length - 1);
			for (int i = 0; i < seg.CharFormats.Length; i++)
			{
				CharFormat chf = seg.CharFormats[i];
				int iStart = seg.GetIndexInList(routins, chf.Start);
				// The length grows by the difference between the end and start lookups, e.g.
				// lookups of 1 and 3 move Start by 1 and widen Length by 2.
				int iLen = seg.GetIndexInList(routins, chf.Start + chf.Length - 1) - iStart;
				seg.CharFormats[i].Start += iStart;
				seg.CharFormats[i].Length += iLen;
			}
			#endregion
			// Splits the segment at the tag-adjusted match start and end into the three RTF
			// strings.
			RentaZo.Common.RichTextAdapter.Segment2RTF3(seg, source.StartPos + tagsWithinLeft, source.StartPos + source.Length + tagsWithinMiddle, ref rtfLeft, ref rtfMiddle, ref rtfRight, false, false);
			this.txtLeft.Rtf = rtfLeft;
			// Right alignment pushes the left context against the match; the selection is then
			// collapsed.
			this.txtLeft.SelectAll();
			this.txtLeft.SelectionAlignment = HorizontalAlignment.Right;
			this.txtLeft.Select(0, 0);

			this.txtMiddle.Rtf = rtfMiddle;
			this.txtMiddle.SelectAll();
			this.txtMiddle.SelectionAlignment = HorizontalAlignment.Center;
			this.txtMiddle.Select(0, 0);

			this.txtRight.Rtf = rtfRight;

			if (this.Source.ConcordanceTextRanges != null)
			{
				foreach (RangeInfo r in this.Source.ConcordanceTextRanges)
				{
					int tagsLeft = 0;
					int tagsMiddle = 0;
					// Tags are counted from the start of the box holding the range: 0 for the left
					// box, the match end for the right box.
					int boxStart = (r.Start < this.Source.StartPos) ? 0 : this.Source.StartPos + this.Source.Length;
					foreach (int j in routins)
					{
						// Tags from the start of the range's box up to the range start move the
						// range start; tags inside the range widen its length.
						if (j >= boxStart && j <= r.Start)
							tagsLeft++;
						if (j > r.Start && j < r.Start + r.Length)
							tagsMiddle++;
					}

					// Ranges starting inside the match fall through both branches and get no
					// highlight.
					if (r.Start < this.Source.StartPos)
					{
						this.txtLeft.Select(r.Start + tagsLeft, r.Length + tagsMiddle);
						this.txtLeft.SelectionBackColor = Color.Orange;
						this.txtLeft.Select(0, 0);
					}
					else if (r.Start >= this.Source.StartPos + this.Source.Length)
					{
						// Converts to a position within the right box, e.g. StartPos 10, Length 4,
						// r.Start 20 and no tags select from 6.
						this.txtRight.Select(r.Start - (this.Source.StartPos + this.Source.Length) + tagsLeft,
							r.Length + tagsMiddle);
						this.txtRight.SelectionBackColor = Color.Orange;
						this.txtRight.Select(0, 0);
					}



				}
			}
			this.blockLayout = false;
			// Runs the layout once, now that all three boxes hold their final text.
			this.UpdateLayout();
		}
		public override void UpdateLayout()
		{
			if (blockLayout)
				return;
			blockLayout = true; // recursive MultilineTextLayout __in_MultilineTextLayout__ (via resize)

			// set the color
			this.txtLeft.BackColor = (this.IsActive() ? colorActive : colorInactive);
			this.txtMiddle.BackColor = (this.IsActive() ? colorActive : colorInactive);
			this.txtRight.BackColor = (this.IsActive() ? colorActive : colorInactive);

			this.txtLeft.UpdateFontSettings(true);
			this.txtMiddle.UpdateFontSettings(true);
			this.txtRight.UpdateFontSettings(true);

			// Middle width is the grid's MiddleWidth, capped to leave Row.TextBoxMinWidth for each
			// side box and 4 gap pixels, raised to at least TextBoxMinWidth, then capped at half
			// the width. With client width 313, MiddleWidth 200 and a minimum of 30: min(200, 249)
			// = 200, then max(200, 30) = 200, then min(200, 156) = 156.
			this.txtMiddle.Width = Math.Min(Math.Max(
				Math.Min(
				((ConcordanceGrid)this.Parent).MiddleWidth
				, (this.ClientSize.Width - 4 - 2 * Row.TextBoxMinWidth))
				, Row.TextBoxMinWidth), this.ClientSize.Width / 2);

			this.txtLeft.Width = (this.ClientSize.Width - 4 - this.txtMiddle.Width) / 2;
			// The right box takes the remainder so the three widths sum to ClientSize.Width - 4;
			// in the example, left is (309 - 156) / 2 = 76 and right is 77.
			this.txtRight.Width = this.ClientSize.Width - 4 - this.txtLeft.Width - this.txtMiddle.Width;

			int hl = this.txtLeft.GetHeightWithLines(this.txtLeft.GetLineCount());
			int hm = this.txtMiddle.GetHeightWithLines(this.txtMiddle.GetLineCount());
			int hr = this.txtRight.GetHeightWithLines(this.txtRight.GetLineCount());

			// All boxes share the tallest content height, never more than the parent height minus
			// 1.
			int h = Math.Max(hl, Math.Max(hm, hr));
			if (h > this.Parent.Height - 1)
				h = this.Parent.Height - 1;

			this.txtLeft.Height = h;
			this.txtMiddle.Height = h;
			this.txtRight.Height = h;
			// The 4 extra pixels are 1-pixel gaps before the left box, between each pair of boxes,
			// and after the right box. The extra height pixel gives a bottom gap. The silver row
			// background shows through these gaps.
			this.Width = this.txtLeft.Width + this.txtMiddle.Width + this.txtRight.Width + 4;
			this.Height = h + 1;

			this.txtMiddle.Left = this.txtLeft.Width + 2;
			this.txtRight.Left = this.txtMiddle.Left + this.txtMiddle.Width + 1;

			blockLayout = false;

		}
		#endregion
		private void ConcordanceRow_FontChanged(object sender, System.EventArgs e)
		{
			this.UpdateLayout();

		}

		private void ConcordanceRow_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			this.UpdateLayout();
		}

		private void txtLeftMiddleOrRight_ShouldBeResized(object sender, System.EventArgs e)
		{
			UpdateLayout();
		}
		private void txtLeftMiddleOrRight_Enter(object sender, System.EventArgs e)
		{
			this.txtFocus.Focus();
		}

		private void ConcordanceRow_Enter(object sender, System.EventArgs e)
		{
			// SetActive runs before focus moves, so the row is active when its boxes are
			// repainted.
			this.SetActive();
			this.txtFocus.Focus();
		}
	}
}
