/*
 * Wraps a given context in a new LightResourceImportHandler, whose constructor throws
 * ArgumentNullException for a null context.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource.ImportHandlers
{
    public class LightResourceImportHandlerFactory : ILightResourceImportHandlerFactory
    {
        public ILightResourceImportHandler Create(LightResourceImportHandlerContext context)
        {
            return new LightResourceImportHandler(context);
        }
    }
}
