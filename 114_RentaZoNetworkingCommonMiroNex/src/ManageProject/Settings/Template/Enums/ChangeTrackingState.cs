/*
 * Data contract enum with plain Off and On at 0 and 1 and their Always variants at 2 and 3; Off is
 * the default.
 */
using System.Runtime.Serialization;


namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template.Enums
{
    [DataContract]
    public enum ChangeTrackingState
    {
        [EnumMember]
        Off = 0,

        [EnumMember]
        On = 1,

        [EnumMember]
        AlwaysOff = 2,

        [EnumMember]
        AlwaysOn = 3
    }
}
