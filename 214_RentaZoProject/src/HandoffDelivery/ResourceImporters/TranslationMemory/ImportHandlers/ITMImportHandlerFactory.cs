/*
 * Creates a TM import handler for one of three cases, each with its own context type: entire,
 * project or remote TM.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers
{
	public interface ITMImportHandlerFactory
	{
		ITMImportHandler CreateForEntireTM(EntireTMHandlerContext context);  
		ITMImportHandler CreateForProjectTM(ProjectTMHandlerContext context); 
		ITMImportHandler CreateForRemoteTM(RemoteTMHandlerContext context); 
	}
}
