/*
 * Per-document edit distance result, sent as subtype tag 12 of the base type. It holds per-segment
 * lists, two user and version pairs, a TotalForPovReports total, a row breakdown in Results and
 * the two compared versions.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    public class EditDistanceFileResultsDto : EditDistanceFileResultsBaseDto
    {
        /// <summary>
        /// Neither list is initialized, so each stays null when the sender left it unset.
        /// </summary>
        [ProtoMember(1)]
        public List<int> MatchRateList { get; set; }

        [ProtoMember(2)]
        public List<double> NormEditDistList { get; set; }

        [ProtoMember(3)]
        public string Language { get; set; }

        [ProtoMember(4)]
        public string DocumentFilePath { get; set; }

        [ProtoMember(5)]
        public string UserName1 { get; set; }

        [ProtoMember(6)]
        public string UserName2 { get; set; }

        [ProtoMember(7)]
        public string Version1 { get; set; }

        [ProtoMember(8)]
        public string Version2 { get; set; }

        [ProtoMember(9)]
        public EditDistanceResultDto TotalForPovReports { get; set; }

        [ProtoMember(10)]
        public List<EditDistanceResultDto> Results { get; set; }

        /// <summary>
        /// FirstVersion and SecondVersion reuse the tag-11 subtype as plain nested messages, not as
        /// entries typed as the base.
        /// </summary>
        [ProtoMember(11)]
        public EditDistanceDiffFileResultsDto FirstVersion { get; set; }

        [ProtoMember(12)]
        public EditDistanceDiffFileResultsDto SecondVersion { get; set; }
    }
}
