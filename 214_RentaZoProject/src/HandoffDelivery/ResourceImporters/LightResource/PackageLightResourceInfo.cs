/*
 * Pairs a package resource's ResourceInfo with the assignments that
 * PackageLightResourceInfoFactory finds for it.
 */
using System.Collections.Generic;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource
{
    public record PackageLightResourceInfo(ResourceInfo ResourceInfo, IReadOnlyCollection<LightResourceProjectAssignment> LightResourceProjectAssignments);
}
