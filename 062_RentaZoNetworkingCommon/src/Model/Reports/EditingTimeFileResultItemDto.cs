/*
 * Totals for one category: editing time for the translator, two reviewers and other roles, plus
 * source and target word and character counts and the segment count.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class EditingTimeFileResultItemDto
    {
        /// <summary>
        /// All fields are plain ints. The unit of the time values is fixed by whoever fills them,
        /// not by this type.
        /// </summary>
        [ProtoMember(1)]
        public int EditingTimeTranslator { get; set; }

        [ProtoMember(2)]
        public int EditingTimeReviewer1 { get; set; }

        [ProtoMember(3)]
        public int EditingTimeReviewer2 { get; set; }

        [ProtoMember(4)]
        public int EditingTimeOtherRole { get; set; }

        [ProtoMember(5)]
        public int TargetWordCount { get; set; }

        [ProtoMember(6)]
        public int TargetCharCount { get; set; }

        [ProtoMember(7)]
        public int SourceWordCount { get; set; }

        [ProtoMember(8)]
        public int SourceCharCount { get; set; }

        [ProtoMember(9)]
        public int SegmentCount { get; set; }
    }
}
