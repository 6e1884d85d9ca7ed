/*
 * Imports one light resource, returning a result over its ResourceInfo, and lists that resource's
 * project assignments.
 */
using System.Collections.Generic;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource.ImportHandlers
{
	public interface ILightResourceImportHandler
	{
		ResourceImportResult<ResourceInfo> Import();
		IReadOnlyCollection<LightResourceProjectAssignment> GetLightResourceProjectAssignments();
	}
}
