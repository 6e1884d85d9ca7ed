using System;
using System.ServiceModel;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.BLL.TranslationMemory
{
    /// <summary>
    /// EXISTING IMPLEMENTATION NOT FOUND.
    /// </summary>
    /// <remarks>Obsoleted remote interface REALLY not implemented: an expired
    /// remotable interface would now have to implement this, which is the 
    /// motivation to declare it obsolete.</remarks>
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    [Obsolete("Implementation not found.")]
    public interface IRemoteTMDirectEditHandler : IDisposable
    {
        #region Query session methods

        /// <summary>
        /// Initializes a QuerySession for DE API.
        /// </summary>
        void CreateQuerySession();
        /// <summary>
        /// Initializes a QueryWindow for DE API.
        /// </summary>
        /// <param name="windowSize">Max number of query items in the window at a time.</param>
        /// <param name="sortDimension">Dimension in which to sort.</param>
        /// <param name="sortOrder">How to sort.</param>
        /// <param name="queryFilter">The query filter.</param>
        /// <param name="duplicateRemovalOptions">Dupe removal options.</param>
        void CreateQueryWindow(int windowSize,
                               QueryWindowSortDimension sortDimension,
                               QueryWindowSortOrder sortOrder,
                               QueryFilter queryFilter,
                               uint duplicateRemovalOptions);
        /// <summary>
        /// Gets an Item from the TMQueryWindow.
        /// </summary>
        /// <param name="pos">Which item to get from the current query window.</param>
        /// <returns>An IQueryWindowItem.</returns>
        IQueryWindowItem GetCurrentQueryWindowItem(int pos);

        /// <summary>
        /// Returns the number of all entries in the current query session
        /// </summary>
        int AllCount { get; }

        /// <summary>
        /// Returns the current query window size.
        /// </summary>
        int WindowSize { get; }

        /// <summary>
        /// Sets/returns the first entry index in the current query window.
        /// </summary>
        int QueryWindowBeginIndex { get; set; }

        /// <summary>
        /// Refreshes the current query window.
        /// </summary>
        void TouchWindow(); // WAS ADDED 3.1

        #endregion Query session methods

        #region Build session methods

        /// <summary>
        /// Starts a build session (entry edit operation session for DE)
        /// </summary>
        void SwitchToBuildSession();

        /// <summary>
        /// Commits the current TM entry edit operations to the TM
        /// </summary>
        /// <param name="dupeMode">Mode of duplicate handling.</param>
        /// <returns>Feedback for DE API.</returns>
        uint CommitOperations(TMOperation.CommitDupeMode dupeMode);
        #endregion Build session methods

        #region Misc methods

        /// <summary>
        /// Switches back to query session (DE API).
        /// </summary>
        void SwitchToQuerySession();

        /// <summary>
        /// Returns the name of the current DirectEdit user
        /// </summary>
        string UserName { get; } // WAS ADDED in 3.1

        /// <summary>
        /// Gets the first entry ID allocated for DE API.
        /// </summary>
        /// <returns>First entry ID.</returns>
        uint GetFirstNewEntryID();

        #endregion Misc methods
    }
}
