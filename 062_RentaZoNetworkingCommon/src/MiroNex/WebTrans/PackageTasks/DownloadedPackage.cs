/*
 * Returns a package's metadata together with the file reference kept by the FileResult base.
 * suggestedFileName defaults to null and is passed to the base unchanged.
 */
using System;
using System.Runtime.Serialization;

using MiroNexCommon = RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DownloadedPackage : MiroNexCommon.FileResult
	{
		[DataMember]
		public readonly PackageTask Package;

		public DownloadedPackage(PackageTask package, Guid fileId, string suggestedFileName = null) : base(fileId, suggestedFileName)
		{
			Package = package;
		}
	}
}
