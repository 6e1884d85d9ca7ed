/*
 * Data contract enum for the state a translation row is expected to end in; NoChange at 0 is what
 * an unset value reads as.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum ExpectedFinalTranslationState
    {
        [EnumMember]
        NoChange = 0,
        [EnumMember]
        Confirmed = 1,
        [EnumMember]
        Proofread = 2,
        [EnumMember]
        Pretranslated = 3,
        [EnumMember]
        CopyFromSourceVersion = 4,
        [EnumMember]
        Reviewer1Confirmed = 5
    }
}
