using RentaZo.Controls;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ConcordanceUI
{
	/// <summary>
	/// The hits of one concordance search as ConcordanceGrid shows them (written from its caller, ConcordanceForm,
	/// which makes a new binder for every search). The list does not change after the search, so row numbers
	/// map to themselves and no row is ever reported as updated.
	/// </summary>
	public class ConcordanceGridDataBinder : IGridDataBinder<ConcordanceItem>
	{
		private readonly ConcordanceItem[] items;

		public ConcordanceGridDataBinder(ConcordanceItem[] items)
		{
			this.items = items ?? new ConcordanceItem[0];
		}

		public event IGridDataBinderDataUpdatedHandler DataUpdated
		{
			add { }
			remove { }
		}

		public int RowCount
		{
			get { return items.Length; }
		}

		public int MaxRowNumber
		{
			get { return items.Length; }
		}

		public ConcordanceItem this[int row]
		{
			get { return items[row]; }
			set { items[row] = value; }
		}

		public int GetOriginalRowNumber(int row)
		{
			return row;
		}

		public bool IsRowUpdated(int row)
		{
			return false;
		}

		public void ClearUpdateFlag(int row)
		{
		}

		public void DataUpdateReadyOnView()
		{
		}
	}
}
