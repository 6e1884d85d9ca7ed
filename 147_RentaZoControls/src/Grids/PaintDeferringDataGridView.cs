using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Controls.Grids
{
	/// <summary>
	/// Grid that skips painting while ShouldDeferPaint returns true (TBDirectEditControl of 209 sets it
	/// to DisableThreadUIScope.IsInDisableThreadUIScope) and repaints itself once painting is allowed
	/// again. (In no part of the first commit: written from its only user.)
	/// </summary>
	public class PaintDeferringDataGridView : DataGridViewEx
	{
		private bool paintDeferred;

		/// <summary>
		/// Asked before each paint; while it returns true, painting is put off.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Func<bool> ShouldDeferPaint { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			if (ShouldDeferPaint != null && ShouldDeferPaint())
			{
				if (!paintDeferred)
				{
					paintDeferred = true;
					System.Windows.Forms.Application.Idle += application_Idle;
				}
				return;
			}
			base.OnPaint(e);
		}

		private void application_Idle(object sender, EventArgs e)
		{
			if (ShouldDeferPaint != null && ShouldDeferPaint()) return;
			System.Windows.Forms.Application.Idle -= application_Idle;
			paintDeferred = false;
			if (!IsDisposed) Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (paintDeferred)
			{
				System.Windows.Forms.Application.Idle -= application_Idle;
				paintDeferred = false;
			}
			base.Dispose(disposing);
		}
	}
}
