/*
 * Carries the translation memory direct-edit contract over HTTP, one synchronous POST per call
 * under a shared prefix. BeginDirectEdit turns a TM Guid into an edit session Guid, and every
 * other call, including EndDirectEdit, takes that session Guid. Calls that carry more than the
 * session id wrap it together with their other arguments in one request object. This class keeps
 * no session state, so the session Guid is the only thing linking the calls.
 */
using System;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Common.WCFCommunication.Compatibility;
using Box = Bridarix.Utils.WCF.Server.ContractWithAddress;
using RentaZo.TranslationMemory.Common;
using static RentaZo.TranslationMemory.Common.TMOperation;
using RentaZo.TranslationMemory.Common.Remoting;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerTranslationMemoryDirectEditManagerService : CompatibilityServiceBase, IServerTranslationMemoryDirectEditManager, ICompatibilityService<IServerTranslationMemoryDirectEditManager>
    {
        /// <summary>
        /// Prefix for all direct-edit routes. The DE in each method name becomes d-e in the path.
        /// </summary>
        private const string apiUrl = "server-translation-memory-direct-edit-manager";

        public ServerTranslationMemoryDirectEditManagerService(ILogger<ServerTranslationMemoryDirectEditManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter)
        : base (logger, client, awaiter, null)
        {
        }

        /// <summary>
        /// Returns a null contract address, so calls reach the server only through the HTTP routes
        /// below.
        /// </summary>
        public override Box ContractWithAddress { get { return null; } }
        public IServerTranslationMemoryDirectEditManager Service { get { return this; } }
        public override Type GetServiceContractType() { return typeof(IServerTranslationMemoryDirectEditManager); }

        public System.Guid BeginDirectEdit(System.Guid tmGuid)
        {
            // The argument is the TM's Guid. The returned Guid is the edit session id that the DE
            // calls and EndDirectEdit take.
            return PostSyncWith<System.Guid, System.Guid>($"{apiUrl}/begin-direct-edit", tmGuid, "BeginDirectEdit");
        }

        public void EndDirectEdit(System.Guid editSessionId)
        {
            // Only the session id is posted, and nothing is returned.
            PostSyncWith<System.Guid>($"{apiUrl}/end-direct-edit", editSessionId, "EndDirectEdit");
        }

        public void DECreateQuerySession(System.Guid editSessionId, ulong roleMaskNPenalties)
        {
            // roleMaskNPenalties is a 64-bit value passed through unchanged; this class does not
            // split or check it. The route is d-e-create-query-session.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DECreateQuerySession_REQUEST>($"{apiUrl}/d-e-create-query-session", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DECreateQuerySession_REQUEST(editSessionId, roleMaskNPenalties), "DECreateQuerySession");
        }

        public void DECreateQueryWindow(System.Guid editSessionId, int windowSize, RentaZo.TranslationMemory.Common.QueryWindowSortDimension sortDimension, RentaZo.TranslationMemory.Common.QueryWindowSortOrder sortOrder, RentaZo.TranslationMemory.Common.QueryFilter queryFilter, uint duplicateRemovalOptions)
        {
            // All six arguments travel in one request object. windowSize and
            // duplicateRemovalOptions are sent as given, with no range or flag check here.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DECreateQueryWindow_REQUEST>($"{apiUrl}/d-e-create-query-window", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DECreateQueryWindow_REQUEST(editSessionId, windowSize, sortDimension, sortOrder, queryFilter, duplicateRemovalOptions), "DECreateQueryWindow");
        }

        public RentaZo.TranslationMemory.Common.Remoting.QueryWindowItem DEGetCurrentQueryWindowItem(System.Guid editSessionId, int pos)
        {
            // pos is sent unchanged, with no bounds check against DEGetWindowSize or DEGetAllCount
            // on the client.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DEGetCurrentQueryWindowItem_REQUEST, RentaZo.TranslationMemory.Common.Remoting.QueryWindowItem>($"{apiUrl}/d-e-get-current-query-window-item", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DEGetCurrentQueryWindowItem_REQUEST(editSessionId, pos), "DEGetCurrentQueryWindowItem");
        }

        public int DEGetAllCount(System.Guid editSessionId)
        {
            // Like the two int getters that follow, this posts only the session id and returns the
            // server's value as is.
            return PostSyncWith<System.Guid, int>($"{apiUrl}/d-e-get-all-count", editSessionId, "DEGetAllCount");
        }

        public int DEGetWindowSize(System.Guid editSessionId)
        {
            return PostSyncWith<System.Guid, int>($"{apiUrl}/d-e-get-window-size", editSessionId, "DEGetWindowSize");
        }

        public int DEGetQueryWindowBeginIndex(System.Guid editSessionId)
        {
            return PostSyncWith<System.Guid, int>($"{apiUrl}/d-e-get-query-window-begin-index", editSessionId, "DEGetQueryWindowBeginIndex");
        }

        public void DESetQueryWindowBeginIndex(System.Guid editSessionId, int value)
        {
            // The new begin index is posted unchanged, and no check against DEGetAllCount happens
            // on the client.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DESetQueryWindowBeginIndex_REQUEST>($"{apiUrl}/d-e-set-query-window-begin-index", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DESetQueryWindowBeginIndex_REQUEST(editSessionId, value), "DESetQueryWindowBeginIndex");
        }

        public void DESwitchToBuildSession(System.Guid editSessionId)
        {
            // Only the session id is sent. Any switch of session mode happens on the server.
            PostSyncWith<System.Guid>($"{apiUrl}/d-e-switch-to-build-session", editSessionId, "DESwitchToBuildSession");
        }

        public uint DECommitOperations(System.Guid editSessionId, RentaZo.TranslationMemory.Common.TMOperation.CommitDupeMode dupeMode)
        {
            // dupeMode is the CommitDupeMode enum nested in TMOperation, and the uint result is
            // passed back unchanged.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DECommitOperations_REQUEST, uint>($"{apiUrl}/d-e-commit-operations", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DECommitOperations_REQUEST(editSessionId, dupeMode), "DECommitOperations");
        }

        public void DESwitchToQuerySession(System.Guid editSessionId, ulong roleMaskNPenalties)
        {
            // Takes the same 64-bit roleMaskNPenalties value as DECreateQuerySession, wrapped with
            // the session id.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DESwitchToQuerySession_REQUEST>($"{apiUrl}/d-e-switch-to-query-session", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DESwitchToQuerySession_REQUEST(editSessionId, roleMaskNPenalties), "DESwitchToQuerySession");
        }

        public void DEAddOperation(System.Guid editSessionId, byte[] tmOperationBytes)
        {
            // Operations arrive already serialised as bytes. DESetFlags posts the same kind of
            // byte array to a different route.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DEAddOperation_REQUEST>($"{apiUrl}/d-e-add-operation", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DEAddOperation_REQUEST(editSessionId, tmOperationBytes), "DEAddOperation");
        }

        public uint DEGetFirstNewEntryID(System.Guid editSessionId)
        {
            // ID is split letter by letter in the route, so the path ends in
            // get-first-new-entry-i-d.
            return PostSyncWith<System.Guid, uint>($"{apiUrl}/d-e-get-first-new-entry-i-d", editSessionId, "DEGetFirstNewEntryID");
        }

        public void DESetFlags(System.Guid editSessionId, byte[] tmOperationBytes)
        {
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DESetFlags_REQUEST>($"{apiUrl}/d-e-set-flags", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DESetFlags_REQUEST(editSessionId, tmOperationBytes), "DESetFlags");
        }

        public void DEFilterFlags(System.Guid editSessionId, bool on)
        {
            // The bool is sent with the session id in one request object.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DEFilterFlags_REQUEST>($"{apiUrl}/d-e-filter-flags", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DEFilterFlags_REQUEST(editSessionId, on), "DEFilterFlags");
        }

        public void DELoadFlags(System.Guid editSessionId, string user)
        {
            // The user string is sent as is, with no check for null or empty.
            PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DELoadFlags_REQUEST>($"{apiUrl}/d-e-load-flags", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DELoadFlags_REQUEST(editSessionId, user), "DELoadFlags");
        }

        public RentaZo.TranslationMemory.Common.SearchResult DESearch(System.Guid editSessionId, RentaZo.TranslationMemory.Common.SearchSettingsTM searchSettings, string whatToSearch, int lastSegmentPos)
        {
            // All four search arguments travel in one request object, and the server's
            // SearchResult is returned unchanged.
            return PostSyncWith<RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DESearch_REQUEST, RentaZo.TranslationMemory.Common.SearchResult>($"{apiUrl}/d-e-search", new RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common.DESearch_REQUEST(editSessionId, searchSettings, whatToSearch, lastSegmentPos), "DESearch");
        }

        public uint DEGetFirstNewEntryIDFromBuildSession(System.Guid editSessionId)
        {
            // Differs from DEGetFirstNewEntryID only by route. Both post just the session id and
            // return a uint.
            return PostSyncWith<System.Guid, uint>($"{apiUrl}/d-e-get-first-new-entry-i-d-from-build-session", editSessionId, "DEGetFirstNewEntryIDFromBuildSession");
        }
    }
}
