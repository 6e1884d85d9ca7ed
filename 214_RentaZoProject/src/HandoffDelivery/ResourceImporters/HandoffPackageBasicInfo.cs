/*
 * Basic package identity records; a null ServerHandoffInfo makes FindUniqueResourceName use the HO
 * prefix instead of SHO.
 */
using RentaZo.Security;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public record HandoffPackageBasicInfo(
		string MasterProjectName,
		string Username,
		ServerHandoffPackageBasicInfo ServerHandoffInfo = null);

	public record ServerHandoffPackageBasicInfo(string ServerUrl, OriginType? UserOriginType);
}
