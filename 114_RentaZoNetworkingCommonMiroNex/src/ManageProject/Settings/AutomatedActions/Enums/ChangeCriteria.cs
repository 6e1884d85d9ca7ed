/*
 * Data contract enum of match levels a change criterion can name, from Confirmed at 0 to
 * OutOfContextMatch at 3, serialized by name.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum ChangeCriteria
    {
        [EnumMember]
        Confirmed = 0,

        [EnumMember]
        InContextMatch = 1,

        [EnumMember]
        UnambiguousOutOfContextMatch = 2,

        [EnumMember]
        OutOfContextMatch = 3,
    }
}
