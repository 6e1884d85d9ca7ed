/*
 * Declares a handler that holds one direct-edit session on a memory. It owns a query session and
 * window for browsing, switches to a build session to commit queued operations, then switches
 * back. It also exposes the roles, user and memory GUID of the session and can be disposed.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.BLL.TranslationMemory;
using System;

namespace RentaZo.TranslationMemory.Common
{
    public interface ITMDirectEditHandler : IDisposable
    {
        void CreateQuerySession(ulong roleMaskNPenalties);

        void CreateQueryWindow(int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter, uint duplicateRemovalOptions);

        IQueryWindow QueryWindow
        {
            get;
        }

        IQueryWindowItem GetCurrentQueryWindowItem(int pos);

        int AllCount
        {
            get;
        }

        /// <summary>
        /// A second count, next to AllCount, that is read from the client side.
        /// </summary>
        int GetAllCountStoredOnClient();

        int WindowSize { get; }

        /// <summary>
        /// The only settable member: it sets where the window starts.
        /// </summary>
        int QueryWindowBeginIndex
        {
            get; set;
        }

        void SwitchToBuildSession();

        void SwitchToQuerySession(ulong roleMaskNPenalties);

        /// <summary>
        /// Returns a uint, like the service's DECommitOperations.
        /// </summary>
        uint CommitOperations(TMOperation.CommitDupeMode commitMode);

        ulong MaskRolesToDisplay
        {
            get;
        }

        Roles RoleToUse
        {
            get;
        }

        Guid TMGuid
        {
            get;
        }

        /// <summary>
        /// Takes no input and returns nothing.
        /// </summary>
        void Touch();

        string UserName
        {
            get;
        }

        uint GetFirstNewEntryIDFromQueryWindow();

        uint GetFirstNewEntryIDFromBuildSession();

        void AddOperation(TMOperation operation);

        void SetFlags(TMOperation operation);

        void FilterFlags(bool on);

        void LoadFlags(string user);

        SearchResult Search(SearchSettingsTM searchSettings, string whatToSearch, int lastSegmentPos);
    }
}
