/*
 * Three values for how a batch edit treats a value: leave it, add it if missing, or replace it.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public enum BatchEditMode
    {
        [EnumMember]
        LeaveUnchanged = 0,

        [EnumMember]
        AddIfMissing = 1,

        [EnumMember]
        Replace = 2
    }
}
