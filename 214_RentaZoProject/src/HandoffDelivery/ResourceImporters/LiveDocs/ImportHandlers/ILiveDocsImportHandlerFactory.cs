/*
 * Creates a LiveDocs import handler for either an entire corpus or a remote corpus, from its
 * context.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers
{
	public interface ILiveDocsImportHandlerFactory
	{
		ILiveDocsImportHandler CreateForEntireLiveDocs(EntireLiveDocsHandlerContext context);  
		ILiveDocsImportHandler CreateForRemoteLiveDocs(RemoteLiveDocsHandlerContext context); 
	}
}
