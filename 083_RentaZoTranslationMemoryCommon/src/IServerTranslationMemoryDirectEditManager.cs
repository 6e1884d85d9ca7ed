/*
 * Declares a WCF service contract for editing a server memory directly. BeginDirectEdit returns a
 * session GUID, and every other operation takes it to find that session. Between Begin and End,
 * callers create a query session and a window, read items and counts, queue operations, then
 * switch to a build session to commit them and switch back to query.
 */
using RentaZo.TranslationMemory.Common.Remoting;
using System;
using System.ServiceModel;
using RentaZo.Networking.BLL.TranslationMemory;

namespace RentaZo.TranslationMemory.Common
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IServerTranslationMemoryDirectEditManager
    {
        [OperationContract]
        Guid BeginDirectEdit(Guid tmGuid);

        [OperationContract]
        void EndDirectEdit(Guid editSessionId);

        /// <summary>
        /// roleMaskNPenalties packs roles and penalties into a single 64-bit value.
        /// </summary>
        [OperationContract]
        void DECreateQuerySession(Guid editSessionId, ulong roleMaskNPenalties);

        [OperationContract]
        void DECreateQueryWindow(Guid editSessionId, int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter, uint duplicateRemovalOptions);

        [OperationContract]
        QueryWindowItem DEGetCurrentQueryWindowItem(Guid editSessionId, int pos);

        [OperationContract]
        int DEGetAllCount(Guid editSessionId);

        [OperationContract]
        int DEGetWindowSize(Guid editSessionId);

        [OperationContract]
        int DEGetQueryWindowBeginIndex(Guid editSessionId);

        [OperationContract]
        void DESetQueryWindowBeginIndex(Guid editSessionId, int value);

        [OperationContract]
        void DESwitchToBuildSession(Guid editSessionId);

        /// <summary>
        /// Commits the queued operations using the chosen duplicate mode and returns a uint.
        /// </summary>
        [OperationContract]
        uint DECommitOperations(Guid editSessionId, TMOperation.CommitDupeMode dupeMode);

        [OperationContract]
        void DESwitchToQuerySession(Guid editSessionId, ulong roleMaskNPenalties);

        /// <summary>
        /// TMOperation is sent as a byte array here, where the local handler interface takes the
        /// object itself.
        /// </summary>
        [OperationContract]
        void DEAddOperation(Guid editSessionId, Byte[] tmOperationBytes);

        [OperationContract]
        uint DEGetFirstNewEntryID(Guid editSessionId);

        [OperationContract]
        void DESetFlags(Guid editSessionId, Byte[] tmOperationBytes);

        [OperationContract]
        void DEFilterFlags(Guid editSessionId, bool on);

        [OperationContract]
        void DELoadFlags(Guid editSessionId, string user);

        [OperationContract]
        SearchResult DESearch(Guid editSessionId, SearchSettingsTM searchSettings, string whatToSearch, int lastSegmentPos);

        /// <summary>
        /// The counterpart to DEGetFirstNewEntryID, which reads the value from the query window
        /// instead.
        /// </summary>
        [OperationContract]
        uint DEGetFirstNewEntryIDFromBuildSession(Guid editSessionId);
    }
}
