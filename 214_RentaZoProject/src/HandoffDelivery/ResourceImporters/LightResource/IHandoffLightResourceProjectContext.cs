/*
 * Exposes the target project's basic info and attaches an imported light resource to that project.
 */
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource
{
	public interface IHandoffLightResourceProjectContext
	{
		ProjectBasicInfo ProjectInfo { get; }
		void AddLightResourceToProject(string resourceTypeName, ResourceInfo resourceInfo, string objectId);
	}
}
