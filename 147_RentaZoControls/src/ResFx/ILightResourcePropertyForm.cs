using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// The property form of a light resource (ResourceInfo), as the resource controls open it.
	/// </summary>
	public interface ILightResourcePropertyForm : IResourcePropertyForm<ResourceInfo>
	{
	}
}
