/*
 * Maps each TM kind in a package to its handler. The project, entire and remote contexts each
 * yield a new handler built straight from that context, and the factory itself keeps no state.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public class TMImportHandlerFactory : ITMImportHandlerFactory
{
	public ITMImportHandler CreateForProjectTM(ProjectTMHandlerContext context)
	{
		return new ProjectTMHandler(context);
	}

	public ITMImportHandler CreateForEntireTM(EntireTMHandlerContext context)
	{
		return new EntireTMHandler(context);
	}

	public ITMImportHandler CreateForRemoteTM(RemoteTMHandlerContext context)
	{
		return new RemoteTMHandler(context);
	}
}
