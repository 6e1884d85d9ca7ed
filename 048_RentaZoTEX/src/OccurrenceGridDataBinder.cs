/*
 * Turns candidate items into an ordered list of row data. Each item's details are looked up by its
 * Offset, in the TB dictionary for TB matches and in the occurrence dictionary otherwise. The grid
 * reads rows through the bounds-checked indexer. Most update-tracking members do nothing here, and
 * UpdateView only raises DataUpdated with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bridarix.Utils;

using RentaZo.Controls;
using RentaZo.TEX.Data;


namespace RentaZo.TEX
{
	public class OccurrenceGridDataBinder : IGridDataBinder<OccurrenceRowData>
	{
		private readonly List<OccurrenceRowData> dataList;

		public event IGridDataBinderDataUpdatedHandler? DataUpdated;

		public OccurrenceGridDataBinder(
			List<CandidateOccurrenceItem> items,
			Dictionary<long, CandidateOccurrence> occurrences,
			Dictionary<long, TBOccurrence> tbEntries)
		{
			dataList = new List<OccurrenceRowData>();
			// A null or empty item list leaves the binder with zero rows.
			if (items == null || items.Count == 0) { return; }

			foreach (var item in items)
			{
				var dataItem = new OccurrenceRowData();
				dataItem.item = item;
				if (item.IsTBMatch)
				{
					// Offset must be a key in the matching dictionary, or the Dictionary indexer
					// throws KeyNotFoundException.
					dataItem.tbo = tbEntries[item.Offset];
				}
				else
				{
					dataItem.co = occurrences[item.Offset];
				}
				dataList.Add(dataItem);
			}

			// TB matches come first, then rows are ordered by ascending Offset. For example, a TB
			// match at offset 9 comes before a non-TB item at offset 2.
			dataList.Sort(OccurrenceRowData.cmpResultItems);
		}

		#region IGridDataBinder<OccurrenceRowData> Members

		public int RowCount { get => dataList.Count; }

		public int MaxRowNumber { get => dataList.Count + 1; }

		public int GetOriginalRowNumber(int row) => -1;

		private void checkIndexBounds(int row)
		{
			// The valid range is 0 to Count-1. For example, with three rows an index of 3 throws.
			if ((row < 0) || (row >= dataList.Count))
			{
				string msg = "RowCount: " + this.RowCount.ToString() + "; requested: " + row.ToString();
				var exc = new ArgumentOutOfRangeException("row", msg);
				throw exc;
			}
		}

		public OccurrenceRowData this[int row]
		{
			get
			{
				checkIndexBounds(row);
				return dataList[row];
			}
			set
			{
			}
		}

		public void ForceSaveData()
		{ }

		public bool IsRowUpdated(int row) => false;

		public void ClearUpdateFlag(int row)
		{ }

		public void DataUpdateReadyOnView()
		{ }

		public void UpdateView()
		{
			if (DataUpdated != null)
			{
				DataUpdated(false);
			}
		}

		#endregion
	}
}
