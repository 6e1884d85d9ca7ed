/*
 * Carries the Guid of an uploaded file as the only parameter for delivering a package.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class DeliverPackageParams
	{
		[DataMember]
		public readonly Guid UploadedFileId;

		public DeliverPackageParams(Guid uploadedFileId)
		{
			UploadedFileId = uploadedFileId;
		}
	}
}
