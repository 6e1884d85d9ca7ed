/*
 * Data contract enum of the unit a report counts in: Segments at 0, the default, Words or
 * Characters.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum ReportCalculationMode
    {
        [EnumMember]
        Segments = 0,
        [EnumMember]
        Words = 1,
        [EnumMember]
        Characters = 2,
    }
}
