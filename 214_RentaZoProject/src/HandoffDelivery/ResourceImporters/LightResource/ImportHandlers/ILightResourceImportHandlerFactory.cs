/*
 * Creates a light resource import handler from the handler context it is given.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource.ImportHandlers
{
	public interface ILightResourceImportHandlerFactory
	{
		ILightResourceImportHandler Create(LightResourceImportHandlerContext context); 
	}
}
