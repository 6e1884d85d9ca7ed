/*
 * Formality level for a translation; each EnumMember value names its string form, so Default maps
 * to "neutral".
 */
using System.Runtime.Serialization;

namespace RentaZo.AGTPlugin.ApiEntities
{
    public enum FormalityParameter
    {
        [EnumMember(Value = "neutral")]
        Default,

        [EnumMember(Value = "formal")]
        Formal,

        [EnumMember(Value = "informal")]
        Informal
    }
}
