/*
 * Post-translation analysis report for one language, split into a summary, per-user rows and
 * per-document rows. Each row wraps a PostTransAnalysisReportItemDto, which holds document meta
 * info, one ReportItemDto count block per match category next to All, and an optional list of
 * nested items of the same type. Each per-document entry splits again into per-user entries, so
 * the user shape appears both at the top level and inside each document.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class PostTransAnalysisReportDto : ReportObjectDto
    {
        [ProtoMember(1)]
        public string Language { get; set; }       
        [ProtoMember(2)]
        public PostTransAnalysisReportForUserDto Summary { get; set; }
        /// <summary>
        /// Initialized to an empty list, so when protobuf-net receives no entries for this field
        /// the property stays an empty list rather than null.
        /// </summary>
        [ProtoMember(3)]
        public List<PostTransAnalysisReportForUserDto> ByUser { get; set; } = new List<PostTransAnalysisReportForUserDto>();
        [ProtoMember(4)]
        public List<PostTransAnalysisReportForDocumentDto> ByDocument { get; set; } = new List<PostTransAnalysisReportForDocumentDto>();
    }

    [ProtoContract]
    public class PostTransAnalysisReportForDocumentDto
    {
        /// <summary>
        /// A public field, not a property; protobuf-net serializes it through its tag just the
        /// same.
        /// </summary>
        [ProtoMember(1)]
        public System.Guid DocumentGuid;
        [ProtoMember(2)]
        public PostTransAnalysisReportItemDto Summary { get; set; }
        /// <summary>
        /// Unlike the top-level lists this one has no initializer, so it is null after
        /// deserialization when no users were sent.
        /// </summary>
        [ProtoMember(3)]
        public List<PostTransAnalysisReportForUserDto> ByUser { get; set; }
    }

    [ProtoContract]
    public class PostTransAnalysisReportForUserDto
    {
        [ProtoMember(1)]
        public string Username { get; set; }
        [ProtoMember(2)]
        public PostTransAnalysisReportItemDto Data { get; set; }
    }

    [ProtoContract]
    public class PostTransAnalysisReportItemDto
    {
        [ProtoMember(1)]
        public ReportDocumentMetaInfoDto DocumentInfo { get; set; }
        /// <summary>
        /// Each category is a separate ReportItemDto; nothing in this type checks that All matches
        /// the other categories.
        /// </summary>
        [ProtoMember(2)]
        public ReportItemDto All { get; set; }
        [ProtoMember(3)]
        public ReportItemDto XTranslated { get; set; }
        [ProtoMember(4)]
        public ReportItemDto AutoProp { get; set; }
        [ProtoMember(5)]
        public ReportItemDto Hit101 { get; set; }
        [ProtoMember(6)]
        public ReportItemDto Hit100 { get; set; }
        [ProtoMember(7)]
        public ReportItemDto Hit95_99 { get; set; }
        [ProtoMember(8)]
        public ReportItemDto Hit85_94 { get; set; }
        [ProtoMember(9)]
        public ReportItemDto Hit75_84 { get; set; }
        [ProtoMember(10)]
        public ReportItemDto Hit50_74 { get; set; }
        [ProtoMember(11)]
        public ReportItemDto Fragments { get; set; }
        [ProtoMember(12)]
        public ReportItemDto NoMatch { get; set; }
        /// <summary>
        /// Nested items of the same type; with no initializer this is null when absent.
        /// </summary>
        [ProtoMember(13)]
        public List<PostTransAnalysisReportItemDto> Details { get; set; }
    }
}
