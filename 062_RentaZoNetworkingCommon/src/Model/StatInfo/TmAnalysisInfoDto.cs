/*
 * Holds one analysis result: the scope as text and as HTML, the resources used, an optional
 * resource Guid, and an AnalysisInfoEntryDto for each band from no hits up to 101, plus
 * repetition, XTranslated, fragment and machine-translated rows.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class TmAnalysisInfoDto
    {
        [ProtoMember(1)]
        public string Scope { get; set; }

        [ProtoMember(2)]
        public string ScopeHtml { get; set; }

        [ProtoMember(3)]
        public string Resources { get; set; }

        /// <summary>
        /// Nullable, so a null Guid is left off the wire and reads back as null.
        /// </summary>
        [ProtoMember(4)]
        public Guid? ResourceGuid { get; set; }

        [ProtoMember(5)]
        public AnalysisInfoEntryDto TmAll { get; set; }

        [ProtoMember(6)]
        public AnalysisInfoEntryDto TmNoHits { get; set; }

        /// <summary>
        /// Tags 7 to 12 run from the lowest band to the highest; the band bounds are given only by
        /// the property names.
        /// </summary>
        [ProtoMember(7)]
        public AnalysisInfoEntryDto TmHits50_74 { get; set; }

        [ProtoMember(8)]
        public AnalysisInfoEntryDto TmHits75_84 { get; set; }

        [ProtoMember(9)]
        public AnalysisInfoEntryDto TmHits85_94 { get; set; }

        [ProtoMember(10)]
        public AnalysisInfoEntryDto TmHits95_99 { get; set; }

        [ProtoMember(11)]
        public AnalysisInfoEntryDto TmHits100 { get; set; }

        [ProtoMember(12)]
        public AnalysisInfoEntryDto TmHits101 { get; set; }

        [ProtoMember(13)]
        public AnalysisInfoEntryDto TmRepetition { get; set; }

        [ProtoMember(14)]
        public AnalysisInfoEntryDto XTranslated { get; set; }

        [ProtoMember(15)]
        public AnalysisInfoEntryDto Fragments { get; set; }

        [ProtoMember(16)]
        public AnalysisInfoEntryDto MachineTranslated { get; set; }
    }
}
