/*
 * Count block reused across report rows: segments plus source characters, words, tags, non-Asian
 * words and Asian characters for one category.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ReportItemDto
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
    }
}
