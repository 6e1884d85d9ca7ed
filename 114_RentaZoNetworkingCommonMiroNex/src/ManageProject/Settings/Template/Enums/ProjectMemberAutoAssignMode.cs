/*
 * Data contract enum of member auto-assign modes: DistributeEvenly at 0, the default, FirstAccept
 * and GroupSourcing.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template.Enums
{
    [DataContract]
    public enum ProjectMemberAutoAssignMode
    {
        [EnumMember]
        DistributeEvenly = 0,

        [EnumMember]
        FirstAccept = 1,

        [EnumMember]
        GroupSourcing = 2,
	}
}
