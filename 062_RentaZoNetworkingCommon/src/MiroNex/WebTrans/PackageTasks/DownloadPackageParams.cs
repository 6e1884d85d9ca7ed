/*
 * Names the package to download by two Guids, one for the project and one for the package.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DownloadPackageParams
	{
		[DataMember]
		public readonly Guid ProjectId;

		[DataMember]
		public readonly Guid PackageId;

		public DownloadPackageParams(Guid projectId, Guid packageId)
		{
			ProjectId = projectId;
			PackageId = packageId;
		}
	}
}
