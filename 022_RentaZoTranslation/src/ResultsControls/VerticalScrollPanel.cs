using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation
{
	/// <summary>
	/// A panel that stacks its controls top-down at its full width and scrolls vertically only (written from its
	/// caller, RowReviewControl, which keeps its blocks in order by position).
	/// </summary>
	[NonLocalized]
	internal class VerticalScrollPanel : FlowLayoutPanel
	{
		public VerticalScrollPanel()
		{
			this.FlowDirection = FlowDirection.TopDown;
			this.WrapContents = false;
		}

		/// <summary>
		/// Adds the control so that it is the index-th from the top.
		/// </summary>
		public void InsertControl(int index, Control c)
		{
			this.Controls.Add(c);
			this.Controls.SetChildIndex(c, index);
			fitWidth(c);
		}

		public Control ControlAt(int index)
		{
			return this.Controls[index];
		}

		/// <summary>
		/// The position of the control from the top, or -1 if the panel does not hold it.
		/// </summary>
		public int IndexOfControl(Control c)
		{
			return this.Controls.IndexOf(c);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			foreach (Control c in this.Controls)
				fitWidth(c);
			base.OnLayout(levent);
		}

		private void fitWidth(Control c)
		{
			// The client area leaves out a shown scroll bar.
			int width = this.ClientSize.Width - c.Margin.Horizontal;
			if (width > 0 && c.Width != width)
				c.Width = width;
		}
	}
}
