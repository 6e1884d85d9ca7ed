/*
 * Data contract enum of package download states; implicit numeric values follow declaration order,
 * starting at zero.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums
{
    [DataContract]
    public enum PackageStatus
    {
        [EnumMember]
        NotDownloadedYet,
        [EnumMember]
        Created,
        [EnumMember]
        Downloaded
    }
}
