/*
 * Adapts a MonoLingDocument's Data list to a grid: row reads, writes and update flags go straight
 * to doc.Data entries, saving is delegated to the document, and UpdateView notifies DataUpdated
 * subscribers.
 */
using System.Runtime.CompilerServices;
using RentaZo.Controls;
using System.Windows.Forms;

namespace RentaZo.ReferenceDocuments
{
	public class MonoLingGridDataBinder: IGridDataBinder<MonoLingRowData>
	{
		private MonoLingDocument doc;
		private IGridDataBinderDataUpdatedHandler dataUpdatedHandler;

		public event IGridDataBinderDataUpdatedHandler DataUpdated
		{
			// Synchronized accessors lock on the instance, so concurrent subscribes and
			// unsubscribes don't lose handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { dataUpdatedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { dataUpdatedHandler -= value; }
		}

		public MonoLingGridDataBinder(MonoLingDocument doc)
		{
			this.doc = doc;
		}

		#region IGridDataBinder Members

		public int RowCount
		{
			get { return doc.Data.Count; }
		}

		public int MaxRowNumber
		{
			// One past the last 1-based row number: with 3 rows, numbers run 1 to 3 and this
			// returns 4.
			get { return doc.Data.Count+1; }
		}

		public int GetOriginalRowNumber(int row)
		{
			return row+1;
		}

		public MonoLingRowData this[int rowIX]
		{
			get
			{
				return doc.Data[rowIX];
			}
			set
			{
				doc.Data[rowIX] = value;
			}
		}

		public void ForceSaveData()
		{
			doc.SaveDocument(true);
		}

		public bool IsRowUpdated(int row)
		{
			return doc.Data[row].Updated;
		}

		public void ClearUpdateFlag(int row)
		{
			doc.Data[row].Updated = false;
		}

		public void DataUpdateReadyOnView()
		{
		}

		public void UpdateView()
		{
			// With no subscribers the delegate is null, so the check avoids a
			// NullReferenceException.
			if (dataUpdatedHandler != null)
				dataUpdatedHandler(false);
		}
		#endregion
	}
}
