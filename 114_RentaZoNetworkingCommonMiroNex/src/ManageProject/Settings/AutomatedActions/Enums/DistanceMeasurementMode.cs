/*
 * Data contract enum choosing between two distance measures: Levenshtein at 0, the default, and
 * Fuzzy at 1.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum DistanceMeasurementMode
    {
        [EnumMember]
        Levenshtein = 0,

        [EnumMember]
        Fuzzy = 1
    }
}
