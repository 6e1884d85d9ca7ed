using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation
{
	/// <summary>
	/// The inserted match block of the review pane (written from its caller, RowReviewControl): where the row's
	/// inserted match came from, its rate, its source and target, and a check box that tracks the row's changes since
	/// that match.
	/// </summary>
	[NonLocalized]
	internal class InsertedMatchViewPanelControl : UserControl
	{
		private readonly Label lblTitle = new Label();
		private readonly Label lblOrigin = new Label();
		private readonly Label lblSource = new Label();
		private readonly Label lblTarget = new Label();
		private readonly CheckBox cbTrackChanges = new CheckBox();
		private bool settingTracking;

		/// <summary>
		/// Raised when the user ticks or clears the tracking check box (not when IsMinorVersionTrackingOn is set).
		/// </summary>
		public event EventHandler ToggleMinorVersionTracking;

		public InsertedMatchViewPanelControl()
		{
			this.BackColor = SystemColors.Window;
			this.lblTitle.Font = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.Text = RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.InsertedMatchHeader");
			this.lblSource.BackColor = this.lblTarget.BackColor = Color.FromArgb(240, 240, 240);
			this.cbTrackChanges.Text = RentaZoResourceManager.Instance.GetTrickyString("ReviewPane.InsertedMatch.TrackChanges");
			this.cbTrackChanges.CheckedChanged += cbTrackChanges_CheckedChanged;
			foreach (Control c in new Control[] { lblTitle, lblOrigin, lblSource, lblTarget, cbTrackChanges })
			{
				c.MouseEnter += (s, e) => this.OnMouseEnter(e);
				c.MouseLeave += (s, e) => this.OnMouseLeave(e);
				this.Controls.Add(c);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsMinorVersionTrackingOn
		{
			get { return cbTrackChanges.Checked; }
			set
			{
				settingTracking = true;
				cbTrackChanges.Checked = value;
				settingTracking = false;
			}
		}

		public void SetDisplayData(InsertedMatch im)
		{
			// Only a memory match has a rate to show; machine translations show where they came from.
			lblOrigin.Text = im.MatchType == InsertedMatch.MatchTypeFuzzy
				? string.Format("{0} ({1}%)", im.MatchSource, im.MatchRate)
				: im.MatchSource;
			lblSource.Text = im.Source?.FinalPlainText ?? "";
			lblTarget.Text = im.Target?.FinalPlainText ?? "";
			this.PerformLayout();
		}

		/// <summary>
		/// Stacks the blocks at the control's width; the control is as tall as its texts.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			int y = 0;
			foreach (Control c in new Control[] { lblTitle, lblOrigin, lblSource, lblTarget, cbTrackChanges })
			{
				Size size = TextRenderer.MeasureText(c.Text.Length == 0 ? " " : c.Text, c.Font, new Size(Math.Max(1, this.Width - 8), 0), TextFormatFlags.WordBreak);
				c.SetBounds(0, y, this.Width, size.Height + 6);
				y += c.Height + 2;
			}
			if (this.Height != y)
				this.Height = y;
		}

		private void cbTrackChanges_CheckedChanged(object sender, EventArgs e)
		{
			if (!settingTracking && ToggleMinorVersionTracking != null)
				ToggleMinorVersionTracking(this, EventArgs.Empty);
		}
	}
}
