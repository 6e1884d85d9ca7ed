/*
 * Describes one package assigned to a provider: its Guid, an integer version, an optional download
 * time, first and last deadlines, a status, and its content of current and deleted document tasks.
 * ProjectPackageTask groups these per project, and DownloadedPackage returns one alongside the
 * file.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    /// <summary>
    /// Task which represents the work of a Language Service Provider on a given package.
    /// </summary>
    [DataContract]
    public class PackageTask
    {
        [DataMember]
        public Guid PackageId { get; private set; }
        [DataMember]
        public int Version { get; private set; }
        /// <summary>
        /// DownloadedAt and both deadlines are nullable and stored as given, and nothing checks
        /// that FirstDeadline comes before LastDeadline.
        /// </summary>
        [DataMember]
        public DateTime? DownloadedAt { get; private set; }
        [DataMember]
        public DateTime? FirstDeadline { get; private set; }
        [DataMember]
        public DateTime? LastDeadline { get; private set; }
        [DataMember]
        public PackageStatus Status { get; private set; }
        [DataMember]
        public PackageContent Content { get; private set; }

        public PackageTask(Guid packageId,
                           int version,
                           DateTime? downloadedAt,
                           DateTime? firstDeadline,
                           DateTime? lastDeadline,
                           PackageStatus status,
                           PackageContent content)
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
