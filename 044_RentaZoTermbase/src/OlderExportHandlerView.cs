using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Legacy
{
	/// <summary>
	/// An older export handler (this namespace's ITBExportHandler) seen through 032's current ITBExportHandler, for the built
	/// AsyncResourceLoader, which takes the current contract and calls GetSatelliteResource on it from its loader thread. The older
	/// LocalTBDirectEditHandler and RemoteTBDirectEditHandler hand themselves to it through this view. Every call goes to the older
	/// handler; its global info is given as a TBInfo; the sort and filter change goes to an older direct-edit handler (an export
	/// handler of the older contract has none). The view does not own the handler: disposing it leaves the handler open.
	/// </summary>
	public class OlderExportHandlerView : RentaZo.Termbase.Common.ITBExportHandler
	{
		private readonly ITBExportHandler handler;

		public OlderExportHandlerView(ITBExportHandler handler)
		{
			this.handler = handler;
		}

		public int ItemCount { get { return handler.ItemCount; } }
		public ItemDescriptor GetItem(int itemPos) { return handler.GetItem(itemPos); }
		public TBEntry GetItemEntry(int itemPos) { return handler.GetItemEntry(itemPos); }
		public KeyValuePair<int, ItemDescriptor>[] GetItems(int[] itemPos) { return handler.GetItems(itemPos); }
		public byte[] GetItemRangeZipped(int startItemPos, int count) { return handler.GetItemRangeZipped(startItemPos, count); }
		public byte[] GetItemsZipped(int[] itemPos) { return handler.GetItemsZipped(itemPos); }
		public ITBSatelliteResource GetSatelliteResource(Guid guid) { return handler.GetSatelliteResource(guid); }
		public Dictionary<string, int> MaximumTermCounts { get { return handler.MaximumTermCounts; } }
		public TBInfo Info { get { return new TBInfo(handler.Info); } }
		public string UserName { get { return handler.UserName; } }

		public bool ReturnImages
		{
			get { return handler.ReturnImages; }
			set { handler.ReturnImages = value; }
		}

		public void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter)
		{
			ITBDirectEditHandler directEditHandler = handler as ITBDirectEditHandler;
			if (directEditHandler == null)
				throw new NotSupportedException("The older export handler has no sort or filter.");
			directEditHandler.ChangeFilterSort(sortDimension, sortOrder, filter);
		}

		public void Dispose()
		{
		}
	}
}
