/*
 * Data contract enum whose values step by 100, from FullSingleHit at 100 to NotFull at 300; no
 * member is 0, the default of an unset field.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum MatchCoverageType
    {
        [EnumMember]
        FullSingleHit = 100,

        [EnumMember]
        FullMultipleHits = 200,

        [EnumMember]
        NotFull = 300,
    }
}
