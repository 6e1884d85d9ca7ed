/*
 * Holds the counts for one band of an analysis result, plus the band's percentage as an int and as
 * two strings; each member goes on the wire under its fixed tag, so renumbering breaks older
 * readers.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class AnalysisInfoEntryDto
    {
        [ProtoMember(1)]
        public int SegmentCount { get; set; }

        [ProtoMember(2)]
        public int SourceCharCount { get; set; }

        [ProtoMember(3)]
        public int SourceWordCount { get; set; }

        [ProtoMember(4)]
        public int SourceTagCount { get; set; }

        [ProtoMember(5)]
        public int SourceNonAsianWordCount { get; set; }

        [ProtoMember(6)]
        public int SourceAsianCharCount { get; set; }

        /// <summary>
        /// Nothing in this class keeps Percent, PercentEx and PercentExLocal in step; each is set
        /// and sent on its own.
        /// </summary>
        [ProtoMember(7)]
        public int Percent { get; set; }

        [ProtoMember(8)]
        public string PercentEx { get; set; }

        [ProtoMember(9)]
        public string PercentExLocal { get; set; }
    }
}
