/*
 * Data contract enum naming the two text versions an edit distance compares, each read as first
 * versus second; InsertedMatchesVSCurrentText at 0 is the default.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum EditDistanceVersion
    {
        [EnumMember]
        InsertedMatchesVSCurrentText = 0,
        [EnumMember]
        TranslatorVSReviewer1 = 1,
        [EnumMember]
        TranslatorVSReviewer2 = 2,
        [EnumMember]
        Reviewer1VSReviewer2 = 3,
        [EnumMember]
        LastdeliveryVSCurrentText = 4
    }
}
