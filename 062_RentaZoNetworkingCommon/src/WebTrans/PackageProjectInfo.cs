using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>A project with the packages and deliveries of the calling user.</summary>
    [Serializable]
    public class PackageProjectInfo
    {
        public bool Completed;
        public Guid ProjectId;
        public string ProjectName;
        public string SrcLang;
        public DateTime FirstDeadline;
        public DateTime LastDeadline;
        public List<PackageInfo> Packages;
        public List<DeliveryInfo> Deliveries;
    }
}
