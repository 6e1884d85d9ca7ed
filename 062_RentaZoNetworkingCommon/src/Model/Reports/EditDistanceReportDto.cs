/*
 * Edit distance report for one language. It combines per-document results, typed as the base so
 * the subtypes are preserved, with report-wide distances, segment counts and word totals per
 * range.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class EditDistanceReportDto : ReportObjectDto
    {
        [ProtoMember(1)]
        public string Language { get; set; }

        /// <summary>
        /// Declared as the base type, so each entry keeps its concrete subtype through the
        /// ProtoInclude tags. The list starts empty rather than null.
        /// </summary>
        [ProtoMember(2)]
        public List<EditDistanceFileResultsBaseDto> ByDocument { get; set; } = new List<EditDistanceFileResultsBaseDto>();

        [ProtoMember(3)]
        public int DiffEditDistance { get; set; }

        [ProtoMember(4)]
        public double NormalizedDiffEditDistance { get; set; }

        [ProtoMember(5)]
        public double AvgFuzzyDist { get; set; }

        [ProtoMember(6)]
        public int ComparedSegments { get; set; }

        /// <summary>
        /// The word totals per named range are carried as strings, while the distance fields above
        /// are int and double.
        /// </summary>
        [ProtoMember(7)]
        public string TotalNrOfWords100 { get; set; }

        [ProtoMember(8)]
        public string TotalNrOfWords99_95 { get; set; }

        [ProtoMember(9)]
        public string TotalNrOfWords94_85 { get; set; }

        [ProtoMember(10)]
        public string TotalNrOfWords84_75 { get; set; }

        [ProtoMember(11)]
        public string TotalNrOfWords74_50 { get; set; }

        [ProtoMember(12)]
        public string TotalNrOWordsNoMatch { get; set; }
    }
}
