using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls
{
	/// <summary>
	/// The old grid of the translation memory's direct edit: rows of TMDirectEditRow, columns 1
	/// (source) and 2 (target), over VirtualSize entries whose segments it keeps by index as the
	/// rows hand in their edits. Written from its callers in this part (Grid, RentaZoRichTextBox,
	/// TMDirectEditRow; no part holds it): only the members they call.
	/// </summary>
	public class TMDirectEditGrid : Grid
	{
		private int activeColumn = 1;

		private readonly Dictionary<int, Segment> sourceSegments = new Dictionary<int, Segment>();
		private readonly Dictionary<int, Segment> targetSegments = new Dictionary<int, Segment>();

		/// <summary>
		/// The number of entries the grid scrolls over (not all of them have rows).
		/// </summary>
		public int VirtualSize { get; set; }

		public Segment GetSourceSegment(int index)
		{
			return this.sourceSegments.TryGetValue(index, out Segment s) ? s : null;
		}

		public Segment GetTargetSegment(int index)
		{
			return this.targetSegments.TryGetValue(index, out Segment s) ? s : null;
		}

		/// <summary>
		/// Keeps an entry's edited segments (the row keeps its own modification time); a null
		/// side keeps the one held.
		/// </summary>
		public void SetSegments(int index, Segment source, Segment target, DateTime modified)
		{
			if (source != null)
				this.sourceSegments[index] = source;
			if (target != null)
				this.targetSegments[index] = target;
		}

		/// <summary>
		/// The active column, 1 (source) or 2 (target); setting it focuses that box of the active row.
		/// </summary>
		public int ActiveColumn
		{
			get => this.activeColumn;
			set
			{
				this.activeColumn = value;
				this.ActiveTextBox?.Focus();
			}
		}

		/// <summary>
		/// The box of the active column in the active row, or null when there is no active row.
		/// </summary>
		public RichTextBox ActiveTextBox
		{
			get
			{
				TMDirectEditRow row = this.GetActiveRow() as TMDirectEditRow;
				if (row == null)
					return null;
				return this.activeColumn == 1 ? (RichTextBox)row.TxtSource : row.TxtTarget;
			}
		}
	}
}
