namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Base of the handlers of resources that are saved and loaded as a whole (no incremental
	/// changes); its subclasses only override what ResourceHandlerBase declares.
	/// </summary>
	public abstract class AtomicResourceHandlerBase : ResourceHandlerBase
	{
		protected AtomicResourceHandlerBase(ResourceTypeInfo resourceType)
			: base(resourceType)
		{
		}
	}
}
