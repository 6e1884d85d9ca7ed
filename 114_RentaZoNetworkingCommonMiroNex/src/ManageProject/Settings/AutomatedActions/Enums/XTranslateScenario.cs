/*
 * Data contract enum with two scenarios: NewRevision at 0, the default, and MidProjectUpdate at 1.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum XTranslateScenario
    {
        [EnumMember]
        NewRevision = 0,
        [EnumMember]
        MidProjectUpdate = 1,
    }
}
