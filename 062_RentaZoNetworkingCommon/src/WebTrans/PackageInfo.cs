using System;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>A package the calling user downloaded.</summary>
    [Serializable]
    public class PackageInfo
    {
        public Guid PackageId;
        public int Version;
        public DateTime DownloadedAt;
    }
}
