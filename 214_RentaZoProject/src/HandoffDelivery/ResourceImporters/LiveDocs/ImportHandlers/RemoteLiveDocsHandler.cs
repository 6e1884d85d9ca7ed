/*
 * Registers a remote corpus for the project. Import returns a corpus that already exists under the
 * package Guid; otherwise it registers a clone of the package info for the project, and returns
 * null when registration yields nothing. No content is imported, and every non-null result is
 * marked as not new.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers;

using RentaZo.ReferenceDocuments.Common;

internal class RemoteLiveDocsHandler : ILiveDocsImportHandler
{
    readonly RemoteLiveDocsHandlerContext context;

    public RemoteLiveDocsHandler(RemoteLiveDocsHandlerContext context)
    {
        this.context = context ?? throw new ArgumentNullException(nameof(context));
    }

    public LiveDocsImportResult Import()
    {
        var existingLiveDocs = context.LiveDocsFunctions.GetLiveDocsInfo(context.PackageLiveDocsInfo.Guid);
        if (existingLiveDocs != null)
            return LiveDocsImportResult.CreateForExistingOrRemoteResource(existingLiveDocs);

        var prepareAndRegisterResult = context.LiveDocsFunctions.PrepareAndRegisterRemoteLiveDocs(
            context.PackageLiveDocsInfo.Clone(), context.ProjectInfo.ProjectGuid);
        if (prepareAndRegisterResult == null)
            return null;

        return LiveDocsImportResult.CreateForExistingOrRemoteResource(prepareAndRegisterResult);
    }
}
