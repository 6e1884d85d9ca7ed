using System;
using RentaZo.TBInterfaces;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// This interface is the handler that can view and modify a TB instance.
    /// The instance semantics are client-side: it doesn't matter if the TB resides on the server or on the local machine,
    /// in both cases you don't know anything about it. If you don't like some kind of sorting, get an export handler that has the same contents,
    /// but you can sort it however you like. Also, you can apply a filter to the list. This is not the same as limiting access to some entries:
    /// just because something is not a part of the filter does not mean that you can't access a given entry.
    /// </summary>
    public interface ITBDirectEditHandler : ITBExportHandler, IDisposable
    {
        /// <summary>
        /// Changes the sort of the result set. You must supply a new filter and the sorting order at the same time, because the
        /// dimension will change the list completely, so it's best to change all three aspects at once.
        /// </summary>
        new TBSortDimension SortDimension { get; set; }

        /// <summary>
        /// Changes the sort of the result set. You must supply a new filter and the sorting dimension at the same time, because the
        /// dimension will change the list completely, so it's best to change all three aspects at once.
        /// </summary>
        new TBSortOrder SortOrder { get; set; }

        /// <summary>
        /// Use this to explicitly set the source languages. It has no effect if the current dimension is EntryId.
        /// </summary>
        new string SourceLanguage { get; set; }

        /// <summary>
        /// Use this to explicitly set the target languages. It has no effect if the current dimension is EntryId.
        /// </summary>
        new string TargetLanguage { get; set; }

        /// <summary>
        /// Settable flag; the shown code gives no further rule for it.
        /// </summary>
        bool AsyncResources { get; set; }

        /// <summary>
        /// Read-only; compare with GetItemNeedsModeration for a per-entry check.
        /// </summary>
        bool IsReviewable { get; } 


        /// <summary>
        /// Takes an entry, returns its position in the current grid, or -1 if not found. For example, a newly added entry will certainly be found after a TidyUpView.
        /// </summary>
        int GetEntryPosition(int entryID);

        /// <summary>
        /// The contents of the grid may be changed by recent insert/delete operations; in this case,
        /// deleted entries continue to occupy space in the grid, and added entries are added at the end.
        /// This operation tidies up the view: it throws out empty places and inserts new entries at their predetermined sorting positions.
        /// </summary>
        void TidyUpView();

        /// <summary>
        /// Adds a new entry. The new entry will be appended to the end of the current list (with the current filter and sorting order).
        /// After that, you can call TidyUpView to make the added entry appear at its otherwise appropriate position in the sort. 
        /// After the operation, you will be able to:
        /// - call UpdateItem on the entry with the appropriate position (which will then be the last position in the grid)
        /// - call DeleteItem on the entry with the appropriate position (which will then be the last position in the grid)
        /// </summary>
        void AddItem(TBEntry entry);

        /// <summary>
        /// Updates the entry on the given position.
        /// </summary>
        void UpdateItem(int itemPos, TBEntry entry, bool updateModifUser);

        /// <summary>
        /// Deletes the entry on the given position.
        /// </summary>
        void DeleteItem(int itemPos, string user);

        //find and replace support: the server engine keeps the state of the find (things like which item we're currently on or which was the last one)

        /// <summary>
        /// Starts a new search at the given entry position. Finds all the matches within this entry, and returns the match count. Usually there's no need to
        /// reopen a search to seek every occurrence in an entry, simply call FindNext and GetCurrentSearchResult.
        /// </summary>
        int IssueNewSearch(string text, int startPos, TBFindOptions options);

        /// <summary>
        /// Should be called when we're done with the search, so emitting tags doesn't pollute the event log unnecessarily.
        /// </summary>
        void EndSearch();

        /// <summary>
        /// Finds the next match in the subsequent entries (within the current entry if there are remaining match occurrences to browse).
        /// </summary>
        TBSearchResult FindNext();

        /// <summary>
        /// Finds the next match in the previous entries (within the current entry if there are remaining match occurrences to browse).
        /// </summary>
        TBSearchResult FindPrevious();

        /// <summary>
        /// Finds the match that is currently convered by the search (original find position, or previous or next).
        /// </summary>
        TBSearchResult FindCurrent();

        /// <summary>
        /// Replaces the currently found portion of text with the replacement text.
        /// </summary>
        int ReplaceCurrent(string text);

        /// <summary>
        /// Replaces all of the matches with the string provided, and returns the replacement count. The 'approve' flag indicates if the pending terms in the
        /// matching entries should be approved before the replacement (useful when Pending is one of the SearchList options.)
        /// </summary>
        int ReplaceAll(string text, bool approvePending);

        /// <summary>
        /// Approves the entry at the given grid position. Although there is no safeguard at all if some client doesn't have access to approve, it is recommended
        /// to check if a TB entry is modifiable by the user by calling GetItemNeedsModeration.
        /// </summary>
        void ApproveItem(int itemPos);

        /// <summary>
        /// Approves all of the terms in the TB entry at the given grid position in the given languages, and it gives a chance to approve the entry level
        /// properties as well, such as Definition or Context.
        /// </summary>
        void ApproveItem(int itemPos, bool approveEntryLevel, string[] approveLanguages);

        /// <summary>
        /// Approves all of the terms in the TB entry at the given grid position with the properties indicated in TBEntry.
        /// </summary>
        void ApproveItem(int itemPos, TBEntry entry);

        /// <summary>
        /// Approves all of the terms in the TB entry at the given grid position in the given languages, and it gives a chance to approve the entry level
        /// properties as well, with properties taken from the TBEntry. If none of the term properties should be approved, set the languages to zero-length array or null.
        /// </summary>
        void ApproveItem(int itemPos, TBEntry entry, bool approveEntryLevel, string[] approveLanguages);

        /// <summary>
        /// Reverts all of the terms in the TB entry at the given position to its original values.
        /// </summary>
        void RevertItem(int itemPos);

        /// <summary>
        /// Begins an import operation. The TB cannot be modified during an import operation other than by this handler itself. The operation works so that you gain an
        /// import handler into the output argument and you can add entries to it. Make sure the lifecycle of the import handler is correct: when you're done with it,
        /// dispose it and close the edit handler.
        /// </summary>
        bool BeginImport(out ITBImportHandler handler);

        /// <summary>
        /// Ends the import operation. The import operation must be committed. The import handler will be disposed in the methods, so it can be null at the end.
        /// </summary>
        bool EndImport(ref ITBImportHandler handler);

        /// <summary>
        /// Indicates if the TB entry that is currently present at a given viewer position requires moderation, i.e. other users may modify it.
        /// </summary>
        bool GetItemNeedsModeration(int itemPos);

        /// <summary>
        /// Retrieves the log of atomic modification events on the entry at the given viewer position.
        /// </summary>
        TBEntryAtomicModificationEx[] GetItemChangeLog(int itemPos);

        /// <summary>
        /// Also declared on ITBImportHandler; both report the same kind of capability
        /// independently.
        /// </summary>
        bool SupportsCustomPrefix { get; }

        /// <summary>
        /// Indicates that an item changed asynchronously and thus the local client should reload the item from the server.
        /// It's not the same update - the local update was also accompanied by an ItemUpdated event, while this one
        /// is not: they are to cooperate intelligently.
        /// </summary>
        event ItemUpdatedHandler ItemUpdated;

        /// <summary>
        /// Checks if the database handles are changed, and if they are, it acquires them. Returns true if everything was OK, and false if not everything was OK.
        /// If false, you have to issue a TidyUpView afterwards to guarantee consistency.
        /// </summary>
        bool ReacquireViewSession();
    }
}
