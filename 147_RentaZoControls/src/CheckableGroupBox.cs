/*
 * Group box whose caption is a checkbox, and whose enabled state follows that checkbox. The
 * checkbox takes over the box's Text, is placed on the parent at the box's top-left plus 10
 * pixels, and follows the box when it moves.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
namespace RentaZo.Controls
{
	public class CheckableGroupBox : GroupBox
	{
		private const int LabelXOffset = 10;

		public Boolean Checked
		{
			get { return this.CheckBoxTitle.Checked; }
			set { this.CheckBoxTitle.Checked = value; }
		}

		private CheckBox CheckBoxTitle
		{
			get;
			set;
		}

		public CheckableGroupBox()
		{
			// Reads the caption from base before it is cleared below; Checked starts true, so the
			// box starts enabled.
			this.CheckBoxTitle = new CheckBox()
			{
				Text = base.Text,
				Checked = true,
				Location = new Point(base.Location.X + LabelXOffset, base.Location.Y)
			};
			base.Text = String.Empty;
			this.CheckBoxTitle.BringToFront();
			this.CheckBoxTitle.CheckedChanged += new EventHandler(this.CheckBoxTitle_CheckedChanged);
			this.CheckBoxTitle.TextChanged += new EventHandler(this.CheckBoxTitle_TextChanged);
		}

		private void CheckBoxTitle_TextChanged(object sender, EventArgs e)
		{
			// Resizes the checkbox to fit its new caption so longer text is not clipped.
			this.CheckBoxTitle.Size = this.CheckBoxTitle.PreferredSize;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			if (this.Parent != null)
			{
				// The checkbox is added to the parent as a sibling, not as a child, so disabling
				// the box leaves it clickable and able to turn the box back on.
				this.Parent.Controls.Add(this.CheckBoxTitle);
				this.CheckBoxTitle.BringToFront();
			}
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);

			// For example, a box at (50, 20) puts the checkbox at (60, 20), on the box's top
			// border.
			this.CheckBoxTitle.Location = new Point(base.Location.X + LabelXOffset, base.Location.Y);
			this.CheckBoxTitle.BringToFront();
		}

		private void CheckBoxTitle_CheckedChanged(object sender, EventArgs e)
		{
			base.Enabled = this.CheckBoxTitle.Checked;
		}

		public override string Text
		{
			get
			{
				return this.CheckBoxTitle.Text;
			}
			set
			{
				this.CheckBoxTitle.Text = value;
			}
		}
	}
}
