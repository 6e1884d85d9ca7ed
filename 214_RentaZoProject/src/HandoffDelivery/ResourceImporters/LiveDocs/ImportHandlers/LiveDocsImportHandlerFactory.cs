/*
 * Creates the handler for each corpus kind, EntireLiveDocsHandler or RemoteLiveDocsHandler, as a
 * new instance wrapping the given context.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers;

public class LiveDocsImportHandlerFactory : ILiveDocsImportHandlerFactory
{
    public ILiveDocsImportHandler CreateForEntireLiveDocs(EntireLiveDocsHandlerContext context)
    {
        return new EntireLiveDocsHandler(context);
    }

    public ILiveDocsImportHandler CreateForRemoteLiveDocs(RemoteLiveDocsHandlerContext context)
    {
        return new RemoteLiveDocsHandler(context);
    }
}
