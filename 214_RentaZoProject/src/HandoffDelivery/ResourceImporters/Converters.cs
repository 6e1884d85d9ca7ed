/*
 * Extension methods that reduce full handoff package info to the basic records, copying project
 * name, user name, server address and origin type; the server part maps to null when absent.
 */
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public static class Converters
	{
		public static HandoffPackageBasicInfo ToBasicInfo(this HandoffPackageInfo info) =>
			new HandoffPackageBasicInfo(info.MasterProjectName, info.UserName,
				info.ServerHandoffPackageInfo?.ToBasicInfo());

		public static ServerHandoffPackageBasicInfo ToBasicInfo(this ServerHandoffPackageInfo info) =>
			new ServerHandoffPackageBasicInfo(info.ServerAddress, info.UserOriginType);
	}
}
