/*
 * Data contract enum for how an auto-assign deadline is set, serialized by member name; Fixed, at
 * 0, is what an unset field holds.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum AutoAssignDeadlineMode
    {
        [EnumMember]
        Fixed = 0,
        [EnumMember]
        WorkingHoursFromNow = 1,
        [EnumMember]
        StartOfBusinessWeekdays = 2,
        [EnumMember]
        StartOfBusinessWeeks = 3,
        [EnumMember]
        DailyCapacity = 4
    }
}
