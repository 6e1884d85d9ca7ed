/*
 * Forwards direct-edit calls for one translation memory to a server-side manager, each tagged with
 * a session id that the constructor obtains from BeginDirectEdit. The constructor starts the
 * session, reads the active login name for the server URL and begins sponsoring the session
 * resource. Dispose ends the session and then stops the sponsoring. Operations are serialized to
 * byte arrays before they are sent. A client-side copy of the total entry count is kept, where -1
 * means it is unknown and must be fetched again.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.TranslationMemory.Common;
using RentaZo.Security;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.GUI.DirectEdit
{
    public partial class RemoteTMDirectEditHandler : ITMDirectEditHandler, IDisposable
    {
        /// <summary>
        /// Every server call passes this id so the server can find this edit session.
        /// </summary>
        readonly Guid editSessionId;
        readonly IServerTranslationMemoryDirectEditManager serverTMManager;
        readonly string userName;
        Roles roleToUse;

        /// <summary>
        /// Cached result of AllCount. It is refreshed after window creation, filter changes and add
        /// or update operations, and reset to -1 after other operations.
        /// </summary>
        int allCountStoredOnClient = -1;

        /// <summary>
        /// Default only; the constructor always replaces it with maskRoles.
        /// </summary>
        private ulong maskRolesToDisplay = 9151314442816847872ul;

        public RemoteTMDirectEditHandler(IServerTranslationMemoryDirectEditManager serverTMManager, Guid tmGuid, string urlOfServer, ulong maskRoles, Roles roleToUse)
        {
            this.serverTMManager = serverTMManager;
            this.editSessionId = serverTMManager.BeginDirectEdit(tmGuid); this.TMGuid = tmGuid;
            this.userName = ((ClientSessionManagerLogic)ClientSessionManager.Instance).GetActiveLoginName(urlOfServer);
            this.maskRolesToDisplay = maskRoles;
            this.roleToUse = roleToUse;
            // Sponsoring lasts until Dispose calls EndSponsorResource with the same id.
            HrManagedResourceSponsor.Instance.BeginSponsorResource(urlOfServer, editSessionId);
        }

        #region IDisposable Members
        public void Dispose()
        {
            try
            {
                serverTMManager.EndDirectEdit(editSessionId);
            }
            finally
            {
                // Runs in finally so sponsoring stops even when EndDirectEdit throws.
                HrManagedResourceSponsor.Instance.EndSponsorResource(editSessionId);
            }
        }

        #endregion

        #region ITMDirectEditHandler Members

        public void CreateQuerySession(ulong roleMaskNPenalties)
        {
            // The mask sent is the one held in MaskRolesToDisplay, set by the constructor or the
            // property setter.
            serverTMManager.DECreateQuerySession(editSessionId, this.MaskRolesToDisplay);
        }

        public void CreateQueryWindow(int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter, uint duplicateRemovalOptions)
        {
            serverTMManager.DECreateQueryWindow(editSessionId, windowSize, sortDimension, sortOrder, queryFilter, duplicateRemovalOptions);
            // A new window changes which entries are counted, so the cache is refreshed at once,
            // at the cost of one more server call.
            this.allCountStoredOnClient = this.AllCount;
        }

        public IQueryWindowItem GetCurrentQueryWindowItem(int pos)
        {
            return serverTMManager.DEGetCurrentQueryWindowItem(editSessionId, pos);
        }

        public int AllCount
        {
            // Each read is a server round trip; GetAllCountStoredOnClient avoids repeating it.
            get { return serverTMManager.DEGetAllCount(editSessionId); }
        }

        public int GetAllCountStoredOnClient()
        {
            // Example: after a delete operation the cache holds -1, so the first call asks the
            // server and later calls return that stored value until something resets it.
            if (this.allCountStoredOnClient == -1)
                this.allCountStoredOnClient = this.AllCount;
            return this.allCountStoredOnClient;
        }

        public void Touch()
        {
        }

        public uint GetFirstNewEntryIDFromQueryWindow()
        {
            return serverTMManager.DEGetFirstNewEntryID(editSessionId);
        }

        public uint GetFirstNewEntryIDFromBuildSession()
        {
            return serverTMManager.DEGetFirstNewEntryIDFromBuildSession(editSessionId);
        }

        public int WindowSize
        {
            get { return serverTMManager.DEGetWindowSize(editSessionId); }
        }

        public int QueryWindowBeginIndex
        {
            get
            {
                return serverTMManager.DEGetQueryWindowBeginIndex(editSessionId);
            }
            set
            {
                // Only the server holds the window position; nothing is cached here.
                serverTMManager.DESetQueryWindowBeginIndex(editSessionId, value);
            }
        }

        public void SwitchToBuildSession()
        {
            serverTMManager.DESwitchToBuildSession(editSessionId);
        }

        public uint CommitOperations(TranslationMemory.Common.TMOperation.CommitDupeMode dupeMode)
        {
            return serverTMManager.DECommitOperations(editSessionId, dupeMode);
        }

        public void SwitchToQuerySession(ulong roleMaskNPenalties)
        {
            serverTMManager.DESwitchToQuerySession(editSessionId, this.MaskRolesToDisplay);

        }

        public string UserName
        {
            get { return userName; }
        }

        public Roles RoleToUse
        {
            get { return roleToUse; }
        }

        public ulong MaskRolesToDisplay
        {
            get { return maskRolesToDisplay; }
            set { maskRolesToDisplay = value; }
        }

        public void AddOperation(TranslationMemory.Common.TMOperation operation)
        {
            // The server receives the operation only as compact serialized bytes.
            byte[] rgbOperation = ByteBuffer.CompactSaveAndGetBytes(operation);
            serverTMManager.DEAddOperation(editSessionId, rgbOperation);
            // Inserts and updates refresh the cached count; other operation types mark it to be
            // fetched again on next use.
            if (operation.opType == TranslationMemory.Common.TMOperation.OpTypes.OpAdd || operation.opType == TranslationMemory.Common.TMOperation.OpTypes.OpUpdate)
                this.allCountStoredOnClient = this.AllCount;
            else
                this.allCountStoredOnClient = -1;
        }

        public void SetFlags(TranslationMemory.Common.TMOperation operation)
        {
            byte[] rgbOperation = ByteBuffer.CompactSaveAndGetBytes(operation);
            serverTMManager.DESetFlags(editSessionId, rgbOperation);
        }

        public void FilterFlags(bool on)
        {
            serverTMManager.DEFilterFlags(editSessionId, on);
            // Switching the flag filter changes the visible entries, so the cached count is
            // refreshed.
            this.allCountStoredOnClient = this.AllCount;
        }

        public void LoadFlags(string user)
        {
            serverTMManager.DELoadFlags(editSessionId, user);
        }

        public TranslationMemory.Common.SearchResult Search(SearchSettingsTM searchSettings, string whatToSearch, int lastSegmentPos)
        {
            // The server builds the result; lastSegmentPos is passed through unchanged.
            return serverTMManager.DESearch(editSessionId, searchSettings, whatToSearch, lastSegmentPos);
        }

        #endregion
    }
}
