using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Legacy
{
	// The older handler contracts that the older termbase handlers of this namespace implement and call (LocalTBDirectEditHandler,
	// RemoteTBExportHandler, RemoteTBDirectEditHandler, SelectionExportHandler, LocalTBImportHandler, the older CSVExporter and
	// TBDirectAccessHelper). They differ from 032's current ITBExportHandler/ITBDirectEditHandler/ITBImportHandler: the termbase
	// info is a TBGlobalInfo, the export handler tells an entry's position, an edit takes no modifier flag and the import handler
	// updates entries and sets its info. Written from those calls only.

	/// <summary>
	/// The older export handler: reads the entries of a termbase view by position.
	/// </summary>
	public interface ITBExportHandler : IDisposable
	{
		int ItemCount { get; }
		int GetEntryPosition(int entryID);
		ItemDescriptor GetItem(int itemPos);
		TBEntry GetItemEntry(int itemPos);
		KeyValuePair<int, ItemDescriptor>[] GetItems(int[] itemPos);
		byte[] GetItemRangeZipped(int startItemPos, int count);
		byte[] GetItemsZipped(int[] itemPos);
		ITBSatelliteResource GetSatelliteResource(Guid guid);
		Dictionary<string, int> MaximumTermCounts { get; }
		TBGlobalInfo Info { get; }
		string UserName { get; }
		bool ReturnImages { get; set; }
		bool SupportsCustomPrefix { get; }
	}

	/// <summary>
	/// The older direct-edit handler: the calls RemoteTBDirectEditHandler forwards to the server's handler.
	/// </summary>
	public interface ITBDirectEditHandler : ITBExportHandler
	{
		TBSortDimension SortDimension { get; set; }
		TBSortOrder SortOrder { get; set; }
		string SourceLanguage { get; set; }
		string TargetLanguage { get; set; }
		bool IsReviewable { get; }
		void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter);
		void TidyUpView();
		void AddItem(TBEntry entry);
		void UpdateItem(int itemPos, TBEntry entry);
		void DeleteItem(int itemPos, string user);
		int IssueNewSearch(string text, int startPos, TBFindOptions options);
		void EndSearch();
		TBSearchResult FindNext();
		TBSearchResult FindPrevious();
		TBSearchResult FindCurrent();
		int ReplaceCurrent(string text);
		int ReplaceAll(string text, bool approvePending);
		void ApproveItem(int itemPos);
		void ApproveItem(int itemPos, bool approveEntryLevel, string[] approveLanguages);
		void ApproveItem(int itemPos, TBEntry entry);
		void ApproveItem(int itemPos, TBEntry entry, bool approveEntryLevel, string[] approveLanguages);
		void RevertItem(int itemPos);
		bool BeginImport(out ITBImportHandler handler);
		bool ReacquireViewSession();
	}

	/// <summary>
	/// The older import handler (LocalTBImportHandler; the server's handler that the older RemoteTBImportHandler wraps).
	/// </summary>
	public interface ITBImportHandler : IDisposable
	{
		void AddEntry(TBEntry entry);
		void AddEntriesZipped(byte[] zipFile);
		void UpdateEntry(TBEntry entry);
		void SetEntry(TBEntry entry);
		void Commit();
		void Cancel();
		TBGlobalInfo Info { get; set; }
		string UserName { get; }
		bool SupportsCustomPrefix { get; }
	}
}
