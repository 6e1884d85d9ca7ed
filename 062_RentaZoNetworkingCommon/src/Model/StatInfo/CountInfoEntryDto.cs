/*
 * Holds the counts for one row of a count report: segments, source and target words, characters
 * and tags, the Asian/non-Asian splits, and a percentage as a number and two strings.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class CountInfoEntryDto
    {
        [ProtoMember(1)]
        public int SegmentCount { get; set; }

        [ProtoMember(2)]
        public int SourceWordCount { get; set; }

        [ProtoMember(3)]
        public int SourceCharCount { get; set; }

        [ProtoMember(4)]
        public int SourceTagCount { get; set; }

        [ProtoMember(5)]
        public int Percent { get; set; }

        [ProtoMember(6)]
        public string PercentEx { get; set; }

        [ProtoMember(7)]
        public string PercentExLocal { get; set; }

        [ProtoMember(8)]
        public int TargetWordCount { get; set; }

        /// <summary>
        /// Sent as its own field beside TargetWordCount; protobuf-net writes no zero int by
        /// default, so a zero count alone does not show whether it was filled.
        /// </summary>
        [ProtoMember(9)]
        public bool TargetWordCountSpecified { get; set; }

        [ProtoMember(10)]
        public int TargetCharCount { get; set; }

        [ProtoMember(11)]
        public int TargetTagCount { get; set; }

        /// <summary>
        /// Pairs with TargetCharCount the same way, though its tag 12 comes after TargetTagCount
        /// rather than next to the count.
        /// </summary>
        [ProtoMember(12)]
        public bool TargetCharCountSpecified { get; set; }

        [ProtoMember(13)]
        public int SourceNonAsianWordCount { get; set; }

        [ProtoMember(14)]
        public int SourceAsianCharCount { get; set; }

        [ProtoMember(15)]
        public int TargetNonAsianWordCount { get; set; }

        [ProtoMember(16)]
        public int TargetAsianCharCount { get; set; }
    }
}
