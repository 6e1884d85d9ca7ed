/*
 * Combines package info, a resource type name and resource info into one PackageLightResourceInfo.
 */
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource
{
	public interface IPackageLightResourceInfoFactory
	{
		PackageLightResourceInfo Create(HandoffPackageInfo packageInfo, string resourceTypeName, ResourceInfo resourceInfo);
	}
}
