/*
 * Data contract enum tagging a package document as new, modified, removed or delivered, serialized
 * by member name.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks.Enums
{
    [DataContract]
    public enum PackageDocumentType
    {
        [EnumMember]
        New,
        [EnumMember]
        Modified,
        [EnumMember]
        Removed,
        [EnumMember]
        Delivered
    }
}
