/*
 * Declares a session over a sorted and filtered list of termbase items addressed by position.
 * Callers choose the sort, filter and languages, read and edit items by position, search and
 * replace, and approve or revert pending changes.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Termbase.Common;

/// <summary>
/// Generic interface for a termbase view session (VS). Actual implementation can implement it trivially.
/// API comments are in the implementation classes.
/// </summary>
public interface IViewSession : ITryDisposable, ILifecycleManaged
{
	TBSortDimension SortDimension { get; set; }
	TBSortOrder SortOrder { get; set; }
	int ItemCount { get; }
	string SourceLanguage { get; set; }
	string TargetLanguage { get; set; }
	Dictionary<string, int> MaximumTermCounts { get; }

	/// <summary>
	/// Sets sort dimension, sort order and filter in one call, whereas the SortDimension and
	/// SortOrder properties each set one value.
	/// </summary>
	void ChangeFilterSort(TBSortDimension sortDimension, TBSortOrder sortOrder, TBFilter filter);
	void TidyUpView();
	/// <summary>
	/// Turns an entry ID into a list position, because every item method below takes a position and
	/// not an ID.
	/// </summary>
	int GetEntryPosition(int entryID);
	ItemDescriptor GetItem(int itemPos);
	/// <summary>
	/// Obsolete members still compile and run but raise warnings; GetItem's ItemDescriptor is the
	/// replacement named in the attribute.
	/// </summary>
	[Obsolete("This method should not be used anymore, use GetItem instead.")]
	TBEntry GetItemEntry(int itemPos);
	[Obsolete("This method should not be used anymore, use GetItem instead.")]
	bool GetItemNeedsModeration(int itemPos);
	void AddItem(TBEntry entry);
	void UpdateItem(int itemPos, TBEntry entry, bool updateModifUser);
	void DeleteItem(int itemPos, string user);
	/// <summary>
	/// Starts a search at startPos; FindNext, FindPrevious, FindCurrent and the replace calls then
	/// work on that search until EndSearch.
	/// </summary>
	int IssueNewSearch(string text, int startPos, TBFindOptions options);
	void EndSearch();
	TBSearchResult FindNext();
	TBSearchResult FindPrevious();
	TBSearchResult FindCurrent();
	int ReplaceCurrent(string text);
	int ReplaceAll(string text, bool approvePending);
	TBEntryAtomicModificationEx[] GetItemChangeLog(int itemPos);
	void ApproveItem(int itemPos);
	/// <summary>
	/// The four ApproveItem overloads differ in whether they take a replacement entry and whether
	/// approval is limited to entry level and the listed languages.
	/// </summary>
	void ApproveItem(int itemPos, bool approveEntryLevel, string[] approveLanguages);
	void ApproveItem(int itemPos, TBEntry entry);
	void ApproveItem(int itemPos, TBEntry entry, bool approveEntryLevel, string[] approveLanguages);
	void RevertItem(int itemPos);
	ITBSatelliteResource GetSatelliteResource(Guid guid);
}
