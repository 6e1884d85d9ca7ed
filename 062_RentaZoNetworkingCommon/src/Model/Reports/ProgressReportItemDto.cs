/*
 * One progress row: document meta info plus a ReportItemDto of segment and source-text counts for
 * All and for each of eleven segment states. ProgressReportDto uses this shape both for its
 * summary and for each document.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class ProgressReportItemDto
    {
        [ProtoMember(1)]
        public ReportDocumentMetaInfoDto DocumentInfo { get; set; }
        /// <summary>
        /// Each state is its own count block; nothing here checks that All agrees with the states,
        /// so consumers should not assume they add up.
        /// </summary>
        [ProtoMember(2)]
        public ReportItemDto All { get; set; }
        [ProtoMember(3)]
        public ReportItemDto NotStarted { get; set; }
        [ProtoMember(4)]
        public ReportItemDto PreTranslated { get; set; }
        [ProtoMember(5)]
        public ReportItemDto Fragments { get; set; }
        [ProtoMember(6)]
        public ReportItemDto Edited { get; set; }
        [ProtoMember(7)]
        public ReportItemDto Rejected { get; set; }
        [ProtoMember(8)]
        public ReportItemDto Confirmed { get; set; }
        [ProtoMember(9)]
        public ReportItemDto Reviewer1Confirmed { get; set; }
        [ProtoMember(10)]
        public ReportItemDto Proofread { get; set; }
        [ProtoMember(11)]
        public ReportItemDto Locked { get; set; }
        [ProtoMember(12)]
        public ReportItemDto XTranslated { get; set; }
        /// <summary>
        /// Tags 1 to 13 are each field's wire identity; a new state needs a fresh unused number
        /// rather than reuse of an old one.
        /// </summary>
        [ProtoMember(13)]
        public ReportItemDto MTTranslated { get; set; }
    }
}
