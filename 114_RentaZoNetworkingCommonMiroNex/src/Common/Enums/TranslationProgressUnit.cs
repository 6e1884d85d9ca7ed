/*
 * Unit in which translation progress is counted: words, characters or segments.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common.Enums
{
    [DataContract]
    public enum TranslationProgressUnit
    {
        [EnumMember]
        Words,
        [EnumMember]
        Characters,
        [EnumMember]
        Segments
    }
}
