/*
 * Request body for downloading a package, addressed by both the project Guid and the package Guid,
 * which the constructor takes in that order.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class DownloadPackageParams
    {
        [DataMember]
        public Guid ProjectId { get; private set; }
        [DataMember]
        public Guid PackageId { get; private set; }

        public DownloadPackageParams(Guid projectId, Guid packageId)
        {
            ProjectId = projectId;
            PackageId = packageId;
        }
    }
}
