using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
	/// <summary>
	/// The older hit list (a Grid) that hosts src/TranslationHitRow.cs; in no part under RentaZo.Controls (022's
	/// internal RentaZo.Translation.TranslationHitsControl is the current one, a GridContainer). Written from the calls of
	/// that row: its parent grid gives the rows their hit by index (Source), the context menu of the hits
	/// (HitsContextMenu) and is told when the mouse moves over a row (OnMouseOverControl).
	/// </summary>
	public class TranslationHitsControl : Grid
	{
		/// <summary>
		/// The hits the rows show, in display order; row i shows Source[i].
		/// </summary>
		public List<ITextPairProvider> Source { get; set; }

		/// <summary>
		/// The context menu each row and both its texts take once the row is in the grid.
		/// </summary>
		public ContextMenuStrip HitsContextMenu { get; set; }

		public event MouseOverControlEventHandler MouseOverControl;

		public void OnMouseOverControl()
		{
			if (MouseOverControl != null)
				MouseOverControl(this);
		}

		protected override GridRow CreateRow()
		{
			return new TranslationHitRow();
		}

		protected override void SetRowDataSources(GridRow r, int index)
		{
			base.SetRowDataSources(r, index);
			// The row reads its hit from Source by its index.
			if (r != null)
				r.UpdateActiveGUIRow();
		}

		protected override void RefreshNumberOfRows()
		{
			numberOfRows = Source != null ? Source.Count : 0;
		}
	}
}
