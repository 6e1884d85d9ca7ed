/*
 * Forwards each direct-edit request for one translation memory to a server-side manager, tagging
 * every call with the edit session id obtained when the handler is built. The constructor opens
 * that session and registers it with the resource sponsor. Dispose ends the session and then
 * releases the registration in a finally block. Between those, callers create a query session and
 * window, page through items, queue operations and commit them. A cached total count sits beside
 * the live server count: window creation, adds, updates and flag filtering refresh it, and other
 * operations reset it to -1 so the next read fetches it again.
 */
using System;
using System.Linq;
using RentaZo.TranslationMemory.Common;
using RentaZo.CoreStructures;
using RentaZo.Security;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationMemory
{
    public class RemoteTMDirectEditHandler : ITMDirectEditHandler
    {
        private readonly Guid editSessionId;
        private readonly IServerTranslationMemoryDirectEditManager serverTMManager=null;
        private readonly string userName;
        private Roles roleToUse;

        /// <summary>
        /// -1 marks the cached count as unknown; any other value is the count read from the server
        /// at the last refresh.
        /// </summary>
        private int allCountStoredOnClient = -1;

        public RemoteTMDirectEditHandler(IServerTranslationMemoryDirectEditManager serverTMManager, Guid tmGuid, string urlOfServer, ulong maskRoles, Roles roleToUse)
        {
            this.serverTMManager = serverTMManager;
            // The session id is requested before the sponsor registration below, so if this call
            // throws, nothing has been registered.
            this.editSessionId = serverTMManager.BeginDirectEdit(tmGuid);

            this.TMGuid = tmGuid;
            this.userName = ClientSessionManager.Instance.GetActiveLoginName(urlOfServer); ;
            this.maskRolesToDisplay = maskRoles;
            this.roleToUse = roleToUse;

            // Registration uses both the server URL and the session id, while Dispose releases it
            // by session id alone.
            HrManagedResourceSponsor.Instance.BeginSponsorResource(urlOfServer, editSessionId);
        }

        #region ITMDirectEditHandler Members

        public Guid TMGuid { get; private set; }

        public void Dispose()
        {
            // Not giving exception to user here, can not do anything at this point.
            // Exception was possibly happened, while they relogin from rentaZo server.
            try
            {
                this.serverTMManager.EndDirectEdit(this.editSessionId);
            }
            finally
            {
                // Runs even when EndDirectEdit throws, so the registration is released either way;
                // an exception from EndDirectEdit still reaches the caller after this.
                HrManagedResourceSponsor.Instance.EndSponsorResource(editSessionId);
            }
        }

        public void CreateQuerySession(ulong b)
        {
            this.serverTMManager.DECreateQuerySession(this.editSessionId, this.MaskRolesToDisplay);
        }


        public void CreateQueryWindow(
            int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter
            , uint duplicateRemovalOptions)
        {
            this.serverTMManager.DECreateQueryWindow(editSessionId, windowSize, sortDimension, sortOrder, queryFilter 
                , duplicateRemovalOptions);

            // Storing the count right after the window is built matches it to the server state the
            // window was made from, at the cost of one extra round trip.
            allCountStoredOnClient = AllCount;
        }



        public IQueryWindow QueryWindow
        {
            get
            {
                return null;
            }
        }

        public IQueryWindowItem GetCurrentQueryWindowItem(int pos)
        {
            return serverTMManager.DEGetCurrentQueryWindowItem(this.editSessionId,pos);
        }

        // This *always* reflects the actual situation, as it is extracted from the TESS.
        // (This is not 100% thread safe, of course - it depends on other threads just as much as it depends on us.)
        public int AllCount
        {
            get
            {
                return serverTMManager.DEGetAllCount(editSessionId);
            }
        }

        // This may be outdated if we have entered new entries in our TESS or deleted entries from it
        // after the last DECreateQueryWindow() call. 
        public int GetAllCountStoredOnClient()
        {
            // Lazy fetch. For example, a delete sets the cache to -1, the first call here asks the
            // server, and later calls return that stored value until the next refresh or reset.
            if (this.allCountStoredOnClient == -1)
            {
                allCountStoredOnClient = AllCount;
            };
            return this.allCountStoredOnClient;
        }

        public void Touch()
        {
        }

        public uint GetFirstNewEntryIDFromQueryWindow()
        {
            return serverTMManager.DEGetFirstNewEntryID(this.editSessionId); 
        }

        public uint GetFirstNewEntryIDFromBuildSession()
        {
            return serverTMManager.DEGetFirstNewEntryIDFromBuildSession(this.editSessionId);
        }

        public int WindowSize
        {
            get
            {
                return serverTMManager.DEGetWindowSize(this.editSessionId);
            }
        }

        public int QueryWindowBeginIndex
        {
            // The begin index is never held locally, so both getter and setter make a server call
            // each time.
            get
            {
                return serverTMManager.DEGetQueryWindowBeginIndex(this.editSessionId);
            }
            set
            {
                this.serverTMManager.DESetQueryWindowBeginIndex(editSessionId, value);
            }
        }

        public void SwitchToBuildSession()
        {
            this.serverTMManager.DESwitchToBuildSession(this.editSessionId);
        }

        public uint CommitOperations(TMOperation.CommitDupeMode dupeMode)
        {
            // The cached count is left as it is here, so after a commit it may differ from
            // AllCount until the next refresh or reset.
            return this.serverTMManager.DECommitOperations(this.editSessionId, dupeMode);

        }

        public void SwitchToQuerySession(ulong b)
        {
            this.serverTMManager.DESwitchToQuerySession(this.editSessionId, this.MaskRolesToDisplay);
        }

        /// <summary>
        /// The name of the current user
        /// </summary>
        public string UserName
        {
            get
            {
                return this.userName;
            }
        }
        /// <summary>
        /// The role which should be used on the Server when selecting users
        /// </summary>
        public RentaZo.CoreStructures.Roles RoleToUse
        {
            get
            {
                return roleToUse;
            }
        }
        /// <summary>
        /// Holds this value only until the constructor replaces it with maskRoles;
        /// CreateQuerySession and SwitchToQuerySession send this property to the server.
        /// </summary>
        ulong maskRolesToDisplay = 0x7F00000000000000UL;
        public ulong MaskRolesToDisplay
        {
            get
            {
                return maskRolesToDisplay;
            }
            set
            {
                maskRolesToDisplay = value;
            }
        }

        #region Operations

        public void AddOperation(TMOperation operation)
        {
            // Debug.Assert is checked only in debug builds, and release builds go on to serialize
            // and send the operation without this check.
            System.Diagnostics.Debug.Assert(operation.IsDefined);

            // The server receives the operation in its compact serialized byte form rather than as
            // an object.
            byte[] oper = Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(operation);
            this.serverTMManager.DEAddOperation(this.editSessionId, oper);

            // Adds and updates refresh the stored count here, each costing one extra server
            // round trip; other operations mark it to be fetched again on next use.
            if (operation.opType == TMOperation.OpTypes.OpAdd || operation.opType == TMOperation.OpTypes.OpUpdate)
            {
                this.allCountStoredOnClient = AllCount;
            }
            else
            {
                this.allCountStoredOnClient = -1;
            }
        }

        public void SetFlags(TMOperation operation)
        {
            byte[] oper = Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(operation);
            this.serverTMManager.DESetFlags(this.editSessionId, oper);
        }

        public void FilterFlags(bool on)
        {
            this.serverTMManager.DEFilterFlags(this.editSessionId, on);
            // Filtering changes which entries are counted, so the cache is refreshed from the
            // server at once instead of being reset.
            this.allCountStoredOnClient = AllCount;
        }

        public void LoadFlags(string user)
        {
            this.serverTMManager.DELoadFlags(this.editSessionId, user);
        }
        #endregion

        public SearchResult Search(SearchSettingsTM searchSettings, string whatToSearch, int lastSegmentPos)
        {
            // The search settings, text and lastSegmentPos pass through unchanged, and the
            // server's result is returned as is.
            return serverTMManager.DESearch(this.editSessionId, searchSettings, whatToSearch, lastSegmentPos);
        }
        #endregion
    }
}
