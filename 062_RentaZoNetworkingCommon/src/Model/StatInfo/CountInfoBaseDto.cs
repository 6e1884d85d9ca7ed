/*
 * Carries source and target counts for one count category. ProtoInclude sends a UserCountInfoDto
 * as a subtype in field 101, so that tag must stay free of the base members, and a received
 * derived object keeps its type.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    [ProtoInclude(101, typeof(UserCountInfoDto))]
    public class CountInfoBaseDto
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
        public int TargetWordCount { get; set; }

        [ProtoMember(6)]
        public int TargetCharCount { get; set; }

        [ProtoMember(7)]
        public int TargetTagCount { get; set; }

        /// <summary>
        /// The Asian/non-Asian split fields come after the totals at tags 8 to 11; new fields need
        /// new tags, never reused ones.
        /// </summary>
        [ProtoMember(8)]
        public int SourceNonAsianWordCount { get; set; }

        [ProtoMember(9)]
        public int SourceAsianCharCount { get; set; }

        [ProtoMember(10)]
        public int TargetNonAsianWordCount { get; set; }

        [ProtoMember(11)]
        public int TargetAsianCharCount { get; set; }
    }
}
