/*
 * Client-side implementation of the termbase export contract. Every method calls the inherited
 * PostSyncWith helper with a route under one base path, a body, and the operation name. A lone
 * Guid is sent as the body itself. Calls that also carry positions, counts, a resource Guid or
 * filter settings wrap everything in a matching _REQUEST object. Every method except EndExport and
 * ExportChangeFilterSort reads its response as the declared return type. Unlike the direct-edit
 * service, the constructor passes no related services to the base.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Security.Model;
using RentaZo.Server.Api.Desktop.Model.Termbase.Common;
using RentaZo.Termbase.Common;
using Microsoft.Extensions.Logging;

namespace RentaZo.Desktop.Client.QuaroRex.Services;

public class ServerTermbaseExportManagerService : CompatibilityServiceBase, IServerTermbaseExportManager,
    ICompatibilityService<IServerTermbaseExportManager>, ICompatibilityService
{
    /// <summary>
    /// Base path joined with a slash to each route segment below, for example
    /// "server-termbase-export-manager/export-get-item".
    /// </summary>
    private const string apiUrl = "server-termbase-export-manager";

    public ServerTermbaseExportManagerService(ILogger<ServerTermbaseExportManagerService> logger, IApiClient client,
        ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
    {
    }

    /// <summary>
    /// Always null, as in the other termbase services here. Calls are addressed by the apiUrl
    /// routes instead.
    /// </summary>
    public override ContractWithAddress ContractWithAddress => null;

    public IServerTermbaseExportManager Service => this;

    public override Type GetServiceContractType() => typeof(IServerTermbaseExportManager);

    /// <summary>
    /// BeginExport returns a Guid read from the response. Every other method here takes a Guid
    /// parameter named sessionId.
    /// </summary>
    public Guid BeginExport(Guid tbGuid)
    {
        return PostSyncWith<Guid, Guid>(apiUrl + "/begin-export", tbGuid, "BeginExport");
    }

    public void EndExport(Guid sessionId)
    {
        PostSyncWith(
            apiUrl + "/end-export",
            sessionId,
            "EndExport"
        );
    }

    public int ExportGetItemCount(Guid sessionId)
    {
        return PostSyncWith<Guid, int>(
            apiUrl + "/export-get-item-count",
            sessionId,
            "ExportGetItemCount"
        );
    }

    public ItemDescriptor ExportGetItem(Guid sessionId, int itemPos)
    {
        return PostSyncWith<ExportGetItem_REQUEST, ItemDescriptor>(
            apiUrl + "/export-get-item",
            new ExportGetItem_REQUEST(sessionId, itemPos),
            "ExportGetItem"
        );
    }

    public ITBSatelliteResource ExportGetSatelliteResource(Guid sessionId, Guid guid)
    {
        return PostSyncWith<ExportGetSatelliteResource_REQUEST, ITBSatelliteResource>(
            apiUrl + "/export-get-satellite-resource",
            new ExportGetSatelliteResource_REQUEST(sessionId, guid),
            "ExportGetSatelliteResource"
        );
    }

    /// <summary>
    /// startItemPos and count go unchecked into one request object, and the zipped bytes are
    /// returned without being unpacked.
    /// </summary>
    public byte[] ExportGetItemRangeZipped(Guid sessionId, int startItemPos, int count)
    {
        return PostSyncWith<ExportGetItemRangeZipped_REQUEST, byte[]>(
            apiUrl + "/export-get-item-range-zipped",
            new ExportGetItemRangeZipped_REQUEST(sessionId, startItemPos, count),
            "ExportGetItemRangeZipped"
        );
    }

    /// <summary>
    /// The position array goes into the request as given, so its order and any duplicates are not
    /// checked here.
    /// </summary>
    public byte[] ExportGetItemsZipped(Guid sessionId, int[] itemPos)
    {
        return PostSyncWith<ExportGetItemsZipped_REQUEST, byte[]>(
            apiUrl + "/export-get-items-zipped",
            new ExportGetItemsZipped_REQUEST(sessionId, itemPos),
            "ExportGetItemsZipped"
        );
    }

    public Dictionary<string, int> ExportGetMaximumTermCounts(Guid sessionId)
    {
        return PostSyncWith<Guid, Dictionary<string, int>>(
            apiUrl + "/export-get-maximum-term-counts",
            sessionId,
            "ExportGetMaximumTermCounts"
        );
    }

    public byte[] ExportGetInfo(Guid sessionId)
    {
        return PostSyncWith<Guid, byte[]>(
            apiUrl + "/export-get-info",
            sessionId,
            "ExportGetInfo"
        );
    }

    /// <summary>
    /// Sort dimension, sort order and filter are packed into one request. Apart from EndExport,
    /// this is the only export call that returns nothing.
    /// </summary>
    public void ExportChangeFilterSort(Guid sessionId, TBSortDimension sortDimension, TBSortOrder sortOrder,
        TBFilter filter)
    {
        PostSyncWith(
            apiUrl + "/export-change-filter-sort",
            new ExportChangeFilterSort_REQUEST(sessionId, sortDimension, sortOrder, filter),
            "ExportChangeFilterSort"
        );
    }
}
