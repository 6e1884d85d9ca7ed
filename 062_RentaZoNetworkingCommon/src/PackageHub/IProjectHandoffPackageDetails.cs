/*
 * Exposes the pair of GUIDs that identify a handoff story and its package.
 */
using System;

namespace RentaZo.Networking.Common.PackageHub
{
	public interface IProjectHandoffPackageDetails
	{
		Guid HandoffStoryId { get; set; }
		Guid PackageId { get; set; }
	}
}
