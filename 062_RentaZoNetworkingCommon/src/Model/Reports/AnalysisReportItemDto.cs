/*
 * Carries one row of an analysis report over protobuf. Each row holds its document meta info and
 * one ReportItemDto for each category: TMAll, TMNoHits, the TMHits ranges, TMRepetition,
 * XTranslated, Fragments and MachineTranslated. Rows can contain child rows of the same shape
 * through Details.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class AnalysisReportItemDto
    {
        [ProtoMember(1)]
        public ReportDocumentMetaInfoDto DocumentInfo { get; set; }

        [ProtoMember(2)]
        public ReportItemDto TMAll { get; set; }

        [ProtoMember(3)]
        public ReportItemDto TMNoHits { get; set; }

        [ProtoMember(4)]
        public ReportItemDto TMHits50_74 { get; set; }

        [ProtoMember(5)]
        public ReportItemDto TMHits75_84 { get; set; }

        [ProtoMember(6)]
        public ReportItemDto TMHits85_94 { get; set; }

        [ProtoMember(7)]
        public ReportItemDto TMHits95_99 { get; set; }

        [ProtoMember(8)]
        public ReportItemDto TMHits100 { get; set; }

        [ProtoMember(9)]
        public ReportItemDto TMHits101 { get; set; }

        [ProtoMember(10)]
        public ReportItemDto TMRepetition { get; set; }

        [ProtoMember(11)]
        public ReportItemDto XTranslated { get; set; }

        [ProtoMember(12)]
        public ReportItemDto Fragments { get; set; }

        /// <summary>
        /// Holds child rows of this same type, so the rows form a tree rather than a flat list.
        /// </summary>
        [ProtoMember(13)]
        public List<AnalysisReportItemDto> Details { get; set; }

        /// <summary>
        /// Tag 14 comes after Details even though this property belongs with the category items.
        /// The tag numbers define the wire layout, not the order of the properties, so existing
        /// numbers must stay fixed.
        /// </summary>
        [ProtoMember(14)]
        public ReportItemDto MachineTranslated { get; set; }
    }
}
