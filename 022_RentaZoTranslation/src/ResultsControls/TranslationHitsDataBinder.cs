using System.Collections.Generic;
using RentaZo.Controls;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	/// <summary>
	/// Binds the hit list of the lookup results pane to its grid (written from its callers: TranslationResultsControl
	/// makes a new one over its hit collection each time the list changes). The hits are shown as they are, read-only.
	/// </summary>
	internal class TranslationHitsDataBinder : IGridDataBinder<ITextPairProvider>
	{
		private readonly List<ITextPairProvider> hits;

		public event IGridDataBinderDataUpdatedHandler DataUpdated;

		public TranslationHitsDataBinder(List<ITextPairProvider> hits)
		{
			this.hits = hits ?? new List<ITextPairProvider>();
		}

		public int RowCount => hits.Count;

		public int MaxRowNumber => hits.Count;

		/// <summary>
		/// Hits are neither filtered nor sorted by the grid, so a row is its own original number.
		/// </summary>
		public int GetOriginalRowNumber(int row) => row;

		public ITextPairProvider this[int row]
		{
			get { return hits[row]; }
			// The grid never edits a hit.
			set { }
		}

		public bool IsRowUpdated(int row) => false;

		public void ClearUpdateFlag(int row)
		{
		}

		public void DataUpdateReadyOnView()
		{
		}
	}
}
