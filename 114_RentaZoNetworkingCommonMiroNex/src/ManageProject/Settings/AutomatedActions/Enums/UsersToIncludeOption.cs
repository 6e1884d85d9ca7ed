/*
 * Data contract enum picking users: all editing users, the default at 0, those currently assigned,
 * or an explicit user list.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum UsersToIncludeOption
    {
        [EnumMember]
        AllEditing = 0,

        [EnumMember]
        CurrentlyAssigned = 1,

        [EnumMember]
        UserList = 2,
    }
}
