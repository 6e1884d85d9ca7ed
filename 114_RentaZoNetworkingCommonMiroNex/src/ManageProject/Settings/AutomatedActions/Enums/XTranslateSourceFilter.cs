/*
 * Data contract enum selecting which target rows are taken as source: proofread only at 0,
 * proofread or confirmed, or all target.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum XTranslateSourceFilter
    {
        [EnumMember]
        ProofreadOnly = 0,
        [EnumMember]
        ProofreadOrConfirmed = 1,
        [EnumMember]
        AllTarget = 2,
    }
}
