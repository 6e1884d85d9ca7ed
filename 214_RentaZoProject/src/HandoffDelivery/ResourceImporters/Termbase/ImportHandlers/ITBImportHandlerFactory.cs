/*
 * Creates a termbase import handler for one of three cases, each with its own context: entire,
 * project or remote termbase.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers
{
	public interface ITBImportHandlerFactory
	{
		ITBImportHandler CreateForEntireTB(EntireTBHandlerContext context);
		ITBImportHandler CreateForProjectTB(ProjectTBHandlerContext context);
		ITBImportHandler CreateForRemoteTB(RemoteTBHandlerContext context);
	}
}
