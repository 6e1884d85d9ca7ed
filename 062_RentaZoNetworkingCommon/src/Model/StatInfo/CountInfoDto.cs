/*
 * Groups one count result: the scope as plain text and as HTML, the average characters per word as
 * a number and as a formatted string, a status breakdown, and entries for all, repeated,
 * XTranslated and locked segments.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class CountInfoDto
    {
        [ProtoMember(1)]
        public string Scope { get; set; }

        [ProtoMember(2)]
        public string ScopeHtml { get; set; }

        /// <summary>
        /// Sent as a double; the formatted string beside it is a separate field and is not derived
        /// from it here.
        /// </summary>
        [ProtoMember(3)]
        public double AverageCharacterNumberPerWord { get; set; }

        [ProtoMember(4)]
        public string AverageCharacterNumberPerWordTradosString { get; set; }

        [ProtoMember(5)]
        public CountStatusReportDto CountStatusReport { get; set; }

        [ProtoMember(6)]
        public CountInfoEntryDto All { get; set; }

        [ProtoMember(7)]
        public CountInfoEntryDto Repetition { get; set; }

        [ProtoMember(8)]
        public CountInfoEntryDto XTranslated { get; set; }

        [ProtoMember(9)]
        public CountInfoEntryDto Locked { get; set; }
    }
}
