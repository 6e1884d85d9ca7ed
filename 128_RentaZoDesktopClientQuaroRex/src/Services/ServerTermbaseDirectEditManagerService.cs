/*
 * Client-side implementation of the termbase direct-edit contract. Each method calls the inherited
 * PostSyncWith helper with three things: a route under a fixed base path, a body, and the
 * operation's name. When the only argument is one Guid, that Guid is the whole body. When there
 * are more arguments, they are first packed into a matching _REQUEST object. Methods that return a
 * value use the overload with two type parameters, which reads the response as that type. The
 * class also satisfies the export contract, but only through explicit interface methods that pass
 * every call unchanged to an injected export service, so no export request is built here.
 */
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Security.Model;
using RentaZo.Server.Api.Desktop.Model.Termbase.Common;
using RentaZo.Termbase.Common;
using System;

namespace RentaZo.Desktop.Client.QuaroRex.Services;

/// <summary>
/// Implements both IServerTermbaseDirectEditManager and IServerTermbaseExportManager, so callers
/// holding either contract reach this one object. Only the direct-edit side is sent through apiUrl.
/// </summary>
public class ServerTermbaseDirectEditManagerService : CompatibilityServiceBase, IServerTermbaseDirectEditManager, IServerTermbaseExportManager, ICompatibilityService<IServerTermbaseDirectEditManager>, ICompatibilityService
{
    /// <summary>
    /// Base path for every direct-edit route. Each method adds a slash and its own kebab-case
    /// segment, for example "server-termbase-direct-edit-manager/d-e-add-item", so changing this
    /// value moves all of those routes at once.
    /// </summary>
    private const string apiUrl = "server-termbase-direct-edit-manager";
    /// <summary>
    /// Export service that receives every IServerTermbaseExportManager call. Its Service property
    /// is read again on each call rather than kept here.
    /// </summary>
    private ICompatibilityService<IServerTermbaseExportManager> al;

    /// <summary>
    /// The export service goes to two places: to the base constructor, inside a one-element array
    /// of related compatibility services, and into the al field for forwarding.
    /// </summary>
    public ServerTermbaseDirectEditManagerService(Microsoft.Extensions.Logging.ILogger<ServerTermbaseDirectEditManagerService> logger, RentaZo.HttpApiClient.Abstractions.IApiClient client,
        ICompatibilityServiceAwaiter awaiter, ICompatibilityService<IServerTermbaseExportManager> al) : base(logger, client, awaiter, new ICompatibilityService[] { al })
    {
        this.al = al;
    }

    /// <summary>
    /// Always null for this class. Its calls are addressed by the apiUrl routes rather than by a
    /// contract address.
    /// </summary>
    public override ContractWithAddress ContractWithAddress => null;

    /// <summary>
    /// Returns the object itself, so code that asks this compatibility wrapper for its service
    /// calls the methods below directly.
    /// </summary>
    public IServerTermbaseDirectEditManager Service => this;

    /// <summary>
    /// Reports the direct-edit contract, not the export one, even though the class implements both.
    /// </summary>
    public override Type GetServiceContractType() => typeof(IServerTermbaseDirectEditManager);

    /// <summary>
    /// Sends the termbase Guid as the body and reads a BeginDirectEditResult back. The export and
    /// import Begin methods return a bare Guid instead.
    /// </summary>
    public BeginDirectEditResult BeginDirectEdit(Guid tbGuid)
    {
        return PostSyncWith<Guid, BeginDirectEditResult>(apiUrl + "/begin-direct-edit", tbGuid, "BeginDirectEdit");
    }

    /// <summary>
    /// Void methods use the PostSyncWith overload that has no response type, so nothing from the
    /// response is handed back to the caller.
    /// </summary>
    public void EndDirectEdit(Guid sessionId)
    {
        PostSyncWith(apiUrl + "/end-direct-edit", sessionId, "EndDirectEdit");
    }

    /// <summary>
    /// The body holds a single value, so the session id and the sort dimension travel together in
    /// one request object. DESetSortOrder and the two language setters follow the same shape.
    /// </summary>
    public void DESetSortDimension(Guid sessionId, TBSortDimension sortDimension)
    {
        PostSyncWith(
            apiUrl + "/d-e-set-sort-dimension",
            new DESetSortDimension_REQUEST(sessionId, sortDimension),
            "DESetSortDimension"
        );
    }

    public void DESetSortOrder(Guid sessionId, TBSortOrder sortOrder)
    {
        PostSyncWith(
            apiUrl + "/d-e-set-sort-order",
            new DESetSortOrder_REQUEST(sessionId, sortOrder),
            "DESetSortOrder"
        );
    }

    public void DESetSourceLanguage(Guid sessionId, string langCode)
    {
        PostSyncWith(
            apiUrl + "/d-e-set-source-language",
            new DESetSourceLanguage_REQUEST(sessionId, langCode),
            "DESetSourceLanguage"
        );
    }

    public void DESetTargetLanguage(Guid sessionId, string langCode)
    {
        PostSyncWith(
            apiUrl + "/d-e-set-target-language",
            new DESetTargetLanguage_REQUEST(sessionId, langCode),
            "DESetTargetLanguage"
        );
    }

    public void DETidyUpView(Guid sessionId)
    {
        PostSyncWith(apiUrl + "/d-e-tidy-up-view", sessionId, "DETidyUpView");
    }

    /// <summary>
    /// Adding takes only the session and the entry. Update, delete, approve and revert instead
    /// address an existing item by its int position.
    /// </summary>
    public void DEAddItem(Guid sessionId, TBEntry entry)
    {
        PostSyncWith(
            apiUrl + "/d-e-add-item",
            new DEAddItem_REQUEST(sessionId, entry),
            "DEAddItem"
        );
    }

    public void DEUpdateItem(Guid sessionId, int itemPos, TBEntry entry)
    {
        PostSyncWith(
            apiUrl + "/d-e-update-item",
            new DEUpdateItem_REQUEST(sessionId, itemPos, entry),
            "DEUpdateItem"
        );
    }

    public void DEDeleteItem(Guid sessionId, int itemPos)
    {
        PostSyncWith(
            apiUrl + "/d-e-delete-item",
            new DEDeleteItem_REQUEST(sessionId, itemPos),
            "DEDeleteItem"
        );
    }

    /// <summary>
    /// The int in the response is returned as is. This class gives it no meaning and does not check
    /// startPos or the search text.
    /// </summary>
    public int DEIssueNewSearch(Guid sessionId, string text, int startPos, TBFindOptions options)
    {
        return PostSyncWith<DEIssueNewSearch_REQUEST, int>(
            apiUrl + "/d-e-issue-new-search",
            new DEIssueNewSearch_REQUEST(sessionId, text, startPos, options),
            "DEIssueNewSearch"
        );
    }

    public void DEEndSearch(Guid sessionId)
    {
        PostSyncWith(apiUrl + "/d-e-end-search", sessionId, "DEEndSearch");
    }

    /// <summary>
    /// The three find methods share one shape: a session Guid goes in and a TBSearchResult comes
    /// out. They differ only in route and operation name.
    /// </summary>
    public TBSearchResult DEFindNext(Guid sessionId)
    {
        return PostSyncWith<Guid, TBSearchResult>(apiUrl + "/d-e-find-next", sessionId, "DEFindNext");
    }

    public TBSearchResult DEFindPrevious(Guid sessionId)
    {
        return PostSyncWith<Guid, TBSearchResult>(apiUrl + "/d-e-find-previous", sessionId, "DEFindPrevious");
    }

    public TBSearchResult DEFindCurrent(Guid sessionId)
    {
        return PostSyncWith<Guid, TBSearchResult>(apiUrl + "/d-e-find-current", sessionId, "DEFindCurrent");
    }

    /// <summary>
    /// DEReplaceCurrent and DEReplaceAll both return the response's int unchanged. Only
    /// DEReplaceAll also sends the approvePending flag.
    /// </summary>
    public int DEReplaceCurrent(Guid sessionId, string text)
    {
        return PostSyncWith<DEReplaceCurrent_REQUEST, int>(
            apiUrl + "/d-e-replace-current",
            new DEReplaceCurrent_REQUEST(sessionId, text),
            "DEReplaceCurrent"
        );
    }

    public int DEReplaceAll(Guid sessionId, string text, bool approvePending)
    {
        return PostSyncWith<DEReplaceAll_REQUEST, int>(
            apiUrl + "/d-e-replace-all",
            new DEReplaceAll_REQUEST(sessionId, text, approvePending),
            "DEReplaceAll"
        );
    }

    public void DEApproveItem(Guid sessionId, int itemPos)
    {
        PostSyncWith(
            apiUrl + "/d-e-approve-item",
            new DEApproveItem_REQUEST(sessionId, itemPos),
            "DEApproveItem");
    }

    /// <summary>
    /// Each numbered approve variant has its own route, ending in -1, -2 or -3, and its own request
    /// type. Variant 1 adds entry-level and per-language approval, variant 2 adds an entry, and
    /// variant 3 adds both. The language array is passed to the request as given.
    /// </summary>
    public void DEApproveItem1(Guid sessionId, int itemPos, bool approveEntryLevel, string[] approveLanguages)
    {
        PostSyncWith(
            apiUrl + "/d-e-approve-item-1",
            new DEApproveItem1_REQUEST(sessionId, itemPos, approveEntryLevel, approveLanguages),
            "DEApproveItem1"
        );
    }

    public void DEApproveItem2(Guid sessionId, int itemPos, TBEntry entry)
    {
        PostSyncWith(
            apiUrl + "/d-e-approve-item-2",
            new DEApproveItem2_REQUEST(sessionId, itemPos, entry),
            "DEApproveItem2"
        );
    }

    public void DEApproveItem3(Guid sessionId, int itemPos, TBEntry entry, bool approveEntryLevel, string[] approveLanguages)
    {
        PostSyncWith(
            apiUrl + "/d-e-approve-item-3",
            new DEApproveItem3_REQUEST(sessionId, itemPos, entry, approveEntryLevel, approveLanguages),
            "DEApproveItem3"
        );
    }

    public void DERevertItem(Guid sessionId, int itemPos)
    {
        PostSyncWith(
            apiUrl + "/d-e-revert-item",
            new DERevertItem_REQUEST(sessionId, itemPos),
            "DERevertItem");
    }

    public int DEGetEntryPosition(Guid sessionId, int entryId)
    {
        return PostSyncWith<DEGetEntryPosition_REQUEST, int>(
            apiUrl + "/d-e-get-entry-position",
            new DEGetEntryPosition_REQUEST(sessionId, entryId),
            "DEGetEntryPosition"
        );
    }

    /// <summary>
    /// Explicit implementation, so these export methods are reachable only through an
    /// IServerTermbaseExportManager reference. Each one passes its arguments to al.Service and
    /// returns that result untouched.
    /// </summary>
    Guid IServerTermbaseExportManager.BeginExport(Guid tbGuid)
    {
        return al.Service.BeginExport(tbGuid);
    }

    void IServerTermbaseExportManager.EndExport(Guid sessionId)
    {
        al.Service.EndExport(sessionId);
    }

    int IServerTermbaseExportManager.ExportGetItemCount(Guid sessionId)
    {
        return al.Service.ExportGetItemCount(sessionId);
    }

    ItemDescriptor IServerTermbaseExportManager.ExportGetItem(Guid sessionId, int itemPos)
    {
        return al.Service.ExportGetItem(sessionId, itemPos);
    }

    ITBSatelliteResource IServerTermbaseExportManager.ExportGetSatelliteResource(Guid sessionId, Guid guid)
    {
        return al.Service.ExportGetSatelliteResource(sessionId, guid);
    }

    /// <summary>
    /// The zipped byte arrays come back from the export service exactly as received. Nothing here
    /// unpacks or checks them.
    /// </summary>
    byte[] IServerTermbaseExportManager.ExportGetItemRangeZipped(Guid sessionId, int startItemPos, int count)
    {
        return al.Service.ExportGetItemRangeZipped(sessionId, startItemPos, count);
    }

    byte[] IServerTermbaseExportManager.ExportGetItemsZipped(Guid sessionId, int[] itemPos)
    {
        return al.Service.ExportGetItemsZipped(sessionId, itemPos);
    }

    System.Collections.Generic.Dictionary<string, int> IServerTermbaseExportManager.ExportGetMaximumTermCounts(Guid sessionId)
    {
        return al.Service.ExportGetMaximumTermCounts(sessionId);
    }

    byte[] IServerTermbaseExportManager.ExportGetInfo(Guid sessionId)
    {
        return al.Service.ExportGetInfo(sessionId);
    }

    /// <summary>
    /// Filter and sort settings go to the export service here. DESetSortDimension and
    /// DESetSortOrder send theirs to the direct-edit routes instead.
    /// </summary>
    void IServerTermbaseExportManager.ExportChangeFilterSort(Guid sessionId, TBSortDimension sortDimension,
        TBSortOrder sortOrder, TBFilter filter)
    {
        al.Service.ExportChangeFilterSort(sessionId, sortDimension, sortOrder, filter);
    }
}
