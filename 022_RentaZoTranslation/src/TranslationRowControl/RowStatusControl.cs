using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.Translation
{
	/// <summary>
	/// The status cell of a TranslationRowControl: shows the row's state, match rate and lock, and a
	/// double click toggles the lock (Status_LockChanged). Written for the row in place of 147's
	/// TranslationStatusCtrl v1.0, which is on the old segment model and stays out of the build.
	/// </summary>
	internal class RowStatusControl : Control
	{
		private TranslationSegmentStatus dataSource;

		public event Status_LockChangedEventHandler Status_LockChanged;

		public RowStatusControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public TranslationSegmentStatus DataSource
		{
			get { return dataSource; }
			set { dataSource = value; Invalidate(); }
		}

		/// <summary>Two lines of the control's font: the state and the match rate.</summary>
		public int GetMinimalHeight()
		{
			return 2 * Font.Height + 2;
		}

		protected override void OnDoubleClick(System.EventArgs e)
		{
			base.OnDoubleClick(e);
			if (dataSource != null)
				Status_LockChanged?.Invoke(this, !dataSource.Locked);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (dataSource == null) return;
			string rate = dataSource.MatchRate > 0 ? dataSource.MatchRate + "%" : string.Empty;
			if (dataSource.Locked) rate += (rate.Length > 0 ? " " : string.Empty) + "L";
			TextRenderer.DrawText(e.Graphics, dataSource.TranslationState.ToString() + "\n" + rate, Font, ClientRectangle, ForeColor,
				TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
		}
	}
}
