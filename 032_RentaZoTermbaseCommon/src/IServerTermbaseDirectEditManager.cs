using System;
using System.ServiceModel;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Interface for client-server glossary direct edit.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IServerTermbaseDirectEditManager : IServerTermbaseExportManager
	{
		/// <summary>
		/// Begins a direct edit session on a server glossary. View is set to default: latest first, current UI languages.
		/// Also creates an editor session (or captures a preexisting one) for the glossary.
		/// </summary>
		/// <param name="tbGuid">GUID of the glossary to edit.</param>
		/// <returns>Result with session ID. ItemCount holds the number of items on the glossary.</returns>
		[OperationContract]
		BeginDirectEditResult BeginDirectEdit(Guid tbGuid);

		/// <summary>
		/// Releases a session that has been previously begun.
		/// </summary>
		/// <param name="sessionId">Session ID to release.</param>
		[OperationContract]
		void EndDirectEdit(Guid sessionId);

		/// <summary>
		/// Sets the sort dimension for a view identified by its session.
		/// </summary>
		/// <param name="sessionId">Session to set the sort dimension for.</param>
		/// <param name="sortDimension">New sort dimension.</param>
		[OperationContract]
		void DESetSortDimension(Guid sessionId, TBSortDimension sortDimension);

		/// <summary>
		/// Sets the sort order for a view identified by its session.
		/// </summary>
		/// <param name="sessionId">Session to set the sort dimension for.</param>
		/// <param name="sortOrder">New sort order.</param>
		[OperationContract]
		void DESetSortOrder(Guid sessionId, TBSortOrder sortOrder);

		/// <summary>
		/// Sets the language for a view identified by its session.
		/// </summary>
		/// <param name="sessionId">Session to set the source language for.</param>
		/// <param name="langCode">New language code.</param>
		[OperationContract]
		void DESetSourceLanguage(Guid sessionId, string langCode);

		/// <summary>
		/// Sets the language for a view identified by its session.
		/// </summary>
		/// <param name="sessionId">Session to set the target language for.</param>
		/// <param name="langCode">New language code.</param>
		[OperationContract]
		void DESetTargetLanguage(Guid sessionId, string langCode);

		/// <summary>
		/// Performs a view update in order to tidy up after changes to a server glossary.
		/// </summary>
		/// <param name="sessionId">Session to a glossary.</param>
		[OperationContract]
		void DETidyUpView(Guid sessionId);

		/// <summary>
		/// Adds a glossary entry.
		/// </summary>
		/// <param name="sessionId">Session to update.</param>
		/// <param name="entry">The entry to add.</param>
		[OperationContract]
		void DEAddItem(Guid sessionId, TBEntry entry);

		/// <summary>
		/// Updates an existing glossary entry.
		/// </summary>
		/// <param name="sessionId">Session to update.</param>
		/// <param name="itemPos">Item to update.</param>
		/// <param name="entry">Updated entry.</param>
		[OperationContract]
		void DEUpdateItem(Guid sessionId, int itemPos, TBEntry entry);

		/// <summary>
		/// Deletes an existing entry.
		/// </summary>
		/// <param name="sessionId">Session to update.</param>
		/// <param name="itemPos">Entry to delete.</param>
		[OperationContract]
		void DEDeleteItem(Guid sessionId, int itemPos);

		/// <summary>
		/// Issues a new search in a direct-edit session.
		/// </summary>
		/// <param name="sessionId">Session in which the search is performed.</param>
		/// <param name="text">Text to search for.</param>
		/// <param name="startPos">Position of the item where to commence the search fro.</param>
		/// <param name="options">Search options.</param>
		/// <returns>Number of items searched.</returns>
		[OperationContract]
		Int32 DEIssueNewSearch(Guid sessionId, String text, Int32 startPos, TBFindOptions options);

		/// <summary>
		/// Ends a search session.
		/// </summary>
		/// <param name="sessionId">Session where the search is performed.</param>
		[OperationContract]
		void DEEndSearch(Guid sessionId);

		/// <summary>
		/// Gets the first search result following after the result set cursor, also sets the new cursor to that result.
		/// </summary>
		/// <param name="sessionId">Session where the search is performed.</param>
		/// <returns>First search result, if any. ItemPos in the result is set to -1 if no result could be found.</returns>
		[OperationContract]
		TBSearchResult DEFindNext(Guid sessionId);

		/// <summary>
		/// Gets the last search result preceding the result set cursor, also sets the new cursor to that result.
		/// </summary>
		/// <param name="sessionId">Session where the search is performed.</param>
		/// <returns>First search result, if any. ItemPos in the result is set to -1 if no result could be found.</returns>
		[OperationContract]
		TBSearchResult DEFindPrevious(Guid sessionId);

		/// <summary>
		/// Gets the current search result.
		/// </summary>
		/// <param name="sessionId">Session where the search is performed.</param>
		/// <returns>First search result, if any. ItemPos in the result is set to -1 if no result could be found.</returns>
		[OperationContract]
		TBSearchResult DEFindCurrent(Guid sessionId);

		/// <summary>
		/// Replaces the current result. Find needs to performed before calling this.
		/// </summary>
		/// <param name="sessionId">Session where the search and replace are performed.</param>
		/// <param name="text">Replacement text.</param>
		/// <returns>ID of the entry that was modified.</returns>
		[OperationContract]
		Int32 DEReplaceCurrent(Guid sessionId, String text);

		/// <summary>
		/// Replaces all occurrences.
		/// <paramref name="approvePending"/> potentially approves everything, regardless of user's moderator rights.
		/// </summary>
		/// <param name="sessionId">Session where the search and replace are performed.</param>
		/// <param name="text">Replacement text.</param>
		/// <param name="approvePending">Whether to approve pending entries.</param>
		/// <returns>Number of occurrences replaced.</returns>
		[OperationContract]
		Int32 DEReplaceAll(Guid sessionId, String text, Boolean approvePending);

		/// <summary>
		/// Approves an item in a direct edit session.
		/// </summary>
		/// <param name="sessionId">Session where approving is possible.</param>
		/// <param name="itemPos">Item position to update.</param>
		[OperationContract]
		void DEApproveItem(Guid sessionId, Int32 itemPos);

		/// <summary>
		/// Approves an item in a direct edit session, advanced version.
		/// </summary>
		/// <param name="sessionId">Session ID</param>
		/// <param name="itemPos">Item position in the server-side view.</param>
		/// <param name="approveEntryLevel">If true, approve the entry-level properties, and all languages given.</param>
		/// <param name="approveLanguages">Languages to approve.</param>
		[OperationContract]
		void DEApproveItem1(Guid sessionId, Int32 itemPos, Boolean approveEntryLevel, String[] approveLanguages);

		/// <summary>
		/// Approves an item and optionally gives it new properties. Use this instead of separate calls to update and approve.
		/// </summary>
		/// <param name="sessionId">Session ID</param>
		/// <param name="itemPos">Item position in the server-side view.</param>
		/// <param name="entry">New entry to establish.</param>
		[OperationContract]
		void DEApproveItem2(Guid sessionId, Int32 itemPos, TBEntry entry);

		/// <summary>
		/// general approval version
		/// </summary>
		/// <param name="sessionId"></param>
		/// <param name="itemPos"></param>
		/// <param name="entry"></param>
		/// <param name="approveEntryLevel"></param>
		/// <param name="approveLanguages"></param>
		[OperationContract]
		void DEApproveItem3(Guid sessionId, Int32 itemPos, TBEntry entry, Boolean approveEntryLevel, String[] approveLanguages);

		/// <summary>
		/// Reverts an item in a direct edit session.
		/// </summary>
		/// <param name="sessionId">Session where approving is possible.</param>
		/// <param name="itemPos">Item position to update.</param>
		[OperationContract]
		void DERevertItem(Guid sessionId, Int32 itemPos);

		/// <summary>
		/// Gets the positions of an entry based on its entry ID.
		/// If no such entry found, returns -1.
		/// Can be used to implement displaying full-view from the basic search.
		/// </summary>
		/// <param name="sessionId">Session ID identifying the view.</param>
		/// <param name="entryId">Entry ID.</param>
		/// <returns>Position of the entry in the current view, or -1 if positions could not be determined.</returns>
		[OperationContract]
		Int32 DEGetEntryPosition(Guid sessionId, Int32 entryId);
	}
}
