using System.Linq;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
	/// <summary>
	/// Members of the direct-edit control that no partial holds, written from their callers: ISearchableControl's position and
	/// selection members (find and replace), MoveToRow (RentaZoApp.ShowTMDirectEditDocument) and OnBeforeFindReplaceListing (120's FindFormEx).
	/// </summary>
	public partial class TMDirectEditControlEx
	{
		/// <summary>The active row, its side and the caret in it.</summary>
		public DocumentEditPosition EditPosition
		{
			get
			{
				DocumentEditPosition ep = new DocumentEditPosition();
				ep.Row = tmEditGrid.ActiveRowNum;
				ep.Side = tmEditGrid.ActiveColumn == SourceOrTarget.Source ? (byte)DocumentEditPosition.SegmentSides.Source : (byte)DocumentEditPosition.SegmentSides.Target;
				ep.CharPos = ActiveEditBox != null ? (CharIndex)ActiveEditBox.SelStart : CharIndex.Zero;
				return ep;
			}
		}

		/// <summary>The row after a selection of several rows (its source, at character 0); null for one row or an empty grid.</summary>
		public DocumentEditPosition RowSelectionEndPosition
		{
			get
			{
				if (tmEditGrid.RowCount == 0) return null;
				int[] selected = tmEditGrid.SelM.SelectedRowIndexes;
				if (selected == null || selected.Length < 2) return null;
				DocumentEditPosition endPos = (DocumentEditPosition)EditPosition.Clone();
				endPos.Row = selected.Max() + 1;
				endPos.CharPos = CharIndex.Zero;
				endPos.Side = (byte)DocumentEditPosition.SegmentSides.Source;
				return endPos;
			}
		}

		public int[] GetSelectedRowIndexes()
		{
			return tmEditGrid.SelM.SelectedRowIndexes;
		}

		public int ActiveRowIndex => tmEditGrid.ActiveRowNum;

		/// <summary>Makes the row of the entry with this key the active one (nothing when the query does not show it).</summary>
		public void MoveToRow(int keyOfEntry)
		{
			if (dataBinder == null) return;
			for (int i = 0; i < dataBinder.RowCount; i++)
			{
				if (dataBinder[i]?.Entry.Key == keyOfEntry)
				{
					tmEditGrid.ActiveRowNum = i;
					return;
				}
			}
		}

		/// <summary>
		/// The query the window shows (filter, sort) and its memory, read by the find and replace form before it closes this
		/// window to list the matches in a tab of its own.
		/// </summary>
		public void OnBeforeFindReplaceListing(out QueryFilter queryFilter, out QueryWindowSortDimension sortDimension, out QueryWindowSortOrder sortOrder, out TMGlobalInfo tmInfo)
		{
			queryFilter = Document.QueryFilter;
			sortDimension = Document.SortDimension;
			sortOrder = Document.SortOrder;
			tmInfo = Document.TMGLobalInfo;
		}
}
}
