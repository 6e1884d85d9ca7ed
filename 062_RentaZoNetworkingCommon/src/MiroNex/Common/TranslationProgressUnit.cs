using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common {
    /// <summary>
    /// Represents which progress unit is used for calculating progress.
    /// </summary>
    [DataContract]
    public enum TranslationProgressUnit
    {
        /// <summary>
        /// Words.
        /// </summary>
        [EnumMember]
        Words = 0,

        /// <summary>
        /// Characters.
        /// </summary>
        [EnumMember]
        Characters = 1,

        /// <summary>
        /// Segments.
        /// </summary>
        [EnumMember]
        Segments = 2
    }
}
