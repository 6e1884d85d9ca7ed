/*
 * Client-side implementation of the termbase import contract. Each method calls the inherited
 * PostSyncWith helper with a route under one base path, a body, and the operation name. Only
 * BeginImport returns a value, a Guid read from the response. The others take a session Guid and
 * return nothing. Methods that have data to send wrap the session Guid and that data in a _REQUEST
 * object; the rest send the Guid alone.
 */
using System;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Security.Model;
using RentaZo.Server.Api.Desktop.Model.Termbase.Common;
using RentaZo.Termbase.Common;
using Microsoft.Extensions.Logging;

namespace RentaZo.Desktop.Client.QuaroRex.Services;

public class ServerTermbaseImportManagerService : CompatibilityServiceBase, IServerTermbaseImportManager,
    ICompatibilityService<IServerTermbaseImportManager>, ICompatibilityService
{
    private const string apiUrl = "server-termbase-import-manager";

    public ServerTermbaseImportManagerService(ILogger<ServerTermbaseImportManagerService> logger, IApiClient client,
        ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
    {
    }

    public override ContractWithAddress ContractWithAddress => null;

    public IServerTermbaseImportManager Service => this;

    public override Type GetServiceContractType() => typeof(IServerTermbaseImportManager);

    public Guid BeginImport(Guid tbGuid)
    {
         return PostSyncWith<Guid, Guid>(
             apiUrl + "/begin-import",
             tbGuid,
             "BeginImport"
         );
    }

    public void EndImport(Guid sessionId)
    {
        PostSyncWith(apiUrl + "/end-import", sessionId, "EndImport");
    }

    /// <summary>
    /// The zip bytes are put into the request unchanged. Nothing here builds, checks or compresses
    /// them.
    /// </summary>
    public void ImportAddOrSetEntriesZipped(Guid sessionId, byte[] zipFile)
    {
        PostSyncWith(
            apiUrl + "/import-add-or-set-entries-zipped",
            new ImportAddOrSetEntriesZipped_REQUEST(sessionId, zipFile),
            "ImportAddOrSetEntriesZipped");
    }

    public void UpdateTb(Guid sessionId, TBGlobalInfo info)
    {
        PostSyncWith(
            apiUrl + "/update-tb",
            new UpdateTb_REQUEST(sessionId, info),
            "UpdateTb");
    }

    /// <summary>
    /// Commit and cancel are separate routes that send the same body, the session Guid alone.
    /// </summary>
    public void ImportCommit(Guid sessionId)
    {
        PostSyncWith(
            apiUrl + "/import-commit",
            sessionId,
            "ImportCommit");
    }

    public void ImportCancel(Guid sessionId)
    {
        PostSyncWith(
            apiUrl + "/import-cancel",
            sessionId,
            "ImportCancel");
    }
}
