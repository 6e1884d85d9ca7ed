/*
 * Describes one package: its Guid, integer version, status and content, plus an optional download
 * time and optional first and last deadlines. ProjectPackageTask gathers these in its Packages
 * list, and DownloadedPackage carries one alongside its file.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class PackageTask
	{
		[DataMember]
		public readonly Guid PackageId;

		[DataMember]
		public readonly Int32 Version;

		/// <summary>
		/// Nullable like both deadlines below, so each of the three times may be absent.
		/// </summary>
		[DataMember]
		public readonly DateTime? DownloadedAt;

		[DataMember]
		public readonly DateTime? FirstDeadline;

		[DataMember]
		public readonly DateTime? LastDeadline;

		[DataMember]
		public readonly PackageStatus Status;

		[DataMember]
		public readonly PackageContent Content;

		public PackageTask(Guid packageId, Int32 version, DateTime? downloadedAt, DateTime? firstDeadline, DateTime? lastDeadline, PackageStatus status, PackageContent content)
		{
			PackageId = packageId;
			Version = version;
			DownloadedAt = downloadedAt;
			FirstDeadline = firstDeadline;
			LastDeadline = lastDeadline;
			Status = status;
			Content = content;
		}
	}
}
