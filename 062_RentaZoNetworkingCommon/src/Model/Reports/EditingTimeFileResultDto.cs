/*
 * Editing time figures for one document, or for a whole report when used as
 * EditingTimeReportDto.Summary. It holds one EditingTimeFileResultItemDto for All and one for each
 * category, named by hit range, MachineTranslated, Fragment and XTranslated.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class EditingTimeFileResultDto
    {
        [ProtoMember(1)]
        public ReportDocumentMetaInfoDto DocumentInfo { get; set; }

        [ProtoMember(2)]
        public EditingTimeFileResultItemDto All { get; set; }

        [ProtoMember(3)]
        public EditingTimeFileResultItemDto NoMatch { get; set; }

        [ProtoMember(4)]
        public EditingTimeFileResultItemDto Hits50_74 { get; set; }

        [ProtoMember(5)]
        public EditingTimeFileResultItemDto Hits75_84 { get; set; }

        [ProtoMember(6)]
        public EditingTimeFileResultItemDto Hits85_94 { get; set; }

        [ProtoMember(7)]
        public EditingTimeFileResultItemDto Hits95_99 { get; set; }

        [ProtoMember(8)]
        public EditingTimeFileResultItemDto Hits100 { get; set; }

        [ProtoMember(9)]
        public EditingTimeFileResultItemDto Hits101 { get; set; }

        /// <summary>
        /// The tag order differs from AnalysisReportItemDto, where MachineTranslated is 14 and
        /// XTranslated is 11. Each class keeps its own numbering, so matching names never mean
        /// matching tags.
        /// </summary>
        [ProtoMember(10)]
        public EditingTimeFileResultItemDto MachineTranslated { get; set; }

        [ProtoMember(11)]
        public EditingTimeFileResultItemDto Fragment { get; set; }

        [ProtoMember(12)]
        public EditingTimeFileResultItemDto XTranslated { get; set; }
    }
}
