/*
 * Per-user progress row: a user name, a numeric role code, confirmed and total segment counts, and
 * source character, word, tag, non-Asian word and Asian character counts.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ProgressByUserReportItemDto
    {
        [ProtoMember(1)]
        public string UserName { get; set; }
        /// <summary>
        /// Role travels as a raw ushort code with no validation here.
        /// </summary>
        [ProtoMember(2)]
        public ushort Role { get; set; }
        [ProtoMember(3)]
        public int ConfirmedSegCount { get; set; }
        [ProtoMember(4)]
        public int SegmentCount { get; set; }
        [ProtoMember(5)]
        public int SourceCharCount { get; set; }
        [ProtoMember(6)]
        public int SourceWordCount { get; set; }
        [ProtoMember(7)]
        public int SourceTagCount { get; set; }
        [ProtoMember(8)]
        public int SourceNonAsianWordCount { get; set; }
        [ProtoMember(9)]
        public int SourceAsianCharCount { get; set; }
    }
}
