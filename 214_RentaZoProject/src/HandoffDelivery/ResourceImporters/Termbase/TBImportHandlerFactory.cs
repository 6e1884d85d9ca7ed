/*
 * Creates one termbase import handler per context type, ProjectTBHandler, EntireTBHandler or
 * RemoteTBHandler, each a new instance wrapping the given context and returned as
 * ITBImportHandler.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;

using ImportHandlers;

public class TBImportHandlerFactory : ITBImportHandlerFactory
{
    public ITBImportHandler CreateForProjectTB(ProjectTBHandlerContext context)
    {
        return new ProjectTBHandler(context);
    }

    public ITBImportHandler CreateForEntireTB(EntireTBHandlerContext context)
    {
        return new EntireTBHandler(context);
    }

    public ITBImportHandler CreateForRemoteTB(RemoteTBHandlerContext context)
    {
        return new RemoteTBHandler(context);
    }
}
